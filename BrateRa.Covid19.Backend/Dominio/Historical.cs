namespace BrateRa.Covid19.Backend.Dominio
{
    /// <summary>
    /// The API's "historical/{country}" answer.
    /// </summary>
    public class Historical
    {
        public string Country { get; set; }

        public Timeline Timeline { get; set; }
    }
}
