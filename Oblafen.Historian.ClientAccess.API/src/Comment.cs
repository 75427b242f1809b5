using System;

using System.Text;
using System.Runtime.Serialization;

// This contract is used to encapsulate metadata for a comment or annotation.

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// A comment may be added as an annotation to a tag value.
    /// </summary>
    [Serializable]
    [DataContract(Name="Comment")]
    public class Comment
    {
        /// <summary>
        /// Default data type for comments, to be interpreted as a string.
        /// </summary>
        public const string StringDataTypeHint = "String";

        /// <summary>
        /// The time the comment was added.
        /// </summary>
        /// 
        [DataMember(Name = "T")]
        public DateTime Time
        {
            get;
            set;
        }

        /// <summary>
        /// The time the comment was stored by the Historian.
        /// </summary>
        /// 
        [DataMember(Name = "ST")]
        public DateTime StoredOnTime
        {
            get;
            set;
        }

        /// <summary>
        /// The username given by client when the comment was added.
        /// </summary>
        /// 
        [DataMember(Name = "SU")]
        public string SuppliedUsername
        {
            get;
            set;
        }

        /// <summary>
        /// The actual provider validated username used to identify the client when the comment was added.
        /// </summary>
        /// 
        [DataMember(Name = "U")]
        public string Username
        {
            get;
            set;
        }

        /// <summary>
        /// The hint as to the datatype to be used for the raw data.
        /// </summary>
        /// 
        [DataMember(Name = "H")]
        public string DatatypeHint
        {
            get;
            set;
        }

        /// <summary>
        /// The raw data, can be a string or other data type.
        /// </summary>
        [DataMember(Name = "D")]
        public byte[] Data
        {
            get;
            set;
        }

        /// <summary>
        /// Override default, so the tags will print out.
        /// </summary>
        /// <returns>Returns the tag as text.</returns>
        public override string ToString()
        {
            // Null Data is reported as "0 bytes" rather than throwing.
            string comment = string.Format("{0} bytes", (Data == null) ? 0 : Data.Length);

            // Strings are decoded as UTF-16 little-endian without a byte order mark. Data written
            // in another encoding would show as garbled text.
            Encoding encoding = new UnicodeEncoding();

            // The text is decoded only when the hint equals "String" exactly, using the current
            // culture's comparison. Any other hint, or missing data, prints the byte count
            // instead.
            if (DatatypeHint != null && Data != null && DatatypeHint.CompareTo(StringDataTypeHint) == 0)
                comment = encoding.GetString(Data);

            // Time is converted to local time for display only. A Time with unspecified kind is
            // treated as UTC by ToLocalTime, shifting it by the machine's offset.
            return String.Format("\"{0}\" by {1} @ {2}", comment, SuppliedUsername, Time.ToLocalTime());
        }
    }

}
