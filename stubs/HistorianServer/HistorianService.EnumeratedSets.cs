using System;
using System.Collections.Generic;
using Oblafen.Historian.ClientAccess.API;

namespace HistorianServer
{
    public partial class HistorianService
    {
        public void EnumeratedSetAdd(EnumeratedSet enumeratedSet)
        {
            throw NotYet();
        }

        public void EnumeratedSetPut(EnumeratedSet enumeratedSet)
        {
            throw NotYet();
        }

        public void EnumeratedSetRename(string setname, string newsetname)
        {
            throw NotYet();
        }

        public void EnumeratedSetGet(string enumeratedSetName, out EnumeratedSet enumeratedSet)
        {
            throw NotYet();
        }

        public void EnumeratedSetQuery(string enumeratedSetMask, out List<EnumeratedSet> enumeratedSets)
        {
            throw NotYet();
        }

        public void EnumeratedSetDelete(string enumeratedSetName)
        {
            throw NotYet();
        }

        public void EnumeratedSetSubscribe(string enumeratedSetName)
        {
            throw NotYet();
        }

        public void EnumeratedSetUnsubscribe(string enumeratedSetName)
        {
            throw NotYet();
        }
    }
}
