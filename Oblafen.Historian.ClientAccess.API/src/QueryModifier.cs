using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
// Text for a query modifier description

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// List of modifiers that affect processing a query.
    /// </summary>
    [Serializable]
    [DataContract(Name="QueryModifier")]
    public class QueryModifier : IExtensibleDataObject
    {
        /// <summary>
        /// Members unknown to this contract are held here during deserialisation, so a round trip
        /// keeps fields added by a newer service.
        /// </summary>
        private ExtensionDataObject theData;
        /// <summary>
        /// Data Contract extension data object.
        /// </summary>
        public virtual ExtensionDataObject ExtensionData
        {
            get
            {
                return theData;
            }
            set
            {
                theData = value;
            }
        }
        /// <summary>
        /// Name of the query modifier.
        /// </summary>
        [DataMember(Name="Name")]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Description of the query modifier.
        /// </summary>
        /// 
        [DataMember(Name="Description")]
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// DataContract deserialisation does not call this constructor. It exists for callers and
        /// for other serialisers.
        /// </summary>
        public QueryModifier()
        {
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Only the name is printed, followed by a newline. The description is left out.
            sb.AppendFormat("Name= {0}\n", Name);

            return sb.ToString();
        }

    }
}
