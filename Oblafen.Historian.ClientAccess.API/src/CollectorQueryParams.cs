using System.Linq;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// CollectorQueryParams object is used to retrieve collector states from an Historian.
    /// This object encapsulates the namemask and the collector state categories.
    /// CollectorQueryParams also contains paging related collector information to handle Collector object pagination semantics.
    /// </summary> 
    public class CollectorQueryParams : PagedQuery
    {
        /// <summary>
        /// Default constructor for the CollectorQueryParams object.
        /// Sets the namemask to * and the categories to Collector.Categories.Basic.
        /// </summary>
        public CollectorQueryParams() : base()
        {
            // "*" is the default namemask so that an unchanged query covers every collector.
            Namemask = "*";
            // Set explicitly, so a query left unchanged asks for basic categories rather than the
            // enum's zero value.
            Categories = Collector.Categories.Basic;
        }

        /// <summary>
        /// Namemask to filter Collector from Historian. 
        /// </summary> 
        public string Namemask { get; set; }

        /// <summary>
        /// Collector state categories to retrieve for this query. 
        /// </summary> 
        public Collector.Categories Categories { get; set; }

        /// <summary>
        /// Overloads ToString to prepare a readable version of this class with all its attributes.
        /// </summary>
        /// <returns>A string containing a well-formatted string output of this object. </returns>
        public override string ToString()
        {
            // base.ToString() supplies the paging details and comes directly before "Mask=" with
            // no separator.
            return string.Format("CollectorQuery={{{0}Mask={1}, Categories={2}}}", base.ToString(), Namemask, Categories);
        }
    }
}
