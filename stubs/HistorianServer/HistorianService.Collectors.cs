using System;
using System.Collections.Generic;
using Oblafen.Historian.ClientAccess.API;

namespace HistorianServer
{
    public partial class HistorianService
    {
        public void CollectorAdd(Collector collector)
        {
            throw NotYet();
        }

        public void CollectorDelete(string collectorname, bool shouldDeleteTags)
        {
            throw NotYet();
        }

        public Collector CollectorGet(string collectorname, Collector.Categories categories)
        {
            throw NotYet();
        }

        public void CollectorSet(Collector collector)
        {
            throw NotYet();
        }

        public void CollectorQuery(string namemask, Collector.Categories categories, out List<Collector> collectors)
        {
            throw NotYet();
        }

        public CollectorStatistics CollectorGetStatistics(string collectorname)
        {
            throw NotYet();
        }

        public void CollectorSetStatistics(string collectorname, CollectorStatistics stats)
        {
            throw NotYet();
        }

        public void CollectorStop(string collectorname)
        {
            throw NotYet();
        }

        public void CollectorStart(string collectorname)
        {
            throw NotYet();
        }

        public DateTime CollectorGetTagsLastModifiedTime(string collectorname)
        {
            throw NotYet();
        }

        public void CollectorSubscribe(string collectorname)
        {
            throw NotYet();
        }

        public void CollectorUnsubscribe(string collectorname)
        {
            throw NotYet();
        }

        public void CollectorSubscribeAny()
        {
            throw NotYet();
        }

        public void CollectorUnsubscribeAny()
        {
            throw NotYet();
        }

        public void CollectorDropSubscriptions()
        {
            throw NotYet();
        }

        public void CollectorGetCurrentValue(string collectorname, List<string> sourceAddresses)
        {
            throw NotYet();
        }

        public void CollectorReload(string collectorname, List<string> tagnames, DateTime start, DateTime end)
        {
            throw NotYet();
        }

        public void CollectorInitiateFailover(string collectorname)
        {
            throw NotYet();
        }

        public void CollectorBrowse(string collectorname, string position, string descriptionmask, string addressmask, bool recursive)
        {
            throw NotYet();
        }

        public void CollectorHierarchicalBrowse(string collectorname, string position, string nodeFilter)
        {
            throw NotYet();
        }

        public void PublishAddTag(string collectorname, string sourceTagname, string destinationTagname, Tag tag)
        {
            throw NotYet();
        }

        public void PublishRemoveTag(string collectorname, string destinationTagname)
        {
            throw NotYet();
        }

        public void PublishGetTagProperties(string collectorname, string destinationTagnameOrMask, Tag.Categories categories)
        {
            throw NotYet();
        }

        public void PublishSetTagProperties(string collectorname, string destinationTagname, Tag tag)
        {
            throw NotYet();
        }

        public void PublishGetDestinationServer(string collectorname)
        {
            throw NotYet();
        }

        public void PublishSetDestinationServer(string collectorname, string destinationServer)
        {
            throw NotYet();
        }
    }
}
