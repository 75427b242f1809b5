using System.Runtime.Serialization;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// A simple header to carry API version.
    /// </summary>
    [DataContract]
    public class VersionHeader
    {
        /// <summary>
        /// The name and namespace together identify the header, and the client and server
        /// inspectors both look it up by this exact pair.
        /// </summary>
        public const string HeaderName = "CA_Version_Header";
        public const string HeaderNameSpace = "CA_Headers";

        public VersionHeader(System.Version version)
        {
            this.Version = version;
        }

        /// <summary>
        /// Protocol version
        /// </summary>
        [DataMember]
        public System.Version Version { get; set; }
    };
}
