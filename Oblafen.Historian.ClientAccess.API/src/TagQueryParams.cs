using System.Linq;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// TagQueryParams object is used to retrieve metadata from an Historian.
    /// This object encapsulates the logical, physical and event based filters as well as the metadata categories that need
    /// to be retrieved.
    /// TagQueryParams also contains paging related metadata information to handle Metadata pagination semantics.
    /// </summary> 
    public class TagQueryParams : PagedQuery
    {
        /// <summary>
        /// Default constructor for the TagQuery object.
        /// Initializes the Criteria object and also sets the categories to Tag.Categories.Basic.
        /// </summary>
        public TagQueryParams() : base()
        {
            // Criteria is never null after construction unless a caller assigns null, and ToString
            // formats it directly.
            Criteria = new TagCriteria();
            // Categories must be set here, since a query created with the default constructor
            // would otherwise carry the enum's zero value rather than Basic.
            Categories= Tag.Categories.Basic;
        }

        /// <summary>
        /// Criteria to filter Tags from the Historian. 
        /// </summary> 
        public TagCriteria Criteria { get; set; }

        /// <summary>
        /// Tag categories to retrieve for this query. 
        /// </summary> 
        public Tag.Categories Categories { get; set; }

        /// <summary>
        /// Whether or not to include Historian internal Tags.
        /// </summary>
        public bool IncludeInternal { get; set; }

        /// <summary>
        /// Overloads ToString to prepare a readable version of this class with all its attributes.
        /// </summary>
        /// <returns>A string containing a well-formatted string output of this object. </returns>
        public override string ToString()
        {
            // The doubled braces are escapes for literal braces in string.Format, and no separator
            // is placed between base.ToString() and Criteria, so base.ToString() supplies any
            // punctuation it needs.
            return string.Format("TagQuery={{{0}{1}, Categories={2}, IncludeInternal={3}}}", base.ToString(), Criteria, Categories, IncludeInternal);
        }
    }    
}
