/*
 * Loads this page's compiled XAML layout, then binds it to a view model that receives the page's
 * navigation service.
 */
using BrateRa.Covid19.AppCovid19.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrateRa.Covid19.AppCovid19.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CountriesPage : ContentPage
    {
        private CountriesViewModel viewModel;

        public CountriesPage()
        {
            InitializeComponent();
            // The same view model instance is kept in the field and used as the binding context.
            BindingContext = viewModel = new CountriesViewModel(Navigation);
        }
    }
}
