// Part of the stand-in for the historian server (see HistorianService.cs): the Archives operations.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using Oblafen.Historian.ClientAccess.API;

namespace HistorianServer
{
    public partial class HistorianService
    {
        // The archives of every data store, in the order they were added; each names its store.
        static readonly List<Archive> archives = new List<Archive>();

        /// <summary>What an archive backup file holds: the archive and the samples it covers.</summary>
        [DataContract(Name = "ArchiveBackup")]
        internal class ArchiveBackupFile
        {
            [DataMember] public Archive Archive;
            [DataMember] public List<BackedUpSample> Samples;
        }

        [DataContract(Name = "Sample")]
        internal class BackedUpSample
        {
            [DataMember] public string Tagname;
            [DataMember] public DateTime Time;
            [DataMember] public object Value;
            [DataMember] public DataQuality Quality;
        }

        /// <summary>What a configuration backup file holds: the store apart from samples and messages.</summary>
        [DataContract(Name = "ConfigurationBackup")]
        internal class ConfigurationBackupFile
        {
            [DataMember] public List<DataStore> DataStores;
            [DataMember] public List<Archive> Archives;
            [DataMember] public List<Tag> Tags;
            [DataMember] public Dictionary<string, string> Aliases;
            [DataMember] public List<Collector> Collectors;
            [DataMember] public List<EnumeratedSet> EnumeratedSets;
            [DataMember] public List<UserDefinedType> UserDefinedTypes;
            [DataMember] public Dictionary<string, string> Options;
            [DataMember] public Calculations Calculations;
        }

        static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        static List<Archive> ArchivesOf(string store)
        {
            return archives.Where(a => Same(a.DataStoreName, store)).ToList();
        }

        static Archive FindArchive(string name, string dataStoreName)
        {
            var store = StoreName(dataStoreName);
            var archive = archives.FirstOrDefault(a => Same(a.DataStoreName, store) && Same(a.Name, name));
            if (archive == null)
                throw HistorianFault.Create(Status.ArgumentException, "No archive " + name + " in data store " + store);
            return archive;
        }

        /// <summary>The samples of the archive's store from its start to its end, or on while it is current.</summary>
        static IEnumerable<BackedUpSample> Covered(Archive archive)
        {
            return tags.Values.Where(t => InStore(t, archive.DataStoreName) && samples.ContainsKey(t.Name))
                .SelectMany(t => samples[t.Name]
                    .Where(s => s.Time >= archive.StartTime && (archive.IsCurrent || s.Time <= archive.EndTime))
                    .Select(s => new BackedUpSample { Tagname = t.Name, Time = s.Time, Value = s.Value, Quality = s.Quality as DataQuality }));
        }

        /// <summary>A copy of an archive to send, with its status read from the samples it covers.</summary>
        static Archive Copy(Archive a)
        {
            return new Archive
            {
                Name = a.Name,
                Status = Covered(a).Any() ? Archive.ArchiveStatusType.NotEmpty : Archive.ArchiveStatusType.Empty,
                StartTime = a.StartTime,
                EndTime = a.EndTime,
                Filename = a.Filename,
                IsCurrent = a.IsCurrent,
                IsReadonly = a.IsReadonly,
                IsEndTimeFixed = a.IsEndTimeFixed,
                CurrentSize = a.CurrentSize,
                UsedSize = a.UsedSize,
                TargetSize = a.TargetSize,
                LastBackupTime = a.LastBackupTime,
                LastBackupUser = a.LastBackupUser,
                LastModifiedTime = a.LastModifiedTime,
                LastModifiedUser = a.LastModifiedUser,
                DataStoreName = a.DataStoreName
            };
        }

        static void Modified(Archive archive)
        {
            archive.LastModifiedTime = DateTime.UtcNow;
            archive.LastModifiedUser = User;
        }

        static void ArchiveChanged(ChangeType change, Archive archive)
        {
            Notify("archive", archive.Name, c => c.OnArchiveChanged(change, new List<Archive> { archive }));
        }

        /// <summary>Writes a backup with the data contract serializer, compressed when asked.</summary>
        static void WriteBackup<T>(string file, bool zip, T content)
        {
            if (string.IsNullOrEmpty(file))
                throw HistorianFault.Create(Status.ArgumentNullException, "No backup file named");
            try
            {
                using (var stream = File.Create(file))
                using (var output = zip ? new GZipStream(stream, CompressionMode.Compress) : (Stream)stream)
                    new DataContractSerializer(typeof(T)).WriteObject(output, content);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                throw HistorianFault.Create(Status.Failed, "Cannot write " + file + ": " + e.Message);
            }
        }

        public void ArchiveAdd(string archivename, string path, bool create, uint filesizeInMB, string datastoreName)
        {
            // The stand-in keeps no archive files: the path is recorded and create changes nothing.
            Archive added;
            lock (Lock)
            {
                var store = StoreName(datastoreName);
                if (string.IsNullOrEmpty(archivename) || ArchivesOf(store).Any(a => Same(a.Name, archivename)))
                    throw HistorianFault.Create(Status.DuplicateData, "Archive name missing or already in use: " + archivename);
                var archive = new Archive { Name = archivename, Filename = path, TargetSize = filesizeInMB, DataStoreName = store };
                // With no current archive in its store the new one collects from now on.
                if (!ArchivesOf(store).Any(a => a.IsCurrent))
                {
                    archive.IsCurrent = true;
                    archive.StartTime = DateTime.UtcNow;
                }
                Modified(archive);
                archives.Add(archive);
                added = Copy(archive);
            }
            ArchiveChanged(ChangeType.Added, added);
        }

        public void ArchiveRemove(string archivename, bool zipArchive, string datastoreName)
        {
            Archive removed;
            lock (Lock)
            {
                var archive = FindArchive(archivename, datastoreName);
                if (archive.IsCurrent)
                    throw HistorianFault.Create(Status.NotPermitted, "The current archive cannot be removed: " + archivename);
                removed = Copy(archive);
                archives.Remove(archive);
            }
            ArchiveChanged(ChangeType.Deleted, removed);
        }

        public void ArchiveGet(string ArchiveName, out Archive archiveProperties, string datastoreName)
        {
            lock (Lock)
                archiveProperties = Copy(FindArchive(ArchiveName, datastoreName));
        }

        public void ArchiveSet(Archive archive)
        {
            if (archive == null)
                throw HistorianFault.Create(Status.ArgumentNullException, "No archive given");
            Archive changed;
            lock (Lock)
            {
                var stored = FindArchive(archive.Name, archive.DataStoreName);
                stored.IsReadonly = archive.IsReadonly;
                stored.IsEndTimeFixed = archive.IsEndTimeFixed;
                stored.TargetSize = archive.TargetSize;
                Modified(stored);
                changed = Copy(stored);
            }
            ArchiveChanged(ChangeType.Modified, changed);
        }

        public void ArchiveQuery(string namemask, out List<Archive> archives, string datastoreName)
        {
            lock (Lock)
                archives = Page(ArchivesOf(StoreName(datastoreName)).Where(a => Like(a.Name, namemask)).Select(Copy));
        }

        public void ArchiveGetStatistics(out ArchiveStatistics archiveStatistics, string datastoreName)
        {
            lock (Lock)
            {
                var store = StoreName(datastoreName);
                archiveStatistics = new ArchiveStatistics
                {
                    TotalEvents = (uint)tags.Values.Where(t => InStore(t, store) && samples.ContainsKey(t.Name)).Sum(t => samples[t.Name].Count),
                    TotalMessages = (uint)messages.Count,
                    FreeSpaceMB = FreeSpaceMB()
                };
            }
        }

        public void ArchiveCloseCurrent(string datastoreName)
        {
            Archive closed, opened;
            bool created;
            lock (Lock)
            {
                var store = StoreName(datastoreName);
                var current = ArchivesOf(store).FirstOrDefault(a => a.IsCurrent);
                if (current == null)
                    throw HistorianFault.Create(Status.WriteNoArchiveAvailable, "Data store " + store + " has no current archive");
                var now = DateTime.UtcNow;
                current.IsCurrent = false;
                current.EndTime = now;
                Modified(current);
                // The next one is an archive never used yet, or else a new one beside the closed one.
                var next = ArchivesOf(store).FirstOrDefault(a => !a.IsCurrent && a.StartTime == default(DateTime) && a.EndTime == default(DateTime));
                created = next == null;
                if (created)
                {
                    int n = ArchivesOf(store).Count + 1;
                    while (ArchivesOf(store).Any(a => Same(a.Name, store + "_Archive" + n)))
                        n++;
                    var name = store + "_Archive" + n;
                    var file = current.Filename ?? "";
                    next = new Archive
                    {
                        Name = name,
                        Filename = file.Length == 0 ? name : Path.Combine(Path.GetDirectoryName(file) ?? "", name + Path.GetExtension(file)),
                        TargetSize = current.TargetSize,
                        DataStoreName = store
                    };
                    archives.Add(next);
                }
                next.IsCurrent = true;
                next.StartTime = now;
                Modified(next);
                closed = Copy(current);
                opened = Copy(next);
            }
            ArchiveChanged(ChangeType.Modified, closed);
            ArchiveChanged(created ? ChangeType.Added : ChangeType.Modified, opened);
        }

        public void ArchiveBackupConfig(string backupFilename)
        {
            lock (Lock)
                WriteBackup(backupFilename, false, new ConfigurationBackupFile
                {
                    DataStores = dataStores.Values.ToList(),
                    Archives = archives.ToList(),
                    Tags = tags.Values.ToList(),
                    Aliases = new Dictionary<string, string>(aliases),
                    Collectors = collectors.Values.ToList(),
                    EnumeratedSets = enumeratedSets.Values.ToList(),
                    UserDefinedTypes = userDefinedTypes.Values.ToList(),
                    Options = new Dictionary<string, string>(options),
                    Calculations = calculations
                });
        }

        public void ArchiveBackup(string archivename, string backupFilename, bool zipArchive, string datastoreName)
        {
            Archive backedUp;
            lock (Lock)
            {
                var archive = FindArchive(archivename, datastoreName);
                WriteBackup(backupFilename, zipArchive, new ArchiveBackupFile { Archive = Copy(archive), Samples = Covered(archive).ToList() });
                archive.LastBackupTime = DateTime.UtcNow;
                archive.LastBackupUser = User;
                backedUp = Copy(archive);
            }
            ArchiveChanged(ChangeType.Modified, backedUp);
        }

        public void ArchiveSubscribeAny()
        {
            Subscribe("archive", "*");
        }

        public void ArchiveUnsubscribeAny()
        {
            Unsubscribe("archive", "*");
        }

        public void ArchiveDropSubscriptions()
        {
            DropSubscriptions("archive");
        }
    }
}
