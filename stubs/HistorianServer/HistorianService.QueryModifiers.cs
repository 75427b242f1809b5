using System;
using System.Collections.Generic;
using Oblafen.Historian.ClientAccess.API;

namespace HistorianServer
{
    public partial class HistorianService
    {
        public void QueryModifiersQuery(out List<QueryModifier> queryModifiers)
        {
            throw NotYet();
        }

        public void CriteriaFromString(string CriteriaString, ref DataCriteria criteria)
        {
            throw NotYet();
        }
    }
}
