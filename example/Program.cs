// Example caller of both libraries: creates two tags through ServerConnection, then writes and
// reads them through the ZendeLia adapter. Usage: Example.exe [server]
using System;
using System.Collections.Generic;
using Oblafen.Historian.ClientAccess.API;
using ZendeLia;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string server = args.Length > 0 ? args[0] : "localhost";
            string[] names = { "Example.Temperature", "Example.Pressure" };

            var connection = new ServerConnection(new ConnectionProperties { ServerHostName = server });
            connection.Connect();
            foreach (var name in names)
            {
                // Only names the server reports as free are added, so a second run leaves existing
                // tags unchanged and prints nothing for them.
                if (connection.ITags.NameAvailable(name))
                {
                    // Substring(8) drops the eight-character "Example." prefix, so
                    // Example.Temperature gets the description "Temperature of the example".
                    connection.ITags.Add(new Tag { Name = name, Description = name.Substring(8) + " of the example", DataType = Tag.NativeDataType.Double });
                    Console.WriteLine($"Added tag {name}");
                }
            }
            // The connection used for tag setup is closed before the adapter opens its own
            // connection to the same server.
            connection.Disconnect();

            var historian = new GEOblafenHistorian();
            if (!historian.Connect(server))
            {
                Console.WriteLine($"Could not connect to {server}: {historian.LastError}");
                return 1;
            }

            // End is today at the current whole hour, so a run at 14:37 gives an end of 14:00 and
            // a start of 10:00.
            var end = DateTime.Today.AddHours(DateTime.Now.Hour);
            var start = end.AddHours(-4);
            for (int n = 0; n < names.Length; n++)
            {
                var values = new Dictionary<DateTime, object>();
                // Steps of 15 minutes from start + 15 through end give 16 values, 10:15 through
                // 14:00 in that example. Each value is 20 × (n + 1) plus the quarter-hours since
                // start, so the first tag runs from 21 to 36 and the second from 41 to 56.
                for (var time = start.AddMinutes(15); time <= end; time = time.AddMinutes(15))
                    values[time] = 20.0 * (n + 1) + (time - start).TotalMinutes / 15;
                historian.WriteValues(names[n], values);
                Console.WriteLine($"Wrote {values.Count} values to {names[n]}: {string.Join(", ", values.Values)}");
            }

            Console.WriteLine("Tags: " + string.Join(", ", historian.GetTagList()));
            foreach (var info in historian.GetTagInfo(names))
                Console.WriteLine($"Tag {info.Name}: {info.Description}, {info.DataType}, on {info.Server}");

            foreach (var name in names)
            {
                var snapshot = historian.GetSnapshot(name);
                Console.WriteLine($"Snapshot of {name}: {snapshot.Value} at {snapshot.Date} ({snapshot.Quality})");
                Console.WriteLine($"Hourly averages of {name}:");
                // The hourly averages cover the same four hours that were just written.
                foreach (var value in historian.GetValues(name, start, end, Resolution.Hourly, SummaryType.Avg))
                    Console.WriteLine($"  {value.Date}: {value.Value} ({value.Quality})");
            }

            Console.WriteLine("Server version: " + historian.GetServerVersion());
            historian.Disconnect();
            return 0;
        }
    }
}
