/*
 * Checks collector and publishing operations against the shared server. Many of these calls return
 * nothing and answer through an event instead. Response therefore hooks a handler, makes the call
 * and waits up to five seconds, then returns what the handler captured. Tags are tied to a
 * collector through CollectorName and carry a source address, which current values, browsing and
 * publishing use to find them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Oblafen.Historian.ClientAccess.API;
using Xunit;

namespace Historian.Tests
{
    [Collection("Server")]
    public class CollectorsTests
    {
        readonly ServerFixture server;

        public CollectorsTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>Hooks a handler on a response event, makes the call and waits for the response.</summary>
        static T Response<T>(Action<Action<T>> hook, Action call)
        {
            var got = new ManualResetEventSlim();
            T result = default(T);
            hook(r =>
            {
                result = r;
                got.Set();
            });
            call();
            Assert.True(got.Wait(5000), "no response");
            return result;
        }

        /// <summary>
        /// Builds a tag owned by the named collector with its SourceAddress set; the description is
        /// optional.
        /// </summary>
        static void AddTag(ServerConnection connection, string name, string collector, string address, string description = null)
        {
            var tag = new Tag { Name = name, CollectorName = collector, Description = description };
            tag[Tag.Property.SourceAddress] = address;
            connection.ITags.Add(tag);
        }

        [Fact]
        public void CollectorsAreAddedStartedReadBrowsedAndDeleted()
        {
            var connection = server.Connect();
            var collectors = connection.ICollectors;
            var added = new ManualResetEventSlim();
            var deleted = new ManualResetEventSlim();
            // Only changes naming CollectorsJobA set these events: Added after the first Add,
            // Deleted after Delete.
            collectors.CollectorChangedEvent += (change, list) =>
            {
                if (list.Any(c => c.Name == "CollectorsJobA") && change == ChangeType.Added)
                    added.Set();
                if (list.Any(c => c.Name == "CollectorsJobA") && change == ChangeType.Deleted)
                    deleted.Set();
            };
            collectors.SubscribeAny();

            collectors.Add(new Collector { Name = "CollectorsJobA", Type = Collector.Types.OPC, Description = "first" });
            collectors.Add(new Collector { Name = "CollectorsJobB", Type = Collector.Types.File });
            // Only A's Added change is awaited; B's is not checked.
            Assert.True(added.Wait(5000));
            AddTag(connection, "CollectorsJob.Flow", "CollectorsJobA", "Plant.Line1.Flow");
            AddTag(connection, "CollectorsJob.Other", "CollectorsJobB", "Plant.Line1.Other");
            var t0 = new DateTime(2026, 3, 1, 0, 0, 0, DateTimeKind.Utc);
            // Two samples for the Flow tag: 1.5 at t0 and 2.5 one minute later. Any failures of
            // the Add come back in errors, which must stay empty.
            var values = new DataSamples<double> { Values = new[] { 1.5, 2.5 }, Times = new[] { t0, t0.AddMinutes(1) } };
            connection.IData.Add(new DataSet("CollectorsJob.Flow", values), false, out var errors);
            Assert.Empty(errors);

            // '?' stands for exactly one character, so the mask matches CollectorsJobA and
            // CollectorsJobB but not longer names such as CollectorsPublisher.
            var query = new CollectorQueryParams { Namemask = "CollectorsJob?" };
            collectors.Query(ref query, out var found);
            Assert.Equal(new[] { "CollectorsJobA", "CollectorsJobB" }, found.Select(c => c.Name));

            // The answer to Start comes on the connection's CollectorControlResponseEvent, not on
            // the collectors interface. Afterwards Get must show the collector Running with its
            // description kept.
            Assert.Equal(Status.Success, Response<Status>(h => connection.CollectorControlResponseEvent += s => h(s), () => collectors.Start("CollectorsJobA")));
            var collector = collectors.Get("CollectorsJobA", Collector.Categories.All);
            Assert.Equal(Collector.StatusType.Running, collector.Status);
            Assert.Equal("first", collector.Description);

            // Values are keyed by source address, not by tag name: "Plant.Line1.Flow" holds 2.5,
            // stamped t0 plus one minute, the newer of the two samples.
            var current = Response<Tuple<Status, DataSet>>(h => collectors.CollectorCurrentValueResponseEvent += (final, s, d, e) => h(Tuple.Create(s, d)),
                () => collectors.GetCurrentValue("CollectorsJobA", new List<string> { "Plant.Line1.Flow" }));
            Assert.Equal(Status.Success, current.Item1);
            Assert.Equal(2.5, current.Item2["Plant.Line1.Flow"].GetValue(0));
            Assert.Equal(t0.AddMinutes(1), current.Item2["Plant.Line1.Flow"].GetTime(0));

            // Browsing A under "Plant.*" yields only CollectorsJob.Flow. CollectorsJob.Other also
            // has an address under Plant, but it belongs to B.
            var browsed = Response<List<Tag>>(h => collectors.CollectorBrowseResponseEvent += (final, s, t) => h(t),
                () => collectors.Browse("CollectorsJobA", "", "*", "Plant.*", true));
            Assert.Equal("CollectorsJob.Flow", Assert.Single(browsed).Name);
            // The hierarchical browse below Plant.Line1 gives one leaf, whose Fullname is Flow's
            // full source address.
            var leafs = Response<List<BrowseNode>>(h => collectors.CollectorHierarchicalBrowseResponseEvent += (final, s, n, l) => h(l),
                () => collectors.HierarchicalBrowse("CollectorsJobA", "Plant.Line1", "*"));
            Assert.Equal("Plant.Line1.Flow", Assert.Single(leafs).Fullname);

            // Only TotalEventsCollected is checked after the round trip; AverageEventRate is not
            // read back.
            collectors.SetStatistics("CollectorsJobA", new CollectorStatistics { TotalEventsCollected = 7, AverageEventRate = 0.5 });
            Assert.Equal(7u, collectors.GetStatistics("CollectorsJobA").TotalEventsCollected);
            // The tags added above must have moved the collector's tag modification time off its
            // default.
            Assert.NotEqual(default(DateTime), collectors.GetTagsLastModifiedTime("CollectorsJobA"));

            // After the Deleted change, only CollectorsJobB still matches the mask.
            collectors.Delete("CollectorsJobA", true);
            Assert.True(deleted.Wait(5000));
            query = new CollectorQueryParams { Namemask = "CollectorsJob?" };
            collectors.Query(ref query, out found);
            Assert.Equal("CollectorsJobB", Assert.Single(found).Name);
            // Its tag went with it, so the name is free again.
            connection.ITags.Add(new Tag { Name = "CollectorsJob.Flow" });
            connection.Disconnect();
        }

        [Fact]
        public void PublishedTagsAndDestinationServerAreKeptPerCollector()
        {
            var connection = server.Connect();
            var publish = connection.IPublish;
            // The publisher is a server-to-server distributor; the publish calls below name it and
            // answer through events on IPublish.
            connection.ICollectors.Add(new Collector { Name = "CollectorsPublisher", Type = Collector.Types.ServerToServerDistributor });
            connection.ITags.Add(new Tag { Name = "CollectorsPublished.Source" });

            // Publishes the local tag CollectorsPublished.Source under the remote name
            // Remote.Flow, taking properties from the given tag, here only a description.
            Assert.Equal(Status.Success, Response<Status>(h => publish.PublishAddTagEvent += s => h(s),
                () => publish.AddTag("CollectorsPublisher", "CollectorsPublished.Source", "Remote.Flow", new Tag { Description = "flow" })));
            // Reading back by "Remote.*" finds exactly the one published tag; its SourceAddress
            // holds the name of the local tag it came from.
            var tag = Assert.Single(Response<List<Tag>>(h => publish.PublishGetTagPropertiesEvent += (final, s, t) => h(t),
                () => publish.GetTagProperties("CollectorsPublisher", "Remote.*", Tag.Categories.Basic)));
            Assert.Equal("flow", tag.Description);
            Assert.Equal("CollectorsPublished.Source", tag[Tag.Property.SourceAddress]);

            // Changing the description is then seen in a read by the exact remote name.
            Assert.Equal(Status.Success, Response<Status>(h => publish.PublishSetTagPropertiesEvent += s => h(s),
                () => publish.SetTagProperties("CollectorsPublisher", "Remote.Flow", new Tag { Description = "changed" })));
            Assert.Equal("changed", Response<List<Tag>>(h => publish.PublishGetTagPropertiesEvent += (final, s, t) => h(t),
                () => publish.GetTagProperties("CollectorsPublisher", "Remote.Flow", Tag.Categories.Basic)).Single().Description);

            // The destination server is one string kept per collector and is read back unchanged.
            Assert.Equal(Status.Success, Response<Status>(h => publish.PublishSetDestinationServerEvent += s => h(s),
                () => publish.SetDestinationServer("CollectorsPublisher", "remote-server")));
            Assert.Equal("remote-server", Response<string>(h => publish.PublishGetDestinationServerEvent += (s, d) => h(d),
                () => publish.GetDestinationServer("CollectorsPublisher")));

            Assert.Equal(Status.Success, Response<Status>(h => publish.PublishRemoveTagEvent += s => h(s),
                () => publish.RemoveTag("CollectorsPublisher", "Remote.Flow")));
            // Once removed, the tag is reported through the response's status, InvalidTagname, not
            // through a fault.
            Assert.Equal(Status.InvalidTagname, Response<Status>(h => publish.PublishGetTagPropertiesEvent += (final, s, t) => h(s),
                () => publish.GetTagProperties("CollectorsPublisher", "Remote.Flow", Tag.Categories.Basic)));
            connection.Disconnect();
        }
    }
}
