/*
 * Runs a local HTTP stub over a temporary CSV file so that tests control the data the app and its
 * client read. The constructor writes the sample rows, picks a free port, starts the stub on it
 * and publishes its address in an environment variable. Write swaps the rows while the stub keeps
 * running, Dispose stops it and removes the file, and Until polls for a condition. Test
 * parallelization is turned off because every test sets the same process-wide variable and shared
 * app state.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrateRa.Covid19.Tests
{
    /// <summary>The statistics API stand-in on a free loopback port, serving a data file the test writes; COVID19_API_URL points at it.</summary>
    public sealed class Api : IDisposable
    {
        /// <summary>
        /// Spain has two days and Peru one, so tests can check both the latest figures and the
        /// day-over-day differences.
        /// </summary>
        public const string Sample =
            "Spain,ES,ESP,Europe,46754778,2020-11-08,1328832,38833,150376\n" +
            "Spain,ES,ESP,Europe,46754778,2020-11-09,1381218,39345,150376\n" +
            "Peru,PE,PER,South America,33050325,2020-11-09,922333,34992,853540\n";

        private readonly string dataFile = Path.GetTempFileName();
        private readonly HttpListener listener;

        public Api()
        {
            Write(Sample);
            // Port 0 lets the OS choose a free port, and stopping the TCP listener releases it so
            // the stub can bind to it.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)free.LocalEndpoint).Port}/";
            free.Stop();
            listener = CovidApiStub.Program.Start(url, dataFile);
            Environment.SetEnvironmentVariable("COVID19_API_URL", url);
        }

        /// <summary>
        /// Overwrites the whole file with the header row first, so each row passed in must end with
        /// a newline.
        /// </summary>
        public void Write(string rows) =>
            File.WriteAllText(dataFile, "country,iso2,iso3,continent,population,date,cases,deaths,recovered\n" + rows);

        public void Dispose()
        {
            listener.Close();
            File.Delete(dataFile);
        }

        /// <summary>
        /// Polls up to 200 times at 50 ms, about ten seconds, then asserts once more so that a
        /// timeout fails the test instead of returning quietly.
        /// </summary>
        public static async Task Until(Func<bool> condition)
        {
            for (var i = 0; i < 200 && !condition(); i++)
                await Task.Delay(50);
            Assert.True(condition());
        }
    }
}
