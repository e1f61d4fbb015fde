using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BrateRa.Covid19.Backend.Dominio;
using Newtonsoft.Json;

namespace BrateRa.Covid19.Backend
{
    /// <summary>
    /// Reads the COVID-19 statistics API; its address is COVID19_API_URL, else the public one.
    /// </summary>
    public class Covid19Client
    {
        private static readonly HttpClient http = new HttpClient();

        private readonly string baseUrl;

        public Covid19Client()
        {
            baseUrl = Environment.GetEnvironmentVariable("COVID19_API_URL") ?? "https://disease.sh/v3/covid-19/";
        }

        public Task<List<CountryElement>> GetCountriesAsync()
        {
            return GetAsync<List<CountryElement>>("countries");
        }

        /// <summary>
        /// The country's last 30 days; throws HttpRequestException when the API has no history for it (404).
        /// </summary>
        public Task<Historical> GetHistoricalAsync(string country)
        {
            return GetAsync<Historical>("historical/" + Uri.EscapeDataString(country) + "?lastdays=30");
        }

        private async Task<T> GetAsync<T>(string path)
        {
            using (var response = await http.GetAsync(baseUrl + path))
            {
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
            }
        }
    }
}
