using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BrateRa.Covid19.AppCovid19.Views;
using BrateRa.Covid19.Backend;
using BrateRa.Covid19.Backend.Dominio;
using Xamarin.Forms;

namespace BrateRa.Covid19.AppCovid19.ViewModels
{
    public class CountriesViewModel : BaseViewModel
    {
        private readonly Covid19Client client = new Covid19Client();
        private List<CountryElement> loaded = new List<CountryElement>();
        private ObservableCollection<CountryElement> countries = new ObservableCollection<CountryElement>();
        private CountryElement selectCountrie;
        private Task loading = Task.CompletedTask;
        private string searchText;

        public CountriesViewModel(INavigation navigation)
        {
            ReloadCommand = new Command(async () => await Load());
            PerformSearch = new Command<string>(Search);
            CommandDetail = new Command<CountryElement>(async country => await navigation.PushAsync(new CountryDetailPage(country)));
            CommandHistorical = new Command<CountryElement>(async country => await navigation.PushAsync(new HistoricalPage(country)));
            _ = Load();
        }

        public ObservableCollection<CountryElement> Countries
        {
            get => countries;
            set => SetProperty(ref countries, value);
        }

        public CountryElement SelectCountrie
        {
            get => selectCountrie;
            set => SetProperty(ref selectCountrie, value);
        }

        public ICommand ReloadCommand { get; }

        public ICommand PerformSearch { get; }

        public ICommand CommandDetail { get; }

        public ICommand CommandHistorical { get; }

        // A reload while a load is under way joins it: when the page binds, the RefreshView takes IsBusy
        // (true while the first load runs) as IsRefreshing and so runs ReloadCommand.
        private Task Load() => loading = loading.IsCompleted ? LoadCountries() : loading;

        // Not skipped when IsBusy is already true: the RefreshView sets it before it runs ReloadCommand.
        private Task LoadCountries() => RunBusy(async () =>
        {
            loaded = await client.GetCountriesAsync();
            Search(searchText);
        });

        // Shows the loaded countries whose name holds the text; a reload keeps the search.
        private void Search(string text)
        {
            searchText = text;
            Countries = new ObservableCollection<CountryElement>(string.IsNullOrWhiteSpace(text)
                ? loaded
                : loaded.Where(c => c.Country.IndexOf(text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0));
        }
    }
}
