/*
 * Builds the app's root page, with Forms XAML compiled for the whole assembly. It has two tabs,
 * countries and about, and each tab is a NavigationPage so that its page can push further pages.
 */
using BrateRa.Covid19.AppCovid19.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace BrateRa.Covid19.AppCovid19
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            MainPage = new TabbedPage
            {
                Children =
                {
                    new NavigationPage(new CountriesPage()) { Title = "Países", IconImageSource = "tab_feed.png" },
                    new NavigationPage(new AboutPage()) { Title = "Acerca de", IconImageSource = "tab_about.png" },
                },
            };
        }
    }
}
