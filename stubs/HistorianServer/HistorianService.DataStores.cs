using System;
using System.Collections.Generic;
using Oblafen.Historian.ClientAccess.API;

namespace HistorianServer
{
    public partial class HistorianService
    {
        public void DataStoreAdd(string dataStoreName, bool isDefault, string description, DataStore.DataStorageType storageType)
        {
            throw NotYet();
        }

        public void DataStoreQuery(string dataStoreMask, out List<DataStore> dataStores)
        {
            throw NotYet();
        }

        public void DataStoreSet(string dataStoreName, bool isDefault, string description, DataStore.DataStorageType storageType)
        {
            throw NotYet();
        }

        public void DataStoreRename(string dataStoreName, string newdataStoreName)
        {
            throw NotYet();
        }

        public void DataStoreDelete(string dataStoreName)
        {
            throw NotYet();
        }
    }
}
