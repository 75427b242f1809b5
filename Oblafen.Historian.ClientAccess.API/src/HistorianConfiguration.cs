using System.Runtime.Serialization;
using System.Text;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// This class contains the configuration of a Historian Server.
    /// </summary>
    [DataContract]
    public class HistorianConfiguration
    {
        #region Variables
        /// <summary>
        /// Specified the last modified time of the Tag database.
        /// </summary>
        [DataMember]
        public System.DateTime TagsLastModifiedTime;

        /// <summary>
        /// Specified the user name of the last person to modify the Tag database.
        /// </summary>
        [DataMember]
        public string TagsLastModifiedUser;

        /// <summary>
        /// Specified the last modified time of the Collector database.
        /// </summary>
        [DataMember]
        public System.DateTime CollectorsLastModifiedTime;

        /// <summary>
        /// Specified the user name of the last person to modify the Collector database.
        /// </summary>
        [DataMember]
        public string CollectorsLastModifiedUser;

        /// <summary>
        /// Specifies the number of users licensed to use the server.
        /// </summary>
        [DataMember]
        public uint MaxUsers;

        /// <summary>
        /// Specifies the actual number of users using the server.
        /// </summary>
        [DataMember]
        public uint ActualUsers;

        /// <summary>
        /// Specifies the number of tags licensed to be configured on the server.
        /// </summary>
        [DataMember]
        public long MaxTags;

        /// <summary>
        /// Specifies the actual number of tags configured on the server.
        /// </summary>
        [DataMember]
        public long ActualTags;

        /// <summary>
        /// Specifies the version of the server.
        /// </summary>
        [DataMember]
        public string ServerVersion;

        /// <summary>
        /// Specified the features licensed on the server.
        /// </summary>
        [DataMember]
        public LicensedFeatures Features;

        /// <summary>
        /// Specified the use of Historian Server Type.
        /// </summary>
        [DataMember(Name = "ProductType")]
        public HistorianType ProductType { get; set; }

        /// <summary>
        /// Specified the last modified time of the Enumerated Set or Digital State database.
        /// </summary>
        [DataMember]
        public System.DateTime EnumeratedSetLastModifiedTime;

        /// <summary>
        /// Specified the user name of the last person to modify the Enumerated Set or Digital State database.
        /// </summary>
        [DataMember]
        public string EnumeratedSetLastModifiedUser;

        /// <summary>
        /// Specifies the maximum number of tags to be licensed to be configured on Typical Scada Buffer DataStores.
        /// All Scada Buffer Stores may be assigned only a limited number of tags
        /// with durations >= <see cref="LicensedScadaBufferDuration"/>.
        /// </summary>
        [DataMember]
        public long MaxScadaBufferTags;

        /// <summary>
        /// Specifies the actual number of tags configured on the server with Scada Buffers.
        /// </summary>
        [DataMember]
        public long ActualScadaBufferTags;

        /// <summary>
        /// Specifies the maximum number of DataStores allowed to be created.
        /// </summary>
        [DataMember]
        public long MaxDataStores;

        /// <summary>
        /// Specifies the maximum Scada Buffer duration licensed.
        /// </summary>
        [DataMember]
        public long LicensedScadaBufferDuration;
        
        /// <summary>
        /// Property specifies the Number of Scada Data Stores created/Configured.
        /// </summary>
        [DataMember]
        public long ActualDataStores;

        #endregion // Variables

        /// <summary>
        /// Enum for the Kind of Licensed Features available for Historian.
        /// </summary>
        /// <seealso cref="HistorianConfiguration.Features"/>	
        [System.Flags]
        public enum LicensedFeatures : long
        {
            /// <summary>
            /// Electronic Signature Licensed.
            /// </summary>	
            ElectronicSignatures = 0x01,

            /// <summary>
            /// Calculation Collector Licensed.
            /// </summary>	
            CalculationCollector = 0x02,

            /// <summary>
            /// Server to Server Collector Licensed.
            /// </summary>	
            ServerToServerCollector = 0x04,

            /// <summary>
            /// Collector Redundancy Licensed.
            /// </summary>	
            CollectorRedundancy = 0x08,

            /// <summary>
            /// HDAServer Licensed.
            /// </summary>	
            HDAServer = 0x10,

            /// <summary>
            /// Historical Data Stores Licensed.
            /// </summary>	
            HistoricalDataStores = 0x20,

            /// <summary>
            /// Scada Buffer Data Stores Licensed.
            /// </summary>	
            ScadaBufferDataStores = 0x40,

            /// <summary>
            /// Microsecond Support Licensed.
            /// </summary>	
            MicrosecondSupport = 0x80,

            /// <summary>
            /// Server to Server Distribution Collector Licensed.
            /// </summary>	  
            ServerToServerDistributor = 0x100
        }

        /// <summary>
        /// Overriden method for Printing.
        /// </summary>
        /// <returns>A String representation of the Object.</returns>
        public override string ToString()
        {
            // The text is built line by line with the platform newline so it can be printed or
            // logged as a multi-line block.
            StringBuilder sb = new StringBuilder();
            
            // ServerVersion may be null; AppendFormat prints a null argument as an empty string,
            // so the line still appears.
            sb.AppendFormat("Server version: {0}{1}", ServerVersion, System.Environment.NewLine);
            
            // Only the two known product types print a line; any other numeric value of
            // HistorianType leaves the product type out of the text rather than throwing.
            if (ProductType == HistorianType.PlantHistorian)
            {
                sb.AppendFormat("Product Type: Plant Historian{0}", System.Environment.NewLine);
            }
            else if (ProductType == HistorianType.ScadaHistorian)
            {
                sb.AppendFormat("Product Type: Scada Historian{0}", System.Environment.NewLine);
            }

            // Each licence line shows the actual count first and the licensed limit second, for
            // example "Tags: 1200 of 5000 licensed".
            sb.AppendFormat("Connections: {0} of {1} licensed{2}", ActualUsers,
                            MaxUsers, System.Environment.NewLine);
            sb.AppendFormat("Tags: {0} of {1} licensed{2}", ActualTags,
                            MaxTags, System.Environment.NewLine);
            sb.AppendFormat("Scada Buffer Tags: {0} of {1} licensed{2}", ActualScadaBufferTags,
                            MaxScadaBufferTags, System.Environment.NewLine);
            // The modification times are converted with ToLocalTime, which treats a value of
            // Unspecified kind as UTC, so these lines show the client's local time.
            sb.AppendFormat("Tags last modified {0} by {1}{2}", TagsLastModifiedTime.ToLocalTime(), TagsLastModifiedUser, System.Environment.NewLine);
            // An unset DateTime is DateTime.MinValue; converting it to local time in a zone east
            // of UTC would move it below the minimum, so the platform clamps it instead of
            // throwing.
            sb.AppendFormat("Enumerated set last modified {0} by {1}{2}", EnumeratedSetLastModifiedTime.ToLocalTime(), EnumeratedSetLastModifiedUser, System.Environment.NewLine);
            sb.AppendFormat("Collectors last modified {0} by {1}{2}", CollectorsLastModifiedTime.ToLocalTime(), CollectorsLastModifiedUser, System.Environment.NewLine);
            // Features is a flags enum, so a combination prints as a comma-separated list of
            // names, for example "CalculationCollector, HDAServer"; bits without a name print as a
            // number.
            sb.AppendFormat("Licensed features: {0}{1}", Features, System.Environment.NewLine);
            // The label says Max but the actual count of data stores is printed first, matching
            // the other licence lines.
            sb.AppendFormat("Max DataStores: {0} of {1} licensed{2}", ActualDataStores,
                            MaxDataStores, System.Environment.NewLine);
            // The duration is printed with a "Days" unit, so LicensedScadaBufferDuration is read
            // here as a count of days.
            sb.AppendFormat("Licensed Scada Buffer Duration: {0} Days{1}", LicensedScadaBufferDuration,
                            System.Environment.NewLine);

            // The result always ends with a newline, because every line appended above ends with
            // one.
            return sb.ToString();
        }

        /// <summary>
        /// Enum for the Historian Server Type Available.
        /// </summary>
        /// <seealso cref="HistorianConfiguration.ProductType"/>	
        public enum HistorianType
        {
            /// <summary>
            /// Plant Historian Server.
            /// </summary>	
            PlantHistorian,  	

            /// <summary>
            /// Scada Historian type of server.
            /// </summary>	
            ScadaHistorian  
        }
    }
}
