/*
 * Data object filled from the API's country list by Json.NET, which matches JSON keys to these
 * properties regardless of case; counts are whole numbers.
 */
namespace BrateRa.Covid19.Backend.Dominio
{
    /// <summary>
    /// One item of the API's "countries" answer.
    /// </summary>
    public class CountryElement
    {
        public string Country { get; set; }

        public CountryInfo CountryInfo { get; set; }

        public string Continent { get; set; }

        public long Cases { get; set; }

        public long TodayCases { get; set; }

        public long Deaths { get; set; }

        public long TodayDeaths { get; set; }

        public long Recovered { get; set; }

        public long Active { get; set; }

        public long Population { get; set; }
    }
}
