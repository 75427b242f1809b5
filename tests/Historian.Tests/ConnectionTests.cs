/*
 * Checks the connection layer. One part uses a ServerConnection directly and checks its tracing to
 * a log file. Another uses the wrapper class, which connects, reuses a session when only the
 * letter case of host and user differs, reconnects after a loss and reads the server version. A
 * last test covers server-wide options and statistics. Some checks use reflection to reach the
 * private _serverConn field and SessionId property, to compare the connection behind the wrapper
 * or look up the version the server sent.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using HistorianServer;
using Oblafen.Historian.ClientAccess.API;
using Xunit;
using ZendeLia;

namespace Historian.Tests
{
    [Collection("Server")]
    public class ConnectionTests
    {
        readonly ServerFixture server;

        public ConnectionTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Copies each character into a new SecureString; the result is neither made read-only nor
        /// disposed here.
        /// </summary>
        static SecureString Secure(string text)
        {
            var secure = new SecureString();
            foreach (char c in text)
                secure.AppendChar(c);
            return secure;
        }

        /// <summary>
        /// Reads the wrapper's private _serverConn field; if that field did not exist, GetField
        /// would return null and the call would throw.
        /// </summary>
        static ServerConnection ConnectionOf(GEOblafenHistorian historian)
        {
            return (ServerConnection)typeof(GEOblafenHistorian).GetField("_serverConn", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(historian);
        }

        [Fact]
        public void ServerConnectionConnectsExchangesVersionsAndDisconnects()
        {
            var connection = new ServerConnection(new ConnectionProperties { ServerHostName = "localhost" });
            // Disposing a connection that never connected does nothing.
            new ServerConnection(new ConnectionProperties()).Dispose();
            bool opened = false, closed = false;
            connection.Opened += (s, e) => opened = true;
            connection.Closed += (s, e) => closed = true;

            // Opened must be raised before Connect returns, since it is checked right after;
            // Disconnect likewise must raise Closed.
            connection.Connect();
            Assert.True(connection.IsConnected());
            Assert.True(opened);
            // The server version that ClientMessageContext recorded for this session must equal
            // the version of the assembly defining VersionHeader.
            var session = (string)typeof(ServerConnection).GetProperty("SessionId", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(connection);
            Assert.Equal(typeof(VersionHeader).Assembly.GetName().Version, ClientMessageContext.GetServerVersion(session));

            connection.Disconnect();
            Assert.False(connection.IsConnected());
            Assert.True(closed);
        }

        [Fact]
        public void TracingLogsCallsAndMessagesToAFile()
        {
            // The static constructor reads the level from the settings (none: Off) before it is set here.
            new ServerConnection(new ConnectionProperties());
            // The .log files present beforehand are listed so the new one can be found by
            // difference; Single fails if tracing wrote none or more than one.
            var before = Directory.GetFiles(".", "*.log");
            Tracer.Level = TraceLevel.Verbose;
            try
            {
                // The same connection connects again, before and after it disconnects.
                var connection = server.Connect();
                connection.Connect();
                connection.Disconnect();
                connection.Connect();
                connection.Disconnect();
            }
            finally
            {
                // Tracing is turned off in finally, so later tests in the collection write no
                // logs.
                Tracer.Level = TraceLevel.Off;
            }

            var log = Directory.GetFiles(".", "*.log").Except(before).Single();
            var text = File.ReadAllText(log);
            // The log is deleted before the assertions, so a failed check leaves no file behind.
            File.Delete(log);
            // The log must hold the connect attempt, the reply action of Connect in a dumped
            // message, and the marker written when tracing ends.
            Assert.Contains("Attempting Connect(localhost)", text);
            Assert.Contains("IHistorian/ConnectResponse</a:Action>", text);
            Assert.Contains("Tracing end", text);
        }

        [Fact]
        public void GEOblafenHistorianConnectsReusesAndDisconnects()
        {
            var historian = new GEOblafenHistorian();
            Assert.True(historian.Connect("localhost"));
            Assert.True(historian.IsConnected());
            // LoggedInUser may carry a domain before a backslash or slash, so only its last part
            // is compared with the local user name.
            Assert.Equal(Environment.UserName, historian.LoggedInUser.Split('\\', '/')[historian.LoggedInUser.Split('\\', '/').Length - 1]);
            Assert.Equal("Connected", historian.Status);

            Assert.True(historian.Connect("localhost", Secure("operator"), Secure("secret")));
            Assert.Equal("operator", historian.LoggedInUser);
            var session = ConnectionOf(historian);
            // A host and user that differ only in letter case reuse the very same ServerConnection
            // instance.
            Assert.True(historian.Connect("LOCALHOST", Secure("Operator"), Secure("secret")));
            Assert.Same(session, ConnectionOf(historian));

            Assert.True(historian.Disconnect());
            Assert.False(historian.IsConnected());
            Assert.Equal("Disconnected", historian.Status);
        }

        [Fact]
        public void GEOblafenHistorianReadsTheServerVersion()
        {
            var historian = new GEOblafenHistorian();
            // Before any connection the version is an empty Version, 0.0.
            Assert.Equal(new Version(), historian.GetServerVersion());

            historian.Connect("localhost");
            // Once connected, it is the server assembly's version, and the string form is that
            // version's ToString.
            var version = typeof(HistorianService).Assembly.GetName().Version;
            Assert.Equal(version, historian.GetServerVersion());
            Assert.Equal(version.ToString(), historian.GetServerVersionString());
            historian.Disconnect();
        }

        [Fact]
        public void GEOblafenHistorianReconnectsAndLogsWhenTheConnectionCloses()
        {
            var historian = new GEOblafenHistorian();
            historian.Connect("localhost");
            var lost = ConnectionOf(historian);
            var log = new StringWriter();
            var stderr = Console.Error;
            // Standard error is captured while the connection closes and is restored in finally.
            Console.SetError(log);
            try
            {
                // Disconnecting the inner connection directly, not through the wrapper, must make
                // the wrapper connect again through a new ServerConnection and log both the close
                // and the reconnection.
                lost.Disconnect();
            }
            finally
            {
                Console.SetError(stderr);
            }

            Assert.True(historian.IsConnected());
            Assert.NotSame(lost, ConnectionOf(historian));
            Assert.Contains("Connection to server was closed.", log.ToString());
            Assert.Contains("Reconnection successful", log.ToString());
            historian.Disconnect();
        }

        [Fact]
        public void ServerOptionsCalculationsConfigurationAndStatistics()
        {
            var connection = server.Connect();
            var iserver = connection.IServer;

            // Options are kept per data store: the value set for Store1 is not seen for Store2,
            // which gives null.
            iserver.SetOption(HistorianOption.ArchiveDefaultPath, "/data/archives", "Store1");
            Assert.Equal("/data/archives", iserver.GetOption(HistorianOption.ArchiveDefaultPath, "Store1"));
            Assert.Null(iserver.GetOption(HistorianOption.ArchiveDefaultPath, "Store2"));

            // The library maps a name to a script; the script stored under "Double" must come back
            // verbatim.
            iserver.SetCalcLibrary(new Calculations { { "Double", "Result = CurrentValue(\"T1\") * 2" } });
            Assert.Equal("Result = CurrentValue(\"T1\") * 2", iserver.GetCalcLibrary()["Double"]);

            // ActualUsers counts connected sessions, so opening a second connection raises it by
            // one.
            var users = iserver.GetConfiguration().ActualUsers;
            var second = server.Connect();
            Assert.Equal(users + 1, iserver.GetConfiguration().ActualUsers);
            Assert.Equal(typeof(HistorianService).Assembly.GetName().Version.ToString(), iserver.GetConfiguration().ServerVersion);

            iserver.GetStatistics(out var statistics);
            // Free space comes from the server's disk and must be positive; the membership check
            // needs only the Readers bit.
            Assert.True(statistics.FreeSpaceMB > 0);
            Assert.Equal(HistorianGroupMembership.Readers, iserver.GetSecurityGroupMembership() & HistorianGroupMembership.Readers);

            second.Disconnect();
            connection.Disconnect();
        }
    }
}
