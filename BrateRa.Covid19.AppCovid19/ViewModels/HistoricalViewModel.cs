/*
 * Loads one country's daily history for the history page. The constructor sets the page title to
 * the country name and starts the load without awaiting it. The load merges the API's three
 * per-date series into one HistoricalDay per date and replaces Days, so the bound list redraws.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BrateRa.Covid19.Backend;
using BrateRa.Covid19.Backend.Dominio;

namespace BrateRa.Covid19.AppCovid19.ViewModels
{
    public class HistoricalViewModel : BaseViewModel
    {
        private readonly Covid19Client client = new Covid19Client();
        private ObservableCollection<HistoricalDay> days = new ObservableCollection<HistoricalDay>();

        public HistoricalViewModel(CountryElement country)
        {
            Title = country.Country;
            _ = LoadDays(country.Country);
        }

        public ObservableCollection<HistoricalDay> Days
        {
            get => days;
            set => SetProperty(ref days, value);
        }

        // A country the API has no history for (404) leaves the list empty.
        private Task LoadDays(string country) => RunBusy(async () =>
        {
            var timeline = (await client.GetHistoricalAsync(country)).Timeline;
            // Rows follow the cases series, and deaths and recovered are looked up by the same
            // date. A date missing from either of them throws; RunBusy catches the exception, and
            // Days stays as it was.
            Days = new ObservableCollection<HistoricalDay>(timeline.Cases.Select(day => new HistoricalDay
            {
                Date = day.Key,
                Cases = day.Value,
                Deaths = timeline.Deaths[day.Key],
                Recovered = timeline.Recovered[day.Key],
            }));
        });
    }

    /// <summary>
    /// One row of the history page.
    /// </summary>
    public class HistoricalDay
    {
        public DateTime Date { get; set; }

        public long Cases { get; set; }

        public long Deaths { get; set; }

        public long Recovered { get; set; }
    }
}
