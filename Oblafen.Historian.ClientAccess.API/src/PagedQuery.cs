using Oblafen.Historian.ClientAccess.API.Internal;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// PagedQuery is a base class for all queries that need paging support.
    /// </summary>
    /// <remarks>PagedQuery internally handles the paging operations. All implementations of this object need to handle
    /// paging semantics through different end point subclasses.
    /// </remarks>
    public abstract class PagedQuery : PagedOperationInfo
    {
        /// <summary>
        /// Returns true is paged query is in continuation mode and more results are available.
        /// </summary>
        public bool Continuation { get { return Token != 0; } }

        /// <summary>
        /// Default constructor for the PagedQuery.
        /// </summary>
        protected PagedQuery()
        {
        }
    }
}
