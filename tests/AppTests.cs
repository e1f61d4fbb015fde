/*
 * Drives the Xamarin.Forms app from its launch through its tabs, list, search, refresh and
 * navigation, and checks the view models against the rows the stub serves. Each test creates its
 * Api before calling Start, because the app reads the stub's address from the environment variable
 * that the Api constructor sets. Start returns the countries tab and its view model once the first
 * load has finished. Find locates controls in the visual tree, and tests then fire them through
 * the Forms controller interfaces rather than through a renderer.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using BrateRa.Covid19.AppCovid19.Droid;
using BrateRa.Covid19.AppCovid19.ViewModels;
using BrateRa.Covid19.AppCovid19.Views;
using BrateRa.Covid19.Backend.Dominio;
using Xamarin.Forms;
using Xunit;

namespace BrateRa.Covid19.Tests
{
    public class AppTests
    {
        // Starts the app as the device does and waits for the countries page to load. The app gets no main
        // thread, so Forms applies bindings at once instead of posting them to xunit's context.
        private static async Task<(NavigationPage Tab, CountriesViewModel Model)> Start()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            Activity.Launch(typeof(MainActivity).Assembly);
            // The first tab is a NavigationPage whose root page carries the countries view model
            // as its binding context.
            var tab = (NavigationPage)((TabbedPage)Application.Current.MainPage).Children[0];
            var model = (CountriesViewModel)tab.RootPage.BindingContext;
            // Waiting on both conditions means the wait ends only after a load has finished and
            // produced rows.
            await Api.Until(() => !model.IsBusy && model.Countries.Count > 0);
            return (tab, model);
        }

        /// <summary>
        /// First throws if the element has no descendant of type T, which fails the calling test.
        /// </summary>
        private static T Find<T>(Element element) => ((IElementController)element).Descendants().OfType<T>().First();

        // Touches a link of the country's item, drawn from the list's template as the renderer draws it.
        private static void Tap(NavigationPage tab, CountryElement country, string text)
        {
            // A fresh copy built from the template is used rather than a rendered cell, so setting
            // its binding context is what ties the link to this country.
            var item = (View)Find<CollectionView>(tab.RootPage).ItemTemplate.CreateContent();
            item.BindingContext = country;
            // Single requires exactly one label with this text, and exactly one tap recognizer on
            // it.
            var link = ((IElementController)item).Descendants().OfType<Label>().Single(l => l.Text == text);
            link.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(link);
        }

        [Fact]
        public async Task MainActivityShowsBothTabsAndAboutOpensTheSource()
        {
            using var api = new Api();
            await Start();

            var tabs = (TabbedPage)Application.Current.MainPage;
            // The icons must come in this order, with the feed first and the about page second.
            Assert.Equal(new[] { "tab_feed.png", "tab_about.png" }, tabs.Children.Select(t => ((FileImageSource)t.IconImageSource).File));
            Assert.IsType<CountriesPage>(((NavigationPage)tabs.Children[0]).RootPage);
            var about = Assert.IsType<AboutPage>(((NavigationPage)tabs.Children[1]).RootPage);
            Assert.Equal("Acerca de", about.Title);

            // Clicking the about button writes the link to the console, so the output is captured
            // and the original writer is restored before the assertion.
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            ((IButtonController)Find<Button>(about)).SendClicked();
            Console.SetOut(console);
            Assert.Contains("https://www.worldometers.info/coronavirus/", output.ToString());
        }

        [Fact]
        public async Task ListLoadsAndRefreshLoadsWhatTheServerNowServes()
        {
            using var api = new Api();
            var (tab, model) = await Start();
            // Spain's two rows give a single entry, and the order follows the file.
            Assert.Equal(new[] { "Spain", "Peru" }, model.Countries.Select(c => c.Country));

            // Adds Italy to the file, and the stub serves the new rows on the next request.
            api.Write(Api.Sample + "Italy,IT,ITA,Europe,60461826,2020-11-09,960373,41750,362098\n");
            // Setting IsRefreshing is what starts the refresh, as a pull gesture would.
            Find<RefreshView>(tab.RootPage).IsRefreshing = true;

            await Api.Until(() => !model.IsBusy && model.Countries.Count == 3);
        }

        [Fact]
        public async Task SearchKeepsNamesHoldingTheTextAndEmptyShowsAll()
        {
            using var api = new Api();
            var (tab, model) = await Start();
            var bar = Find<SearchBar>(tab.RootPage);

            // "PE" occurs in "Peru" in any letter case but not in "Spain", so only Peru remains.
            bar.Text = "PE";
            ((ISearchBarController)bar).OnSearchButtonPressed();
            Assert.Equal(new[] { "Peru" }, model.Countries.Select(c => c.Country));

            // Empty text brings back the full list of two countries.
            bar.Text = "";
            ((ISearchBarController)bar).OnSearchButtonPressed();
            Assert.Equal(2, model.Countries.Count);
        }

        [Fact]
        public async Task DetailShowsTheTappedCountry()
        {
            using var api = new Api();
            var (tab, model) = await Start();

            // Index 1 is Peru, following the file order.
            Tap(tab, model.Countries[1], "Ver detalles");

            // Navigation completes asynchronously, so the test polls for the pushed page.
            await Api.Until(() => tab.CurrentPage is CountryDetailPage);
            // The detail page is bound to the same instance that was tapped, not to a copy.
            Assert.Same(model.Countries[1], tab.CurrentPage.BindingContext);
            Assert.Equal("Peru", tab.CurrentPage.Title);
        }

        [Fact]
        public async Task HistoryListsTheDaysOfTheTappedCountryAndNoneForAnUnknownOne()
        {
            using var api = new Api();
            var (tab, model) = await Start();

            Tap(tab, model.Countries[0], "Ver historial");

            await Api.Until(() => tab.CurrentPage is HistoricalPage);
            var history = (HistoricalViewModel)tab.CurrentPage.BindingContext;
            // Spain's two rows become two days, and the title shows the tapped country.
            await Api.Until(() => !history.IsBusy && history.Days.Count == 2);
            Assert.Equal("Spain", tab.CurrentPage.Title);
            // Days[1] holds the later date, so the days are in ascending order.
            Assert.Equal((new DateTime(2020, 11, 9), 1381218, 39345, 150376),
                (history.Days[1].Date, history.Days[1].Cases, history.Days[1].Deaths, history.Days[1].Recovered));

            // Built directly, the model loads on construction; the client throws for an unknown
            // name, yet the model must end not busy with no days.
            var unknown = new HistoricalViewModel(new CountryElement { Country = "Atlantis" });
            await Api.Until(() => !unknown.IsBusy);
            Assert.Empty(unknown.Days);
        }
    }
}
