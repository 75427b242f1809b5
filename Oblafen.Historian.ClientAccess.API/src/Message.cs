using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// A message object returned from the Historian.
    /// </summary>
    [Serializable]
    [DataContract(Name="Message")]
    public class Message
    {

        /// <summary>
        /// Each message has a topic associated with it.
        /// </summary>
        [Flags]
        public enum MessageTopic
        {
            /// <summary>
            /// Connection related
            /// </summary>
            Connections = 0x1,
            /// <summary>
            /// Configuration related
            /// </summary>
            Configuration = 0x2,
            /// <summary>
            /// General
            /// </summary>
            General = 0x4,
            /// <summary>
            /// Service error.
            /// </summary>
            ServiceControl = 0x8,
            /// <summary>
            /// Performance issue detected.
            /// </summary>
            Performance = 0x10,
            /// <summary>
            /// General security.
            /// </summary>
            Security = 0x20,
            /// <summary>
            /// Data store tag history.
            /// </summary>
            DataStoreTagHistory = 0x40,
            /// <summary>
            /// All
            /// </summary>
            All = 0x7F,
            /// <summary>
            /// Sum of messages: Connections, Configuration, General, DataStoreTagHistory.
            /// </summary>
            Messages = Connections | Configuration | General | DataStoreTagHistory,
            /// <summary>
            /// Sum of alerts: ServiceControl, Performance, Security.
            /// </summary>
            Alerts = ServiceControl | Performance | Security
        };

        /// <summary>
        /// The timestamp of the message.
        /// </summary>
        [DataMember(Name="Time")]
        public DateTime Time
        {
            get;
            set;
        }

        /// <summary>
        /// An associated topic with this message.
        /// </summary>
        [DataMember(Name="Topic")]
        public MessageTopic Topic
        {
            get;
            set;
        }

        /// <summary>
        /// An associated Username.
        /// </summary>
        [DataMember(Name="Username")]
        public string Username
        {
            get;
            set;
        }

        /// <summary>
        /// An associated Number.
        /// </summary>
        [DataMember(Name="Number")]
        public uint Number
        {
            get;
            set;
        }

        /// <summary>
        /// The text of the message.
        /// </summary>
        [DataMember(Name="Text")]
        public string Text
        {
            get;
            set;
        }

        /**
         * Substitutions that are a part of the text string
         * Might not be present in all messages.
         */
        /// <summary>
        /// Message substitutions.
        /// </summary>
        [DataMember(Name="Substitutions")]
        public string[] Substitutions
        {
            get;
            set;
        }

        /// <summary>
        /// Override default, so the message is understandable.
        /// </summary>
        /// <returns>Returns the message as a string.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // The doubled braces print a literal "{". The closing "}" is added after the optional
            // substitutions.
            sb.AppendFormat("Message={{Time={0}, Topic={1}, Username={2}, Number={3}, Text={4}", Time.ToLocalTime(), Topic, Username, Number, Text);
            // Null or empty substitutions are left out so that short messages stay compact.
            if (Substitutions != null && Substitutions.Length > 0)
            {
                sb.AppendFormat(", Substitutions={0}", string.Join(", ", Substitutions));
            }
            sb.Append("}");
            return sb.ToString();
        }
    }
}
