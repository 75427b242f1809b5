using System.Collections.Generic;
using System;
using System.ServiceModel;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// CollectorChangedHandler
    /// </summary>
    /// <param name="changetype"></param>
    /// <param name="collectors"></param>
    public delegate void CollectorChangedHandler(ChangeType changetype, List<Collector> collectors);

    /// <summary>
    /// CollectorControlResponseHandler
    /// </summary>
    public delegate void CollectorControlResponseHandler(Status status);

    /// <summary>
    /// CollectorCurrentValueResponseHandler
    /// </summary>
    public delegate void CollectorCurrentValueResponseHandler(bool final, Status status, DataSet dataset, ItemErrors errors);

    /// <summary>
    /// CollectorBrowseResponseHandler
    /// </summary>
    public delegate void CollectorBrowseResponseHandler(bool final, Status status, List<Tag> tags);

    /// <summary>
    /// CollectorHierarchicalBrowseResponseHandler
    /// </summary>
    public delegate void CollectorHierarchicalBrowseResponseHandler(bool final, Status status, List<BrowseNode> nodes, List<BrowseNode> leafs);

    /// <summary>
    /// Collector interface
    /// </summary>
    public interface ICollectors
    {
        /// <summary>Occurs when Collector has changed.</summary>
        event CollectorChangedHandler CollectorChangedEvent;

        /// <summary>Occurs when a Collector responds to a Request Current Value request.</summary>
        event CollectorCurrentValueResponseHandler CollectorCurrentValueResponseEvent;

        /// <summary>Occurs when the collector sends a reply for an asynchronous browse request.</summary>
        event CollectorBrowseResponseHandler CollectorBrowseResponseEvent;

        /// <summary>Occurs when the collector sends a reply for a hierarchical asynchronous browse request.</summary>
        event CollectorHierarchicalBrowseResponseHandler CollectorHierarchicalBrowseResponseEvent;

        /// <summary>Creates a new Collector.</summary>
        void Add(Collector collector);

        /// <summary>Deletes a Collector.</summary>
        void Delete(string collectorname, bool deleteCollectorTags);

        /// <summary>Retrieves a Collector.</summary>
        Collector Get(string collectorname, Collector.Categories categories);

        /// <summary>Modifies a Collector.</summary>
        void Set(Collector collector);

        /// <summary>Retrieves the list of Collectors on the server.</summary>
        bool Query(ref CollectorQueryParams query, out List<Collector> collectors);

        /// <summary>Requests the collector to send a list of statistics.</summary>
        CollectorStatistics GetStatistics(string collectorname);

        /// <summary>Sets the tag properties of a collector.</summary>
        void SetStatistics(string collectorname, CollectorStatistics stats);

        /// <summary>Starts a Collector.</summary>
        void Start(string collectorname);

        /// <summary>Stops a Collector.</summary>
        void Stop(string collectorname);

        /// <summary>Requests the last modified time of any tags connected to the specified collector.</summary>
        DateTime GetTagsLastModifiedTime(string collectorname);

        /// <summary>Requests that the collector read the requested addresses.</summary>        
        void GetCurrentValue(string collectorname, List<string> sourceAddresses);

        /// <summary>Reloads all of the data from the specified collector.</summary> 
        void Reload(string collectorname, List<string> tagnames, DateTime start, DateTime end);

        /// <summary>Requests that the collector initiate a redundancy failover.</summary>
        void InitiateFailover(string collectorname);

        /// <summary>Requests that the specified collector browse the data source and send back information about the server's address space and the data it would return for each item.</summary>
        void Browse(string collectorname, string position, string descriptionmask, string addressmask, bool recursive);

        /// <summary>Requests that the specified collector browse the data source recursively and send back information about the server's address space and the data source tree hierarchy</summary>
        void HierarchicalBrowse(string collectorname, string position, string nodeFilter);

        /// <summary>Sends a request to the server to subscribe to notifications of changes to a collector.</summary>
        void Subscribe(string collectorname);

        /// <summary>Sends a request to the server to unsubscribe to notifications of changes to a collector.</summary>
        void Unsubscribe(string collectorname);

        /// <summary>Sends a request to the server to subscribe to notifications of changes to any collector.</summary>
        void SubscribeAny();

        /// <summary>Sends a request to the server to unsubscribe any collector notification changes that the client is subscribed to.</summary>
        void UnsubscribeAny();

        /// <summary>Sends a request to the server, requesting it to unsubscribe all active subscriptions that the client has for all types of events and data streams.</summary>
        void DropSubscriptions();
    }
}
