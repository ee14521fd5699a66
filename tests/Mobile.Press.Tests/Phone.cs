using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mobile.Press.Tests
{
    /// <summary>
    /// The replacement news service, started once on a free port, and the app's head started as a
    /// user starts it, on a data folder of the test's own.
    /// </summary>
    public static class Phone
    {
        private static readonly StringWriter ServiceLog = new StringWriter();

        public static readonly string Service = StartService();

        /// <summary>A proxy address where nothing listens: the service is down.</summary>
        public static readonly string Down = ClosedAddress();

        private static string StartService()
        {
            Console.SetOut(TextWriter.Synchronized(ServiceLog));
            var data = Path.Combine(AppContext.BaseDirectory, "data.json");
            return NewsService.NewsService.Start(data, 0).Urls.First();
        }

        private static string ClosedAddress()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return $"http://127.0.0.1:{port}";
        }

        public static string NewDataFolder() => Directory.CreateTempSubdirectory("mobile-press-").FullName;

        /// <summary>What the service has written since the mark.</summary>
        public static string ServiceSaid(int mark) => ServiceLog.ToString().Substring(mark);

        public static int ServiceMark => ServiceLog.ToString().Length;

        /// <summary>Starts the app with the commands as its input and returns all that it printed.</summary>
        public static string Run(string dataFolder, string commands, string proxy = null, params string[] args)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            start.ArgumentList.Add(typeof(Head.Program).Assembly.Location);
            args.ToList().ForEach(start.ArgumentList.Add);
            start.Environment["XDG_DATA_HOME"] = dataFolder;
            start.Environment["http_proxy"] = proxy ?? Service;
            using var process = Process.Start(start);
            var output = process.StandardOutput.ReadToEndAsync();
            var errors = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(commands);
            process.StandardInput.Close();
            Assert.True(process.WaitForExit(120_000), "the app did not quit");
            return output.Result + errors.Result;
        }

        /// <summary>The screen printed after the last command.</summary>
        public static string LastScreen(string output) => output.Substring(output.LastIndexOf("== ", StringComparison.Ordinal));
    }
}
