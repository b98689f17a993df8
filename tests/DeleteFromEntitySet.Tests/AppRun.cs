using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DeleteFromEntitySet.Tests
{
    /// <summary>
    /// Starts the ChinookService replacement on a free loopback port and runs App in the plug-in
    /// stand-in with typed lines, as example/ does; keeps the pages printed and the page's script.
    /// </summary>
    internal sealed class AppRun
    {
        public ChinookService.ChinookService Service { get; private set; }

        /// <summary>Each page as printed, after the typed line that led to it.</summary>
        public string[] Pages { get; private set; }

        /// <summary>What the app handed to the page's script engine.</summary>
        public string Script { get; private set; }

        public string LastPage => Pages.Last();

        public static string FreeAddress()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        public static AppRun Start(params string[] lines)
        {
            return Start(true, lines);
        }

        public static AppRun Start(bool withService, params string[] lines)
        {
            return Start(withService, () => new App(), lines);
        }

        public static AppRun Start(Func<App> createApp, params string[] lines)
        {
            return Start(true, createApp, lines);
        }

        private static AppRun Start(bool withService, Func<App> createApp, string[] lines)
        {
            var run = new AppRun();
            var address = FreeAddress();
            var output = new StringWriter();
            var script = new StringWriter();
            var error = Console.Error;
            run.Service = withService ? new ChinookService.ChinookService(address) : null;
            Console.SetError(script);
            try
            {
                Plugin.Run(createApp, new Uri(address), new StringReader(string.Join("\n", lines)), output);
            }
            finally
            {
                Console.SetError(error);
                run.Service?.Dispose();
            }
            run.Pages = output.ToString().Split("\n\n", StringSplitOptions.RemoveEmptyEntries);
            run.Script = script.ToString();
            return run;
        }

        /// <summary>The filled page that the app showed before the first typed line.</summary>
        public string StartPage => Pages[1];
    }
}
