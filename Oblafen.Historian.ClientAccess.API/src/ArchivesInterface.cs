using System.Collections.Generic;
using System.ServiceModel;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// ArchiveChangedHandler
    /// </summary>
    /// <param name="changetype"></param>
    /// <param name="archives"></param>
    public delegate void ArchiveChangedHandler(ChangeType changetype, List<Archive> archives);

    /// <summary>
    /// Archive interface
    /// </summary>
    public interface IArchives
    {
        /// <summary>Occurs when an Archive has changed.</summary>
        event ArchiveChangedHandler ArchiveChangedEvent;

        /// <summary>Adds a flat file archive or a SQL Server archive to SQL Server based on the settings in archive object.</summary> 
        void Add(string archivename, string path, bool create, uint filesizeInMB, string datastoreName = "");

        /// <summary>Deletes an archive in the master database.</summary>
        void Remove(string archivename, bool zipArchive, string datastoreName = "");

        /// <summary>Retrieves information for a specific archive using the archive name</summary>
        void Get(string archivename, out Archive archive, string datastoreName = "");

        /// <summary>Changes the settings of an archive, a flat file archive only.</summary>
        void Set(Archive archive);

        /// <summary>Retrieves information for all of the archives currently configured on the server using the archive name mask if provided.</summary>
        bool Query(ref ArchiveQueryParams query, out List<Archive> archives, string datastoreName = "");

        /// <summary>Retrieves the current status of the server's data storage.  This method calls the get server statistics method of the server.</summary>
        void GetStatistics(out ArchiveStatistics statistics, string datastoreName = "");

        /// <summary>Closes the current collection file. If there are no other records being collected, the new file will become the current collection archive.</summary>
        void CloseCurrent(string datastoreName = "");

        /// <summary>Backs up Historian related configuration to specified file.</summary>
        void BackupConfig(string backupFilename);

        /// <summary>Backups up a selected archive to a zip file</summary>
        void Backup(string archivename, string backupFilename, bool zipArchive, string datastoreName = "");

        /// <summary>Sends a request to the server to subscribe to archive changed events while any other attributes of an archive changes.</summary>
        void SubscribeAny();

        /// <summary>Sends a request to the server to unsubscribe to archive changed events for any other attributes of an archive changes.</summary>
        void UnsubscribeAny();

        /// <summary>Sends a request to the server to unsubscribe all active subscriptions that the client has for all types of events and data streams.</summary>
        void DropSubscriptions();
    }
}
