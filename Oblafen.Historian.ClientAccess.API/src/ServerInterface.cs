using System.Collections.Generic;
using System;
using System.ServiceModel;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// Server options enumeration
    /// </summary>
    public enum HistorianOption
    {
        /// <summary>Indicates the option is undefined</summary>
        Undefined = 0,
        /// <summary>Specifies how much of an increase in the size of the drive the history should increment when it runs out of space it specific ac hive.</summary>
        ArchiveSizeIncrement,
        /// <summary>Specifies the path where the new archives should be placed.</summary>
        ArchiveDefaultPath,
		/// <summary>Specifies the number of hours that the archive should collect on line before closing and opening a new archive.</summary>
        ArchiveActiveHours,
		/// <summary>Specifies the default sized of the new archives that are created.</summary>
        ArchiveDefaultSize,
		/// <summary>Specifies whether archives are automatically generated according to active hours or data space. To automatically generate new archives, set this option to True.</summary>
        AutoCreateArchives,
		/// <summary>Specifies how much free space the storage data directory has to have before the system attempts to create a new archive. This option is useful for installations that have many storage locations on the same drives.</summary>
        FreeSpaceRequiredForAutoArchives,
		/// <summary>Specifies whether the system should overwrite old archives when power space. To automatically overwrite old archives, set this option to True.</summary>
        OverwriteOldArchives,
		/// <summary>Specifies the default base archive file name to use.  This value is used if a file name is not specified when creating an archive.</summary>
        DefaultBaseArchiveFilename,
		/// <summary>Specifies the base archive name to use if not specified when creating an archive.</summary>
        DefaultBaseArchiveName,
		/// <summary>Specifies where backup files are written.</summary>
        DefaultArchiveBackupPath,
		/// <summary>Specifies whether to allow clients to create offline archives.</summary>
        ServerCreateOfflineArchives,
		/// <summary>Specifies whether to send a user defined message to the server then there is a data update.</summary>
        MessageOnDataUpdate,
		/// <summary>Specifies whether to have separate threads for the types of data store query processing.</summary>
        ServerWorkerThreadsEnabled,
		/// <summary>Specifies the number of threads used to process fast read data queries.</summary>
        ServerNumFastReadThreads,
        /// <summary>Specifies the number of threads to process general data queries.</summary>
        ServerNumReadThreads,
		/// <summary>Specifies the number of threads to process non-data write requests.</summary>
        ServerNumGenericWriteThreads,
		/// <summary>Specifies the number of threads to process data write requests.</summary>
        ServerNumDataWriteThreads,
		/// <summary>Specifies whether to use local groups for security.</summary>
        SecurityUseLocalGroups,
		/// <summary>Specifies which domain to use for security.</summary>
        SecurityDomain,
		/// <summary>Specifies the name of the domain controller to use for changing groups.</summary>
        SecurityGroupsNodeName,
		/// <summary>Specifies the number of threads to process collector writes.</summary>
        ServerNumCollectorWriteThreads,
		/// <summary>Specifies the maximum number of older archives to keep in a backup. If this option is not set or is set to 0, then all archives are always backed up. If set to another value, that number of older archives will always exist in addition to the rest of the archives for a backup.</summary>
        ArchiveBackupNumArchivesToBackup,
		/// <summary>Specifies whether a server is auditing its activity.</summary>
        ServerAuditMessage,
		/// <summary>Specifies what notification events to generate to the event log.</summary>
        ServerAuditStatus,
		/// <summary>Specifies how much free data space a data store must have before the historian will effectively go off line. This value must be at least 1000. New data is written to the memory cache until the buffer fills.</summary>
        ServerMinimumDiskFreeBufferSize,
		/// <summary>Specifies how much memory to use for the data write buffer. If data is written faster than it can be stored, it will be held in this buffer until the buffer runs out of space.</summary>
        ServerMaximumMemoryBufferSize,
		/// <summary>Specifies whether the system should optimize how it treats incoming collector data given that the collectors are on a remote system.</summary>
        ServerOptimizeForRemoteCollectors,
		/// <summary>Specifies the maximum number of intervals to return in a calculated interval retrieval method.</summary>
        ServerMaxIntervalRetrievalCount,
		/// <summary>Specifies the maximum allowed query time in seconds, if a query processing overshoots this bound then a query aborted message is send back to the client. Zero means no limit (client may still abort a query). When the maximum time limit is reache the time limit will be set back to zero.</summary>
        ServerMaxQueryTimeSeconds,
		/// <summary>Specifies whether to use the login account of the client when authenticating a client.</summary>
        SecurityUseClientLoginUser,
		/// <summary>Specifies whether the IH server configuration changes should be maintained in automatic configuration recovery files.</summary>
        ServerMaintainAutoRecoveryFiles,
		/// <summary>Specifies whether the IH server is running in a clustered environment. This configuration option is read only and is set with the Cluster Utility.</summary>
        ServerRunningInCluster,
		/// <summary>Specifies whether the IH server is running with a demonstation license or not.</summary>
        ServerDemoMode,
		/// <summary>Specifies whether data quality information is stored in additional storage resource.</summary> 
        ServerStoreUserQualityStatus,
        /// <summary>Specifies whether data overwrite during Historian insert is allowed or not, if it is not allowed then a new duplicate data message will be send back to client, existing data will not be overwritten.</summary>
        ServerAllowDataOverwrites,
		/// <summary>Specifies how much memory the server is using as a percentage over total memory</summary>
        ServerMemoryLoad,
		/// <summary>Specifies the size of the file cache used to optimize retrieval of partially full collection archives.</summary>
        ServerCacheSize,
        /// <summary>Specifies the character to be used as the Delimiter for a ' Source : Equipment : Item ' format.</summary>
        ServerEquipmentDelimiter,
		/// <summary>Specifies whether to allow anonymous clients when strict authentication is off. See ServerStrictClientAuthentication to enable or disable strict authentication.</summary>
        SecurityAllowAnonymousClients,
		/// <summary> Specifies what username to associate with anonymous clients when strict authentication is off.</summary>
        SecurityAnonymousUsername,
		/// <summary> Specifies the hours per archive bucket.  This value is set when the first archive index is created and may not be changed while the historian is running.</summary>
        ArchiveDataBucketSize,
		/// <summary> Specifies the number of archives that will be indexed per bucket. This value is set when the first index is created and may not be changed while the historian is running.</summary>
        ArchiveIndexCountSize,
		/// <summary> Specifies the target private byte usage for the server.  The value is provided as a string in the form of:  'Allowable Bytes, Maximum Bytes' where the Allowable Bytes is the goal and the Maximum Bytes is what it can reach.  Use a value of zero for Maximum Bytes to specify infinite.</summary>
        ServerTargetPrivateBytes,
		/// <summary> Specifies the number of threads used to write data into the historian database.</summary>
        ServerNumWriteThreads,
		/// <summary> Specifies whether or not the server should impose throttling based on the current amount of data to write versus the target memory usage goals for the server.</summary>
        ServerAllowConcurrentClientWork,
		/// <summary> Specifies whether or not to allow the server to throttle messages for clients.  This will cause the server to not deliver new messages if the clients message queue is full and the client is taking too long to process them.</summary>
        ServerAllowMessageThrottling,
		/// <summary> Specifies whether or not the authentication should be set to strict.  When set, the server will try to authenticate while a client is logging in, using the security method setup on the server.  User can also set the security method to simple username, which will allow login with any username and password, but will NOT validate the client's login information.</summary>
        SecurityStrictClientAuthentication,
		/// <summary> Specifies whether or not the collector authentication should be set to strict.  When set, the server will try to authenticate while a collector is connecting.  If this property is false, the server will only require collectors to submit records that are correct.</summary>
        SecurityStrictCollectorAuthentication,
		/// <summary> Specifies the total number of historical hours that an archive should accept data for</summary>
        ArchiveTotalDuration,
		/// <summary> Specifies the strategy of how an archive should split itself into smaller parts  (0 for TotalDuration, 1 for Days, 2 for Hours)</summary>
        ArchiveDurationType,
		/// <summary> Specifies either the number of days or hours that an archive part should divided by</summary>
        ArchiveDuration,
		/// <summary> Specifies the amount of time to wait before shutting down an idle collector (minutes).</summary>
        CollectorIdleTime,
		/// <summary> Specifies the maximum amount of data allowed to be read from the archiver (lowest level) and still be acceptable for the client to process at any time (1 MB = 1*1024*1024).</summary>
        ArchiverObsolete2,
		/// <summary> Specifies how much data storage space is allowed to be used for caching data on any given store (2 MB = 2*1024*1024).</summary>
        ArchiveUseCaching,
		/// <summary> Specifies whether the tag browse should use structured tagnames. This can be useful for clients that are unable to handle structured (array) tagnames.</summary>
        TagBrowseStructElements,
		/// <summary> Specifies whether this Archive should use run length encoding to optimize compression for setpoint tags.</summary>
        ArchiverRepeatingValueStorageOptimization,
		/// <summary> Specifies which TCP/IP port the Historian Data Archiver(HDA) server listens on after it starts.</summary>
        ArchiverTcpPort,
		/// <summary> Indicates the type of the backup requested. If the backup type is set to the same as that of the archive files being backed up, an exact replica of that archive file is created otherwise the database backup is stored in a zip file.</summary>
        ArchiverBackupType,
		/// <summary> Indicates the amount of free space the data store should have.</summary>
        ArchiveAutomaticFreeSpaceHardLimit,
		/// <summary> Indicates the Oblafen configuration system name.</summary>
        ConfigurationSystemName,
		/// <summary> Indicates the time interval between two consecutive hearbeat calls to the Historian Data Archiver (HDA) server.  Value specified is in minutes. Default value is 5 (mins).</summary>
        ihArchiverHeartBeatInterval,
		/// <summary> Indicates if this HDA server zip archive files to transfer. Zipping is optimized with already compressed data.</summary>
        ihZipArchiveToTransfer,
		/// <summary> Indicates if this HDA server should use GZip to compress and encode transfer data. Compression will trade CPU usage for lower network BW usage.</summary>
        ihCompressTransferChunk,
		/// <summary> Indicates whether the HDA server calculates a digital checksum when a new archive is closed. This property is immutable after configured.</summary>
        ihArchiveUsePreparedArchive,
		/// <summary> Indicates the time interval between two consecutive data flush calls.  Value is specified in seconds. Default value is 60 (secs).</summary>
        ihArchiverFlushInterval,
		/// <summary> Indicates the frequency at which periodic data flushes are made. Data can be flushed every second or when new data is written to a round robin archive.</summary>
        ihArchiverFlushType,
		/// <summary> Indicates the property to specify wether archives created or backed up should be automatically deleted if the value is true or backed up if the value is false.</summary>
        ArchiverAutoDeleteArchives,
		/// <summary> Specifies the time limit after which a tag is declared stale.  Currently this is only used for round-robin archives.</summary>
        ArchiveStalePeriod,
		/// <summary> Indicates that indexed archives should check for stale tags when a new tag is added.  Currently this is only used for round-robin archives and only works if ArchiveStalePeriod is set.</summary>
        ArchiveStalePeriodCheck,
		/// <summary>Indicates whether the server should attempt to use the current stale tag index when querying data from the system.  This property is experimental and has not been tested and may not work in this release.</summary>
        ArchiverUseStaleTagsIndex,
		/// <summary>Indicates whether the collector should allow clients to get statistic information from it.</summary>
        ClientStatFeature,
		/// <summary>Indicates the maximum time in milliseconds to hold up requests that need a collector configuration to exist before processing. If the system has been up for longer than HDA_MAX_CONFIG_AGE_TO_AVOID_WAITING_FOR_CONFIG in milliseconds, and doesn't have a configuration, we still will not process client requests. Default value is 120000, set robustly to 30000.</summary>
        ArchiverMaxDelayWaitingForConfig,
		/// <summary>Indicates the maximum out of date in milliseconds a collector configuration can be without waiting. This cannot be any larger than 34 hours (120000000 milliseconds), which is the min legal default setting for HDA_MAX_DELAY_WAITING_FOR_CONFIG enforced by ArchiveManager.cFG_MaxDelayWaitingForConfig.MinRange. Default value is 1000, set proactively to 60000.</summary>
        ArchiverMaxConfigAgeToAvoidWaitingForConfig,
		/// <summary>Specifies whether or not to send collector status to outputs.</summary>
        CollectorStatusOutputs,
		/// <summary>Indicates an additional 200mb memory reserved (normally 512mb) above working set usage for internal archiver use.</summary>
        ArchiverReserved,
		/// <summary>Indicates the sync interval in minutes for ADSI tags.  This is defaulted to 15 minutes.</summary>
        ArchiverMultiADSISyncInterval,
		/// <summary>Indicates if the archiver will allow data to be written to future times.</summary>
        ArchiverAllowFutureDataWrites,        
        /// <summary> Range check value for enum </summary>
        Max
    };

    /// <summary>
    /// A required base service interface
    /// </summary>
    public interface IServer
    {
        /// <summary>Requests a configuration option setting on the server.</summary> 
        string GetOption(HistorianOption option, string datastore = "");

        /// <summary>Sends a request to a server to set a specific configuration option setting.</summary>
        void SetOption(HistorianOption option, string value, string datastore = "");

        /// <summary>Retrieves the current status of the server's data storage. The failover port is maintained and returned to ensure that the server can failover to another server if the connected server becomes unavailable.</summary>
        void GetStatistics(out ArchiveStatistics statistics);

        /// <summary>Retrieves the server's configuration on the server.</summary>
        HistorianConfiguration GetConfiguration();

        /// <summary>Requests the server's current date and time on the server</summary>
        DateTime GetCurrentServerTime();

        /// <summary>Requests the standard name of the server's time zone.</summary>
        string GetTimeZoneStandardName();

        /// <summary>Requests a list of all security group names in addition to local group names if allowed outside of Historian.</summary>
        List<string> GetSecurityGroupNames();

        /// <summary>Requests a the security group mask for the client for group memberships in Historian.</summary>
        HistorianGroupMembership GetSecurityGroupMembership();

        /// <summary>Requests the query node library from the server.</summary>
        Calculations GetCalcLibrary();

        /// <summary>Sends a new query node library to the server.</summary>
        void SetCalcLibrary(Calculations calculations);

        /// <summary>Requests the server to unsubscribe all active subscriptions that the client has for all types of events and data streams.</summary>
        void DropAllSubscriptions();
    }

    /// <summary>
    /// Specifies the groups a client could be a member of.
    /// </summary>
    [Flags]
    public enum HistorianGroupMembership
    {
        /// <summary>Security admins have access to all management functions</summary>
        SecurityAdmins = 0x1,
        /// <summary>Archive admins have access to administrator level functions for archive information.</summary>
        ArchiveAdmins = 0x2,
        /// <summary>Tag admins have access to administrator level functions for tag information.</summary> 
        TagAdmins = 0x4,
        /// <summary>Members of this group have access to administrator level functions for collector managemenent.</summary>
        CollectorAdmins = 0x8,
        /// <summary> Members of this group have basic collector access that is not considered an administrator level function.</summary>
        Collectors = 0x10,
        /// <summary>Members of this group are allowed write access that is not considered an administrator level function but is not audited.</summary>
        UnauditedWriters = 0x20,
        /// <summary>Members of this group are allowed write access that is not considered an administrator level function and also has the additional requirement that the actions should be audited by the server.</summary>
        AuditedWriters = 0x40,
        /// <summary>Members of this group are allowed login access (historian read access) that is not considered an administrator level function but is not audited.</summary>
        UnauditedLogins = 0x80,
        /// <summary>Members of this group are allowed login access (historian read access) that is not considered an administrator level function and also has the additional requirement that the actions should be audited by the server.</summary>
        Readers = 0x100
    };

}
