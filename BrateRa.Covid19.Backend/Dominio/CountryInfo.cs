namespace BrateRa.Covid19.Backend.Dominio
{
    public class CountryInfo
    {
        public string Iso2 { get; set; }

        public string Iso3 { get; set; }

        /// <summary>
        /// Address of the country's flag image.
        /// </summary>
        public string Flag { get; set; }
    }
}
