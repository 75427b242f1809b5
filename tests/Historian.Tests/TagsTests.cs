/*
 * Tests tag management on the shared server: adding, paged querying, updates, renames with
 * aliases, deletes, change events sent to a subscribed connection, and the GEOblafenHistorian tag
 * calls. Every connection or wrapper a test opens is registered in disconnects and closed in
 * Dispose, which xUnit runs after each test, so connections close even when an assertion fails.
 * QueryAll follows the query pages and counts them. Changes records events arriving from another
 * thread and polls for an expected entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Oblafen.Historian.ClientAccess.API;
using Xunit;
using ZendeLia;

namespace Historian.Tests
{
    [Collection("Server")]
    public class TagsTests : IDisposable
    {
        readonly ServerFixture server;
        readonly List<Action> disconnects = new List<Action>();

        public TagsTests(ServerFixture server)
        {
            this.server = server;
        }

        ServerConnection Connect()
        {
            var connection = server.Connect();
            // The connection is registered before any assertion runs, so Dispose closes it even
            // after a failure.
            disconnects.Add(() => connection.Disconnect());
            return connection;
        }

        public void Dispose()
        {
            // Runs every registered disconnect in the order the connections were opened.
            disconnects.ForEach(disconnect => disconnect());
        }

        static Tag NewTag(string name, string description = null)
        {
            return new Tag { Name = name, Description = description, DataType = Tag.NativeDataType.Double };
        }

        static Status FaultOf(Action call)
        {
            return Assert.Throws<FaultException<HistorianFault>>(call).Detail.Status;
        }

        static List<Tag> QueryAll(ServerConnection connection, TagQueryParams query, out int pages)
        {
            var all = new List<Tag>();
            pages = 0;
            bool more;
            do
            {
                // Query returns true while more pages follow. The ref parameter carries the
                // position to the next call.
                more = connection.ITags.Query(ref query, out var page);
                all.AddRange(page);
                // Counts every call, including the last one, which returns false.
                pages++;
            }
            while (more);
            return all;
        }

        /// <summary>Records the tag changes a connection is sent, as "ChangeType name".</summary>
        class Changes
        {
            readonly List<string> seen = new List<string>();
            readonly ManualResetEventSlim signal = new ManualResetEventSlim();

            public Changes(ServerConnection connection)
            {
                // Events arrive on another thread, so the list is only touched under its lock.
                connection.ITags.TagChangedEvent += (type, tags) =>
                {
                    lock (seen)
                        seen.AddRange(tags.Select(t => type + " " + t.Name));
                    signal.Set();
                };
            }

            public bool Has(string entry)
            {
                lock (seen)
                    return seen.Contains(entry);
            }

            public bool WaitFor(string entry)
            {
                // Waits up to 50 rounds of 100 ms, about 5 seconds, resetting the signal after
                // each round so that the next wait is for a later event.
                for (int i = 0; i < 50 && !Has(entry); i++)
                {
                    signal.Wait(100);
                    signal.Reset();
                }
                // Checks once more, so an entry recorded during the last wait still counts.
                return Has(entry);
            }
        }

        [Fact]
        public void ITagsAddQueryGetSetRenameAndDelete()
        {
            var connection = Connect();
            // The tags are added out of order, and the query below returns them sorted by name.
            foreach (var i in new[] { 3, 1, 5, 2, 4 })
                connection.ITags.Add(NewTag("TagsJ10.A" + i));
            connection.ITags.MultiAdd(new List<Tag> { NewTag("TagsJ10.B1"), NewTag("TagsJ10.A1") }, out var errors);
            // B1 is new and is stored. A1 already exists, so the only error is InvalidTagname for
            // it.
            Assert.Equal(Status.InvalidTagname, Assert.Single(errors).Value);
            Assert.False(connection.ITags.NameAvailable("TagsJ10.B1"));

            var query = new TagQueryParams { Criteria = { TagnameMask = "tagsj10.a*" }, PageSize = 2 };
            var found = QueryAll(connection, query, out int pages);
            // The lower-case mask matches regardless of case.
            Assert.Equal(new[] { "TagsJ10.A1", "TagsJ10.A2", "TagsJ10.A3", "TagsJ10.A4", "TagsJ10.A5" }, found.Select(t => t.Name));
            // Five tags in pages of 2 take 3 calls: 2, 2 and 1.
            Assert.Equal(3, pages);

            connection.ITags.Set(new Tag { Name = "TagsJ10.A1", Description = "Feed flow" });
            var tag = connection.ITags.Get("TagsJ10.A1", Tag.Categories.Basic);
            // Set was given only a description, and the data type stays Double.
            Assert.Equal(("Feed flow", Tag.NativeDataType.Double), (tag.Description, tag.DataType));

            connection.ITags.Rename("TagsJ10.A1", "TagsJ10.R1");
            // The old name still finds the renamed tag through an alias.
            Assert.Equal("TagsJ10.R1", connection.ITags.Get("TagsJ10.A1", Tag.Categories.Basic).Name);
            connection.ITags.GetAlias(new List<string> { "TagsJ10.A1" }, out var aliases);
            Assert.Equal(("TagsJ10.R1", "TagsJ10.A1"), (Assert.Single(aliases).Tagname, aliases[0].Alias));
            // The alias keeps the old name taken.
            Assert.False(connection.ITags.NameAvailable("TagsJ10.A1"));

            connection.ITags.Delete("TagsJ10.R1");
            Assert.Equal(Status.InvalidTagname, FaultOf(() => connection.ITags.Get("TagsJ10.R1", Tag.Categories.Basic)));
            // Deleting the tag frees its old name as well.
            Assert.True(connection.ITags.NameAvailable("TagsJ10.A1"));
        }

        [Fact]
        public void SubscribedConnectionIsSentTagChanges()
        {
            var writer = Connect();
            var watcher = Connect();
            var changes = new Changes(watcher);
            // The subscription names only the first name.
            watcher.ITags.Subscribe("TagsJ11.Temp");

            writer.ITags.Add(NewTag("TagsJ11.Temp"));
            writer.ITags.Set(new Tag { Name = "TagsJ11.Temp", Description = "Oven" });
            writer.ITags.Rename("TagsJ11.Temp", "TagsJ11.Heat", true);
            writer.ITags.Delete("TagsJ11.Heat");

            Assert.True(changes.WaitFor("Added TagsJ11.Temp"));
            Assert.True(changes.WaitFor("Modified TagsJ11.Temp"));
            // The rename is reported under the new name. The later delete of TagsJ11.Heat still
            // reaches the watcher, whose subscription named TagsJ11.Temp.
            Assert.True(changes.WaitFor("Renamed TagsJ11.Heat"));
            Assert.True(changes.WaitFor("Deleted TagsJ11.Heat"));
        }

        [Fact]
        public void GEOblafenHistorianListsFindsAndDescribesTags()
        {
            var connection = Connect();
            var h = new GEOblafenHistorian();
            disconnects.Add(() => h.Disconnect());
            connection.ITags.Add(new Tag { Name = "TagsJ5.Flow", Description = "Feed flow", DataType = Tag.NativeDataType.Single, EngineeringUnits = "l/s" });
            connection.ITags.Add(NewTag("TagsJ5.Level1"));
            connection.ITags.Add(NewTag("TagsJ5.Level2"));
            Assert.True(h.Connect("localhost"));

            // Uses a subset check, since the shared server also holds other tests' tags.
            Assert.Subset(new HashSet<string>(h.GetTagList()), new HashSet<string> { "TagsJ5.Flow", "TagsJ5.Level1", "TagsJ5.Level2" });

            string one = "TagsJ5.Flow", none = "TagsJ5.Pressure", several = "TagsJ5.Level*";
            Assert.True(h.TagExists(ref one));
            Assert.False(h.TagExists(ref none));
            // A mask matching several tags throws instead of answering.
            Assert.Throws<InvalidOperationException>(() => h.TagExists(ref several));

            var info = Assert.Single(h.GetTagInfo("TagsJ5.Flow"));
            // The data type comes back as its name in text.
            Assert.Equal(("TagsJ5.Flow", "Feed flow", "Single"), (info.Name, info.Description, info.DataType));

            var items = h.GetInfoItems("TagsJ5.Flow");
            Assert.Equal("Feed flow", items["Description"]);
            Assert.Equal("l/s", items["Engineering Units"]);
            // Info items are keyed by display names and give their values as text, including
            // "False".
            Assert.Equal("False", items["Collection Disabled"]);
        }

        [Fact]
        public void QueryComparesCriteriaWithTagProperties()
        {
            var connection = Connect();
            connection.ITags.Add(new Tag { Name = "TagsQ.1", Description = "Pump speed", EngineeringUnits = "rpm" });
            connection.ITags.Add(new Tag { Name = "TagsQ.2", Description = "Pump current", EngineeringUnits = "A", DataType = Tag.NativeDataType.Single });
            connection.ITags.Add(new Tag { Name = "TagsQ.3", Description = "Valve", EngineeringUnits = "RPM", CollectionDisabled = true });

            Func<Action<TagCriteria>, string> names = set =>
            {
                var query = new TagQueryParams { Criteria = { TagnameMask = "TagsQ.*" } };
                set(query.Criteria);
                return string.Join(",", QueryAll(connection, query, out _).Select(t => t.Name));
            };
            // The mask matches regardless of case, and "?*" needs at least one character after
            // "pump ".
            Assert.Equal("TagsQ.1,TagsQ.2", names(c => c.DescriptionMask = "pump ?*"));
            // Units compare regardless of case, so "RPM" matches.
            Assert.Equal("TagsQ.1,TagsQ.3", names(c => c.EngineeringUnits = "rpm"));
            // Tags added without a data type do not match Single.
            Assert.Equal("TagsQ.2", names(c => c.DataType = Tag.NativeDataType.Single));
            Assert.Equal("TagsQ.1,TagsQ.2", names(c => c.CollectionDisabled = false));
            // The undefined density matches all three tags, none of which set a density.
            Assert.Equal("TagsQ.1,TagsQ.2,TagsQ.3", names(c => c.DataDensity = Tag.DataDensityType.DataDensityUndefined));
        }
    }
}
