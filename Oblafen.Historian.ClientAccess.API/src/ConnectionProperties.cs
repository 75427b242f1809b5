using System;
using System.Net;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// This class defines the connection properties for connecting to server.
    /// </summary>
    /// <seealso cref="ConnectionProperties"/>
    public class ConnectionProperties
    {	
        /// <summary>
        /// Gets or sets the hostname of the server.
        /// </summary>
        public string ServerHostName { get; set; }

        /// <summary>
        /// Gets or sets the username to be used in connecting to the server.
        /// </summary>	
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the password for authentication to the server.
        /// </summary>	
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the server certificate validation mode to
        /// use when a certificate is presented by the server.
        /// </summary>	
        public CertificateValidationMode ServerCertificateValidationMode { get; set; }

        /// <summary>
        /// Gets or sets the Maximum received message size	 
        /// </summary>
        public long MaxReceivedMessageSize { get; set; }

        /// <summary>
        /// Gets or sets the closed timeout value.
        /// </summary>
        public TimeSpan CloseTimeout { get; set; }

        /// <summary>
        /// Gets or sets the receive timeout Value.
        /// </summary>
        public TimeSpan ReceiveTimeout { get; set; }

        /// <summary>
        /// Gets or sets the Inactivity timeout value.
        /// </summary>
        public TimeSpan InactivityTimeout { get; set; }

        /// <summary>
        /// Gets or sets the open timeout value.
        /// </summary>
        public TimeSpan OpenTimeout { get; set; }

        /// <summary>
        /// Gets or sets the send timeout value.
        /// </summary>
        public TimeSpan SendTimeout { get; set; }

        /// <summary>
        /// Gets or sets indicating whether reliable messaging is enabled.
        /// </summary>
        public bool ReliableSessionEnabled { get; set; }

        /// <summary>
        /// Gets or sets the max Depth quota of the XmlReader.
        /// </summary>
        public int XmlReaderQuotaMaxDepth { get; set; }

        /// <summary>
        /// Gets or sets the Max String Content Length Quota.
        /// </summary>
        public int XmlReaderQuotaMaxStringContentLength { get; set; }

        /// <summary>
        /// Gets or sets the max array length quota.
        /// </summary>
        public int XmlReaderQuotaMaxArrayLength { get; set; }

        /// <summary>
        /// Gets or sets the max number of bytes returned for each read.
        /// </summary>
        public int XmlReaderQuotaMaxBytesPerRead { get; set; }

        /// <summary>
        /// Gets or sets the max number of different element and attribute names
        /// that are allowed in the name table. The name table is shared across multiple
        /// invocations of ReadObject(XmlReader) and WriteObject(XmlWriter, Object).
        /// If a name is added to the name table when the quota has been reached, a
        /// QuotaExceededException will be thrown and the deserialization or serialization
        /// will abort.
        /// </summary>
        public int XmlReaderQuotaMaxNameTableCharCount { get; set; }

        /// <summary>
        /// Gets or sets the max number of items the graph to be serialized can contain.
        /// </summary>
        public int MaxItemsInObjectGraph { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionProperties"/> class.
        /// </summary>
        public ConnectionProperties()
        {
            // The default host is the local machine's name, so a caller that never sets
            // ServerHostName connects to a server on the same machine.
            ServerHostName = Dns.GetHostName();
            // ChainTrust requires the server certificate to chain to a trusted root; a self-signed
            // server certificate fails unless this mode is changed.
            ServerCertificateValidationMode = CertificateValidationMode.ChainTrust;
            // 1073741824 bytes is 1 GiB (2^30); replies larger than this are rejected by the
            // binding.
            MaxReceivedMessageSize = 1073741824L;
            // The open, close, send and receive timeouts each default to one minute.
            CloseTimeout = new TimeSpan(0, 1, 0);
            OpenTimeout = new TimeSpan(0, 1, 0);
            SendTimeout = new TimeSpan(0, 1, 0);
            ReceiveTimeout = new TimeSpan(0, 1, 0);
            // The inactivity timeout is ten minutes, longer than the one-minute operation
            // timeouts, so an idle session outlasts any single call.
            InactivityTimeout = new TimeSpan(0, 10, 0);
            // Reliable messaging is off by default, so InactivityTimeout only matters once a
            // caller turns ReliableSessionEnabled on.
            ReliableSessionEnabled = false;

            // 32 is the maximum element nesting depth; a deeper reply graph fails to deserialize.
            XmlReaderQuotaMaxDepth = 32;
            // The string, array and object-graph limits are raised to 2^30 so large result sets
            // are not cut off by the reader quotas.
            XmlReaderQuotaMaxStringContentLength = 1073741824;
            XmlReaderQuotaMaxArrayLength = 1073741824;
            // 4096 bytes are read per call and the name table holds at most 16384 characters.
            XmlReaderQuotaMaxBytesPerRead = 4096;
            XmlReaderQuotaMaxNameTableCharCount = 16384;
            MaxItemsInObjectGraph = 1073741824;
        }

    }
}
