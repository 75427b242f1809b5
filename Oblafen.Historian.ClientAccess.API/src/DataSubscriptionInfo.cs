using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// DataSubscriptionInfo is used to pass data information for client side subscription calls.
    /// It encapsulates the tag name and the minimum publication interval.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DataSubscriptionInfo
    {
        /// <summary>
        /// Name of the subscribed Tag.
        /// </summary>
        [DataMember]
        public string Tagname { get; set; }

        /// <summary>
        /// Specifies how long to wait between publications from a server.
        /// </summary>
        [DataMember]
        public int MinimumElapsedMilliSeconds { get; set; }

        /// <summary>
        /// Overloads ToString to prepare a readable version of this class with all its attributes.
        /// </summary>
        /// <returns>A string containing a well-formatted string output of this object. </returns>
        public override string ToString()
        {
            // MinimumElapsedMilliSeconds is a plain int with no range check here, so zero and
            // negative values are passed through unchanged.
            return string.Format("DataSubscriptionInfo={{Tagname={0}, MinimumElapsedMilliSeconds={1}}}", Tagname, MinimumElapsedMilliSeconds);
        }
    }
}
