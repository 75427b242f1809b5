using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.ServiceModel;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// EnumeratedSet subscription handler.
    /// </summary>
    /// <param name="changetype"></param>
    /// <param name="enumeratedSets"></param> 
    public delegate void EnumeratedSetChangedHandler(ChangeType changetype, List<EnumeratedSet> enumeratedSets);

    /// <summary>
    /// EnumeratedSetsInterf
    /// </summary>
    public interface IEnumeratedSets
    {
        /// <summary>Event handler to receive enumerated set change notifications.</summary> 
        event EnumeratedSetChangedHandler EnumeratedSetChangedEvent;

        /// <summary>Method to Add an EnumeratedSet to the Historian database</summary>
        /// <param name="enumeratedSet">Object for an EnumeratedSet which has a unique name across all enumerated sets and a list of key-value pairs where keys can be duplicated at different indices.</param>
        void Add(EnumeratedSet enumeratedSet);

        /// <summary>Method to modify all the modifiable properties of an EnumeratedSet defined in the Historian database</summary>
        /// <param name="enumeratedSet">Object for an EnumeratedSet which has a unique name across all enumerated sets and a list of key-value pairs where keys can be duplicated at different indices.</param>
        void Set(EnumeratedSet enumeratedSet);

        /// <summary>Method to Retrieve the entire definition of a specific EnumeratedSet</summary>
        /// <param name="enumeratedSetName">Indicates the unique name for the enumerated set selected for retrieval</param>
        /// <param name="enumeratedSet">Object for an EnumeratedSet containing the unique name and list of key-value pairs.</param>  
        void Get(string enumeratedSetName, out EnumeratedSet enumeratedSet);

        /// <summary>Method to change the name of an existing EnumeratedSet</summary>
        /// <param name="oldname">Indicates the old name for the type name selected for renaming</param>
        /// <param name="newname">Indicates the new name for the EnumeratedSet selected for renaming</param> 
        void Rename(string oldname, string newname);

        /// <summary>Method to obtain all the EnumeratedSets specified by a name mask </summary>
        /// <param name="enumeratedSetMask">Indicates the mask used for retrieving enumerated sets. Empty string indicates all.</param>
        /// <param name="enumeratedSets">Objects containing the info for the EnumeratedSets</param> 
        void Query(string enumeratedSetMask, out List<EnumeratedSet> enumeratedSets);

        /// <summary>Deletes the corresponding EnumeratedSet defined in the Historian database </summary>
        /// <param name="enumeratedSetName">Indicates the unique name for the enumerated set selected for deletion.</param>
        void Delete(string enumeratedSetName);

        /// <summary>Method to subscribe to EnumeratedSet changed notifications for the specified enumerated set name.</summary>
        /// <param name="enumeratedSetName">Indicates the unique name for the enumerated set selected for enum set change events.</param>
        void Subscribe(string enumeratedSetName);

        /// <summary>Method to unsubscribe to EnumeratedSet changed notifications for the specified enumerated set name.</summary>
        /// <param name="enumeratedSetName">Indicates the unique name for the enumerated set selected for enum set change events.</param>
        void Unsubscribe(string enumeratedSetName);
    }
}
