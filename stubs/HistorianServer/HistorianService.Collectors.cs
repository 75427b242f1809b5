// Part of the stand-in for the historian server (see HistorianService.cs): the Collectors operations.
using System;
using System.Collections.Generic;
using System.Linq;
using Oblafen.Historian.ClientAccess.API;

namespace HistorianServer
{
    public partial class HistorianService
    {
        // Collectors and the servers they publish to are other machines: the stand-in keeps their
        // records here and answers for them through the calling session's response callbacks.
        static readonly Dictionary<string, CollectorStatistics> collectorStatistics = new Dictionary<string, CollectorStatistics>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Dictionary<string, Tag>> publishedTags = new Dictionary<string, Dictionary<string, Tag>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, string> destinationServers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // Source addresses are browsed as a hierarchy of parts separated by this character.
        const char AddressSeparator = '.';

        /// <summary>The stored collector; call with Lock held.</summary>
        static Collector FindCollector(string collectorname)
        {
            if (collectorname == null || !collectors.TryGetValue(collectorname, out var collector))
                throw HistorianFault.Create(Status.CollectorNotFound, "No such collector: " + collectorname);
            return collector;
        }

        /// <summary>The tags whose collector is the one named; call with Lock held.</summary>
        static List<Tag> CollectorTags(string collectorname)
        {
            return tags.Values.Where(t => string.Equals(t.CollectorName, collectorname, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        static string SourceAddress(Tag tag)
        {
            return tag.TryGetValue(Tag.Property.SourceAddress, out var address) ? address as string : null;
        }

        /// <summary>The part of an address below a position, or null when it is not below it.</summary>
        static string Below(string address, string position)
        {
            if (address == null)
                return null;
            if (string.IsNullOrEmpty(position))
                return address;
            var prefix = position + AddressSeparator;
            return address.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && address.Length > prefix.Length ? address.Substring(prefix.Length) : null;
        }

        public void CollectorAdd(Collector collector)
        {
            Collector added;
            lock (Lock)
            {
                if (string.IsNullOrEmpty(collector?.Name))
                    throw HistorianFault.Create(Status.ArgumentException, "Collector name missing");
                if (collectors.ContainsKey(collector.Name))
                    throw HistorianFault.Create(Status.DuplicateCollector, "Collector already exists: " + collector.Name);
                collector.LastModified = DateTime.UtcNow;
                collector.LastModifiedUser = User;
                collectors[collector.Name] = collector;
                added = new Collector(collector);
            }
            Notify("collector", added.Name, c => c.OnCollectorChanged(ChangeType.Added, new List<Collector> { added }));
        }

        public void CollectorDelete(string collectorname, bool shouldDeleteTags)
        {
            Collector deleted;
            List<Tag> deletedTags = new List<Tag>();
            lock (Lock)
            {
                deleted = FindCollector(collectorname);
                collectors.Remove(deleted.Name);
                collectorStatistics.Remove(deleted.Name);
                publishedTags.Remove(deleted.Name);
                destinationServers.Remove(deleted.Name);
                if (shouldDeleteTags)
                {
                    deletedTags = CollectorTags(deleted.Name);
                    foreach (var tag in deletedTags)
                    {
                        tags.Remove(tag.Name);
                        samples.Remove(tag.Name);
                        foreach (var alias in aliases.Where(a => string.Equals(a.Value, tag.Name, StringComparison.OrdinalIgnoreCase)).Select(a => a.Key).ToList())
                            aliases.Remove(alias);
                    }
                }
            }
            Notify("collector", deleted.Name, c => c.OnCollectorChanged(ChangeType.Deleted, new List<Collector> { deleted }));
            foreach (var tag in deletedTags)
                Notify("tag", tag.Name, c => c.OnTagChanged(ChangeType.Deleted, new List<Tag> { tag }));
        }

        public Collector CollectorGet(string collectorname, Collector.Categories categories)
        {
            lock (Lock)
                return new Collector(FindCollector(collectorname));
        }

        public void CollectorSet(Collector collector)
        {
            Collector changed;
            lock (Lock)
            {
                var stored = FindCollector(collector?.Name);
                foreach (var entry in collector)
                {
                    if (entry.Key != Collector.Property.Name)
                        stored[entry.Key] = entry.Value;
                }
                stored.LastModified = DateTime.UtcNow;
                stored.LastModifiedUser = User;
                changed = new Collector(stored);
            }
            Notify("collector", changed.Name, c => c.OnCollectorChanged(ChangeType.Modified, new List<Collector> { changed }));
        }

        public void CollectorQuery(string namemask, Collector.Categories categories, out List<Collector> collectors)
        {
            lock (Lock)
                collectors = Page(HistorianService.collectors.Values.Where(c => Like(c.Name, namemask))
                    .OrderBy(c => c.Name, StringComparer.OrdinalIgnoreCase).Select(c => new Collector(c)));
        }

        public CollectorStatistics CollectorGetStatistics(string collectorname)
        {
            lock (Lock)
            {
                var collector = FindCollector(collectorname);
                return collectorStatistics.TryGetValue(collector.Name, out var stats) ? stats : new CollectorStatistics();
            }
        }

        public void CollectorSetStatistics(string collectorname, CollectorStatistics stats)
        {
            // One-way: statistics for an unknown collector are dropped, as there is no one to tell.
            lock (Lock)
            {
                if (collectorname != null && collectors.ContainsKey(collectorname) && stats != null)
                    collectorStatistics[collectorname] = stats;
            }
        }

        void Control(string collectorname, Collector.StatusType status)
        {
            Collector changed = null;
            lock (Lock)
            {
                if (collectorname != null && collectors.TryGetValue(collectorname, out var stored))
                {
                    stored.Status = status;
                    changed = new Collector(stored);
                }
            }
            callback.OnCollectorControlResponse(changed == null ? Status.CollectorNotFound : Status.Success);
            if (changed != null)
                Notify("collector", changed.Name, c => c.OnCollectorChanged(ChangeType.Modified, new List<Collector> { changed }));
        }

        public void CollectorStop(string collectorname)
        {
            Control(collectorname, Collector.StatusType.Stopped);
        }

        public void CollectorStart(string collectorname)
        {
            Control(collectorname, Collector.StatusType.Running);
        }

        public DateTime CollectorGetTagsLastModifiedTime(string collectorname)
        {
            lock (Lock)
            {
                var collector = FindCollector(collectorname);
                return CollectorTags(collector.Name).Where(t => t.ContainsKey(Tag.Property.LastModified))
                    .Select(t => (DateTime)t[Tag.Property.LastModified]).DefaultIfEmpty().Max();
            }
        }

        public void CollectorSubscribe(string collectorname)
        {
            lock (Lock)
                FindCollector(collectorname);
            Subscribe("collector", collectorname);
        }

        public void CollectorUnsubscribe(string collectorname)
        {
            Unsubscribe("collector", collectorname);
        }

        public void CollectorSubscribeAny()
        {
            Subscribe("collector", "*");
        }

        public void CollectorUnsubscribeAny()
        {
            Unsubscribe("collector", "*");
        }

        public void CollectorDropSubscriptions()
        {
            DropSubscriptions("collector");
        }

        public void CollectorGetCurrentValue(string collectorname, List<string> sourceAddresses)
        {
            var dataset = new DataSet();
            var errors = new ItemErrors();
            bool found;
            lock (Lock)
            {
                found = collectorname != null && collectors.ContainsKey(collectorname);
                if (found)
                {
                    var byAddress = CollectorTags(collectorname).Where(t => SourceAddress(t) != null)
                        .GroupBy(t => SourceAddress(t), StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
                    foreach (var address in sourceAddresses ?? new List<string>())
                    {
                        if (address == null || !byAddress.TryGetValue(address, out var tag))
                        {
                            errors[address ?? ""] = Status.InvalidTagname;
                            continue;
                        }
                        var latest = samples.TryGetValue(tag.Name, out var series) ? series.LastOrDefault() : null;
                        if (latest == null || latest.Value == null)
                        {
                            errors[address] = Status.NoValue;
                            continue;
                        }
                        var values = (IDataSamples)Activator.CreateInstance(typeof(DataSamples<>).MakeGenericType(latest.Value.GetType()));
                        values.AddTime(latest.Time);
                        values.AddValue(latest.Value);
                        values.AddQuality(0, latest.Quality);
                        dataset[address] = values;
                    }
                }
            }
            callback.OnCollectorCurrentValueResponse(true, found ? Status.Success : Status.CollectorNotFound, dataset, errors);
        }

        public void CollectorReload(string collectorname, List<string> tagnames, DateTime start, DateTime end)
        {
            lock (Lock)
            {
                var collector = FindCollector(collectorname);
                foreach (var name in tagnames ?? new List<string>())
                {
                    if (name == null || !tags.TryGetValue(name, out var tag) || !string.Equals(tag.CollectorName, collector.Name, StringComparison.OrdinalIgnoreCase))
                        throw HistorianFault.Create(Status.InvalidTagname, "No such tag of collector " + collector.Name + ": " + name);
                }
                if (end < start)
                    throw HistorianFault.Create(Status.ArgumentOutOfRangeException, "Reload ends before it starts");
            }
        }

        public void CollectorInitiateFailover(string collectorname)
        {
            lock (Lock)
                FindCollector(collectorname);
        }

        public void CollectorBrowse(string collectorname, string position, string descriptionmask, string addressmask, bool recursive)
        {
            List<Tag> found = null;
            lock (Lock)
            {
                if (collectorname != null && collectors.ContainsKey(collectorname))
                    found = CollectorTags(collectorname).Where(t =>
                    {
                        var below = Below(SourceAddress(t), position);
                        return below != null && (recursive || below.IndexOf(AddressSeparator) < 0)
                            && Like(t.Description, descriptionmask) && Like(SourceAddress(t), addressmask);
                    }).OrderBy(t => SourceAddress(t), StringComparer.OrdinalIgnoreCase).Select(Copy).ToList();
            }
            callback.OnCollectorBrowseResponse(true, found == null ? Status.CollectorNotFound : Status.Success, found ?? new List<Tag>());
        }

        public void CollectorHierarchicalBrowse(string collectorname, string position, string nodeFilter)
        {
            var nodes = new List<BrowseNode>();
            var leafs = new List<BrowseNode>();
            bool found;
            lock (Lock)
            {
                found = collectorname != null && collectors.ContainsKey(collectorname);
                if (found)
                {
                    var parent = string.IsNullOrEmpty(position) ? "" : position + AddressSeparator;
                    foreach (var address in CollectorTags(collectorname).Select(SourceAddress).OrderBy(a => a, StringComparer.OrdinalIgnoreCase))
                    {
                        var below = Below(address, position);
                        if (below == null)
                            continue;
                        int cut = below.IndexOf(AddressSeparator);
                        var name = cut < 0 ? below : below.Substring(0, cut);
                        if (!Like(name, nodeFilter))
                            continue;
                        var list = cut < 0 ? leafs : nodes;
                        var fullname = parent + name;
                        if (!list.Any(n => string.Equals(n.Fullname, fullname, StringComparison.OrdinalIgnoreCase)))
                            list.Add(new BrowseNode { Name = name, Fullname = fullname });
                    }
                }
            }
            callback.OnCollectorHierarchicalBrowseResponse(true, found ? Status.Success : Status.CollectorNotFound, nodes, leafs);
        }

        /// <summary>The tags a known collector publishes, or null for an unknown collector; call with Lock held.</summary>
        static Dictionary<string, Tag> Published(string collectorname)
        {
            if (collectorname == null || !collectors.ContainsKey(collectorname))
                return null;
            if (!publishedTags.TryGetValue(collectorname, out var published))
                publishedTags[collectorname] = published = new Dictionary<string, Tag>(StringComparer.OrdinalIgnoreCase);
            return published;
        }

        public void PublishAddTag(string collectorname, string sourceTagname, string destinationTagname, Tag tag)
        {
            Status status;
            lock (Lock)
            {
                var published = Published(collectorname);
                if (published == null)
                    status = Status.CollectorNotFound;
                else if (sourceTagname == null || !tags.ContainsKey(sourceTagname) || string.IsNullOrEmpty(destinationTagname) || published.ContainsKey(destinationTagname))
                    status = Status.InvalidTagname;
                else
                {
                    // The publishing collector reads the source tag as its source address.
                    var added = tag == null ? new Tag() : Copy(tag);
                    added.Name = destinationTagname;
                    added.CollectorName = collectors[collectorname].Name;
                    added[Tag.Property.SourceAddress] = tags[sourceTagname].Name;
                    published[destinationTagname] = added;
                    status = Status.Success;
                }
            }
            callback.OnPublishAddTag(status);
        }

        public void PublishRemoveTag(string collectorname, string destinationTagname)
        {
            Status status;
            lock (Lock)
            {
                var published = Published(collectorname);
                status = published == null ? Status.CollectorNotFound
                    : destinationTagname != null && published.Remove(destinationTagname) ? Status.Success : Status.InvalidTagname;
            }
            callback.OnPublishRemoveTag(status);
        }

        public void PublishGetTagProperties(string collectorname, string destinationTagnameOrMask, Tag.Categories categories)
        {
            Status status;
            var found = new List<Tag>();
            lock (Lock)
            {
                var published = Published(collectorname);
                if (published == null)
                    status = Status.CollectorNotFound;
                else
                {
                    found = published.Values.Where(t => Like(t.Name, destinationTagnameOrMask))
                        .OrderBy(t => t.Name, StringComparer.OrdinalIgnoreCase).Select(Copy).ToList();
                    status = found.Count > 0 ? Status.Success : Status.InvalidTagname;
                }
            }
            callback.OnPublishGetTagProperties(true, status, found);
        }

        public void PublishSetTagProperties(string collectorname, string destinationTagname, Tag tag)
        {
            Status status;
            lock (Lock)
            {
                var published = Published(collectorname);
                if (published == null)
                    status = Status.CollectorNotFound;
                else if (destinationTagname == null || !published.TryGetValue(destinationTagname, out var stored))
                    status = Status.InvalidTagname;
                else
                {
                    foreach (var entry in tag ?? new Tag())
                    {
                        if (entry.Key != Tag.Property.Name && entry.Key != Tag.Property.CollectorName)
                            stored[entry.Key] = entry.Value;
                    }
                    status = Status.Success;
                }
            }
            callback.OnPublishSetTagProperties(status);
        }

        public void PublishGetDestinationServer(string collectorname)
        {
            Status status;
            string destination = null;
            lock (Lock)
            {
                status = Published(collectorname) == null ? Status.CollectorNotFound : Status.Success;
                if (status == Status.Success)
                    destinationServers.TryGetValue(collectorname, out destination);
            }
            callback.OnPublishGetDestinationServer(status, destination);
        }

        public void PublishSetDestinationServer(string collectorname, string destinationServer)
        {
            Status status;
            lock (Lock)
            {
                status = Published(collectorname) == null ? Status.CollectorNotFound : Status.Success;
                if (status == Status.Success)
                    destinationServers[collectorname] = destinationServer;
            }
            callback.OnPublishSetDestinationServer(status);
        }
    }
}
