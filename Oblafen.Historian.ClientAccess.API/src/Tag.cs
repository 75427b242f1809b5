/*
 * Holds one historian tag as a sparse dictionary from Property keys to boxed values, so only the
 * properties that were set are stored or sent. The typed accessors cover only part of the Property
 * enum. Each getter looks its key up with TryGetValue and casts the boxed value, returning a fixed
 * default when the key is absent. Each setter writes through the indexer, which adds or replaces
 * the entry, and all other properties are reached only through the dictionary itself. The
 * KnownType attributes name the enum types whose values sit in the object-typed values, so the
 * data contract serializer can read them back. MakeCollectionSafe prunes keys only for a peer
 * whose version is below this assembly's.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// Represents Tag properties, kept in the style of <see cref="Collector"/>: a property that has
    /// never been set is absent from the dictionary and reads as its default.
    /// </summary>
    [Serializable]
    [CollectionDataContract(Name = "T", ItemName = "I", KeyName = "K", ValueName = "V")]
    [KnownType(typeof(NativeDataType))]
    [KnownType(typeof(DataCollectionType))]
    [KnownType(typeof(TimeStampDeterminedByType))]
    [KnownType(typeof(TimeResolutionType))]
    [KnownType(typeof(ConditionCollectionComparisonType))]
    [KnownType(typeof(DataDensityType))]
    [KnownType(typeof(Collector.Types))]
    public class Tag : Dictionary<Tag.Property, object>
    {
        /// <summary>
        /// Drops the properties that the protocol of the given peer version does not know, so a
        /// tag sent to or read from an older server stays readable there. With no known version
        /// (before the version exchange) the tag is left as it is.
        /// </summary>
        public void MakeCollectionSafe(Version version)
        {
            // The peer version is compared with this assembly's version field by field (major,
            // minor, build, revision). A peer at 2.5 against an assembly at 3.0 goes on to the
            // pruning loop, while a peer at 3.0 or 3.1 returns at once. The null test comes first,
            // so the comparison never runs on a missing version.
            if (version == null || version >= typeof(Tag).Assembly.GetName().Version)
                return;

            // Nothing records when a property was added, so an older protocol is only known to
            // lack keys outside this version's Property enum.
            foreach (Property key in new List<Property>(Keys))
            {
                // Keys is copied into a list first because removing from a Dictionary while
                // enumerating its own key collection throws. Only a key holding a number with no
                // named member, such as (Property)100, fails IsDefined. Every named key, from Name
                // through UserDefinedTypeName, is kept.
                if (!Enum.IsDefined(typeof(Property), key))
                    Remove(key);
            }
        }

        /// <summary>
        /// Each typed accessor follows this pattern. An absent key reads as the default, and a set
        /// stores the value as an entry, even when the value is null. After Name = null,
        /// ContainsKey(Property.Name) is therefore true. A value of another type placed under the
        /// key through the indexer makes the getter's cast throw InvalidCastException.
        /// </summary>
        public string Name
        {
            get
            {
                object value;
                return TryGetValue(Property.Name, out value) ? (string)value : null;
            }
            set
            {
                this[Property.Name] = value;
            }
        }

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

        public string EngineeringUnits
        {
            get
            {
                object value;
                return TryGetValue(Property.EngineeringUnits, out value) ? (string)value : null;
            }
            set
            {
                this[Property.EngineeringUnits] = value;
            }
        }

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
        /// An unset data type reads as NativeDataType.Undefined, the enum's zero member.
        /// </summary>
        public NativeDataType DataType
        {
            get
            {
                object value;
                return TryGetValue(Property.DataType, out value) ? (NativeDataType)value : NativeDataType.Undefined;
            }
            set
            {
                this[Property.DataType] = value;
            }
        }

        public string CollectorName
        {
            get
            {
                object value;
                return TryGetValue(Property.CollectorName, out value) ? (string)value : null;
            }
            set
            {
                this[Property.CollectorName] = value;
            }
        }

        /// <summary>
        /// The absent default is Unsolicited, not the zero member Undefined. A tag that never had a
        /// collection type therefore reads as Unsolicited, while default(DataCollectionType) is
        /// Undefined.
        /// </summary>
        public DataCollectionType CollectionType
        {
            get
            {
                object value;
                return TryGetValue(Property.CollectionType, out value) ? (DataCollectionType)value : DataCollectionType.Unsolicited;
            }
            set
            {
                this[Property.CollectionType] = value;
            }
        }

        /// <summary>
        /// The cast unboxes, so the stored object must be exactly a boxed uint. A boxed int 1000
        /// put in through the indexer throws InvalidCastException, even though the number fits. An
        /// unset interval reads 0.
        /// </summary>
        public uint CollectionInterval
        {
            get
            {
                object value;
                return TryGetValue(Property.CollectionInterval, out value) ? (uint)value : 0;
            }
            set
            {
                this[Property.CollectionInterval] = value;
            }
        }

        /// <summary>
        /// An absent value and an explicit false read the same here. Only the explicit false is an
        /// entry, so only it is counted by Count and written out when the tag is serialized.
        /// </summary>
        public bool InputScaling
        {
            get
            {
                object value;
                return TryGetValue(Property.InputScaling, out value) ? (bool)value : false;
            }
            set
            {
                this[Property.InputScaling] = value;
            }
        }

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

        public Collector.Types CollectorType
        {
            get
            {
                object value;
                return TryGetValue(Property.CollectorType, out value) ? (Collector.Types)value : Collector.Types.Undefined;
            }
            set
            {
                this[Property.CollectorType] = value;
            }
        }

        public bool CollectionDisabled
        {
            get
            {
                object value;
                return TryGetValue(Property.CollectionDisabled, out value) ? (bool)value : false;
            }
            set
            {
                this[Property.CollectionDisabled] = value;
            }
        }

        public string DataStoreName
        {
            get
            {
                object value;
                return TryGetValue(Property.DataStoreName, out value) ? (string)value : null;
            }
            set
            {
                this[Property.DataStoreName] = value;
            }
        }

        public string Calculation
        {
            get
            {
                object value;
                return TryGetValue(Property.Calculation, out value) ? (string)value : null;
            }
            set
            {
                this[Property.Calculation] = value;
            }
        }

        public string UserDefinedTypeName
        {
            get
            {
                object value;
                return TryGetValue(Property.UserDefinedTypeName, out value) ? (string)value : null;
            }
            set
            {
                this[Property.UserDefinedTypeName] = value;
            }
        }

        /// <summary>
        /// These are the keys of the tag dictionary, and MakeCollectionSafe keeps exactly the keys
        /// that are members here. Members take the values 0, 1, 2 and on in declaration order, so
        /// Name is 0. Inserting a member shifts the numbers of every member after it.
        /// </summary>
        public enum Property
        {
            Name,
            Description,
            EngineeringUnits,
            Comment,
            DataType,
            FixedStringLength,
            CollectorName,
            SourceAddress,
            CollectionType,
            CollectionInterval,
            CollectionOffset,
            LoadBalancing,
            TimeStampType,
            HiEngineeringUnits,
            LoEngineeringUnits,
            InputScaling,
            HiScale,
            LoScale,
            CollectorCompression,
            CollectorDeadbandPercentRange,
            ArchiveCompression,
            ArchiveDeadbandPercentRange,
            General1,
            General2,
            General3,
            General4,
            General5,
            ReadSecurityGroup,
            WriteSecurityGroup,
            AdministratorSecurityGroup,
            LastModified,
            LastModifiedUser,
            CollectorType,
            UTCBias,
            CollectionDisabled,
            ArchiveCompressionTimeout,
            CollectorCompressionTimeout,
            SpikeLogic,
            SpikeLogicOverride,
            CollectorAbsoluteDeadbanding,
            CollectorAbsoluteDeadband,
            ArchiveAbsoluteDeadbanding,
            ArchiveAbsoluteDeadband,
            SourceAddressIsMask,
            StepValue,
            TimeResolution,
            ConditionCollectionEnabled,
            ConditionCollectionTriggerTag,
            ConditionCollectionComparison,
            ConditionCollectionCompareValue,
            ConditionCollectionMarkers,
            TagId,
            EnumeratedSetName,
            DataStoreName,
            NumberOfElements,
            DataDensity,
            CalcType,
            Calculation,
            UserDefinedTypeName
        }

        public enum NativeDataType
        {
            Undefined,
            Single,
            Double,
            SByte,
            Byte,
            Int16,
            UInt16,
            Int32,
            UInt32,
            Int64,
            UInt64,
            String,
            Blob,
            Time,
            Array,
            MultiField
        }

        /// <summary>
        /// This is a flags enum, so Basic | Analog gives 3 and names both. With no zero member, a
        /// value of 0 has no name and ToString gives "0".
        /// </summary>
        [Flags]
        public enum Categories
        {
            Basic = 1,
            Analog = 2
        }

        /// <summary>
        /// Undefined is 0 and Unsolicited is 1; the CollectionType getter falls back to
        /// Unsolicited.
        /// </summary>
        public enum DataCollectionType
        {
            Undefined,
            Unsolicited
        }

        /// <summary>
        /// This enum and those below are listed in KnownType on the class, so their boxed values
        /// can be serialized as dictionary values.
        /// </summary>
        public enum TimeStampDeterminedByType
        {
            Source,
            Collector
        }

        public enum TimeResolutionType
        {
            Seconds
        }

        public enum ConditionCollectionComparisonType
        {
            Undefined
        }

        public enum DataDensityType
        {
            DataDensityUndefined
        }
    }
}
