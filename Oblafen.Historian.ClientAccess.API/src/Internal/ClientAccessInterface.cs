/*
 * Defines the duplex WCF contract between historian clients and a server: IHistorian lists the
 * requests a client sends, and IHistorianCallbacks lists the one-way messages the server pushes
 * back on the same session. Every session must open with Connect, the only initiating operation,
 * and Disconnect ends it, so all other operations can only run between those two calls.
 * Request-reply operations may fail with a HistorianFault, while one-way operations give the
 * caller neither a result nor a fault. Several requests, such as collector browsing and
 * publishing, return nothing in their reply, and their result types appear only as callback
 * parameters.
 */
using System;
using System.ServiceModel;
using System.Collections.Generic;

namespace Oblafen.Historian.ClientAccess.API.Internal
{
   /// <summary>
   /// SessionMode.Required makes WCF reject any binding that cannot carry a session, which the
   /// initiating and terminating flags below depend on, and the callback contract further needs a
   /// duplex-capable binding. The Namespace string becomes the XML namespace of every message in
   /// this contract, so changing it breaks wire compatibility between clients and servers built
   /// from different copies.
   /// </summary>
   [ServiceContract(
      SessionMode = SessionMode.Required,
      CallbackContract = typeof(IHistorianCallbacks),
      Namespace = "http://vendor.example/Oblafen/Historian/2011/03"
   )]
   public interface IHistorian
   {
      /// <summary>
      /// IsInitiating is true only here, so WCF refuses any other operation on a new channel until
      /// Connect has been called; its fault contract lets connection failures reach the caller as a
      /// typed HistorianFault.
      /// </summary>
      [OperationContract(IsInitiating = true)]
      [FaultContract(typeof(HistorianFault))]
      void Connect();

      /// <summary>
      /// Terminating and one-way: the client does not wait for the server, no fault can come back,
      /// and WCF closes the session afterwards, so further calls on the same channel fail and a new
      /// channel plus Connect is needed.
      /// </summary>
      [OperationContract(IsInitiating = false, IsTerminating = true, IsOneWay = true)]
      void Disconnect();

      /// <summary>
      /// Request-reply, so the client blocks until the server answers; errors is an out parameter
      /// and comes back inside the reply message, separately from any HistorianFault that fails the
      /// whole call.
      /// </summary>
      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void DataAdd(DataSet dataset, bool errorOnReplace, out ItemErrors errors);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void DataDelete(string[] tagnames, DateTime[] times, out ItemErrors errors);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void DataComment(string tagname, DateTime time, string username, string datatypeHint, byte[] data);

      /// <summary>
      /// As with the other operations marked PagedOperation, results travel as out parameters in
      /// the reply, so dataset and errors are only filled when the call finishes without a fault.
      /// </summary>
      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      [PagedOperation]
      void DataQuery(DataCriteria criteria, DataFields fields, out DataSet dataset, out ItemErrors errors);

      /// <summary>
      /// Subscribing is request-reply with a fault contract so that a rejected subscription reaches
      /// the caller, whereas DataUnsubscribe and DataDropSubscriptions are one-way and give no
      /// confirmation.
      /// </summary>
      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void DataSubscribe(DataSubscriptionInfo tag);

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void DataUnsubscribe(string tagname);

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void DataDropSubscriptions();
      
      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void QueryModifiersQuery(out List<QueryModifier> queryModifiers);

      /// <summary>
      /// criteria is passed by ref, so the client's DataCriteria is serialized into the request and
      /// replaced by the server's copy from the reply; the text in CriteriaString is only sent,
      /// never returned.
      /// </summary>
      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void CriteriaFromString(string CriteriaString, ref DataCriteria criteria);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void TagAdd(Tag tag);

      /// <summary>
      /// Takes a list and reports through errors, unlike TagAdd above, which takes one tag and can
      /// only signal failure as a fault.
      /// </summary>
      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void TagMultiAdd(List<Tag> tags, out ItemErrors errors);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void TagDelete(string tagname, bool trueDelete);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      bool TagNameAvailable(string tagname);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void TagRename(string tagname, string newtagname, bool trueRename);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void TagGetAlias(List<string> tagnames, out List<TagAlias> aliases);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      [PagedOperation]
      void TagQuery(TagCriteria criteria, Tag.Categories categories, bool includeInternal, out List<Tag> tags);

      /// <summary>
      /// Returns the Tag as the operation's return value rather than through an out parameter;
      /// categories is passed with the request.
      /// </summary>
      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      Tag TagGet(string tagname, Tag.Categories categories);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void TagSet(Tag tag);

      /// <summary>
      /// Subscribe calls throughout this contract are request-reply with faults, while their
      /// unsubscribe and drop counterparts are one-way, so only subscribing can report an error.
      /// </summary>
      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void TagSubscribe(string tagname);

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void TagUnsubscribe(string tagname);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void TagSubscribeAny();

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void TagUnsubscribeAny();

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void TagDropSubscriptions();

      /// <summary>
      /// datastoreName defaults to an empty string: callers compiled against this interface that
      /// omit it send that empty string, because WCF itself carries no default values on the wire.
      /// The archive operations below use the same pattern.
      /// </summary>
      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void SetOption(HistorianOption option, string value, string datastoreName = "");

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      string GetOption(HistorianOption option, string datastoreName = "");

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void ArchiverGetStatistics(out ArchiveStatistics archiveStatistics);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      HistorianConfiguration GetConfiguration();

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      DateTime GetCurrentServerTime();

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      string GetTimeZoneStandardName();

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      List<string> GetSecurityGroupNames();

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      HistorianGroupMembership GetSecurityGroupMembership();

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      Calculations GetCalcLibrary();

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void SetCalcLibrary(Calculations calculations);

      /// <summary>
      /// One-way, so the client continues immediately and receives no confirmation that the
      /// subscriptions were dropped.
      /// </summary>
      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void DropAllSubscriptions();

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void ArchiveAdd(string archivename, string path, bool create, uint filesizeInMB, string datastoreName = "");

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void ArchiveRemove(string archivename, bool zipArchive, string datastoreName = "");

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void ArchiveGet(string ArchiveName, out Archive archiveProperties, string datastoreName = "");

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void ArchiveSet(Archive archive);

      /// <summary>
      /// namemask is sent with the request, while archives is returned in the reply; datastoreName
      /// follows the out parameter so that it can keep its default.
      /// </summary>
      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      [PagedOperation]
      void ArchiveQuery(string namemask, out List<Archive> archives, string datastoreName = "");

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void ArchiveGetStatistics(out ArchiveStatistics archiveStatistics, string datastoreName = "");

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void ArchiveCloseCurrent(string datastoreName = "");

      /// <summary>
      /// Unlike ArchiveBackup below, this takes no archive name or datastoreName, only the target
      /// file name.
      /// </summary>
      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void ArchiveBackupConfig(string backupFilename);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void ArchiveBackup(string archivename, string backupFilename, bool zipArchive, string datastoreName = "");

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void ArchiveSubscribeAny();

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void ArchiveUnsubscribeAny();

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void ArchiveDropSubscriptions();

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      [PagedOperation]
      void MessageQuery(MessageCriteria criteria, out List<Message> messages);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void MessageAdd(Message message);

      /// <summary>
      /// Subscriptions for messages are keyed by Message.MessageTopic rather than by a name string;
      /// MessageUnsubscribe takes the same topic type.
      /// </summary>
      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void MessageSubscribe(Message.MessageTopic messageTopic);

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void MessageUnsubscribe(Message.MessageTopic messageTopic);

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void MessageDropSubscriptions();

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void CollectorAdd(Collector collector);

      /// <summary>
      /// shouldDeleteTags is passed through with the collector name.
      /// </summary>
      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void CollectorDelete(string collectorname, bool shouldDeleteTags);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      Collector CollectorGet(string collectorname, Collector.Categories categories);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void CollectorSet(Collector collector);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      [PagedOperation]
      void CollectorQuery(string namemask, Collector.Categories categories, out List<Collector> collectors);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      CollectorStatistics CollectorGetStatistics(string collectorname);

      /// <summary>
      /// CollectorSetStatistics, CollectorStop and CollectorStart are one-way, so the caller gets
      /// no result or fault from them; OnCollectorControlResponse in the callback contract is the
      /// only member whose name refers to collector control results.
      /// </summary>
      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void CollectorSetStatistics(string collectorname, CollectorStatistics stats);

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void CollectorStop(string collectorname);

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void CollectorStart(string collectorname);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      DateTime CollectorGetTagsLastModifiedTime(string collectorname);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void CollectorSubscribe(string collectorname);

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void CollectorUnsubscribe(string collectorname);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void CollectorSubscribeAny();

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void CollectorUnsubscribeAny();

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void CollectorDropSubscriptions();

      /// <summary>
      /// Returns nothing in its reply; data sets and item errors for current values appear only as
      /// parameters of OnCollectorCurrentValueResponse in the callback contract, so the client
      /// needs a callback object to see them.
      /// </summary>
      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void CollectorGetCurrentValue(string collectorname, List<string> sourceAddresses);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void CollectorReload(string collectorname, List<string> tagnames, DateTime start, DateTime end);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void CollectorInitiateFailover(string collectorname);

      /// <summary>
      /// Both browse requests return nothing in their reply; tag lists and browse nodes appear only
      /// as parameters of OnCollectorBrowseResponse and OnCollectorHierarchicalBrowseResponse.
      /// </summary>
      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void CollectorBrowse(string collectorname, string position, string descriptionmask, string addressmask, bool recursive);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void CollectorHierarchicalBrowse(string collectorname, string position, string nodeFilter);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void EnumeratedSetAdd(EnumeratedSet enumeratedSet);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void EnumeratedSetPut(EnumeratedSet enumeratedSet);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void EnumeratedSetRename(string setname, string newsetname);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void EnumeratedSetGet(string enumeratedSetName, out EnumeratedSet enumeratedSet);

      /// <summary>
      /// Like the other query operations, the mask is sent and the matching sets come back in the
      /// reply as an out list.
      /// </summary>
      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      [PagedOperation]
      void EnumeratedSetQuery(string enumeratedSetMask, out List<EnumeratedSet> enumeratedSets);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void EnumeratedSetDelete(string enumeratedSetName);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void EnumeratedSetSubscribe(string enumeratedSetName);

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void EnumeratedSetUnsubscribe(string enumeratedSetName);

      /// <summary>
      /// DataStoreAdd and DataStoreSet take the same four parameters, so a change to one signature
      /// usually has to be mirrored in the other to keep clients consistent.
      /// </summary>
      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void DataStoreAdd(string dataStoreName, bool isDefault, string description, DataStore.DataStorageType storageType);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      [PagedOperation]
      void DataStoreQuery(string dataStoreMask, out List<DataStore> dataStores);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void DataStoreSet(string dataStoreName, bool isDefault, string description, DataStore.DataStorageType storageType);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void DataStoreRename(string dataStoreName, string newdataStoreName);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void DataStoreDelete(string dataStoreName);

      /// <summary>
      /// None of the publish operations returns data in its reply; each has a callback of the same
      /// name with an On prefix that carries a Status, plus tags or the destination server name for
      /// the read operations.
      /// </summary>
      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void PublishAddTag(string collectorname, string sourceTagname, string destinationTagname, Tag tag);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void PublishRemoveTag(string collectorname, string destinationTagname);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void PublishGetTagProperties(string collectorname, string destinationTagnameOrMask, Tag.Categories categories);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void PublishSetTagProperties(string collectorname, string destinationTagname, Tag tag);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void PublishGetDestinationServer(string collectorname);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void PublishSetDestinationServer(string collectorname, string destinationServer);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void UserDefinedTypeAdd(UserDefinedType customType);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void UserDefinedTypeDelete(string customTypeName);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void UserDefinedTypeRename(string customTypeName, string newCustomTypeName);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void UserDefinedTypeSet(UserDefinedType customDataType);

      /// <summary>
      /// customType is an out parameter, so it is only filled from the reply when the call
      /// completes without a fault.
      /// </summary>
      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void UserDefinedTypeGet(string customTypeName, out UserDefinedType customType);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      [PagedOperation]
      void UserDefinedTypeQuery(string mask, out List<UserDefinedType> listOfCustomDataTypes);

      [OperationContract(IsInitiating = false)]
      [FaultContract(typeof(HistorianFault))]
      void UserDefinedTypeSubscribe(string customTypeName);

      /// <summary>
      /// Its method name becomes part of its WCF action, so renaming it breaks wire compatibility
      /// with clients built against the current name, even though the subscribe call above uses a
      /// different prefix.
      /// </summary>
      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void CustomDataTypeUnsubscribe(string customTypeName);

   }

   /// <summary>
   /// Needs no ServiceContract attribute of its own because WCF takes it from the CallbackContract
   /// setting on IHistorian. The client must supply an object implementing these methods when it
   /// opens the duplex channel, and every method is one-way, so the server never waits for a reply
   /// from the client.
   /// </summary>
   public interface IHistorianCallbacks
   {
      /// <summary>
      /// One-way, so an exception thrown by the client's handler is not returned to the server.
      /// </summary>
      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void OnDataChanged(List<CurrentValue> values);

      /// <summary>
      /// Each change callback pairs a single ChangeType value with a list of affected items, so one
      /// call covers several items that share the same kind of change.
      /// </summary>
      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void OnTagChanged(ChangeType changetype, List<Tag> tags);

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void OnMessageAdded(Message message);

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void OnArchiveChanged(ChangeType changetype, List<Archive> archives);

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void OnCollectorChanged(ChangeType changetype, List<Collector> collectors);

      /// <summary>
      /// dataset and errors use the same types as the out parameters of DataQuery, with final and
      /// status added to each response.
      /// </summary>
      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void OnCollectorCurrentValueResponse(bool final, Status status, DataSet dataset, ItemErrors errors);

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void OnCollectorBrowseResponse(bool final, Status status, List<Tag> tags);

      /// <summary>
      /// Nodes and leafs arrive as two separate BrowseNode lists in the same call.
      /// </summary>
      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void OnCollectorHierarchicalBrowseResponse(bool final, Status status, List<BrowseNode> nodes, List<BrowseNode> leafs);

      /// <summary>
      /// Carries only a Status and no collector name, so nothing in the call itself identifies
      /// which request it answers.
      /// </summary>
      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void OnCollectorControlResponse(Status status);

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void OnEnumeratedSetChanged(ChangeType changetype, List<EnumeratedSet> EnumeratedSets);

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void OnPublishAddTag(Status status);

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void OnPublishRemoveTag(Status status);

      /// <summary>
      /// The only publish callback with a final flag, matching the browse and current-value
      /// responses that return lists.
      /// </summary>
      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void OnPublishGetTagProperties(bool final, Status status, List<Tag> tags);

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void OnPublishSetTagProperties(Status status);

      /// <summary>
      /// Returns the destination server name as a string next to the status.
      /// </summary>
      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void OnPublishGetDestinationServer(Status status, string destinationServer);

      [OperationContract(IsInitiating = false, IsOneWay = true)]
      void OnPublishSetDestinationServer(Status status);

   }

}
