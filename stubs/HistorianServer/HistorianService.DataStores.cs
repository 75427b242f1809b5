// Part of the stand-in for the historian server (see HistorianService.cs): the DataStores operations.
using System;
using System.Collections.Generic;
using System.Linq;
using Oblafen.Historian.ClientAccess.API;

namespace HistorianServer
{
    public partial class HistorianService
    {
        /// <summary>
        /// The name of a known data store; an empty name means the one marked default. Call it
        /// under Lock.
        /// </summary>
        static string StoreName(string dataStoreName)
        {
            if (string.IsNullOrEmpty(dataStoreName))
            {
                var store = dataStores.Values.FirstOrDefault(s => s.IsDefault);
                if (store == null)
                    throw HistorianFault.Create(Status.InvalidDataStore, "No data store is marked default");
                return store.Name;
            }
            if (!dataStores.TryGetValue(dataStoreName, out var named))
                throw HistorianFault.Create(Status.InvalidDataStore, "No data store named " + dataStoreName);
            return named.Name;
        }

        /// <summary>Whether a tag keeps its data in the named store; a tag naming no store uses the default one.</summary>
        static bool InStore(Tag tag, string store)
        {
            var name = tag.DataStoreName;
            if (string.IsNullOrEmpty(name))
                name = dataStores.Values.FirstOrDefault(s => s.IsDefault)?.Name;
            return string.Equals(name, store, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Only one data store is the default one.</summary>
        static void MakeDefault(DataStore store)
        {
            foreach (var other in dataStores.Values)
                other.IsDefault = false;
            store.IsDefault = true;
        }

        public void DataStoreAdd(string dataStoreName, bool isDefault, string description, DataStore.DataStorageType storageType)
        {
            lock (Lock)
            {
                if (string.IsNullOrEmpty(dataStoreName) || dataStores.ContainsKey(dataStoreName))
                    throw HistorianFault.Create(Status.InvalidDataStore, "Data store name missing or already in use: " + dataStoreName);
                var store = new DataStore
                {
                    Name = dataStoreName,
                    Description = description,
                    StorageType = storageType,
                    Id = Guid.NewGuid(),
                    State = DataStore.DataStoreState.DataStoreRunning
                };
                if (isDefault)
                    MakeDefault(store);
                dataStores[dataStoreName] = store;
            }
        }

        public void DataStoreQuery(string dataStoreMask, out List<DataStore> dataStores)
        {
            lock (Lock)
                dataStores = Page(HistorianService.dataStores.Values.Where(s => Like(s.Name, dataStoreMask)).OrderBy(s => s.Name, StringComparer.OrdinalIgnoreCase)
                    .Select(s => new DataStore
                    {
                        Name = s.Name,
                        Description = s.Description,
                        StorageType = s.StorageType,
                        IsSystem = s.IsSystem,
                        Id = s.Id,
                        State = s.State,
                        NumberOfTags = tags.Values.Count(t => InStore(t, s.Name)),
                        IsDefault = s.IsDefault
                    }));
        }

        public void DataStoreSet(string dataStoreName, bool isDefault, string description, DataStore.DataStorageType storageType)
        {
            lock (Lock)
            {
                var store = dataStores[StoreName(dataStoreName)];
                store.Description = description;
                store.StorageType = storageType;
                if (isDefault)
                    MakeDefault(store);
                else
                    store.IsDefault = false;
            }
        }

        public void DataStoreRename(string dataStoreName, string newdataStoreName)
        {
            List<Archive> moved;
            lock (Lock)
            {
                var store = dataStores[StoreName(dataStoreName)];
                if (string.IsNullOrEmpty(newdataStoreName) || (dataStores.ContainsKey(newdataStoreName) && !string.Equals(store.Name, newdataStoreName, StringComparison.OrdinalIgnoreCase)))
                    throw HistorianFault.Create(Status.InvalidDataStore, "Data store name missing or already in use: " + newdataStoreName);
                foreach (var tag in tags.Values.Where(t => string.Equals(t.DataStoreName, store.Name, StringComparison.OrdinalIgnoreCase)))
                    tag.DataStoreName = newdataStoreName;
                moved = ArchivesOf(store.Name);
                foreach (var archive in moved)
                    archive.DataStoreName = newdataStoreName;
                dataStores.Remove(store.Name);
                store.Name = newdataStoreName;
                dataStores[newdataStoreName] = store;
                moved = moved.Select(Copy).ToList();
            }
            if (moved.Count > 0)
                Notify("archive", "*", c => c.OnArchiveChanged(ChangeType.Modified, moved));
        }

        public void DataStoreDelete(string dataStoreName)
        {
            List<Archive> removed;
            lock (Lock)
            {
                var name = StoreName(dataStoreName);
                removed = ArchivesOf(name);
                archives.RemoveAll(removed.Contains);
                removed = removed.Select(Copy).ToList();
                dataStores.Remove(name);
            }
            if (removed.Count > 0)
                Notify("archive", "*", c => c.OnArchiveChanged(ChangeType.Deleted, removed));
        }
    }
}
