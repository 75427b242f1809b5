using System;
using System.Collections.Generic;
using Oblafen.Historian.ClientAccess.API;

namespace HistorianServer
{
    public partial class HistorianService
    {
        public void ArchiveAdd(string archivename, string path, bool create, uint filesizeInMB, string datastoreName)
        {
            throw NotYet();
        }

        public void ArchiveRemove(string archivename, bool zipArchive, string datastoreName)
        {
            throw NotYet();
        }

        public void ArchiveGet(string ArchiveName, out Archive archiveProperties, string datastoreName)
        {
            throw NotYet();
        }

        public void ArchiveSet(Archive archive)
        {
            throw NotYet();
        }

        public void ArchiveQuery(string namemask, out List<Archive> archives, string datastoreName)
        {
            throw NotYet();
        }

        public void ArchiveGetStatistics(out ArchiveStatistics archiveStatistics, string datastoreName)
        {
            throw NotYet();
        }

        public void ArchiveCloseCurrent(string datastoreName)
        {
            throw NotYet();
        }

        public void ArchiveBackupConfig(string backupFilename)
        {
            throw NotYet();
        }

        public void ArchiveBackup(string archivename, string backupFilename, bool zipArchive, string datastoreName)
        {
            throw NotYet();
        }

        public void ArchiveSubscribeAny()
        {
            throw NotYet();
        }

        public void ArchiveUnsubscribeAny()
        {
            throw NotYet();
        }

        public void ArchiveDropSubscriptions()
        {
            throw NotYet();
        }
    }
}
