// Part of the stand-in for the historian server (see HistorianService.cs): the QueryModifiers operations.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Oblafen.Historian.ClientAccess.API;

namespace HistorianServer
{
    public partial class HistorianService
    {
        /// <summary>
        /// The modifiers the library's criteria parser knows. The parser keeps them only privately:
        /// a map from each code to its bit, and an enum naming each bit. Both are read from it
        /// here, so the list is the parser's own; the description is the bit's name and value.
        /// </summary>
        public void QueryModifiersQuery(out List<QueryModifier> queryModifiers)
        {
            var parser = typeof(CCriteriaStringModifier);
            var codes = (Dictionary<string, int>)parser.GetField("QuerymodifierModeMap", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(new CCriteriaStringModifier());
            var bits = parser.GetNestedType("QueryModifiers", BindingFlags.NonPublic);
            queryModifiers = codes.OrderBy(c => c.Value)
                .Select(c => new QueryModifier { Name = c.Key, Description = string.Format("{0} (value {1})", Enum.GetName(bits, c.Value), 1L << c.Value) })
                .ToList();
        }

        public void CriteriaFromString(string CriteriaString, ref DataCriteria criteria)
        {
            if (criteria == null)
                throw HistorianFault.Create(Status.ArgumentNullException, "No criteria sent");
            if (string.IsNullOrWhiteSpace(CriteriaString) || !new CCriteriaStringModifier().CriteriaFromString(CriteriaString, ref criteria))
                throw HistorianFault.Create(Status.ArgumentException, "Unknown sampling or calculation mode: " + CriteriaString);
        }
    }
}
