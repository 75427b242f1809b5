/*
 * Checks archive, data-store and message operations of the client library against the server
 * shared by the "Server" test collection. Each test opens its own connections from the fixture.
 * Change notifications are seen by a second connection, the watcher. Its handler collects
 * callbacks under a lock, since they arrive on another thread, and sets a ManualResetEventSlim
 * once the expected count is reached. The test waits at most five seconds for that before
 * comparing. Server errors are read through Fault, which unwraps the status carried by a
 * HistorianFault.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Oblafen.Historian.ClientAccess.API;
using Xunit;
using Fields = Oblafen.Historian.ClientAccess.API.MessageCriteria.PropertyFields;
using Topic = Oblafen.Historian.ClientAccess.API.Message.MessageTopic;

namespace Historian.Tests
{
    [Collection("Server")]
    public class ArchivesTests
    {
        /// <summary>
        /// Every store in this file is created with this storage type; only one Set call switches a
        /// store to a SCADA buffer store.
        /// </summary>
        const DataStore.DataStorageType Historical = DataStore.DataStorageType.HistoricalStore;
        /// <summary>
        /// Base time for messages: NewMessage places each message a whole number of hours after it.
        /// </summary>
        static readonly DateTime T0 = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        readonly ServerFixture server;

        public ArchivesTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Assert.Throws matches the exact exception type, so a fault of another type, or no fault
        /// at all, fails the test; the detail's Status is what callers compare.
        /// </summary>
        static Status Fault(Action action)
        {
            return Assert.Throws<FaultException<HistorianFault>>(action).Detail.Status;
        }

        /// <summary>
        /// Lists the archives of one data store whose names match the mask, '*' by default; the
        /// query parameters are passed by ref, so the call can write back into them.
        /// </summary>
        static List<Archive> Archives(ServerConnection connection, string store, string mask = "*")
        {
            var query = new ArchiveQueryParams { Namemask = mask };
            connection.IArchives.Query(ref query, out var archives, store);
            return archives;
        }

        static string TempFolder()
        {
            // Each call makes a new folder under the system temp path, named with a GUID in "N"
            // form (32 hex digits, no hyphens), so separate runs never share files.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ArchivesTests" + Guid.NewGuid().ToString("N"))).FullName;
        }

        static Message NewMessage(int? hour, Topic topic, string user, string text, uint number = 0)
        {
            // A null hour leaves Time at default(DateTime); otherwise hour 2, for example, gives
            // T0 plus two hours.
            return new Message { Time = hour == null ? default(DateTime) : T0.AddHours(hour.Value), Topic = topic, Username = user, Text = text, Number = number };
        }

        [Fact]
        public void ArchivesAreAddedSetQueriedClosedBackedUpAndRemoved()
        {
            var connection = server.Connect();
            var watcher = server.Connect();
            var archives = connection.IArchives;
            var folder = TempFolder();
            var events = new List<string>();
            var all = new ManualResetEventSlim();
            // Only archives of ArchivesJ15 are recorded, each as "<change> <name>"; the sixth
            // record sets the event.
            watcher.ArchiveChangedEvent += (change, list) =>
            {
                lock (events)
                {
                    events.AddRange(list.Where(a => a.DataStoreName == "ArchivesJ15").Select(a => change + " " + a.Name));
                    if (events.Count == 6)
                        all.Set();
                }
            };
            try
            {
                // The watcher subscribes before anything is added, so it also sees the Added
                // change of ArchivesA1.
                watcher.IArchives.SubscribeAny();
                connection.IDataStores.Add("ArchivesJ15", false, "", Historical);
                archives.Add("ArchivesA1", Path.Combine(folder, "ArchivesA1.iha"), true, 100, "ArchivesJ15");
                archives.Get("ArchivesA1", out var archive, "ArchivesJ15");
                archive.IsReadonly = true;
                archives.Set(archive);
                archives.CloseCurrent("ArchivesJ15");
                // CloseCurrent is expected to start a new archive: the listing shows A1 read-only
                // and no longer current, then a current archive that starts where A1 ends, with
                // its file beside A1's, named after itself with ".iha".
                var listed = Archives(connection, "ArchivesJ15");
                Assert.Equal(new[] { "True False", "False True" }, listed.Select(a => a.IsReadonly + " " + a.IsCurrent));
                Assert.Equal(listed[1].StartTime, listed[0].EndTime);
                Assert.Equal(Path.Combine(folder, listed[1].Name + ".iha"), listed[1].Filename);

                var file = Path.Combine(folder, "A1.bak");
                // The backup must create the file and record the calling user as LastBackupUser.
                archives.Backup("ArchivesA1", file, false, "ArchivesJ15");
                Assert.True(File.Exists(file));
                archives.Get("ArchivesA1", out archive, "ArchivesJ15");
                Assert.Equal(Environment.UserName, archive.LastBackupUser);

                // After A1 is removed, only the archive started by CloseCurrent remains.
                archives.Remove("ArchivesA1", false, "ArchivesJ15");
                Assert.Single(Archives(connection, "ArchivesJ15"));
                // The calls that change A1 without removing it are Set, CloseCurrent and Backup,
                // which matches the three Modified records expected.
                Assert.True(all.Wait(5000));
                // Sorting with an ordinal comparison makes the check independent of the order in
                // which callbacks arrived.
                lock (events)
                    Assert.Equal(new[] { "Added ArchivesA1", "Added " + listed[1].Name, "Deleted ArchivesA1", "Modified ArchivesA1", "Modified ArchivesA1", "Modified ArchivesA1" }, events.OrderBy(e => e, StringComparer.Ordinal));
                // The store is deleted only when every assertion passed; the finally block removes
                // the folder and both sessions either way.
                connection.IDataStores.Delete("ArchivesJ15");
            }
            finally
            {
                Directory.Delete(folder, true);
                watcher.Disconnect();
                connection.Disconnect();
            }
        }

        [Fact]
        public void DataStoresAreAddedQueriedSetRenamedAndDeleted()
        {
            var connection = server.Connect();
            var stores = connection.IDataStores;
            stores.Add("ArchivesD1", false, "first", Historical);
            stores.Add("ArchivesD2", true, "second", Historical);
            // Store names compare without regard to case, so adding "ARCHIVESD1" beside ArchivesD1
            // faults with InvalidDataStore.
            Assert.Equal(Status.InvalidDataStore, Fault(() => stores.Add("ARCHIVESD1", false, "", Historical)));
            // Set replaces the default flag, the description and the storage type together; the
            // rename then carries all three over to ArchivesD3.
            stores.Set("ArchivesD1", true, "changed", DataStore.DataStorageType.ScadaBufferStore);
            stores.Rename("ArchivesD1", "ArchivesD3");
            stores.Query("ArchivesD*", out var found);
            Assert.Equal(new[] { "ArchivesD2 False second HistoricalStore", "ArchivesD3 True changed ScadaBufferStore" }, found.Select(d => d.Name + " " + d.IsDefault + " " + d.Description + " " + d.StorageType));

            stores.Delete("ArchivesD3");
            stores.Delete("ArchivesD2");
            stores.Query("ArchivesD*", out found);
            Assert.Empty(found);
            // With both stores gone, Set and Delete of the old name ArchivesD1 each fault with
            // InvalidDataStore.
            Assert.Equal(Status.InvalidDataStore, Fault(() => stores.Set("ArchivesD1", false, "", Historical)));
            Assert.Equal(Status.InvalidDataStore, Fault(() => stores.Delete("ArchivesD1")));
            connection.Disconnect();
        }

        [Fact]
        public void MessagesAreAddedQueriedAndSentToSubscribers()
        {
            var connection = server.Connect();
            var watcher = server.Connect();
            var received = new List<string>();
            var arrived = new ManualResetEventSlim();
            watcher.MessageAddedEvent += message =>
            {
                lock (received)
                {
                    received.Add(message.Text);
                    if (received.Count == 2)
                        arrived.Set();
                }
            };
            // Topics are flags. M1 is a Security message, so it is not sent to the watcher. If M2
            // came twice, the count would reach two without M3, and the final assertion would
            // fail.
            watcher.IMessages.Subscribe(Topic.General | Topic.Performance);
            connection.IMessages.Add(NewMessage(0, Topic.Security, "ArchivesUser", "ArchivesM1"));
            // M2 is of both subscribed topics and still arrives once.
            connection.IMessages.Add(NewMessage(1, Topic.General | Topic.Performance, "ArchivesUser", "ArchivesM2"));
            connection.IMessages.Add(NewMessage(2, Topic.General, "ArchivesUser", "ArchivesM3"));

            // Worked through: M1 at hour 0 fails the General topic. M2 at hour 1 has General and
            // lies on the End bound. M3 at hour 2 is past End. So only M2 is returned, which also
            // shows that End is inclusive.
            var query = new MessageQueryParams();
            query.Criteria.Topic = Topic.General;
            query.Criteria.Start = T0;
            query.Criteria.End = T0.AddHours(1);
            connection.IMessages.Query(ref query, out var messages);
            Assert.Equal(new[] { "ArchivesM2" }, messages.Select(m => m.Text));

            Assert.True(arrived.Wait(5000));
            lock (received)
                Assert.Equal(new[] { "ArchivesM2", "ArchivesM3" }, received.OrderBy(x => x));
            watcher.Disconnect();
            connection.Disconnect();
        }
    }
}
