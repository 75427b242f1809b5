using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// Used to query system messages stored on the Historian.
    /// </summary>
    [Serializable]
    [DataContract(Name="MessageCriteria")]
    public class MessageCriteria
    {
        /// <summary>
        /// Message fields that can be queried against.
        /// </summary>
        [Flags]
        public enum PropertyFields
        {
            /**
             * All.
             */
            All = 0x1,
            /**
             * Time.
             */
            Time = 0x2,
            /**
             * Topic.
             */
            Topic = 0x4,
            /**
             * Username.
             */
            Username = 0x8,
            /**
             * Number
             */
            Number = 0x10,
            /**
             * Text
             */
            Text = 0x20,
            /**
             * Substitutions
             */
            Substitutions = 0x40
        };

        /// <summary>
        /// Which fields to include (and exclude) in the result of the query.
        /// </summary>
        [DataMember]
        public PropertyFields Properties
        {
            get;
            set;
        }

        /// <summary>
        /// The starting interval for the search (inclusive)
        /// </summary>
        [DataMember]
        public DateTime Start
        {
            get;
            set;
        }

        /// <summary>
        /// Determines the ending interval for the search (inclusive)
        /// </summary>
        [DataMember]
        public DateTime End
        {
            get;
            set;
        }

        /// <summary>
        /// Determines messages for specific topic will be returned.
        /// </summary>
        [DataMember]
        public Message.MessageTopic Topic
        {
            get;
            set;
        }

        /// <summary>
        /// Determines if messages with this username will be returned.
        /// </summary>
        [DataMember]
        public string Username
        {
            get;
            set;
        }

        /// <summary>
        /// Messages with this number be returned.
        /// </summary>
        [DataMember]
        public uint Number
        {
            get;
            set;
        }

        /// <summary>
        /// Wild card search on the message to return messages that match this
        /// string pattern.
        /// </summary>
        [DataMember]
        public string Text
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
            sb.Append("MessageCriteria={");
            // Properties and Topic print as flag names joined by commas when several bits are set.
            sb.AppendFormat("Properties={0}, Topic={1}, Number={2}", Properties, Topic, Number);
            // A Start or End equal to DateTime.MinValue counts as unset and is left out of the
            // text.
            if (Start != DateTime.MinValue)
                sb.AppendFormat(", Start={0}", Start.ToLocalTime());
            if (End != DateTime.MinValue)
                sb.AppendFormat(", End={0}", End.ToLocalTime());
            if (!string.IsNullOrEmpty(Username))
                sb.AppendFormat(", Username={0}", Username);
            if (!string.IsNullOrEmpty(Text))
                sb.AppendFormat(", Text={0}", Text);
            sb.Append("}");
            return sb.ToString();
        }
    }
}
