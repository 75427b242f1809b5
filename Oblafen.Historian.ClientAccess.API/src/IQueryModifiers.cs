using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// Query Modifiers interface
    /// </summary>
    public interface IQueryModifiers
    {
        /// <summary>Retrieves a list of available query modifiers supported on the server.</summary>
        void Query(out List<QueryModifier> queryModifiers);

        /// <summary>Queries a criteria string and returns the corresponding DataCriteria.</summary>
        bool CriteriaFromString(string criteriaString, ref DataCriteria criteria);
    }
}
