/*
 * Builds the endpoint address strings a client uses to reach the server over HTTP or net.tcp, and
 * defines four NetTcpBinding subclasses, each fixing one security setup. HistorianAddress holds
 * two static ports that start at the built-in defaults and may be replaced from application
 * settings when the type is first used. Every overload that omits a port reads those ports at call
 * time. Each net.tcp endpoint name has a matching binding class: Unsecured with UnsecuredBinding,
 * AnonymousSecured with SecuredAnonymousBinding, WindowsAuthentication with
 * WindowsAuthenticationBinding, and UsernameAuthentication with UsernameAuthenticationBinding.
 */
using System;
using System.ServiceModel;
using System.Configuration;

namespace Oblafen.Historian.ClientAccess.API.Internal
{
    public class UnsecuredBinding : NetTcpBinding
    {
        public UnsecuredBinding()
        {
            // No transport or message security is applied, so this binding only matches the
            // "Unsecured" endpoint path.
            Security.Mode = SecurityMode.None;
            TransferMode = TransferMode.Buffered;
        }
    }

    public class SecuredAnonymousBinding : NetTcpBinding
    {
        public SecuredAnonymousBinding()
        {
            // The transport is encrypted but the client sends no credential, which matches the
            // "AnonymousSecured" endpoint.
            Security.Mode = SecurityMode.Transport;
            Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
        }
    }

    public class WindowsAuthenticationBinding : NetTcpBinding
    {
        public WindowsAuthenticationBinding()
        {
            Security.Mode = SecurityMode.Transport;
            Security.Transport.ClientCredentialType = TcpClientCredentialType.Windows;
        }
    }

    public class UsernameAuthenticationBinding : NetTcpBinding
    {
        public UsernameAuthenticationBinding()
        {
            // The transport secures the channel, and the username and password travel as a message
            // credential.
            Security.Mode = SecurityMode.TransportWithMessageCredential;
            Security.Message.ClientCredentialType = MessageCredentialType.UserName;
        }
    }

    public class HistorianAddress
    {
        private const int DEFAULT_TCP_PORT = 13000;
        private const int DEFAULT_HTTP_PORT = 8008;
        private const string BASE_ADDRESS = "Oblafen/Historian";

        /// <summary>
        /// These are public and settable, so a value assigned later overrides both the default and
        /// the configured port for every overload that omits a port.
        /// </summary>
        public static int TcpPort { get; set; }
        public static int HttpPort { get; set; }

        /// <summary>
        /// Runs once before the first use of the type. A setting that is missing or not a valid
        /// integer leaves the default in place. The port number is not range-checked.
        /// </summary>
        static HistorianAddress()
        {
            TcpPort = HistorianAddress.DEFAULT_TCP_PORT;
            HttpPort = HistorianAddress.DEFAULT_HTTP_PORT;

            int port;
            // Check for custom TCP port setting
            string portString = ConfigurationManager.AppSettings["TcpPortNumber"];
            if (portString != null && int.TryParse(portString, out port))
            {
                TcpPort = port;
            }

            // Check for custom HTTP port setting
            portString = ConfigurationManager.AppSettings["HttpPortNumber"];
            if (portString != null && int.TryParse(portString, out port))
            {
                HttpPort = port;
            }
        }

        public static string Http(string server, int port)
        {
            return string.Format("http://{0}:{1}/{2}", server, port, BASE_ADDRESS);
        }

        public static string Http(string server)
        {
            return Http(server, HistorianAddress.HttpPort);
        }

        public static string Http(string server, int port, string address)
        {
            return String.Format("http://{0}:{1}/{2}/{3}", server, port, BASE_ADDRESS, address);
        }

        public static string Http(string server, string address)
        {
            return Http(server, HistorianAddress.HttpPort, address);
        }

        protected static string NetTcp(string server, int port, string address)
        {
            return string.Format("net.tcp://{0}:{1}/{2}/{3}", server, port, BASE_ADDRESS, address);
        }

        public static string UnsecuredNetTcp(string server, int port)
        {
            return NetTcp(server, port, "Unsecured");
        }

        public static string UnsecuredNetTcp(string server)
        {
            return UnsecuredNetTcp(server, HistorianAddress.TcpPort);
        }

        public static string SecuredAnonymousNetTcp(string server, int port)
        {
            return NetTcp(server, port, "AnonymousSecured");
        }

        public static string SecuredAnonymousNetTcp(string server)
        {
            return SecuredAnonymousNetTcp(server, HistorianAddress.TcpPort);
        }

        public static string UsernameAuthNetTcp(string server, int port)
        {
            return NetTcp(server, port, "UsernameAuthentication");
        }

        public static string UsernameAuthNetTcp(string server)
        {
            return UsernameAuthNetTcp(server, HistorianAddress.TcpPort);
        }

        public static string WindowsAuthNetTcp(string server, int port)
        {
            return NetTcp(server, port, "WindowsAuthentication");
        }

        public static string WindowsAuthNetTcp(string server)
        {
            return WindowsAuthNetTcp(server, HistorianAddress.TcpPort);
        }
    }

}
