// Stand-in for the public COVID-19 statistics API (disease.sh v3), which no machine here reaches.
// Serves "countries" and "historical/{country}?lastdays=N" on the address it is given, computed at each
// request from a data file (format in README.md), so that an edited file is served at the next request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;

namespace CovidApiStub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: covid-api http://127.0.0.1:PORT/ DATA.csv");
                Environment.Exit(2);
            }
            Start(args[0], args[1]);
            Console.WriteLine($"covid-api: serving {args[1]} on {args[0]}");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        /// <summary>Starts serving on prefix (http://127.0.0.1:PORT/) from dataFile, on a background thread.</summary>
        public static HttpListener Start(string prefix, string dataFile)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new System.Threading.Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (HttpListenerException) { return; }
                    catch (ObjectDisposedException) { return; }
                    Answer(context, dataFile);
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void Answer(HttpListenerContext context, string dataFile)
        {
            var path = context.Request.Url.AbsolutePath.TrimEnd('/');
            var countries = Read(dataFile);
            object body;
            var status = 200;
            if (path.EndsWith("/countries"))
            {
                body = countries.Select(CountryItem);
            }
            else if (path.Contains("/historical/"))
            {
                var name = Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1));
                // The public API also accepts ISO2 and ISO3 codes here; this one matches only the
                // name, ignoring case, so a code gets the 404 below.
                var country = countries.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
                var lastDays = int.TryParse(context.Request.QueryString["lastdays"], out var n) ? n : 30;
                if (country == null)
                {
                    status = 404;
                    body = new { message = "Country not found or doesn't have any historical data" };
                }
                else
                {
                    body = HistoricalItem(country, lastDays);
                }
            }
            else
            {
                status = 404;
                body = new { message = "Not found" };
            }
            var bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(body));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static object CountryItem(CountryData c)
        {
            var last = c.Days[^1];
            var before = c.Days.Count > 1 ? c.Days[^2] : new Day();
            // The public API's item has many more fields, such as the update time, tests,
            // per-million figures and coordinates in countryInfo; this one produces only the
            // fields that CountryElement and CountryInfo declare.
            return new
            {
                country = c.Name,
                countryInfo = new { iso2 = c.Iso2, iso3 = c.Iso3, flag = $"https://disease.sh/assets/img/flags/{c.Iso2.ToLowerInvariant()}.png" },
                continent = c.Continent,
                cases = last.Cases,
                todayCases = last.Cases - before.Cases,
                deaths = last.Deaths,
                todayDeaths = last.Deaths - before.Deaths,
                recovered = last.Recovered,
                active = last.Cases - last.Deaths - last.Recovered,
                population = c.Population,
            };
        }

        private static object HistoricalItem(CountryData c, int lastDays)
        {
            var days = c.Days.Skip(Math.Max(0, c.Days.Count - lastDays)).ToList();
            Dictionary<string, long> ByDate(Func<Day, long> value) =>
                days.ToDictionary(d => d.Date.ToString("M/d/yy", CultureInfo.InvariantCulture), value);
            // The public API's answer also carries a province field, which is absent here.
            return new
            {
                country = c.Name,
                timeline = new { cases = ByDate(d => d.Cases), deaths = ByDate(d => d.Deaths), recovered = ByDate(d => d.Recovered) },
            };
        }

        /// <summary>Reads the data file: a header line, then country,iso2,iso3,continent,population,date,cases,deaths,recovered.</summary>
        private static List<CountryData> Read(string dataFile)
        {
            var countries = new List<CountryData>();
            foreach (var line in File.ReadLines(dataFile).Skip(1).Where(l => l.Trim().Length > 0))
            {
                var f = line.Split(',').Select(x => x.Trim()).ToArray();
                var country = countries.FirstOrDefault(c => c.Name == f[0]);
                if (country == null)
                {
                    country = new CountryData { Name = f[0], Iso2 = f[1], Iso3 = f[2], Continent = f[3], Population = long.Parse(f[4]) };
                    countries.Add(country);
                }
                country.Days.Add(new Day
                {
                    Date = DateTime.ParseExact(f[5], "yyyy-MM-dd", CultureInfo.InvariantCulture),
                    Cases = long.Parse(f[6]),
                    Deaths = long.Parse(f[7]),
                    Recovered = long.Parse(f[8]),
                });
            }
            return countries;
        }

        private class CountryData
        {
            public string Name, Iso2, Iso3, Continent;
            public long Population;
            public List<Day> Days = new List<Day>();
        }

        private class Day
        {
            public DateTime Date;
            public long Cases, Deaths, Recovered;
        }
    }
}
