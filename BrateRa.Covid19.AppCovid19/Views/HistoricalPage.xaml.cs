/*
 * History page for one country; its own view model starts loading that country's daily figures as
 * the page is built.
 */
using BrateRa.Covid19.AppCovid19.ViewModels;
using BrateRa.Covid19.Backend.Dominio;
using Xamarin.Forms;

namespace BrateRa.Covid19.AppCovid19.Views
{
    public partial class HistoricalPage : ContentPage
    {
        public HistoricalPage(CountryElement country)
        {
            InitializeComponent();
            BindingContext = new HistoricalViewModel(country);
        }
    }
}
