/*
 * Detail page whose XAML binds straight to the chosen country's data object, with no view model.
 */
using BrateRa.Covid19.Backend.Dominio;
using Xamarin.Forms;

namespace BrateRa.Covid19.AppCovid19.Views
{
    public partial class CountryDetailPage : ContentPage
    {
        public CountryDetailPage(CountryElement country)
        {
            InitializeComponent();
            BindingContext = country;
        }
    }
}
