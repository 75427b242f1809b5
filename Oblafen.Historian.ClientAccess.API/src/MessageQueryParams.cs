using System.Linq;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// MessageQueryParams object is used to retrieve messages from an Historian.
    /// This object encapsulates the logical filters.
    /// MessageQueryParams also contains paging related message information to handle message pagination semantics.
    /// </summary> 
    public class MessageQueryParams : PagedQuery
    {
        /// <summary>
        /// Default constructor for the MessageQueryParams object.
        /// Initializes the Criteria object.
        /// </summary>
        public MessageQueryParams() : base()
        {
            // Criteria is formatted directly by ToString, so replacing it with null changes the
            // output rather than throwing.
            Criteria = new MessageCriteria();
        }

        /// <summary>
        /// Criteria to filter messages from the Historian. 
        /// </summary>
        public MessageCriteria Criteria { get; set; }

        /// <summary>
        /// Overloads ToString to prepare a readable version of this class with all its attributes.
        /// </summary>
        /// <returns>A string containing a well-formatted string output of this object. </returns>
        public override string ToString()
        {
            return string.Format("MessageQuery={{{0}{1}}}", base.ToString(), Criteria);
        }
    }
}
