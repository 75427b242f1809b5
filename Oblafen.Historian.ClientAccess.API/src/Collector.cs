using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary> 
    /// Represents Collector properties.
    /// </summary> 
    [Serializable]
    [CollectionDataContract(Name = "C", ItemName = "I", KeyName = "K", ValueName = "V")]
    [KnownType(typeof(Collector.Types))]
    [KnownType(typeof(Collector.StatusType))]
    [KnownType(typeof(Tag.DataCollectionType))]
    [KnownType(typeof(Tag.TimeStampDeterminedByType))]
    public class Collector : Dictionary<Collector.Property, object>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Collector"/> class.
        /// </summary>
        public Collector() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Collector"/> class.
        /// </summary>
        public Collector(Collector collector)
        {
            // Copies entry by entry into this new dictionary. The values are shared, not cloned;
            // only strings and value types are stored through the properties here. A null source
            // throws.
            foreach (Property key in collector.Keys)
            {
                this[key] = collector[key];
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Copies the properties of a Collector into another Collector.
        /// </summary>
        public void CopyFrom(Collector collector)
        {
            // The dictionary is cleared first, so keys that the source does not have are removed
            // rather than kept.
            Clear();
            foreach (Property key in collector.Keys)
            {
                // The indexer adds or overwrites, so the same key can never appear twice.
                this[key] = collector[key];
            }
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets name of the Collector.
        /// </summary>	
        public string Name
        {
            get
            {
                object value;
                // A missing key reads as null. The cast throws InvalidCastException if the stored
                // value is not a string, for example when the raw dictionary was filled by hand.
                return TryGetValue(Property.Name, out value) ? (string)value : null;
            }
            set
            {
                this[Property.Name] = value;
            }
        }


        /// <summary>
        /// Gets or sets description of the Collector.
        /// </summary>	
        public string Description
        {
            get
            {
                object value;
                return TryGetValue(Property.Description, out value) ? (string)value : null;
            }
            set
            {
                this[Property.Description] = value;
            }
        }

        /// <summary>
        /// Gets or sets comment of the Collector.
        /// </summary>	
        public string Comment
        {
            get
            {
                object value;
                return TryGetValue(Property.Comment, out value) ? (string)value : null;
            }
            set
            {
                this[Property.Comment] = value;
            }
        }


        /// <summary>
        /// Gets or sets computer name of the Collector.
        /// </summary>	
        public string ComputerName
        {
            get
            {
                object value;
                return TryGetValue(Property.ComputerName, out value) ? (string)value : null;
            }
            set
            {
                this[Property.ComputerName] = value;
            }
        }


        /// <summary>
        /// Gets or Sets the status of the Collector.
        /// </summary>	
        public StatusType Status
        {
            get
            {
                object value;
                // A missing status reads as Unknown, the same value as the enum's default of zero.
                return TryGetValue(Property.Status, out value) ? (StatusType)value : StatusType.Unknown;
            }
            set
            {
                this[Property.Status] = value;
            }
        }


        /// <summary>
        /// Gets or sets type of the Collector.
        /// </summary>	
        public Types Type
        {
            get
            {
                object value;
                // A missing type reads as Undefined. The unboxing cast needs a boxed Types or a
                // value of the same underlying int type.
                return TryGetValue(Property.Type, out value) ? (Types)value : Types.Undefined;
            }
            set
            {
                this[Property.Type] = value;
            }
        }


        /// <summary>
        /// Gets or sets the minimun disk amount to be reserved by the Collector 
        /// for continuing buffering process.
        /// </summary>	
        public uint MinimumDiskFreeBufferSize
        {
            get
            {
                object value;
                // Unboxing needs an exact uint; a boxed int stored under this key throws
                // InvalidCastException instead of being converted.
                return TryGetValue(Property.MinimumDiskFreeBufferSize, out value) ? (uint)value : 0;
            }
            set
            {
                this[Property.MinimumDiskFreeBufferSize] = value;
            }
        }


        /// <summary>
        /// Gets or sets the maximum amount of memory to be used by the Collector
        /// for buffering data.
        /// </summary>	
        public uint MaximumMemoryBufferSize
        {
            get
            {
                object value;
                return TryGetValue(Property.MaximumMemoryBufferSize, out value) ? (uint)value : 0;
            }
            set
            {
                this[Property.MaximumMemoryBufferSize] = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating if server will adjust incoming timestamps that are too close to current time.
        /// </summary>	
        public bool ShouldAdjustTime
        {
            get
            {
                object value;
                // Every boolean setting reads as false when its key is absent, so "not set" cannot
                // be told apart from an explicit false.
                return TryGetValue(Property.ShouldAdjustTime, out value) ? (bool)value : false;
            }
            set
            {
                this[Property.ShouldAdjustTime] = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating if incoming value changes should be queued if a client has blocked server message processing.
        /// </summary>	
        public bool ShouldQueueWrites
        {
            get
            {
                object value;
                return TryGetValue(Property.ShouldQueueWrites, out value) ? (bool)value : false;
            }
            set
            {
                this[Property.ShouldQueueWrites] = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating if the Collector is capable of displaying items
        /// available for collection on configured address.
        /// </summary>	
        public bool CanBrowseSource
        {
            get
            {
                object value;
                return TryGetValue(Property.CanBrowseSource, out value) ? (bool)value : false;
            }
            set
            {
                this[Property.CanBrowseSource] = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating if the Collector is capable of providing a source timestamp
        /// for each collected item.
        /// </summary>	
        public bool CanSourceTimestamp
        {
            get
            {
                object value;
                return TryGetValue(Property.CanSourceTimestamp, out value) ? (bool)value : false;
            }
            set
            {
                this[Property.CanSourceTimestamp] = value;
            }
        }


        /// <summary>
        /// Gets or sets the address to which the Collector will output its status.
        /// </summary>	
        public string StatusOutputAddress
        {
            get
            {
                object value;
                return TryGetValue(Property.StatusOutputAddress, out value) ? (string)value : null;
            }
            set
            {
                this[Property.StatusOutputAddress] = value;
            }
        }


        /// <summary>
        /// Gets or sets the address to which the Collector will output the rate at which it is
        /// receiving data, in values/second.
        /// </summary>	
        public string RateOutputAddress
        {
            get
            {
                object value;
                return TryGetValue(Property.RateOutputAddress, out value) ? (string)value : null;
            }
            set
            {
                this[Property.RateOutputAddress] = value;
            }
        }


        /// <summary>
        /// Gets or sets the address to which the Collector will output its heartbeat.
        ///  This value toggles between 1 and 0 evevry N seconds.
        /// </summary>	
        public string HeartbeatOutputAddress
        {
            get
            {
                object value;
                return TryGetValue(Property.HeartbeatOutputAddress, out value) ? (string)value : null;
            }
            set
            {
                this[Property.HeartbeatOutputAddress] = value;
            }
        }


        /// <summary>
        /// Gets or sets the general purpose field used in Custom Collectors to store information 
        /// specific to the Collector developer's implementation.
        /// </summary>	
        public string General1
        {
            get
            {
                object value;
                return TryGetValue(Property.General1, out value) ? (string)value : null;
            }
            set
            {
                this[Property.General1] = value;
            }
        }


        /// <summary>
        /// Gets or sets the general purpose field used in Custom Collectors to store information 
        /// specific to the Collector developer's implementation.
        /// </summary>	
        public string General2
        {
            get
            {
                object value;
                return TryGetValue(Property.General2, out value) ? (string)value : null;
            }
            set
            {
                this[Property.General2] = value;
            }
        }


        /// <summary>
        /// Gets or sets the general purpose field used in Custom Collectors to store information 
        /// specific to the Collector developer's implementation.
        /// </summary>	
        public string General3
        {
            get
            {
                object value;
                return TryGetValue(Property.General3, out value) ? (string)value : null;
            }
            set
            {
                this[Property.General3] = value;
            }
        }


        /// <summary>
        /// Gets or sets the general purpose field used in Custom Collectors to store information 
        /// specific to the Collector developer's implementation.
        /// </summary>	
        public string General4
        {
            get
            {
                object value;
                return TryGetValue(Property.General4, out value) ? (string)value : null;
            }
            set
            {
                this[Property.General4] = value;
            }
        }


        /// <summary>
        /// Gets or sets the general purpose field used in Custom Collectors to store information 
        /// specific to the Collector developer's implementation
        /// </summary>	
        public string General5
        {
            get
            {
                object value;
                return TryGetValue(Property.General5, out value) ? (string)value : null;
            }
            set
            {
                this[Property.General5] = value;
            }
        }


        /// <summary>
        /// Gets or sets the date and time at which the Collector was last modified.
        /// </summary>	
        public DateTime LastModified
        {
            get
            {
                object value;
                // A missing timestamp reads as DateTime.MinValue, not as null.
                return TryGetValue(Property.LastModified, out value) ? (DateTime)value : DateTime.MinValue;
            }
            set
            {
                this[Property.LastModified] = value;
            }
        }


        /// <summary>
        /// Gets or sets the identity of the user who last modified the Collector.
        /// </summary>	
        public string LastModifiedUser
        {
            get
            {
                object value;
                return TryGetValue(Property.LastModifiedUser, out value) ? (string)value : null;
            }
            set
            {
                this[Property.LastModifiedUser] = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating if the data source provides source timestamps
        /// in Local Time.
        /// </summary>	
        public bool SourceTimeInLocalTime
        {
            get
            {
                object value;
                return TryGetValue(Property.SourceTimeInLocalTime, out value) ? (bool)value : false;
            }
            set
            {
                this[Property.SourceTimeInLocalTime] = value;
            }
        }


        /// <summary>
        /// Gets or sets a value representing the delay that should be 
        /// applied by the Collector in passing data before it is written to the history server.
        /// </summary>	
        public uint CollectionDelay
        {
            get
            {
                object value;
                return TryGetValue(Property.CollectionDelay, out value) ? (uint)value : 0;
            }
            set
            {
                this[Property.CollectionDelay] = value;
            }
        }


        /// <summary>
        /// Gets or sets the default Tag Prefix for Tags created by this Collector.
        /// </summary>	
        public string DefaultTagPrefix
        {
            get
            {
                object value;
                return TryGetValue(Property.DefaultTagPrefix, out value) ? (string)value : null;
            }
            set
            {
                this[Property.DefaultTagPrefix] = value;
            }
        }


        /// <summary>
        /// Gets or sets the default Collection Interval for Tags created by this Collector.
        /// </summary>	
        public uint DefaultCollectionInterval
        {
            get
            {
                object value;
                return TryGetValue(Property.DefaultCollectionInterval, out value) ? (uint)value : 0;
            }
            set
            {
                this[Property.DefaultCollectionInterval] = value;
            }
        }


        /// <summary>
        /// Gets or sets the default Collection Type for Tags created by this Collector.
        /// This setting applies to OPC 2.0 Collectors only.
        /// </summary>	
        public Tag.DataCollectionType DefaultCollectionType
        {
            get
            {
                object value;
                // When the key is absent the default is Unsolicited, not the enum's zero value, so
                // an empty Collector still reports a collection type.
                return TryGetValue(Property.DefaultCollectionType, out value) ? (Tag.DataCollectionType)value : Tag.DataCollectionType.Unsolicited;
            }
            set
            {
                this[Property.DefaultCollectionType] = value;
            }
        }


        /// <summary>
        /// Gets or sets the default Time Stamp Determination by for Tags created by this Collector.
        /// </summary>	
        public Tag.TimeStampDeterminedByType DefaultTimeStampType
        {
            get
            {
                object value;
                // When the key is absent the default is Collector.
                return TryGetValue(Property.DefaultTimeStampType, out value) ? (Tag.TimeStampDeterminedByType)value : Tag.TimeStampDeterminedByType.Collector;
            }
            set
            {
                this[Property.DefaultTimeStampType] = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating if the Tags created by this Collector
        /// will have Load Balancing enabled.
        /// This setting applies to CIMPLICITY, OPC 1.0, OPC 2.0, and OPC AE Collectors only.
        /// </summary>	
        public bool DefaultLoadBalancing
        {
            get
            {
                object value;
                return TryGetValue(Property.DefaultLoadBalancing, out value) ? (bool)value : false;
            }
            set
            {
                this[Property.DefaultLoadBalancing] = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating if the Tags created by this Collector
        /// will have Compression enabled.
        /// </summary>	
        public bool DefaultCompression
        {
            get
            {
                object value;
                return TryGetValue(Property.DefaultCompression, out value) ? (bool)value : false;
            }
            set
            {
                this[Property.DefaultCompression] = value;
            }
        }


        /// <summary>
        /// Gets or sets the minimum value change that must occur between a pair of data points before the second one
        /// will be stored when compression is enabled for the Tag. This is known as the 'Compression Deadband'. The
        /// units for which go according to the type of data being stored.
        /// </summary>	
        public float DefaultCompressionDeadband
        {
            get
            {
                object value;
                // Unboxing needs a float; a double stored under this key throws
                // InvalidCastException.
                return TryGetValue(Property.DefaultCompressionDeadband, out value) ? (float)value : 0;
            }
            set
            {
                this[Property.DefaultCompressionDeadband] = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating if the recall of Tags to add On-the-Fly
        /// should be disabled when the Collector needs to reconnect to the data source.
        /// </summary>	
        public bool DisableOnTheFlyTagChanges
        {
            get
            {
                object value;
                return TryGetValue(Property.DisableOnTheFlyTagChanges, out value) ? (bool)value : false;
            }
            set
            {
                this[Property.DisableOnTheFlyTagChanges] = value;
            }
        }


        /// <summary>
        /// Gets or sets the timeout (in milliseconds) that the Collector
        /// should wait on reception of a Tag's collected value before writing the previously collected value to the History Server
        /// if compression is turned ON for the Tag and there has not been a value change that exceeds the compression deadband.
        /// </summary>	
        public uint DefaultCompressionTimeout
        {
            get
            {
                object value;
                return TryGetValue(Property.DefaultCompressionTimeout, out value) ? (uint)value : 0;
            }
            set
            {
                this[Property.DefaultCompressionTimeout] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the Tags created by this Collector
        /// should have Spike Logic enabled. This only applies when Compression is ON
        /// for the Tag and its value within the Archive will be derived by interpolation.
        /// If this is true, when a value comes in that causes the
        /// compression logic to "store" the previous value, the stored value will be modified
        /// to be halfway between the previous insertion value, and the current value. This will ensure that
        /// small excursions from the compression Deadband will be visible.
        /// </summary>	
        public bool DefaultSpikeLogic
        {
            get
            {
                object value;
                return TryGetValue(Property.DefaultSpikeLogic, out value) ? (bool)value : false;
            }
            set
            {
                this[Property.DefaultSpikeLogic] = value;
            }
        }


        /// <summary>
        /// Gets or sets the value by which a processed tag should be multiplied
        /// before it is stored. This property is primarily a convenience property that can be used to ensure
        /// that all Tags that come in through a particular collector use a common rate. No spike logic is implied here.
        /// </summary>	
        public float DefaultSpikeMultiplier
        {
            get
            {
                object value;
                // A missing multiplier reads as 0.0.
                return TryGetValue(Property.DefaultSpikeMultiplier, out value) ? (float)value : 0.0f;
            }
            set
            {
                this[Property.DefaultSpikeMultiplier] = value;
            }
        }


        /// <summary>
        /// Gets or sets the length of time, in milliseconds, that must elapse within the spike
        /// interval of value changes before a data point is forced to be archived.
        /// </summary>	
        public uint DefaultSpikeInterval
        {
            get
            {
                object value;
                return TryGetValue(Property.DefaultSpikeInterval, out value) ? (uint)value : 0;
            }
            set
            {
                this[Property.DefaultSpikeInterval] = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating if the data recovery queue associated
        /// with the Collector is ON or OFF.
        /// </summary>	
        public bool DataRecoveryQueueEnabled
        {
            get
            {
                object value;
                return TryGetValue(Property.DataRecoveryQueueEnabled, out value) ? (bool)value : false;
            }
            set
            {
                this[Property.DataRecoveryQueueEnabled] = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating the default absolute deadbanding method is being used
        /// by all Tags created by the Collector.  DefaultCompressionDeadband is used only when tags are configured to use absolute deadbanding.
        /// </summary>	
        public bool DefaultAbsoluteDeadbanding
        {
            get
            {
                object value;
                return TryGetValue(Property.DefaultAbsoluteDeadbanding, out value) ? (bool)value : false;
            }
            set
            {
                this[Property.DefaultAbsoluteDeadbanding] = value;
            }
        }


        /// <summary>
        /// Gets or sets the absolute deadbanding factor to be used by all tags created by the Collector.
        /// </summary>	
        public double DefaultAbsoluteDeadband
        {
            get
            {
                object value;
                // This is stored as a double, unlike DefaultCompressionDeadband, which is a float;
                // the two are not interchangeable in the dictionary.
                return TryGetValue(Property.DefaultAbsoluteDeadband, out value) ? (double)value : 0.0;
            }
            set
            {
                this[Property.DefaultAbsoluteDeadband] = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating if the Collector is a master or a slave 
        /// to be used for Collector Redundancy.
        /// </summary>	
        public bool RedundancyEnabled
        {
            get
            {
                object value;
                return TryGetValue(Property.RedundancyEnabled, out value) ? (bool)value : false;
            }
            set
            {
                this[Property.RedundancyEnabled] = value;
            }
        }


        /// <summary>
        /// Gets or sets the name of the Principal Collector of the collector pair configured
        /// for Collector Redundancy.
        /// </summary>	
        public string RedundancyPrincipalCollector
        {
            get
            {
                object value;
                return TryGetValue(Property.RedundancyPrincipalCollector, out value) ? (string)value : null;
            }
            set
            {
                this[Property.RedundancyPrincipalCollector] = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating if the Collector is the current 
        /// Active Collector of the duo configured for Collector Redundancy.
        /// </summary>	
        public bool RedundancyIsActiveCollector
        {
            get
            {
                object value;
                return TryGetValue(Property.RedundancyIsActiveCollector, out value) ? (bool)value : false;
            }
            set
            {
                this[Property.RedundancyIsActiveCollector] = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating if the Active Collectors will automatically failover
        /// when the collector status goes "stopping" collector status.
        /// </summary>	
        public bool RedundancyFailoverOnCollectorStatus
        {
            get
            {
                object value;
                return TryGetValue(Property.RedundancyFailoverOnCollectorStatus, out value) ? (bool)value : false;
            }
            set
            {
                this[Property.RedundancyFailoverOnCollectorStatus] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the Collector Pair will automatically failover
        /// when the item health is Bad.
        /// </summary>	
        public bool RedundancyFailoverOnBadQuality
        {
            get
            {
                object value;
                return TryGetValue(Property.RedundancyFailoverOnBadQuality, out value) ? (bool)value : false;
            }
            set
            {
                this[Property.RedundancyFailoverOnBadQuality] = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating if the value change failover is set or not.
        /// </summary>	
        public bool RedundancyFailoverOnValue
        {
            get
            {
                object value;
                return TryGetValue(Property.RedundancyFailoverOnValue, out value) ? (bool)value : false;
            }
            set
            {
                this[Property.RedundancyFailoverOnValue] = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating if the Collector will automatically failover
        /// if the value of a configured address remains unchanged.
        /// </summary>	
        public bool RedundancyFailoverValueChangeType
        {
            get
            {
                object value;
                return TryGetValue(Property.RedundancyFailoverValueChangeType, out value) ? (bool)value : false;
            }
            set
            {
                this[Property.RedundancyFailoverValueChangeType] = value;
            }
        }


        /// <summary>
        /// Gets or sets the maximum allowable time in seconds before the collector pair will automatically failover
        /// if the value does not change between collections.
        /// </summary>	
        public uint RedundancyValueMaxUnchangedPeriod
        {
            get
            {
                object value;
                // A missing period reads as 0 seconds.
                return TryGetValue(Property.RedundancyValueMaxUnchangedPeriod, out value) ? (uint)value : 0;
            }
            set
            {
                this[Property.RedundancyValueMaxUnchangedPeriod] = value;
            }
        }


        /// <summary>
        /// Gets or sets the name of the watchdog tag to be associated with a Collector.
        /// This property is used for IFIX 4.0 and higher collectors only.
        /// </summary>	
        public string RedundancyWatchdogTagName
        {
            get
            {
                object value;
                return TryGetValue(Property.RedundancyWatchdogTagName, out value) ? (string)value : null;
            }
            set
            {
                this[Property.RedundancyWatchdogTagName] = value;
            }
        }


        /// <summary>
        /// Gets or sets the version details.
        /// </summary>	
        public string Version
        {
            get
            {
                object value;
                return TryGetValue(Property.Version, out value) ? (string)value : null;
            }
            set
            {
                this[Property.Version] = value;
            }
        }


        #endregion


        #region Overridden Methods
        /// <summary>
        /// Overriden method for Printing.
        /// </summary>
        /// <returns>A String representation of the Object.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Collector={");
            int count = 0;
            // Keys are listed in dictionary order, which follows the order entries were added
            // while nothing is removed; it is not the order of the Property enum.
            foreach (Property key in Keys)
            {
                object value = this[key];
                // Only LastModified is converted to local time; every other value is printed as
                // stored, and a null value prints as empty.
                if (key == Property.LastModified)
                    value = ((DateTime)this[key]).ToLocalTime();

                // The counter puts ", " before every entry except the first, so an empty Collector
                // prints "Collector={}".
                sb.AppendFormat("{0}{1}={2}",
                    (count++ == 0) ? "" : ", ",
                    key,
                    value);
            }
            sb.Append("}");
            return sb.ToString();
        }
        #endregion


        #region Nested Classes

        /// <summary>
        /// Enum representing the Collector's status.
        /// </summary>
        public enum StatusType
        {
            /// <summary>
            /// The Collector's status is unknown.
            /// </summary>	
            Unknown,

            /// <summary>
            /// The Collector is starting.
            /// </summary>	
            Starting,

            /// <summary>
            /// The Collector is running.
            /// </summary>	
            Running,

            /// <summary>
            /// The Collector is stopping.
            /// </summary>	
            Stopping,

            /// <summary>
            /// The Collector is stopped.
            /// </summary>	
            Stopped
        }


        /// <summary>
        /// Enum representing the attributes of the collector that can be get and set using the data
        /// dictionary.
        /// </summary>
        public enum Property
        {
            /// <summary>
            /// These members are the dictionary keys. Their numeric values come from their order,
            /// so inserting or reordering members changes the meaning of numeric keys already in
            /// use.
            /// </summary>
            Name,
            Description,
            Comment,
            ComputerName,
            Status,
            Type,
            MinimumDiskFreeBufferSize,
            MaximumMemoryBufferSize,
            ShouldAdjustTime,
            ShouldQueueWrites,
            CanBrowseSource,
            CanSourceTimestamp,
            StatusOutputAddress,
            RateOutputAddress,
            HeartbeatOutputAddress,
            General1,
            General2,
            General3,
            General4,
            General5,
            LastModified,
            LastModifiedUser,
            SourceTimeInLocalTime,
            CollectionDelay,
            DefaultTagPrefix,
            DefaultCollectionInterval,
            DefaultCollectionType,
            DefaultTimeStampType,
            DefaultLoadBalancing,
            DefaultCompression,
            DefaultCompressionDeadband,
            DisableOnTheFlyTagChanges,
            DefaultCompressionTimeout,
            DefaultSpikeLogic,
            DefaultSpikeMultiplier,
            DefaultSpikeInterval,
            DataRecoveryQueueEnabled,
            DefaultAbsoluteDeadbanding,
            DefaultAbsoluteDeadband,
            RedundancyEnabled,
            RedundancyPrincipalCollector,
            RedundancyIsActiveCollector,
            RedundancyFailoverOnCollectorStatus,
            RedundancyFailoverOnBadQuality,
            RedundancyFailoverOnValue,
            RedundancyFailoverValueChangeType,
            RedundancyValueMaxUnchangedPeriod,
            RedundancyWatchdogTagName,
            Version,
            /// <summary>
            /// CompressMessages has no typed property here; it can only be read or written through
            /// the dictionary indexer.
            /// </summary>
            CompressMessages
        };

        #region Enums

        /// <summary>
        /// Enum representing the Collector's Types.
        /// </summary>
        public enum Types
        {
            /// <summary>
            /// Undefined Collector type.
            /// </summary>	
            Undefined,

            /// <summary>
            /// iFix collector type.
            /// </summary>	
            iFix,

            /// <summary>
            /// Simulation collector type.
            /// </summary>	
            Simulation,

            /// <summary>
            /// OPC DA collector type.
            /// </summary>	
            OPC,

            /// <summary>
            /// File collector type.
            /// </summary>	
            File,

            /// <summary>
            /// iFix Lab Data collector type.
            /// </summary>
            iFixLabData,

            /// <summary>
            /// Manual Entry collector type.
            /// </summary>
            ManualEntry,

            /// <summary>
            /// Custom collector type.
            /// </summary>
            Other,

            /// <summary>
            /// Calculation collector type.
            /// </summary>
            Calculation,

            /// <summary>
            /// ServerToServer collector type.
            /// </summary>
            ServerToServer,

            /// <summary>
            /// PI Server interface/collector type.
            /// </summary>
            PI,

            /// <summary>
            /// OPCAE collector.
            /// </summary>
            OPCAE,

            /// <summary>
            /// CIMPLICITY collector.
            /// </summary>
            CIMPLICITY,

            /// <summary>
            /// PI Distribution interface/collector type.
            /// </summary>
            PIDistributor,

            /// <summary>
            /// Machine Edition collector type.
            /// </summary>
            MachineEdition,

            /// <summary>
            /// Performance Tag collector type.
            /// </summary>
            PerformanceTag,

            /// <summary>
            /// Custom collector type.
            /// </summary>
            Custom,

            /// <summary>
            /// ServerToServer Distribution collector type.
            /// </summary>
            ServerToServerDistributor,

            /// <summary>
            /// WindowsPerfMon collector type.
            /// </summary>
            WindowsPerfMon
        }


        /// <summary>
        /// Enum to hold the categories of the properties.
        /// </summary>
        [FlagsAttribute]
        public enum Categories
        {
            /// <summary>
            /// All the properties of the collector.
            /// </summary>
            All = 1,

            /// <summary>
            /// The basic properties of the collector.
            /// </summary>
            Basic = 2,

            /// <summary>
            /// Collection related properties of the collector.
            /// </summary>
            Collection = 4,

            /// <summary>
            /// General purpose properties of the collector.
            /// </summary>
            General = 8,

            /// <summary>
            /// The default properties of the collector.
            /// </summary>
            Defaults = 16,

            /// <summary>
            /// Redundancy properties of the collector.
            /// </summary>
            Redundancy = 32
        }
        #endregion

        #endregion // Nested Classes
    }
}
