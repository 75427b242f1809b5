/*
 * Wraps a duplex WCF net.tcp channel to a historian server and exposes its operations through a
 * set of interfaces that this one class implements, each reachable by a property that returns the
 * connection itself. Connect builds a channel factory on first use, choosing binding, address and
 * credentials from the "Endpoint" app setting and the ConnectionProperties, then opens a new
 * channel and records its session id. Disconnect tells the server, aborts the channel and drops
 * the factory when the channel is open. Every remote operation goes through the Proxy property,
 * which throws until Connect has created a channel. Paged queries attach their parameter object to
 * the call's OperationContext and return its Continuation flag, while channel state changes and
 * the On... methods are re-raised as public events.
 */
using System;
using System.ServiceModel;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.Text;


namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// Represents a connection to the server and provides operations on the 
    /// historian server.  The connection to the server gets created in the 
    /// <ref>Connect()</ref> method and removed in the <ref>Disconnect()</ref> 
    /// method.
    /// </summary>
    public class ServerConnection
        : IArchives, ICollectors, IUserDefinedTypes, IDataStores,
        IMessages, IServer, Oblafen.Historian.ClientAccess.API.Internal.IHistorianCallbacks,
        IDisposable, IData, IPublish, IQueryModifiers, ITags,
        IEnumeratedSets
    {

        /// <summary>
        /// Runs once, before the class is first used, so the trace level comes from the
        /// "TraceLevel" app setting as it is at that moment and later configuration changes are not
        /// seen.
        /// </summary>
        static ServerConnection()
        {
            TraceLevel level = TraceLevel.Off;
            // Parsing ignores case, so "verbose" gives Verbose, and Enum.TryParse also accepts
            // numeric text such as "4". A missing or unrecognised value makes TryParse return
            // false and write default(TraceLevel), which is Off, so tracing stays disabled.
            Enum.TryParse<TraceLevel>(ConfigurationManager.AppSettings["TraceLevel"], true, out level);
            Oblafen.Historian.ClientAccess.API.Tracer.Level = level;
        }

        /// <summary>
        /// Connection settings given to the constructor, read by ConfigureBinding and by Connect
        /// while the factory is built, and for the host name in trace text.
        /// </summary>
        ConnectionProperties properties;

        /// <summary>
        /// Copies the timeouts, message size and XML reader quotas from properties onto the given
        /// binding and returns that same binding, so callers can wrap a constructor call. When
        /// properties is null, the binding comes back unchanged with its own defaults. Connect
        /// later reads MaxReceivedMessageSize back from this binding for paged operations, so the
        /// value set here governs both ordinary replies and follow-up pages.
        /// </summary>
        NetTcpBinding ConfigureBinding(NetTcpBinding binding)
        {
            if (properties != null)
            {
                binding.MaxReceivedMessageSize = properties.MaxReceivedMessageSize;
                binding.OpenTimeout = properties.OpenTimeout;
                binding.CloseTimeout = properties.CloseTimeout;
                binding.SendTimeout = properties.SendTimeout;
                binding.ReceiveTimeout = properties.ReceiveTimeout;

                // Mono's binding has no reliable session (null); there these settings are skipped.
                if (binding.ReliableSession != null)
                {
                    binding.ReliableSession.InactivityTimeout = properties.InactivityTimeout;
                    binding.ReliableSession.Enabled = properties.ReliableSessionEnabled;
                    // Ordered delivery is tied to the same flag as Enabled, so turning reliable
                    // sessions on also always requests in-order delivery.
                    binding.ReliableSession.Ordered = properties.ReliableSessionEnabled;
                }

                // Reader quotas bound the depth, string, array and name-table sizes of the XML the
                // client deserializes. A reply that exceeds any of them fails even when it is
                // under MaxReceivedMessageSize.
                binding.ReaderQuotas.MaxDepth = properties.XmlReaderQuotaMaxDepth;
                binding.ReaderQuotas.MaxStringContentLength = properties.XmlReaderQuotaMaxStringContentLength;
                binding.ReaderQuotas.MaxArrayLength = properties.XmlReaderQuotaMaxArrayLength;
                binding.ReaderQuotas.MaxBytesPerRead = properties.XmlReaderQuotaMaxBytesPerRead;
                binding.ReaderQuotas.MaxNameTableCharCount = properties.XmlReaderQuotaMaxNameTableCharCount;
            }
            return binding;
        }

        /// <summary>
        /// Only stores the properties, and no network work happens until Connect. A null argument
        /// is accepted here, but Connect dereferences properties when it builds the endpoint
        /// address.
        /// </summary>
        public ServerConnection(ConnectionProperties properties)
        {
            this.properties = properties;
        }

        #region Security Information

        /// <summary>
        /// Built by the first Connect and reused by later ones until Disconnect clears it after
        /// ending an open channel. Its binding, address, credentials and behaviors are fixed once
        /// it is built.
        /// </summary>
        DuplexChannelFactory<Oblafen.Historian.ClientAccess.API.Internal.IHistorian> factory;
        /// <summary>
        /// The channel created by the most recent Connect. It stays set after Disconnect, so
        /// IsConnected checks the channel state and not only null.
        /// </summary>
        Oblafen.Historian.ClientAccess.API.Internal.IHistorian tcpProxy;


        /// <summary>
        /// Session id captured from the operation context during the server Connect call. It is
        /// overwritten on each Connect and is not cleared by Disconnect.
        /// </summary>
        string _serverSessionId;

        /// <summary>
        /// Event Session Id
        /// </summary>
        internal string SessionId
        {
            get { return _serverSessionId; }
        }

        /// <summary>
        /// Builds the factory if needed, creates a fresh channel, hooks its state events and calls
        /// the server's Connect operation inside an operation scope to learn the session id. If
        /// that remote call throws, the exception reaches the caller and tcpProxy already refers to
        /// the new channel. A second Connect without Disconnect keeps the factory and replaces
        /// tcpProxy with a new channel, leaving the previous one as it was.
        /// </summary>
        public void Connect()
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting Connect({0})",
                    this.properties.ServerHostName));

            // ServerCertificateValidationMode is an integer that is later cast to
            // X509CertificateValidationMode. In that enum 0 is None, so a zero here means the
            // server certificate is not validated at all.
            if ((Tracer.TraceWarning) && (this.properties.ServerCertificateValidationMode == 0))
                Tracer.WriteLine("Warning, server certificate validation is disabled, server authenticity cannot be verified");

            if (factory == null)
            {
                // Read only while the factory is built. A missing setting gives null, which equals
                // none of the literal names below. The comparisons are ordinal and case-sensitive,
                // so "unsecured" counts as an unrecognised value.
                string Endpoint = ConfigurationManager.AppSettings["Endpoint"];
                if ("Unsecured" == Endpoint)
                {
                    if (Tracer.TraceInfo)
                        Tracer.WriteLine("Configuring unsecured binding");
                    
                    NetTcpBinding unsecuredBinding = ConfigureBinding(
                                new Internal.UnsecuredBinding());

                    // This instance is passed as the duplex callback object, so calls the server
                    // makes back over the channel are dispatched to this connection. The same
                    // holds in every branch below.
                    factory = new DuplexChannelFactory<Oblafen.Historian.ClientAccess.API.Internal.IHistorian>(this, unsecuredBinding,
                        new EndpointAddress(Oblafen.Historian.ClientAccess.API.Internal.HistorianAddress.UnsecuredNetTcp(properties.ServerHostName)));
                }
                else if ("SecuredAnonymous" == Endpoint)
                {
                    if (Tracer.TraceInfo)
                        Tracer.WriteLine("Configuring secured anonymous binding");

                    NetTcpBinding opsAuthBinding = ConfigureBinding(
                                new Internal.SecuredAnonymousBinding());

                    factory = new DuplexChannelFactory<Oblafen.Historian.ClientAccess.API.Internal.IHistorian>(this, opsAuthBinding,
                        new EndpointAddress(Oblafen.Historian.ClientAccess.API.Internal.HistorianAddress.SecuredAnonymousNetTcp(properties.ServerHostName)));

                }
                else if ("WindowsAuthentication" == Endpoint ||
                         null == properties.Username)
                {
                    // Reached for an explicit "WindowsAuthentication" setting, and also for any
                    // other setting, including none, when Username is null. A non-null Username
                    // with "WindowsAuthentication" still lands here.
                    if (Tracer.TraceInfo)
                        Tracer.WriteLine("Configuring Windows authentication binding");

                    NetTcpBinding opsAuthBinding = ConfigureBinding(
                                new Internal.WindowsAuthenticationBinding());

                    factory = new DuplexChannelFactory<Oblafen.Historian.ClientAccess.API.Internal.IHistorian>(this, opsAuthBinding,
                        new EndpointAddress(Oblafen.Historian.ClientAccess.API.Internal.HistorianAddress.WindowsAuthNetTcp(properties.ServerHostName)));
                }
                else
                {
                    // Reached only when Endpoint is none of the three names and Username is
                    // non-null. For example, an unset Endpoint with Username "op" selects this
                    // username binding and address.
                    if (Tracer.TraceInfo)
                        Tracer.WriteLine("Configuring username authentication binding");

                    NetTcpBinding opsAuthBinding = ConfigureBinding(
                                new Internal.UsernameAuthenticationBinding());

                    factory = new DuplexChannelFactory<Oblafen.Historian.ClientAccess.API.Internal.IHistorian>(this, opsAuthBinding,
                        new EndpointAddress(Oblafen.Historian.ClientAccess.API.Internal.HistorianAddress.UsernameAuthNetTcp(properties.ServerHostName)));

                }

                // Configure server certificate validation mode
                if ("Unsecured" != Endpoint)
                    factory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode =
                        (X509CertificateValidationMode)properties.ServerCertificateValidationMode;

                // Configure client credentials for a non-trivial username/password
                if (null != properties.Username)
                {
                    // Username and password are set on the factory credentials whenever Username
                    // is non-null, whichever binding was chosen above. Password is copied as
                    // given, including null.
                    factory.Credentials.UserName.UserName = properties.Username;
                    factory.Credentials.UserName.Password = properties.Password;
                }

                 // Added before any channel exists, so it becomes part of every channel this
                 // factory creates, and it is given this connection as its argument.
                 factory.Endpoint.Behaviors.Add(new VersionHeaderBehavior(this));

                //
                // Get the PagedOperation behavior from EVERY operation in the
                //  Historian contract.  Certain operations require different
                //  max message sizes when requesting subsequent pages of
                //  data.  The MaxReceivedMessageSize is defaulted to the
                //  same size specified in the Binding construction of the service
                //  and client.  This way we don't need to worry about making sure
                //  the PagedOperation behavior knows about the MaxReceivedMessageSize.
                //
                foreach (OperationDescription operation in this.factory.Endpoint.Contract.Operations)
                {
                    // Find returns null when an operation carries no PagedOperation behavior, so
                    // those operations are skipped and only paged ones are updated.
                    Internal.PagedOperation p = operation.Behaviors.Find<Internal.PagedOperation>();
                    if (p != null)
                    {
                        // The binding came from ConfigureBinding and is a NetTcpBinding, so the
                        // cast yields the configured size. For example, a MaxReceivedMessageSize
                        // of 65536 in properties also becomes the limit for each paged operation.
                        p.MaxReceivedMessageSize = (factory.Endpoint.Binding as NetTcpBinding).MaxReceivedMessageSize;
                    }
                }

                //
                // Setup the DataContractSerializerOperationBehavior MaxItemsInObjectGraph
                //  based on the settings of the ConnectionProperties object the user
                //  gave us
                //
                foreach (OperationDescription operation in this.factory.Endpoint.Contract.Operations)
                {
                    // Operations that have no DataContractSerializerOperationBehavior give null
                    // here and keep their own object-graph limit.
                    DataContractSerializerOperationBehavior dataContractSerializerOperationBehavior =
                        operation.Behaviors.Find<DataContractSerializerOperationBehavior>() as
                        DataContractSerializerOperationBehavior;

                    if (dataContractSerializerOperationBehavior != null)
                    {
                        // MaxItemsInObjectGraph caps how many objects one message may deserialize
                        // into, so a large data set or tag list above it fails when it is
                        // received.
                        dataContractSerializerOperationBehavior.MaxItemsInObjectGraph = properties.MaxItemsInObjectGraph;
                    }
                }
            }

            // Message logging needs both a trace level other than Off and the "MessageLogging" app
            // setting equal to "On". The comparison is case-sensitive. The factory is kept between
            // Connect calls, so the behavior is added to it once.
            if (!Oblafen.Historian.ClientAccess.API.Tracer.TraceOff &&
                "On" == System.Configuration.ConfigurationManager.AppSettings["MessageLogging"] &&
                !this.factory.Endpoint.Behaviors.Contains(typeof(Internal.MessageLoggingBehavior)))
            {
                Oblafen.Historian.ClientAccess.API.Tracer.WriteLine("WCF message logging enabled");
                this.factory.Endpoint.Behaviors.Add(new Internal.MessageLoggingBehavior());
            }

            // A new channel is created on every Connect, and it replaces the previous tcpProxy.
            // The factory is built only on the first call after construction or Disconnect, so
            // binding, endpoint and credential settings are read then, and later changes to
            // properties or app settings have no effect until the next Disconnect.
            tcpProxy = factory.CreateChannel();

            // Handlers are attached to each new channel, so Opening, Opened, Closing, Closed and
            // Faulted from the current channel are forwarded with this connection as the sender.
            // Handlers attached to an earlier channel are not removed.
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Setting up channel event handlers");
            // Setup channel communication event handlers
            ((IChannel)this.tcpProxy).Closed += new EventHandler(this.OnClosed);
            ((IChannel)this.tcpProxy).Closing += new EventHandler(this.OnClosing);
            ((IChannel)this.tcpProxy).Faulted += new EventHandler(this.OnFaulted);
            ((IChannel)this.tcpProxy).Opened += new EventHandler(this.OnOpened);
            ((IChannel)this.tcpProxy).Opening += new EventHandler(this.OnOpening);

            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Invoking remote method");

            // The scope makes OperationContext.Current refer to this channel's context for the
            // remote call and for the SessionId read that follows. Leaving the scope restores the
            // previous context.
            using (OperationContextScope scope = new OperationContextScope((IContextChannel)tcpProxy))
            {
                tcpProxy.Connect(); 
                // Read while the scope is still active, because outside it
                // OperationContext.Current would not belong to this channel.
                _serverSessionId = OperationContext.Current.SessionId;
            }

            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Connect() successful");
        }

        /// <summary>
        /// The single gateway for every remote operation in this class. Before the first Connect it
        /// throws InvalidOperationException with a hint to connect. After Disconnect it still
        /// returns the aborted channel, because tcpProxy is not cleared.
        /// </summary>
        Oblafen.Historian.ClientAccess.API.Internal.IHistorian Proxy
        {
            get
            {
                if (null == tcpProxy)
                    throw new InvalidOperationException(
                        "Not connected to a Historian server, invoke Connect() "
                        + "to attempt to establish a server connection.");

                return tcpProxy;
            }
        }

        /// <summary>
        /// Holds the list last filled by IQueryModifiers.Query. The same List instance is reused
        /// and refilled on each call.
        /// </summary>
        private List<QueryModifier> queryModifiers;

        /// <summary>
        /// Calls the server's Disconnect only while the channel is Opened, then aborts the channel
        /// and clears the factory so the next Connect rebuilds it. Without any prior Connect, Proxy
        /// throws InvalidOperationException. If the channel has already faulted or closed, nothing
        /// is sent and the factory is kept, so the next Connect reuses it.
        /// </summary>
        public void Disconnect()
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting Disconnect({0})", properties.ServerHostName));

            // Only invoke the server if we're connected, this can come into play
            //  if the server disconnects us
            if (((ICommunicationObject)Proxy).State == CommunicationState.Opened)
            {
                // If this call throws, the Abort and the factory reset below are skipped and the
                // exception reaches the caller.
                Proxy.Disconnect();
                // The terminating operation closes the channel on .NET; Mono leaves it open, and
                // the server has already ended the session, so it is closed here without a handshake.
                // On Mono that also disposes the factory's channel factory, so the next Connect
                // builds a new factory.
                ((ICommunicationObject)Proxy).Abort();
                // With the factory cleared, the next Connect re-reads the endpoint setting,
                // properties and credentials and adds its behaviors again.
                factory = null;
            }

            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Disconnect() successful");
        }

        /// <summary>
        /// Unlike Proxy, this never throws. It returns false before any Connect, and false once the
        /// channel has closed, faulted or been aborted by Disconnect, even though tcpProxy is still
        /// set.
        /// </summary>
        public bool IsConnected()
        {
            return tcpProxy != null && ((IChannel)tcpProxy).State == CommunicationState.Opened;
        }

        #endregion


        #region IArchives
        /// <summary>
        /// Returns this instance typed as IArchives, so callers reach the explicitly implemented
        /// archive methods as connection.IArchives.Add(...). The other interface properties below
        /// follow the same pattern.
        /// </summary>
        public IArchives IArchives { get { return this; } }

        public event ArchiveChangedHandler ArchiveChangedEvent;

        /// <summary>
        /// Raises ArchiveChangedEvent with the given change when a handler is attached and
        /// otherwise does nothing. The other public On... methods below forward to their events in
        /// the same null-checked way.
        /// </summary>
        public void OnArchiveChanged(ChangeType changetype, List<Archive> archives)
        {
            if (null != ArchiveChangedEvent)
                ArchiveChangedEvent(changetype, archives);
        }

        /// <summary>
        /// Like most methods below, it traces its arguments at verbose level and forwards them
        /// unchanged to the matching proxy operation. The proxy access throws
        /// InvalidOperationException before any Connect, and server or channel exceptions pass
        /// straight to the caller.
        /// </summary>
        void IArchives.Add(String archivename, String path, Boolean create, UInt32 filesizeInMB, String datastoreName)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IArchives.Add({0}, {1}, {2}, {3}, {4})",
                    archivename, path, create, filesizeInMB, datastoreName));

            Proxy.ArchiveAdd(archivename, path, create, filesizeInMB, datastoreName);
        }

        void IArchives.Remove(string archivename, Boolean zipArchive, String datastoreName)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IArchives.Remove({0}, {1}, {2})",
                    archivename, zipArchive, datastoreName));

            Proxy.ArchiveRemove(archivename, zipArchive, datastoreName);
        }

        /// <summary>
        /// The out parameter named properties hides the connection's properties field inside this
        /// method, and it is filled by the proxy call.
        /// </summary>
        void IArchives.Get(String archivename, out Archive properties, String datastoreName)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IArchives.Get({0}, {1})",
                    archivename, datastoreName));

            Proxy.ArchiveGet(archivename, out properties, datastoreName);
        }

        void IArchives.Set(Archive archive)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IArchives.Set({0})", archive));

            Proxy.ArchiveSet(archive);
        }

        /// <summary>
        /// The return value is not something the proxy returns. It is query.Continuation, read
        /// after the remote call, and the query object is the same one the caller passed by ref.
        /// </summary>
        bool IArchives.Query(ref ArchiveQueryParams query, out List<Archive> archives, String datastoreName)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IArchives.Query({0}, {1})",
                    query, datastoreName));

            // The scope's context is current only until the using block ends, so the extension
            // added below belongs to this one ArchiveQuery call and not to later calls on the
            // channel.
            using (OperationContextScope scope = new OperationContextScope(Proxy as IContextChannel))
            {
                // Attach the ArchiveQueryParams as an extension to marshal them
                OperationContext.Current.Extensions.Add(query);

                // Only Namemask and the datastore name are passed as arguments. Other fields of
                // query are not passed here directly.
                this.Proxy.ArchiveQuery(query.Namemask, out archives, datastoreName);
            }

            // Read after the scope has closed, so it reflects any change made to query while the
            // call ran.
            return query.Continuation;
        }

        void IArchives.GetStatistics(out ArchiveStatistics statistics, String datastoreName)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting IArchives.GetStatistics({0})", datastoreName);

            Proxy.ArchiveGetStatistics(out statistics, datastoreName);
        }

        void IArchives.CloseCurrent(String datastoreName)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting IArchives.CloseCurrent({0})", datastoreName);

            Proxy.ArchiveCloseCurrent(datastoreName);
        }

        /// <summary>
        /// Sends only the backup file name; unlike the other archive methods there is no datastore
        /// argument.
        /// </summary>
        void IArchives.BackupConfig(string backupFilename)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting IArchives.BackupConfig()");

            Proxy.ArchiveBackupConfig(backupFilename);
        }

        void IArchives.Backup(string archivename, string backupFilename, Boolean zipArchive, String datastoreName)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IArchives.Backup({0}, {1}, {2}, {3})",
                    archivename, backupFilename, zipArchive, datastoreName));

            Proxy.ArchiveBackup(archivename, backupFilename, zipArchive, datastoreName);
        }

        /// <summary>
        /// Subscription state lives on the server, and nothing in this class records what was
        /// subscribed or unsubscribed.
        /// </summary>
        void IArchives.SubscribeAny()
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting IArchives.SubscribeAny()");

            Proxy.ArchiveSubscribeAny();
        }

        void IArchives.UnsubscribeAny()
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting IArchives.UnsubscribeAny()");

            Proxy.ArchiveUnsubscribeAny();
        }

        void IArchives.DropSubscriptions()
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting IArchives.DropSubscriptions()");

            Proxy.ArchiveDropSubscriptions();
        }
        #endregion


        #region ICollector
        /// <summary>
        /// Same self-returning pattern as IArchives, giving access to the collector operations
        /// implemented explicitly below.
        /// </summary>
        public ICollectors ICollectors { get { return this; } }

        public event CollectorChangedHandler CollectorChangedEvent;

        public void OnCollectorChanged(ChangeType changetype, List<Collector> collectors)
        {
            if (null != CollectorChangedEvent)
                CollectorChangedEvent(changetype, collectors);
        }

        public event CollectorCurrentValueResponseHandler CollectorCurrentValueResponseEvent;

        /// <summary>
        /// Passes final, status, dataset and errors through unchanged. This class does no buffering
        /// or merging of partial responses.
        /// </summary>
        public void OnCollectorCurrentValueResponse(Boolean final, Status status, DataSet dataset, ItemErrors errors)
        {
            if (null != CollectorCurrentValueResponseEvent)
                CollectorCurrentValueResponseEvent(final, status, dataset, errors);
        }

        public event CollectorBrowseResponseHandler CollectorBrowseResponseEvent;

        public void OnCollectorBrowseResponse(Boolean final, Status status, List<Tag> tags)
        {
            if (null != CollectorBrowseResponseEvent)
                CollectorBrowseResponseEvent(final, status, tags);
        }

        public event CollectorHierarchicalBrowseResponseHandler CollectorHierarchicalBrowseResponseEvent;

        /// <summary>
        /// Hands both node lists through unchanged. Telling branches from leaves is left to the
        /// handler.
        /// </summary>
        public void OnCollectorHierarchicalBrowseResponse(Boolean final, Status status, List<BrowseNode> nodes, List<BrowseNode> leafs)
        {
            if (null != CollectorHierarchicalBrowseResponseEvent)
                CollectorHierarchicalBrowseResponseEvent(final, status, nodes, leafs);
        }

        public event CollectorControlResponseHandler CollectorControlResponseEvent;

        public void OnCollectorControlResponse(Status status)
        {
            if (null != this.CollectorControlResponseEvent)
                this.CollectorControlResponseEvent(status);
        }

        void ICollectors.Add(Collector collector)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ICollectors.Add({0})", collector));

            Proxy.CollectorAdd(collector);
        }

        void ICollectors.Delete(String collectorname, Boolean deleteCollectorTags)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ICollectors.Delete({0}, {1})",
                     collectorname, deleteCollectorTags));

            Proxy.CollectorDelete(collectorname, deleteCollectorTags);
        }

        /// <summary>
        /// Returns the collector object produced by the proxy. The categories value is forwarded
        /// unchanged and is not used by this class.
        /// </summary>
        Collector ICollectors.Get(String collectorname, Collector.Categories categories)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ICollectors.Get({0})", collectorname));

            return this.Proxy.CollectorGet(collectorname, categories);
        }

        void ICollectors.Set(Collector collector)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ICollectors.Set({0})", collector));

            Proxy.CollectorSet(collector);
        }

        /// <summary>
        /// Follows the IArchives.Query pattern: the query object is attached to the context of this
        /// single CollectorQuery call, and its Continuation is returned afterwards. Namemask and
        /// Categories are also passed as arguments.
        /// </summary>
        Boolean ICollectors.Query(ref CollectorQueryParams query, out List<Collector> collectors)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ICollectors.Query({0})", query.Namemask));

            using (OperationContextScope scope = new OperationContextScope(Proxy as IContextChannel))
            {
                // Attach the CollectorQueryParams as an extension to marshal them
                OperationContext.Current.Extensions.Add(query);

                this.Proxy.CollectorQuery(query.Namemask, query.Categories, out collectors);
            }

            return query.Continuation;
        }

        CollectorStatistics ICollectors.GetStatistics(String collectorname)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ICollectors.GetStatistics({0})", collectorname));

            return Proxy.CollectorGetStatistics(collectorname);
        }

        void ICollectors.SetStatistics(String collectorname, CollectorStatistics stats)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ICollectors.SetStatistics({0})", collectorname));

            Proxy.CollectorSetStatistics(collectorname, stats);
        }

        void ICollectors.Start(String collectorname)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ICollectors.Start({0})", collectorname));

            Proxy.CollectorStart(collectorname);
        }

        void ICollectors.Stop(String collectorname)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ICollectors.Stop({0})", collectorname));

            Proxy.CollectorStop(collectorname);
        }

        DateTime ICollectors.GetTagsLastModifiedTime(String collectorname)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ICollectors.GetTagsLastModifiedTime({0})", collectorname));

            return Proxy.CollectorGetTagsLastModifiedTime(collectorname);
        }

        void ICollectors.Subscribe(String collectorname)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ICollectors.Subscribe({0})", collectorname));

            Proxy.CollectorSubscribe(collectorname);
        }

        void ICollectors.Unsubscribe(String collectorname)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ICollectors.Unsubscribe({0})", collectorname));

            Proxy.CollectorUnsubscribe(collectorname);
        }

        void ICollectors.SubscribeAny()
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting ICollectors.SubscribeAny()");

            Proxy.CollectorSubscribeAny();
        }

        void ICollectors.UnsubscribeAny()
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting ICollectors.UnsubscribeAny()");

            Proxy.CollectorUnsubscribeAny();
        }

        void ICollectors.DropSubscriptions()
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting ICollectors.DropSubscriptions()");

            Proxy.CollectorDropSubscriptions();
        }

        /// <summary>
        /// Returns no values itself. sourceAddresses is forwarded as given, and only the collector
        /// name is traced.
        /// </summary>
        void ICollectors.GetCurrentValue(String collectorname, List<String> sourceAddresses)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ICollectors.GetCurrentValue({0})",
                     collectorname));

            Proxy.CollectorGetCurrentValue(collectorname, sourceAddresses);
        }

        /// <summary>
        /// tagnames, start and end are forwarded without any checks here, and the trace shows only
        /// the collector name.
        /// </summary>
        void ICollectors.Reload(String collectorname, List<String> tagnames, DateTime start, DateTime end)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ICollectors.Reload({0})",
                     collectorname));

            Proxy.CollectorReload(collectorname, tagnames, start, end);
        }

        void ICollectors.InitiateFailover(String collectorname)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ICollectors.InitiateFailover({0})",
                     collectorname));

            Proxy.CollectorInitiateFailover(collectorname);
        }

        /// <summary>
        /// Returns no data. Any browse results can reach callers only through the events raised by
        /// the On...Response methods above.
        /// </summary>
        void ICollectors.Browse(String collectorname, String position, String descriptionmask, String addressmask, Boolean recursive)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ICollectors.Browse({0}, {1}, {2}, {3}, {4})",
                     collectorname, position, descriptionmask, addressmask, recursive));

            Proxy.CollectorBrowse(collectorname, position, descriptionmask, addressmask, recursive);
        }

        void ICollectors.HierarchicalBrowse(String collectorname, String position, String nodeFilter)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ICollectors.HierarchicalBrowse({0}, {1}, {2})",
                     collectorname, position, nodeFilter));

            Proxy.CollectorHierarchicalBrowse(collectorname, position, nodeFilter);
        }
        #endregion // ICollectors

        #region IUserDefinedTypes
        public IUserDefinedTypes IUserDefinedTypes { get { return this; } }

        /// <summary>
        /// For MultiField types, sets NumberOfFields on the type object to Fields.Count before
        /// sending. The assignment sits inside the loop over Fields, so it runs once per field with
        /// the same value. With an empty Fields list the body never runs and NumberOfFields keeps
        /// its previous value. For example, three fields leave NumberOfFields at 3. Other data
        /// types are sent unchanged.
        /// </summary>
        void IUserDefinedTypes.Add(UserDefinedType UserDefType)
        {
            MultiField multifield = new MultiField();
            if (UserDefType.DataType == Tag.NativeDataType.MultiField)
            {
                // The cast expects Type to hold a MultiField whenever DataType says MultiField;
                // any other object makes it throw InvalidCastException.
                multifield = (MultiField)UserDefType.Type;
                foreach (Oblafen.Historian.ClientAccess.API.Field field in multifield.Fields)
                {
                    multifield.NumberOfFields = multifield.Fields.Count;
                }
            }

            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IUserDefinedTypes.Add({0})", UserDefType.ToString()));

            Proxy.UserDefinedTypeAdd(UserDefType);
        }

        /// <summary>
        /// Applies the same field-count preparation as Add, then sends through UserDefinedTypeSet.
        /// UserDefType.ToString is called only when verbose tracing is on.
        /// </summary>
        void IUserDefinedTypes.Set(UserDefinedType UserDefType)
        {
            MultiField multifield = new MultiField();
            if (UserDefType.DataType == Tag.NativeDataType.MultiField)
            {
                multifield = (MultiField)UserDefType.Type;
                foreach (Oblafen.Historian.ClientAccess.API.Field field in multifield.Fields)
                {
                    multifield.NumberOfFields = multifield.Fields.Count;
                }
            }

            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IUserDefinedTypes.Set({0})", UserDefType.ToString()));

            Proxy.UserDefinedTypeSet(UserDefType);
        }

        void IUserDefinedTypes.Get(String TypeName, out UserDefinedType UserDefType)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IUserDefinedTypes.Get({0})", TypeName));

            // The out value is exactly what the proxy produces; no counts are recomputed on the
            // way back.
            Proxy.UserDefinedTypeGet(TypeName, out UserDefType);
        }

        void IUserDefinedTypes.Rename(String oldTypename, String newTypename)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IUserDefinedTypes.Rename(old={0}, new={1})",
                    oldTypename, newTypename));

            Proxy.UserDefinedTypeRename(oldTypename, newTypename);
        }

        void IUserDefinedTypes.Query(String mask, out List<UserDefinedType> UserDefTypes)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IUserDefinedTypes.Query({0})", mask));

            Proxy.UserDefinedTypeQuery(mask, out UserDefTypes);
        }

        void IUserDefinedTypes.Delete(String TypeName)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IUserDefinedTypes.Delete({0})", TypeName));

            Proxy.UserDefinedTypeDelete(TypeName);
        }

        #endregion // IUserDefinedTypes

        #region IDataStores
        public IDataStores IDataStores { get { return this; } }

        /// <summary>
        /// All four values are forwarded as given. This class does nothing with isDefault or
        /// storageType beyond passing them on.
        /// </summary>
        void IDataStores.Add(String dataStoreName, Boolean isDefault, String description,
            DataStore.DataStorageType storageType)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IDataStores.Add({0}, {1}, {2}, {3})",
                    dataStoreName, description, storageType, isDefault));

            Proxy.DataStoreAdd(dataStoreName, isDefault, description, storageType);
        }

        void IDataStores.Query(String dataStoreMask, out List<DataStore> dataStores)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IDataStores.Query({0})", dataStoreMask));

            Proxy.DataStoreQuery(dataStoreMask, out dataStores);
        }

        void IDataStores.Set(String dataStoreName, Boolean isDefault, String description, DataStore.DataStorageType storageType)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IDataStores.Set({0}, {1}, {2}, {3})",
                    dataStoreName, description, storageType.ToString(), isDefault));

            Proxy.DataStoreSet(dataStoreName, isDefault, description, storageType);
        }

        void IDataStores.Rename(String oldname, String newname)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IDataStores.Rename(old={0}, new={1})",
                    oldname, newname));

            Proxy.DataStoreRename(oldname, newname);
        }

        void IDataStores.Delete(String dataStoreName)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IDataStores.Delete({0})", dataStoreName));

            Proxy.DataStoreDelete(dataStoreName);
        }
        #endregion // IDataStores

        #region IMessages
        public IMessages IMessages { get { return this; } }

        public event MessageAddedHandler MessageAddedEvent;

        /// <summary>
        /// Forwards one message to MessageAddedEvent handlers, or does nothing when none are
        /// attached.
        /// </summary>
        public void OnMessageAdded(Message message)
        {
            if (null != MessageAddedEvent)
                MessageAddedEvent(message);
        }

        /// <summary>
        /// Unlike the archive and collector queries, only Criteria is passed as an argument. Paging
        /// uses the same returned Continuation flag.
        /// </summary>
        Boolean IMessages.Query(ref MessageQueryParams query, out List<Message> messages)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IMessages.Query({0})", query));

            using (OperationContextScope scope = new OperationContextScope(Proxy as IContextChannel))
            {
                // Attach the MessageQueryParams as an extension to marshal them
                OperationContext.Current.Extensions.Add(query);

                this.Proxy.MessageQuery(query.Criteria, out messages);
            }

            return query.Continuation;
        }

        void IMessages.Add(Message message)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IMessages.Add({0})", message));

            Proxy.MessageAdd(message);
        }

        /// <summary>
        /// The topic is forwarded unchanged. Each topic is subscribed or unsubscribed separately,
        /// while DropSubscriptions below clears message subscriptions in one call.
        /// </summary>
        void IMessages.Subscribe(Message.MessageTopic topic)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IMessages.Subscribe({0})", topic));

            Proxy.MessageSubscribe(topic);
        }

        void IMessages.Unsubscribe(Message.MessageTopic topic)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IMessages.Unsubscribe({0})", topic));

            Proxy.MessageUnsubscribe(topic);
        }

        void IMessages.DropSubscriptions()
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting IMessages.DropSubscriptions()");

            Proxy.MessageDropSubscriptions();
        }
        #endregion // IMessages

        #region IServer
        public IServer IServer { get { return this; } }

        /// <summary>
        /// The option value comes back as a string for every option, and any parsing is left to the
        /// caller.
        /// </summary>
        string IServer.GetOption(HistorianOption option, string datastore)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IServer.GetOptionEx({0},{1})", option, datastore));

            return Proxy.GetOption(option, datastore);
        }

        /// <summary>
        /// The value is sent as text, and no conversion or validation is done here.
        /// </summary>
        void IServer.SetOption(HistorianOption option, string value, string datastore)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IServer.SetOptionEx({0}, {1}, {2})",
                    datastore, option, value));

            Proxy.SetOption(option, value, datastore);
        }

        void IServer.GetStatistics(out ArchiveStatistics statistics)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting IServer.GetStatistics()");

            Proxy.ArchiverGetStatistics(out statistics);
        }

        HistorianConfiguration IServer.GetConfiguration()
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting IServer.GetConfiguration()");

            return Proxy.GetConfiguration();
        }

        /// <summary>
        /// Returns the server's clock as the proxy delivers it; no conversion to local time is done
        /// here.
        /// </summary>
        DateTime IServer.GetCurrentServerTime()
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting IServer.GetCurrentServerTime()");

            return Proxy.GetCurrentServerTime();
        }

        string IServer.GetTimeZoneStandardName()
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting IServer.GetTimeZoneStandardName()");

            return Proxy.GetTimeZoneStandardName();
        }

        List<String> IServer.GetSecurityGroupNames()
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting IServer.GetSecurityGroupNames()");

            return Proxy.GetSecurityGroupNames();
        }

        HistorianGroupMembership IServer.GetSecurityGroupMembership()
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting IServer.GetSecurityGroupMembership()");

            return Proxy.GetSecurityGroupMembership();
        }

        /// <summary>
        /// IServer.GetCalcLibrary()
        /// </summary>
        Calculations IServer.GetCalcLibrary()
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting IServer.GetCalcLibrary()");

            return Proxy.GetCalcLibrary();
        }

        /// <summary>
        /// IServer.SetCalcLibrary(Calculations library)
        /// </summary>
        void IServer.SetCalcLibrary(Calculations calculations)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting IServer.SetCalcLibrary()");

            Proxy.SetCalcLibrary(calculations);
        }

        /// <summary>
        /// One call for all subscription kinds, whereas each interface region also has its own
        /// narrower DropSubscriptions.
        /// </summary>
        void IServer.DropAllSubscriptions()
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting IServer.DropAllSubscriptions()");

            Proxy.DropAllSubscriptions();
        }


        #endregion // IServer

        #region IHistorianCallbacks

        /// <summary>
        /// Raised from the current channel's state events through the On... handlers below, with
        /// this connection as the sender instead of the channel.
        /// </summary>
        public event EventHandler Closed;

        public event EventHandler Closing;

        public event EventHandler Faulted;

        public event EventHandler Opened;

        public event EventHandler Opening;

        /// <summary>
        /// Attached to the channel in Connect. It replaces the sender with this connection, so
        /// handlers never see the channel object itself.
        /// </summary>
        protected void OnClosed(object sender, EventArgs e)
        {
            if (null != this.Closed)
                this.Closed(this, e);
        }

        protected void OnClosing(object sender, EventArgs e)
        {
            if (null != this.Closing)
                this.Closing(this, e);
        }

        /// <summary>
        /// After the channel faults, IsConnected returns false and Disconnect skips the server
        /// call, leaving the factory in place for the next Connect.
        /// </summary>
        protected void OnFaulted(object sender, EventArgs e)
        {
            if (null != this.Faulted)
                this.Faulted(this, e);
        }

        protected void OnOpened(object sender, EventArgs e)
        {
            if (null != this.Opened)
                this.Opened(this, e);
        }

        protected void OnOpening(object sender, EventArgs e)
        {
            if (null != this.Opening)
                this.Opening(this, e);
        }
        #endregion // IHistorianCallback

        #region IDisposable
        /// <summary>
        /// The disconnect() since we can't throw an error and this is 
        /// essentially the same thing.
        /// </summary>
        public void Dispose()
        {
            // Without a channel there is nothing to disconnect, and Proxy would throw.
            if (null != tcpProxy)
                Disconnect();
        }
        #endregion // IDisposable

        #region IData
        public IData IData { get { return this; } }

        public event DataChangedHandler DataChangedEvent;

        /// <summary>
        /// Forwards the batch of current values to DataChangedEvent handlers unchanged.
        /// </summary>
        public void OnDataChanged(List<CurrentValue> values)
        {
            if (null != DataChangedEvent)
                DataChangedEvent(values);
        }

        /// <summary>
        /// errorOnReplace is forwarded unchanged. Item errors are returned through the out
        /// parameter as the proxy fills it.
        /// </summary>
        void IData.Add(DataSet dataset, Boolean errorOnReplace, out ItemErrors errors)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting IData.Add()");

            Proxy.DataAdd(dataset, errorOnReplace, out errors);
        }

        /// <summary>
        /// tagnames and times are forwarded as parallel arrays without a length check here. Verbose
        /// tracing joins tagnames, so a null array throws ArgumentNullException from string.Join
        /// only when tracing is verbose.
        /// </summary>
        void IData.Delete(String[] tagnames, DateTime[] times, out ItemErrors errors)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IData.Delete({0})", string.Join(", ", tagnames)));

            Proxy.DataDelete(tagnames, times, out errors);
        }

        /// <summary>
        /// Encodes commentText as UTF-16 little-endian with UnicodeEncoding and sends it with the
        /// hint "String" through the same proxy call as the byte-array overload. GetBytes adds no
        /// byte-order mark, so "abc" becomes 6 bytes. A null commentText makes GetBytes throw
        /// ArgumentNullException before anything is sent.
        /// </summary>
        void IData.Comment(String tagname, DateTime time, String username, String commentText)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IData.Comment({0}, {1}, user={2}, comment={3})",
                    tagname, time.ToLocalTime(), username, commentText));

            //
            // First convert the ds into raw bytes which is what we really sent to the server.
            // No need to convert the string to raw bytes on the server when we do this
            //
            System.Text.Encoding e = new System.Text.UnicodeEncoding();
            Proxy.DataComment(tagname, time, username, "String", e.GetBytes(commentText));
        }

        /// <summary>
        /// Sends data and datatypeHint exactly as given. The string overload above is this call
        /// with the hint "String" and UTF-16 bytes.
        /// </summary>
        void IData.Comment(String tagname, DateTime time, String username, String datatypeHint, byte[] data)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IData.Comment({0}, {1}, user={2}, hint={3})",
                    tagname, time.ToLocalTime(), username, datatypeHint));

            Proxy.DataComment(tagname, time, username, datatypeHint, data);
        }

        /// <summary>
        /// Fills in an unset end time before sending, then follows the paged-query pattern:
        /// Criteria and Fields are passed as arguments, dataset and errors come from the proxy, and
        /// Continuation is read after the scope closes.
        /// </summary>
        Boolean IData.Query(ref DataQueryParams query, out DataSet dataset, out ItemErrors errors)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IData.Query({0})", query));

            // DateTime.MinValue is the default of an unset DateTime. For example, criteria with
            // only Start set get End equal to the current UTC time, so the query runs up to now. A
            // null Criteria skips this step.
            if (null != query.Criteria && DateTime.MinValue == query.Criteria.End)
                query.Criteria.End = DateTime.UtcNow;

            using (OperationContextScope scope = new OperationContextScope(Proxy as IContextChannel))
            {
                // Attach the DataQueryParams as an extension to marshal them
                OperationContext.Current.Extensions.Add(query);

                this.Proxy.DataQuery(query.Criteria, query.Fields, out dataset, out errors);
            }

            return query.Continuation;
        }


        /// <summary>
        /// tag carries the tag name and a minimum interval in milliseconds, both shown in the
        /// trace, and it is forwarded whole.
        /// </summary>
        void IData.Subscribe(DataSubscriptionInfo tag)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IData.Subscribe({0}, {1})",
                    tag.Tagname, tag.MinimumElapsedMilliSeconds));

            Proxy.DataSubscribe(tag);
        }

        void IData.Unsubscribe(String tag)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IData.Unsubscribe({0})", tag));

            // Takes only the tag name, unlike Subscribe, which takes the full subscription info.
            Proxy.DataUnsubscribe(tag);
        }

        void IData.DropSubscriptions()
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting IData.DropSubscriptions()");

            Proxy.DataDropSubscriptions();
        }
        #endregion // IData

        #region IPublish
        public IPublish IPublish { get { return this; } }

        public event PublishAddTagHandler PublishAddTagEvent;

        public void OnPublishAddTag(Status status)
        {
            if (null != PublishAddTagEvent)
                PublishAddTagEvent(status);
        }

        public event PublishRemoveTagHandler PublishRemoveTagEvent;

        public void OnPublishRemoveTag(Status status)
        {
            if (null != PublishRemoveTagEvent)
                PublishRemoveTagEvent(status);
        }

        public event PublishGetTagPropertiesHandler PublishGetTagPropertiesEvent;

        /// <summary>
        /// Passes the final flag, status and tags through unchanged, with no collection of partial
        /// results here.
        /// </summary>
        public void OnPublishGetTagProperties(Boolean final, Status status, List<Tag> tags)
        {
            if (null != PublishGetTagPropertiesEvent)
                PublishGetTagPropertiesEvent(final,status, tags);
        }

        public event PublishSetTagPropertiesHandler PublishSetTagPropertiesEvent;

        public void OnPublishSetTagProperties(Status status)
        {
            if (null != PublishSetTagPropertiesEvent)
                PublishSetTagPropertiesEvent(status);
        }

        public event PublishGetDestinationServerHandler PublishGetDestinationServerEvent;

        public void OnPublishGetDestinationServer(Status status, String destinationServer)
        {
            if (null != PublishGetDestinationServerEvent)
                PublishGetDestinationServerEvent(status, destinationServer);
        }

        public event PublishSetDestinationServerHandler PublishSetDestinationServerEvent;

        public void OnPublishSetDestinationServer(Status status)
        {
            if (null != PublishSetDestinationServerEvent)
                PublishSetDestinationServerEvent(status);
        }

        /// <summary>
        /// Returns nothing. The status-bearing events in this region are raised only by the On...
        /// methods above, and the trace shows only the collector name.
        /// </summary>
        void IPublish.AddTag(String collectorname, String sourceTagname, String destinationTagname, Tag tag)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IPublish.AddTag({0})", collectorname));

            Proxy.PublishAddTag(collectorname, sourceTagname, destinationTagname, tag);
        }

        void IPublish.RemoveTag(String collectorname, String destinationTagname)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IPublish.RemoveTag({0})", collectorname));

            Proxy.PublishRemoveTag(collectorname, destinationTagname);
        }

        void IPublish.GetTagProperties(String collectorname, String destinationTagnameOrMask, Tag.Categories categories)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IPublish.GetTagProperties({0})", collectorname));

            Proxy.PublishGetTagProperties(collectorname, destinationTagnameOrMask, categories);
        }

        void IPublish.SetTagProperties(String collectorname, String destinationTagname, Tag tag)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IPublish.SetTagProperties({0})", collectorname));

            Proxy.PublishSetTagProperties(collectorname, destinationTagname, tag);
        }

        void IPublish.GetDestinationServer(String collectorname)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IPublish.GetDestinationServer({0})", collectorname));

            Proxy.PublishGetDestinationServer(collectorname);
        }

        void IPublish.SetDestinationServer(String collectorname, String destinationServer)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IPublish.SetDestinationServer({0})", collectorname));

            Proxy.PublishSetDestinationServer(collectorname, destinationServer);
        }
        #endregion // IPublish

        #region IQueryModifiers

        public IQueryModifiers IQueryModifiers { get { return this; } }

        /// <summary>
        /// The out parameter shares its name with the field, so this.queryModifiers is the cached
        /// list and the bare name is the server's result. The cache is created on first use, then
        /// cleared and refilled item by item, so the field keeps a separate List instance from the
        /// one returned to the caller.
        /// </summary>
        void IQueryModifiers.Query(out List<QueryModifier> queryModifiers)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IQueryModifiers.GetImplementedQueryModifiersDescription()"));

            Proxy.QueryModifiersQuery(out queryModifiers);

            if (null == this.queryModifiers)
                this.queryModifiers = new List<QueryModifier>();

            this.queryModifiers.Clear();
            foreach (QueryModifier qm in queryModifiers)
            {
                this.queryModifiers.Add(qm);
            }
        }

        /// <summary>
        /// Parses a criteria string on the server while connected, and otherwise with a local
        /// CCriteriaStringModifier. The connected path always returns true, because the proxy call
        /// gives no result flag and its failures surface as exceptions. Only the local parser can
        /// return false.
        /// </summary>
        Boolean IQueryModifiers.CriteriaFromString(String criteriaString, ref DataCriteria criteria)
        {
            Boolean result = true;

            // IsConnected is checked instead of Proxy, so the offline path works before Connect
            // without throwing.
            if (IsConnected())
            {
                Proxy.CriteriaFromString(criteriaString, ref criteria);
            }
            else
            {
                CCriteriaStringModifier modifier = new CCriteriaStringModifier();
                result = modifier.CriteriaFromString(criteriaString, ref criteria);
            }

            return result;
        }
        #endregion // IQueryModifiers

        #region ITags
        public ITags ITags { get { return this; } }

        public event TagChangedHandler TagChangedEvent;

        public void OnTagChanged(ChangeType changetype, List<Tag> tags)
        {
            if (null != TagChangedEvent)
                TagChangedEvent(changetype, tags);
        }

        void ITags.Add(Tag tag)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ITags.Add({0})", tag));

            Proxy.TagAdd(tag);
        }

        /// <summary>
        /// All tags go to the server in one call, and item errors come back through the out
        /// parameter.
        /// </summary>
        void ITags.MultiAdd(List<Tag> tags, out ItemErrors errors)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ITags.MultiAdd()"));

            Proxy.TagMultiAdd(tags, out errors);
        }

        /// <summary>
        /// This class does nothing with trueDelete beyond forwarding it.
        /// </summary>
        void ITags.Delete(String tagname, Boolean trueDelete)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ITags.Delete({0})", tagname));

            Proxy.TagDelete(tagname, trueDelete);
        }

        Boolean ITags.NameAvailable(String tagname)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ITags.NameAvailable({0})", tagname));

            return Proxy.TagNameAvailable(tagname);
        }

        void ITags.Rename(String oldname, String newname, Boolean trueRename)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ITags.Rename(old={0}, new={1})",
                        oldname, newname));

            Proxy.TagRename(oldname, newname, trueRename);
        }

        void ITags.GetAlias(List<String> tagnames, out List<TagAlias> aliases)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ITags.GetAlias()"));

            Proxy.TagGetAlias(tagnames, out aliases);
        }

        /// <summary>
        /// Passes Criteria, Categories and IncludeInternal as arguments and returns Continuation
        /// read after the scope, as the other paged queries do.
        /// </summary>
        Boolean ITags.Query(ref TagQueryParams query, out List<Tag> tags)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ITags.Query({0})", query));

            using (OperationContextScope scope = new OperationContextScope(Proxy as IContextChannel))
            {
                // Attach the TagQueryParams as an extension to marshal them
                OperationContext.Current.Extensions.Add(query);

                this.Proxy.TagQuery(query.Criteria, query.Categories, query.IncludeInternal, out tags);
            }

            return query.Continuation;
        }

        Tag ITags.Get(String tagname, Tag.Categories categories)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ITags.Get({0})", tagname));

            return this.Proxy.TagGet(tagname, categories);
        }

        /// <summary>
        /// The trace reads tag.Name, so a null tag throws NullReferenceException here only when
        /// verbose tracing is on. Otherwise the tag is forwarded as is.
        /// </summary>
        void ITags.Set(Tag tag)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ITags.Set({0})", tag.Name));

            Proxy.TagSet(tag);
        }

        void ITags.Subscribe(String tagname)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ITags.Subscribe({0})", tagname));

            Proxy.TagSubscribe(tagname);
        }

        void ITags.Unsubscribe(String tagname)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting ITags.Unsubscribe({0})", tagname));

            Proxy.TagUnsubscribe(tagname);
        }

        void ITags.SubscribeAny()
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting ITags.SubscribeAny()");

            Proxy.TagSubscribeAny();
        }

        void ITags.UnsubscribeAny()
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting ITags.UnsubscribeAny()");

            Proxy.TagUnsubscribeAny();
        }

        void ITags.DropSubscriptions()
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine("Attempting ITags.DropSubscriptions()");

            Proxy.TagDropSubscriptions();
        }
        #endregion // ITags

        #region IEnumeratedSets
        public IEnumeratedSets IEnumeratedSets
        {
            get
            {
                return this;
            }
        }

        public event EnumeratedSetChangedHandler EnumeratedSetChangedEvent;

        /// <summary>
        /// Forwards the change type and the affected sets to EnumeratedSetChangedEvent handlers, or
        /// does nothing when none are attached.
        /// </summary>
        public void OnEnumeratedSetChanged(ChangeType changetype, List<EnumeratedSet> enumeratedSets)
        {
            if (null != EnumeratedSetChangedEvent)
                EnumeratedSetChangedEvent(changetype, enumeratedSets);
        }

        /// <summary>
        /// Recomputes the counts the set carries before sending: NumberOfStates becomes the number
        /// of states, and each state's NumStatesNames becomes the number of its names. For example,
        /// states with 2, 1 and 4 names give NumberOfStates 3 and NumStatesNames 2, 1 and 4. These
        /// counts overwrite whatever the caller set, and a null EnumeratedState or StatesNames
        /// makes Count() throw ArgumentNullException.
        /// </summary>
        void IEnumeratedSets.Add(EnumeratedSet enumeratedSet)
        {
            enumeratedSet.NumberOfStates = enumeratedSet.EnumeratedState.Count();

            foreach (EnumeratedSetState enumState in enumeratedSet.EnumeratedState)
            {
                enumState.NumStatesNames = enumState.StatesNames.Count();
            }

            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IEnumeratedSets.Add({0})", enumeratedSet.ToString()));

            Proxy.EnumeratedSetAdd(enumeratedSet);
        }

        void IEnumeratedSets.Delete(String enumeratedSetName)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IEnumeratedSets.Delete({0})", enumeratedSetName));

            Proxy.EnumeratedSetDelete(enumeratedSetName);
        }

        void IEnumeratedSets.Rename(String oldname, String newname)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IEnumeratedSets.Rename(old={0}, new={1})",
                    oldname, newname));

            Proxy.EnumeratedSetRename(oldname, newname);
        }

        void IEnumeratedSets.Query(String enumeratedSetMask, out List<EnumeratedSet> enumeratedSets)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IEnumeratedSets.Query({0})", enumeratedSetMask));

            Proxy.EnumeratedSetQuery(enumeratedSetMask, out enumeratedSets);
        }

        void IEnumeratedSets.Get(String enumeratedSetName, out EnumeratedSet enumeratedSet)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IEnumeratedSets.Get({0})", enumeratedSetName));
            // The out value is exactly what the proxy produces; no counts are recomputed on the
            // way back, unlike Add and Set.
            Proxy.EnumeratedSetGet(enumeratedSetName, out enumeratedSet);
        }

        /// <summary>
        /// Applies the same count preparation as Add, then sends through the proxy's
        /// EnumeratedSetPut operation.
        /// </summary>
        void IEnumeratedSets.Set(EnumeratedSet enumeratedSet)
        {
            enumeratedSet.NumberOfStates = enumeratedSet.EnumeratedState.Count();

            foreach (EnumeratedSetState enumState in enumeratedSet.EnumeratedState)
            {
                enumState.NumStatesNames = enumState.StatesNames.Count();
            }
            
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IEnumeratedSetSet.Set({0})", enumeratedSet.ToString()));

            Proxy.EnumeratedSetPut(enumeratedSet);
        }

        /// <summary>
        /// Subscribes by set name only, and the name is forwarded unchanged.
        /// </summary>
        void IEnumeratedSets.Subscribe(String enumeratedSetName)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IEnumeratedSets.Subscribe({0})",
                    enumeratedSetName));

            Proxy.EnumeratedSetSubscribe(enumeratedSetName);
        }

        void IEnumeratedSets.Unsubscribe(String enumeratedSetName)
        {
            if (Tracer.TraceVerbose)
                Tracer.WriteLine(String.Format("Attempting IEnumeratedSets.Unsubscribe({0})",
                    enumeratedSetName));

            Proxy.EnumeratedSetUnsubscribe(enumeratedSetName);
        }
        #endregion // IEnumeratedSets
    }
}
