using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ServiceModel;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// DataStore manager interface.
    /// </summary>
    public interface IDataStores
    {
        /// <summary>
        /// Method to Add a DataStore to the Historian database
        /// </summary>
        /// <param name="dataStoreName">Indicates the unique name for the DataStore</param>
        /// <param name="isDefault">Indicates if the DataStore being added is the default DataStore. Indicates true if it is default, false if otherwise.</param>
        /// <param name="description">Indicates the Description for the DataStore.</param>
        /// <param name="storageType">Indicates the Data Storage type for the DataStore. Indicates Basic or Extended Data Storage</param> 
        void Add(string dataStoreName, bool isDefault, string description, DataStore.DataStorageType storageType);

        /// <summary>Queries and retrieves all DataStore's specified with the mask.</summary>
        /// <param name="dataStoreMask">Indicates the name of the DataStore to Query for. Accepts a name mask.</param>
        /// <param name="dataStores">Indicates the List of DataStore's information that were retrieved from the Query.</param>
        void Query(string dataStoreMask, out List<DataStore> dataStores);

        /// <summary>Method to change the name of an existing DataStore</summary>
        /// <param name="oldname">Indicates the old name for the TypeName selected for renaming</param>
        /// <param name="newname">Indicates the new name for the DataStore selected for renaming</param> 
        void Rename(string oldname, string newname);

        /// <summary>Method to modify the modifiable properties of an existing DataStore</summary>
        /// <param name="dataStoreName">Indicates the unique name for the DataStore</param>
        /// <param name="isDefault">Indicates if the DataStore being added is the default DataStore. Indicates true if it is default, false if otherwise.</param>
        /// <param name="description">Indicates the Description for the DataStore.</param>
        /// <param name="storageType">Indicates the Data Storage type for the DataStore. Indicates Basic or Extended Data Storage</param> 
        void Set(string dataStoreName, bool isDefault, string description, DataStore.DataStorageType storageType);

        /// <summary>Method to Delete an existing DataStore.</summary>
        /// <param name="dataStoreName">Indicates the name of the DataStore to be deleted.</param>
        void Delete(string dataStoreName);
    }
}
