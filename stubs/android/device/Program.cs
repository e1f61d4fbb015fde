// Stand-in for the Android device that runs the head (no Android here): it launches the head's
// MainLauncher activity, draws the screen as text and reads commands from standard input, one a line:
// tab TITLE, tap TEXT [N], search [TEXT], refresh, back, quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Xamarin.Forms;

namespace AndroidDevice
{
    public static class Program
    {
        private static readonly MainLoop loop = new MainLoop();
        private static readonly List<(string Text, Action Touch)> touches = new List<(string, Action)>();
        private static string label;
        private static Type drawables;

        public static void Main()
        {
            SynchronizationContext.SetSynchronizationContext(loop);
            var activity = Activity.Launch(typeof(BrateRa.Covid19.AppCovid19.Droid.MainActivity).Assembly);
            label = activity.GetType().GetCustomAttribute<ActivityAttribute>().Label;
            drawables = activity.GetType().Assembly.GetTypes().FirstOrDefault(t => t.FullName.EndsWith(".Resource+Drawable"));
            Show();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(' ', 2);
                var argument = words.Length > 1 ? words[1].Trim() : "";
                switch (words[0])
                {
                    case "quit":
                        return;
                    case "tab":
                        var tabs = Application.Current.MainPage as TabbedPage;
                        var tab = tabs?.Children.FirstOrDefault(p => p.Title == argument);
                        if (tab == null) { Console.WriteLine($"no tab {argument}"); continue; }
                        tabs.CurrentPage = tab;
                        break;
                    case "tap":
                        var (text, nth) = (argument, 1);
                        var last = argument.LastIndexOf(' ');
                        if (last > 0 && int.TryParse(argument.Substring(last + 1), out var n))
                            (text, nth) = (argument.Substring(0, last), n);
                        var touch = touches.Where(t => t.Text == text).Skip(nth - 1).FirstOrDefault();
                        if (touch.Touch == null) { Console.WriteLine($"nothing to tap: {text} {nth}"); continue; }
                        touch.Touch();
                        break;
                    case "search":
                        var bar = Find<SearchBar>();
                        if (bar == null) { Console.WriteLine("no search bar here"); continue; }
                        ((IElementController)bar).SetValueFromRenderer(SearchBar.TextProperty, argument);
                        ((ISearchBarController)bar).OnSearchButtonPressed();
                        break;
                    case "refresh":
                        var refresh = Find<RefreshView>();
                        if (refresh == null) { Console.WriteLine("nothing to refresh here"); continue; }
                        ((IElementController)refresh).SetValueFromRenderer(RefreshView.IsRefreshingProperty, true);
                        break;
                    case "back":
                        if (!Application.Current.MainPage.SendBackButtonPressed())
                        {
                            Console.WriteLine("(the app closes)");
                            return;
                        }
                        break;
                    default:
                        Console.WriteLine($"unknown command: {line}");
                        continue;
                }
                Show();
            }
        }

        private static Page Current()
        {
            var page = Application.Current.MainPage;
            while (page is TabbedPage || page is NavigationPage)
                page = page is TabbedPage tabs ? tabs.CurrentPage : ((NavigationPage)page).CurrentPage;
            return page;
        }

        private static T Find<T>() => ((IElementController)Current()).Descendants().OfType<T>().FirstOrDefault();

        private static bool Busy() => ((IElementController)Current()).Descendants()
            .Any(e => e is ActivityIndicator a && a.IsRunning || e is RefreshView r && r.IsRefreshing);

        // Waits while the page is busy, then prints it.
        private static void Show()
        {
            loop.RunWhile(Busy);
            touches.Clear();
            Console.WriteLine($"===== {label} =====");
            if (Application.Current.MainPage is TabbedPage tabs)
                Console.WriteLine(string.Join("   ", tabs.Children.Select(t =>
                    (t == tabs.CurrentPage ? "[x] " : "[ ] ") + t.Title + " " + Source(t.IconImageSource))));
            var page = Current();
            Console.WriteLine($"--- {page.Title} ---");
            foreach (var line in Draw(page))
                Console.WriteLine(line);
            Console.WriteLine();
        }

        private static string Source(ImageSource source)
        {
            if (source is FileImageSource file)
            {
                var name = Path.GetFileNameWithoutExtension(file.File);
                // Only the drawable's resource id is looked up and printed, where Android would
                // load and show the image; a file with no such resource prints missing.
                var id = drawables?.GetField(name)?.GetRawConstantValue();
                return $"({name}: {id ?? "missing"})";
            }
            return $"({(source as UriImageSource)?.Uri})";
        }

        // The element's lines top-down; a grid's row that draws one line a cell is one line.
        private static List<string> Draw(Element element)
        {
            var lines = new List<string>();
            if (element is VisualElement visual && !visual.IsVisible)
                return lines;
            switch (element)
            {
                case Label text:
                    var shown = text.FormattedText != null ? string.Concat(text.FormattedText.Spans.Select(s => s.Text)) : text.Text;
                    var tap = text.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    if (tap != null)
                        touches.Add((shown, () => tap.SendTapped(text)));
                    lines.Add(tap != null ? $"<{shown}>" : shown);
                    break;
                case Button button:
                    touches.Add((button.Text, ((IButtonController)button).SendClicked));
                    lines.Add($"[{button.Text}]");
                    break;
                case Image image:
                    lines.Add("image " + Source(image.Source));
                    break;
                case SearchBar bar:
                    lines.Add($"search: [{bar.Text}]");
                    break;
                case ItemsView items:
                    foreach (var item in items.ItemsSource ?? new object[0])
                    {
                        // Every item gets a view built from the template and drawn, one after
                        // another, whereas Android's list creates views only for the rows that fit
                        // on screen.
                        var view = (View)items.ItemTemplate.CreateContent();
                        view.BindingContext = item;
                        var drawn = Draw(view);
                        lines.AddRange(drawn);
                        if (drawn.Count > 1)
                            lines.Add("");
                    }
                    break;
                case Grid grid:
                    foreach (var row in grid.Children.GroupBy(Grid.GetRow).OrderBy(r => r.Key))
                    {
                        var cells = row.OrderBy(Grid.GetColumn).Select(Draw).Where(c => c.Count > 0).ToList();
                        if (cells.Count > 1 && cells.All(c => c.Count == 1))
                            lines.Add(string.Join("   ", cells.Select(c => c[0])));
                        else
                            lines.AddRange(cells.SelectMany(c => c));
                    }
                    break;
                default:
                    foreach (var child in ((IElementController)element).LogicalChildren)
                        lines.AddRange(Draw(child));
                    break;
            }
            return lines;
        }

        // The app's main thread: what Device.BeginInvokeOnMainThread and awaits post runs here.
        private class MainLoop : SynchronizationContext
        {
            private readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue =
                new BlockingCollection<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

            public void RunWhile(Func<bool> busy)
            {
                // Android's main looper runs all the time, but here queued work runs only inside
                // this method, between commands, for at most 30 seconds per call. A page still
                // busy after that is printed as it stands, and work posted later waits for the
                // next command.
                var end = DateTime.UtcNow.AddSeconds(30);
                while (DateTime.UtcNow < end)
                {
                    if (queue.TryTake(out var work, 100))
                        work.Callback(work.State);
                    else if (!busy())
                        return;
                }
            }
        }
    }
}
