using System.Linq;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// ArchiveQueryParams object is used to retrieve archive states from an Historian.
    /// This object encapsulates the namemask.
    /// ArchiveQueryParams also contains paging related archive information to handle Archive object pagination semantics.
    /// </summary> 
    public class ArchiveQueryParams : PagedQuery
    {
        /// <summary>
        /// Default constructor for the ArchiveQueryParams object.
        /// Sets the namemask to *.
        /// </summary>
        public ArchiveQueryParams() : base()
        {
            // "*" is the default so that an unchanged query covers every archive. The value is
            // sent as it is and is not checked here.
            Namemask = "*";
        }

        /// <summary>
        /// Namemask to filter Archive from Historian. 
        /// </summary> 
        public string Namemask { get; set; }

        /// <summary>
        /// Overloads ToString to prepare a readable version of this class with all its attributes.
        /// </summary>
        /// <returns>A string containing a well-formatted string output of this object. </returns>
        public override string ToString()
        {
            return string.Format("ArchiveQuery={{{0}Mask={1}}}", base.ToString(), Namemask);
        }
    }
}
