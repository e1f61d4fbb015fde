/*
 * Calls Covid19Client directly against the stub and checks how the CSV rows become domain objects,
 * including values derived from more than one day.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BrateRa.Covid19.Backend;
using Xunit;

namespace BrateRa.Covid19.Tests
{
    public class BackendTests
    {
        [Fact]
        public async Task CountriesAreReadIntoDominio()
        {
            using var api = new Api();

            // Spain comes first, following the file order.
            var spain = (await new Covid19Client().GetCountriesAsync()).First();

            Assert.Equal("Spain", spain.Country);
            Assert.Equal("Europe", spain.Continent);
            // The flag address ends in the lower-cased ISO2 code of the country.
            Assert.EndsWith("/es.png", spain.CountryInfo.Flag);
            // Taken from the latest day: today's cases are 1381218 − 1328832 = 52386, today's
            // deaths are 39345 − 38833 = 512, and active cases are 1381218 − 39345 − 150376 =
            // 1191497.
            Assert.Equal(new long[] { 1381218, 52386, 39345, 512, 150376, 1191497, 46754778 },
                new[] { spain.Cases, spain.TodayCases, spain.Deaths, spain.TodayDeaths, spain.Recovered, spain.Active, spain.Population });
        }

        [Fact]
        public async Task HistoricalIsReadByDateAndItsNotFoundReachesTheCaller()
        {
            using var api = new Api();
            var client = new Covid19Client();

            // The name in lower case still matches, and the result carries the name as it appears
            // in the file.
            var historical = await client.GetHistoricalAsync("spain");

            Assert.Equal("Spain", historical.Country);
            // The dates are keyed in ascending order.
            Assert.Equal(new[] { new DateTime(2020, 11, 8), new DateTime(2020, 11, 9) }, historical.Timeline.Cases.Keys);
            Assert.Equal(39345, historical.Timeline.Deaths[new DateTime(2020, 11, 9)]);
            Assert.Equal(150376, historical.Timeline.Recovered[new DateTime(2020, 11, 9)]);
            // A country with no rows reaches the caller as an HttpRequestException.
            await Assert.ThrowsAsync<HttpRequestException>(() => client.GetHistoricalAsync("Atlantis"));
        }
    }
}
