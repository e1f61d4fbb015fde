// Stand-in for the members of Xamarin.Forms.Platform.Android that the head calls; it can't be had here
// (it needs Android). Forms.Init gives Xamarin.Forms its platform services, as the Android one does.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>
        /// The Android Forms.Init also sets up renderers and fonts and keeps the activity as its
        /// context; this one ignores both arguments and only installs platform services and a
        /// resource provider.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle)
        {
            Device.PlatformServices = new AndroidPlatformServices(SynchronizationContext.Current);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }

        private class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        private class AndroidPlatformServices : IPlatformServices
        {
            private readonly SynchronizationContext mainThread;

            public AndroidPlatformServices(SynchronizationContext mainThread) => this.mainThread = mainThread;

            public string RuntimePlatform => Device.Android;

            public bool IsInvokeRequired => mainThread != null && SynchronizationContext.Current != mainThread;

            /// <summary>
            /// Always Light here; on Android the theme follows the device's dark-mode setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action)
            {
                if (IsInvokeRequired)
                    mainThread.Post(_ => action(), null);
                else
                    action();
            }

            // Android starts the browser; here the address is printed.
            public void OpenUriAction(Uri uri) => Console.WriteLine($"[Android] opening {uri}");

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();

            /// <summary>
            /// On Android, tickers and timers work and drive animations and Device.StartTimer. Here
            /// they throw NotSupportedException, as do several other services from here down to
            /// StartTimer.
            /// </summary>
            public Ticker CreateTicker() => throw new NotSupportedException();

            public string GetHash(string input) => throw new NotSupportedException();

            public string GetMD5Hash(string input) => throw new NotSupportedException();

            public Color GetNamedColor(string name) => throw new NotSupportedException();

            // Font sizes in sp for Forms' named sizes.
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10,
                NamedSize.Caption => 12,
                NamedSize.Medium or NamedSize.Body or NamedSize.Subtitle => 16,
                NamedSize.Large => 22,
                NamedSize.Title => 24,
                NamedSize.Header => 96,
                _ => 14,
            };

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

            public void QuitApplication() => throw new NotSupportedException();

            public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
        }

        // The app's private folder, where UriImageSource keeps its cache folder.
        private class AppStore : IIsolatedStorageFile
        {
            private static readonly string root = Path.Combine(Path.GetTempPath(), "appcovid19-store");

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Path.Combine(root, path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Path.Combine(root, path)));

            public Task<bool> GetFileExistsAsync(string path) => throw new NotSupportedException();

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => throw new NotSupportedException();

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => throw new NotSupportedException();

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => throw new NotSupportedException();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        // Android renders the application's MainPage from here; the device program draws it as text.
        protected void LoadApplication(Application application) => Application.SetCurrentApplication(application);
    }
}
