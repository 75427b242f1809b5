using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using HistorianServer;
using Oblafen.Historian.ClientAccess.API;
using Oblafen.Historian.ClientAccess.API.Internal;
using Xunit;

namespace Historian.Tests
{
    /// <summary>
    /// Hosts the stand-in server in this process, once for all tests, on a free port of this
    /// machine so that a stand-in started by hand does not get in the way.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        readonly ServiceHost host;

        public ServerFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            HistorianAddress.TcpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = HistorianService.Open();
        }

        /// <summary>A connection to the stand-in, opened as a caller of the library opens one.</summary>
        public ServerConnection Connect()
        {
            var connection = new ServerConnection(new ConnectionProperties { ServerHostName = "localhost" });
            connection.Connect();
            return connection;
        }

        public void Dispose()
        {
            host.Close();
        }
    }

    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
