// Part of the stand-in for the historian server (see HistorianService.cs): the EnumeratedSets operations.
using System;
using System.Collections.Generic;
using System.Linq;
using Oblafen.Historian.ClientAccess.API;

namespace HistorianServer
{
    public partial class HistorianService
    {
        public void EnumeratedSetAdd(EnumeratedSet enumeratedSet)
        {
            lock (Lock)
            {
                if (string.IsNullOrEmpty(enumeratedSet?.Name) || enumeratedSets.ContainsKey(enumeratedSet.Name))
                    throw HistorianFault.Create(Status.InvalidEnumeratedSet, "Enumerated set name missing or already in use: " + enumeratedSet?.Name);
                Stamp(enumeratedSet);
                enumeratedSets[enumeratedSet.Name] = enumeratedSet;
            }
            Notify("enumset", enumeratedSet.Name, c => c.OnEnumeratedSetChanged(ChangeType.Added, new List<EnumeratedSet> { enumeratedSet }));
        }

        public void EnumeratedSetPut(EnumeratedSet enumeratedSet)
        {
            lock (Lock)
            {
                FindEnumeratedSet(enumeratedSet?.Name);
                Stamp(enumeratedSet);
                enumeratedSets[enumeratedSet.Name] = enumeratedSet;
            }
            Notify("enumset", enumeratedSet.Name, c => c.OnEnumeratedSetChanged(ChangeType.Modified, new List<EnumeratedSet> { enumeratedSet }));
        }

        public void EnumeratedSetRename(string setname, string newsetname)
        {
            EnumeratedSet set;
            lock (Lock)
            {
                set = FindEnumeratedSet(setname);
                if (string.IsNullOrEmpty(newsetname) || (enumeratedSets.ContainsKey(newsetname) && !string.Equals(setname, newsetname, StringComparison.OrdinalIgnoreCase)))
                    throw HistorianFault.Create(Status.InvalidEnumeratedSet, "New enumerated set name missing or already in use: " + newsetname);
                enumeratedSets.Remove(setname);
                set.Name = newsetname;
                Stamp(set);
                enumeratedSets[newsetname] = set;
            }
            Notify("enumset", setname, c => c.OnEnumeratedSetChanged(ChangeType.Renamed, new List<EnumeratedSet> { set }));
        }

        public void EnumeratedSetGet(string enumeratedSetName, out EnumeratedSet enumeratedSet)
        {
            lock (Lock)
                enumeratedSet = Counted(FindEnumeratedSet(enumeratedSetName));
        }

        public void EnumeratedSetQuery(string enumeratedSetMask, out List<EnumeratedSet> enumeratedSets)
        {
            lock (Lock)
                enumeratedSets = Page(HistorianService.enumeratedSets.Values.Where(s => Like(s.Name, enumeratedSetMask))
                    .OrderBy(s => s.Name, StringComparer.OrdinalIgnoreCase).Select(Counted));
        }

        public void EnumeratedSetDelete(string enumeratedSetName)
        {
            EnumeratedSet set;
            lock (Lock)
            {
                set = FindEnumeratedSet(enumeratedSetName);
                enumeratedSets.Remove(enumeratedSetName);
            }
            Notify("enumset", set.Name, c => c.OnEnumeratedSetChanged(ChangeType.Deleted, new List<EnumeratedSet> { set }));
        }

        public void EnumeratedSetSubscribe(string enumeratedSetName)
        {
            Subscribe("enumset", enumeratedSetName);
        }

        public void EnumeratedSetUnsubscribe(string enumeratedSetName)
        {
            Unsubscribe("enumset", enumeratedSetName);
        }

        /// <summary>The stored set of that name, or an InvalidEnumeratedSet fault; call under Lock.</summary>
        static EnumeratedSet FindEnumeratedSet(string name)
        {
            if (name == null || !enumeratedSets.TryGetValue(name, out var set))
                throw HistorianFault.Create(Status.InvalidEnumeratedSet, "No such enumerated set: " + name);
            return set;
        }

        static void Stamp(EnumeratedSet set)
        {
            set.LastModifiedTime = DateTime.UtcNow;
            set.LastModifiedUser = User;
        }

        /// <summary>The set with its count of the tags that name it; call under Lock.</summary>
        static EnumeratedSet Counted(EnumeratedSet set)
        {
            set.NumberOfTagReferences = References(Tag.Property.EnumeratedSetName, set.Name);
            return set;
        }

        /// <summary>How many stored tags name this set or type in that property; call under Lock.</summary>
        static int References(Tag.Property property, string name)
        {
            return tags.Values.Count(t => t.TryGetValue(property, out var value) && string.Equals(value as string, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
