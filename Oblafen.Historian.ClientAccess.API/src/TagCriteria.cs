/*
 * Holds a sparse set of tag search filters as a dictionary from Criteria keys to boxed values. It
 * is serialized as a data contract collection with short element names, and the enum value types
 * are declared as known types so they can travel as object values. Each typed property reads its
 * key with TryGetValue and falls back to a fixed default when the key is absent. Writes go through
 * the indexer, so setting a criterion twice replaces its value instead of adding a second entry. A
 * filter counts as specified when its key is present, whatever its value; HasCriteria reports
 * this, and ToString renders every stored pair for logging.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;


namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// A collection of one or more input property values which must match as part of a search for Tags.
    /// </summary>
    /// <remarks>
    /// <para>
    /// A TagCriteria instance is a collection of one or more named input property values.  The criteria is used with
    /// the <see cref="ServerConnection.GetTags(TagCriteria)"/> method which will return a list of Tags
    /// having all property values which match those in the input criteria.</para>
    /// </remarks>
    [CollectionDataContract(Name = "TagCriteria", ItemName = "I", KeyName = "K", ValueName = "V")]
    [KnownType(typeof(Tag.NativeDataType))]
    [KnownType(typeof(Tag.DataCollectionType))]
    [KnownType(typeof(Tag.TimeStampDeterminedByType))]
    [KnownType(typeof(Tag.TimeResolutionType))]
    [KnownType(typeof(Tag.ConditionCollectionComparisonType))]
    [KnownType(typeof(Tag.DataDensityType))]
    [KnownType(typeof(Collector.Types))]
    [Serializable]
    public class TagCriteria : Dictionary<TagCriteria.Criteria, Object>
    {
        /// <summary>The set of criterion keys for Tag information properties with each key associated with input types</summary>
        public enum Criteria
        {
            /// <summary>See <see cref="Tag.Name"/>, <see cref="TagnameMask"/>.  Input type: <see cref="String"/></summary>
            TagnameMask,
            /// <summary>See <see cref="Tag.Description"/>, <see cref="DescriptionMask"/>.  Input type: <see cref="String"/></summary>
            DescriptionMask,
            /// <summary>See <see cref="Tag.EngineeringUnits"/>,  <see cref="EngineeringUnits"/>. Input type: <see cref="String"/></summary>
            EngineeringUnits,
            /// <summary>See <see cref="Tag.Comment"/>. Input type: <see cref="String"/></summary>
            Comment,
            /// <summary>See <see cref="Tag.DataType"/>. Input type: <see cref="Tag.NativeDataType"/></summary>
            DataType,
            /// <summary>See <see cref="Tag.FixedStringLength"/>. Input type: <see cref="Byte"/></summary>
            FixedStringLength,
            /// <summary>See <see cref="Tag.CollectorName"/>, <see cref="CollectorName"/>. Input type: <see cref="String"/></summary>
            CollectorName,
            /// <summary>See <see cref="Tag.SourceAddress"/>, <see cref="SourceAddressIsMask"/>. Input type: <see cref="String"/></summary>
            SourceAddress,
            /// <summary>See <see cref="Tag.CollectionType"/>. Input type: <see cref="Tag.DataCollectionType"/></summary>
            CollectionType,
            /// <summary>See <see cref="Tag.CollectionInterval"/>. Input type: <see cref="UInt32"/></summary>
            CollectionInterval,
            /// <summary>See <see cref="Tag.CollectionOffset"/>. Input type: <see cref="Int32"/></summary>
            CollectionOffset,
            /// <summary>See <see cref="Tag.LoadBalancing"/>. Input type: <see cref="Boolean"/></summary>
            LoadBalancing,
            /// <summary>See <see cref="Tag.TimeStampType"/>. Input type: <see cref="Tag.TimeStampDeterminedByType"/></summary>
            TimeStampType,
            /// <summary>See <see cref="Tag.HiEngineeringUnits"/>. Input type: <see cref="Double"/></summary>
            HiEngineeringUnits,
            /// <summary>See <see cref="Tag.LoEngineeringUnits"/>. Input type: <see cref="Double"/></summary>
            LoEngineeringUnits,
            /// <summary>See <see cref="Tag.InputScaling"/>. Input type: <see cref="Boolean"/></summary>
            InputScaling,
            /// <summary>See <see cref="Tag.HiScale"/>. Input type: <see cref="Double"/></summary>
            HiScale,
            /// <summary>See <see cref="Tag.LoScale"/>. Input type: <see cref="Double"/></summary>
            LoScale,
            /// <summary>See <see cref="Tag.CollectorCompression"/>. Input type: <see cref="Boolean"/></summary>
            CollectorCompression,
            /// <summary>See <see cref="Tag.CollectorDeadbandPercentRange"/>. Input type: <see cref="Single"/></summary>
            CollectorDeadbandPercentRange,
            /// <summary>See <see cref="Tag.ArchiveCompression"/>. Input type: <see cref="Boolean"/></summary>
            ArchiveCompression,
            /// <summary>See <see cref="Tag.ArchiveDeadbandPercentRange"/>. Input type: <see cref="Single"/></summary>
            ArchiveDeadbandPercentRange,
            /// <summary>See <see cref="Tag.General1"/>. Input type: <see cref="String"/></summary>
            General1,
            /// <summary>See <see cref="Tag.General2"/>. Input type: <see cref="String"/></summary>
            General2,
            /// <summary>See <see cref="Tag.General3"/>. Input type: <see cref="String"/></summary>
            General3,
            /// <summary>See <see cref="Tag.General4"/>. Input type: <see cref="String"/></summary>
            General4,
            /// <summary>See <see cref="Tag.General5"/>. Input type: <see cref="String"/></summary>
            General5,
            /// <summary>See <see cref="Tag.ReadSecurityGroup"/>. Input type: <see cref="String"/></summary>
            ReadSecurityGroup,
            /// <summary>See <see cref="Tag.WriteSecurityGroup"/>. Input type: <see cref="String"/></summary>
            WriteSecurityGroup,
            /// <summary>See <see cref="Tag.AdministratorSecurityGroup"/>. Input type: <see cref="String"/></summary>
            AdministratorSecurityGroup,
            /// <summary>See <see cref="Tag.LastModified"/>. Input type: <see cref="DateTime"/></summary>
            LastModified,
            /// <summary>See <see cref="Tag.LastModifiedUser"/>. Input type: <see cref="String"/></summary>
            LastModifiedUser,
            /// <summary>See <see cref="Tag.CollectorType"/>. Input type: <see cref="Collector.Types"/></summary>
            CollectorType,
            /// <summary>See <see cref="Tag.UTCBias"/>. Input type: <see cref="Int32"/></summary>
            UTCBias,
            /// <summary>See <see cref="Tag.CollectionDisabled"/>. Input type: <see cref="Boolean"/></summary>
            CollectionDisabled,
            /// <summary>See <see cref="Tag.ArchiveCompressionTimeout"/>. Input type: <see cref="UInt32"/></summary>
            ArchiveCompressionTimeout,
            /// <summary>See <see cref="Tag.CollectorCompressionTimeout"/>. Input type: <see cref="UInt32"/></summary>
            CollectorCompressionTimeout,
            /// <summary>See <see cref="Tag.SpikeLogic"/>. Input type: <see cref="Boolean"/></summary>
            SpikeLogic,
            /// <summary>See <see cref="Tag.SpikeLogicOverride"/>. Input type: <see cref="Boolean"/></summary>
            SpikeLogicOverride,
            /// <summary>See <see cref="Tag.CollectorAbsoluteDeadbanding"/>. Input type: <see cref="Boolean"/></summary>
            CollectorAbsoluteDeadbanding,
            /// <summary>See <see cref="Tag.CollectorAbsoluteDeadband"/>. Input type: <see cref="Double"/></summary>
            CollectorAbsoluteDeadband,
            /// <summary>See <see cref="Tag.ArchiveAbsoluteDeadbanding"/>. Input type: <see cref="Boolean"/></summary>
            ArchiveAbsoluteDeadbanding,
            /// <summary>See <see cref="Tag.ArchiveAbsoluteDeadband"/>. Input type: <see cref="Double"/></summary>
            ArchiveAbsoluteDeadband,
            /// <summary>See <see cref="Tag.SourceAddressIsMask"/>, <see cref="SourceAddress"/>. Input type: <see cref="Boolean"/></summary>
            SourceAddressIsMask,
            /// <summary>See <see cref="Tag.StepValue"/>. Input type: <see cref="Boolean"/></summary>
            StepValue,
            /// <summary>See <see cref="Tag.MaxTagsToRetrieve"/>. Input type: <see cref="Int32"/></summary>
            MaxTagsToRetrieve,
            /// <summary>See <see cref="Tag.TimeResolution"/>. Input type: <see cref="Tag.TimeResolutionType"/></summary>
            TimeResolution,
            /// <summary>See <see cref="Tag.ConditionCollectionEnabled"/>. Input type: <see cref="Boolean"/></summary>
            ConditionCollectionEnabled,
            /// <summary>See <see cref="Tag.ConditionCollectionTriggerTag"/>. Input type: <see cref="String"/></summary>
            ConditionCollectionTriggerTag,
            /// <summary>See <see cref="Tag.ConditionCollectionComparison"/>. Input type: <see cref="Tag.ConditionCollectionComparisonType"/></summary>
            ConditionCollectionComparison,
            /// <summary>See <see cref="Tag.ConditionCollectionCompareValue"/>. Input type: <see cref="String"/></summary>
            ConditionCollectionCompareValue,
            /// <summary>See <see cref="Tag.ConditionCollectionMarkers"/>. Input type: <see cref="Boolean"/></summary>
            ConditionCollectionMarkers,
            /// <summary>See <see cref="Tag.TagId"/>. Input type: <see cref="Guid"/></summary>
            TagId,
            /// <summary>See <see cref="Tag.EnumeratedSetName"/>, <see cref="EnumeratedSetName"/>. Input type: <see cref="String"/></summary>
            EnumeratedSetName,
            /// <summary>See <see cref="Tag.DataStoreName"/>, <see cref="DataStoreName"/>. Input type: <see cref="String"/></summary>
            DataStoreName,
            /// <summary>See <see cref="Tag.CustomTypeNameMask"/>. Input type: <see cref="String"/></summary>
            CustomTypeNameMask,
            /// <summary>See <see cref="Tag.NumberOfElements"/>. Input type: <see cref="Int32"/></summary>
            NumberOfElements,
            /// <summary>See <see cref="Tag.DataDensity"/>. Input type: <see cref="Tag.DataDensityType"/></summary>
            DataDensity,
            /// <summary>See <see cref="Tag.IncludeFields"/>. Input type: <see cref="Boolean"/></summary>
            IncludeFields,

            /// <summary>See <see cref="Tag.CalcType"/>. Input type: <see cref="Tag.CalcTypeDataType"/></summary>
            CalcType,
            /// <summary>See <see cref="ServerConnection.GetCurrentValue"/>. Input type: <see cref="Boolean"/></summary>
            IsStale
        }

        /// <summary>
        /// An absent key reads as null. A null assigned through the setter is still stored as an
        /// entry, so HasCriteria(Criteria.TagnameMask) then returns true while this getter still
        /// yields null.
        /// </summary>
        public String TagnameMask
        {
            get
            {
                object value;
                // TryGetValue looks the key up in one step, so a missing key takes the default
                // branch instead of throwing KeyNotFoundException as the indexer would.
                if (!TryGetValue(Criteria.TagnameMask, out value))
                    return null;
                // A plain cast: a value of another type stored under this key through the
                // inherited dictionary API throws InvalidCastException here.
                return (String)value;
            }
            set
            {
                // The indexer adds the key or overwrites its value, so each criterion is held at
                // most once.
                this[Criteria.TagnameMask] = value;
            }

        }

        /// <summary>
        /// Same read pattern as TagnameMask. The string is stored exactly as given, and this class
        /// does no parsing of mask syntax.
        /// </summary>
        public String DescriptionMask
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.DescriptionMask, out value))
                    return null;
                return (String)value;
            }
            set
            {
                this[Criteria.DescriptionMask] = value;
            }
        }

        /// <summary>
        /// A string criterion that reads as null when unset. The getter alone cannot tell that case
        /// from an explicitly stored null; use HasCriteria.
        /// </summary>
        public String EngineeringUnits
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.EngineeringUnits, out value))
                    return null;
                return (String)value;
            }
            set
            {
                this[Criteria.EngineeringUnits] = value;
            }

        }

        /// <summary>
        /// The stored string comes back exactly as set; neither accessor trims it or changes its
        /// case.
        /// </summary>
        public String Comment
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.Comment, out value))
                    return null;
                return (String)value;
            }
            set
            {
                this[Criteria.Comment] = value;
            }

        }

        /// <summary>
        /// A string criterion. An absent key and a stored null both read as null here.
        /// </summary>
        public String CollectorName
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.CollectorName, out value))
                    return null;
                return (String)value;
            }
            set
            {
                this[Criteria.CollectorName] = value;
            }
        }

        /// <summary>
        /// Its partner flag SourceAddressIsMask is kept under a separate key, and neither accessor
        /// reads or sets the other, so a caller must set both explicitly.
        /// </summary>
        public String SourceAddress
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.SourceAddress, out value))
                    return null;
                return (String)value;
            }
            set
            {
                this[Criteria.SourceAddress] = value;
            }

        }

        /// <summary>
        /// An absent key reads as Tag.DataCollectionType.Unsolicited, the same result as storing
        /// Unsolicited explicitly. Only HasCriteria shows whether this filter takes part in a
        /// search.
        /// </summary>
        public Tag.DataCollectionType CollectionType
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.CollectionType, out value))
                    return Tag.DataCollectionType.Unsolicited;
                // The setter stores the enum boxed as its own type, which this cast unboxes.
                return (Tag.DataCollectionType)value;
            }
            set
            {
                // The boxed Tag.DataCollectionType is one of the types listed in the KnownType
                // attributes, which lets the data contract serializer write it as an object value.
                this[Criteria.CollectionType] = value;
            }

        }

        /// <summary>
        /// Unset reads as Tag.NativeDataType.Undefined, so an explicit Undefined filter and no
        /// filter look the same through this getter.
        /// </summary>
        public Tag.NativeDataType DataType
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.DataType, out value))
                    return Tag.NativeDataType.Undefined;
                // Unboxes the enum that the setter stored; a value of an unrelated type under this
                // key throws InvalidCastException.
                return (Tag.NativeDataType)value;
            }
            set
            {
                this[Criteria.DataType] = value;
            }

        }

        /// <summary>
        /// Unset reads as 0. Unboxing needs an exact byte: the int 5 stored straight through
        /// this[Criteria.FixedStringLength] would make this getter throw, whereas the property
        /// setter always stores a byte.
        /// </summary>
        public byte FixedStringLength
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.FixedStringLength, out value))
                    return 0;
                return (byte)value;
            }
            set
            {
                this[Criteria.FixedStringLength] = value;
            }

        }

        /// <summary>
        /// A UInt32 criterion that reads as 0 when unset. A boxed Int32 put under this key by other
        /// code fails the unboxing cast, even for a value such as 1000.
        /// </summary>
        public UInt32 CollectionInterval
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.CollectionInterval, out value))
                    return 0;
                return (UInt32)value;
            }
            set
            {
                this[Criteria.CollectionInterval] = value;
            }

        }

        /// <summary>
        /// Signed Int32, so negative offsets can be stored. Unset reads as 0, which is also a legal
        /// stored value.
        /// </summary>
        public Int32 CollectionOffset
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.CollectionOffset, out value))
                    return 0;
                return (Int32)value;
            }
            set
            {
                this[Criteria.CollectionOffset] = value;
            }

        }

        /// <summary>
        /// Unset reads as false, so a false result does not mean a false filter was requested;
        /// check HasCriteria(Criteria.LoadBalancing).
        /// </summary>
        public Boolean LoadBalancing
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.LoadBalancing, out value))
                    return false;
                return (Boolean)value;
            }
            set
            {
                this[Criteria.LoadBalancing] = value;
            }

        }

        /// <summary>
        /// An absent key reads as Tag.TimeStampDeterminedByType.Source.
        /// </summary>
        public Tag.TimeStampDeterminedByType TimeStampType
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.TimeStampType, out value))
                    return Tag.TimeStampDeterminedByType.Source;
                return (Tag.TimeStampDeterminedByType)value;
            }
            set
            {
                this[Criteria.TimeStampType] = value;
            }

        }

        /// <summary>
        /// Unset reads as 0. Unboxing needs a Double, so a boxed Single or Int32 stored directly
        /// under this key throws.
        /// </summary>
        public Double HiEngineeringUnits
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.HiEngineeringUnits, out value))
                    return 0;
                return (Double)value;
            }
            set
            {
                this[Criteria.HiEngineeringUnits] = value;
            }

        }

        /// <summary>
        /// Stored independently of HiEngineeringUnits; nothing here checks that the low bound is
        /// below the high bound.
        /// </summary>
        public Double LoEngineeringUnits
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.LoEngineeringUnits, out value))
                    return 0;
                return (Double)value;
            }
            set
            {
                this[Criteria.LoEngineeringUnits] = value;
            }

        }

        /// <summary>
        /// A Boolean flag that reads as false when unset; HasCriteria separates "not filtered" from
        /// "filter on false".
        /// </summary>
        public Boolean InputScaling
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.InputScaling, out value))
                    return false;
                return (Boolean)value;
            }
            set
            {
                this[Criteria.InputScaling] = value;
            }

        }

        /// <summary>
        /// A Double that reads as 0 when unset. It is kept under its own key with no link to
        /// LoScale.
        /// </summary>
        public Double HiScale
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.HiScale, out value))
                    return 0;
                return (Double)value;
            }
            set
            {
                this[Criteria.HiScale] = value;
            }

        }

        /// <summary>
        /// A Double that reads as 0 when unset; no ordering against HiScale is enforced.
        /// </summary>
        public Double LoScale
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.LoScale, out value))
                    return 0;
                return (Double)value;
            }
            set
            {
                this[Criteria.LoScale] = value;
            }

        }

        /// <summary>
        /// Unset reads as false, just like an explicit false filter.
        /// </summary>
        public Boolean CollectorCompression
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.CollectorCompression, out value))
                    return false;
                return (Boolean)value;
            }
            set
            {
                this[Criteria.CollectorCompression] = value;
            }

        }

        /// <summary>
        /// Stored as Single. The double literal 2.5 written through the indexer would box a Double
        /// and break this cast; the property setter takes a float, so 2.5f is what it stores.
        /// </summary>
        public Single CollectorDeadbandPercentRange
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.CollectorDeadbandPercentRange, out value))
                    return 0;
                return (Single)value;
            }
            set
            {
                this[Criteria.CollectorDeadbandPercentRange] = value;
            }

        }

        /// <summary>
        /// A Boolean flag; an absent key reads as false.
        /// </summary>
        public Boolean ArchiveCompression
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.ArchiveCompression, out value))
                    return false;
                return (Boolean)value;
            }
            set
            {
                this[Criteria.ArchiveCompression] = value;
            }

        }

        /// <summary>
        /// A Single, with the same exact-type rule as CollectorDeadbandPercentRange; it reads as 0
        /// when unset.
        /// </summary>
        public Single ArchiveDeadbandPercentRange
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.ArchiveDeadbandPercentRange, out value))
                    return 0;
                return (Single)value;
            }
            set
            {
                this[Criteria.ArchiveDeadbandPercentRange] = value;
            }

        }

        /// <summary>
        /// General1 to General5 are five independent string slots, each under its own key and each
        /// reading null when unset.
        /// </summary>
        public String General1
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.General1, out value))
                    return null;
                return (String)value;
            }
            set
            {
                this[Criteria.General1] = value;
            }

        }

        /// <summary>
        /// Reads null when unset; its key is separate from the other General slots.
        /// </summary>
        public String General2
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.General2, out value))
                    return null;
                return (String)value;
            }
            set
            {
                this[Criteria.General2] = value;
            }

        }

        /// <summary>
        /// Reads null when unset; its key is separate from the other General slots.
        /// </summary>
        public String General3
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.General3, out value))
                    return null;
                return (String)value;
            }
            set
            {
                this[Criteria.General3] = value;
            }

        }

        /// <summary>
        /// Reads null when unset; its key is separate from the other General slots.
        /// </summary>
        public String General4
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.General4, out value))
                    return null;
                return (String)value;
            }
            set
            {
                this[Criteria.General4] = value;
            }

        }

        /// <summary>
        /// Reads null when unset; its key is separate from the other General slots.
        /// </summary>
        public String General5
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.General5, out value))
                    return null;
                return (String)value;
            }
            set
            {
                this[Criteria.General5] = value;
            }

        }

        /// <summary>
        /// A string criterion that reads as null when unset; this class does not check the group
        /// name.
        /// </summary>
        public String ReadSecurityGroup
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.ReadSecurityGroup, out value))
                    return null;
                return (String)value;
            }
            set
            {
                this[Criteria.ReadSecurityGroup] = value;
            }

        }

        /// <summary>
        /// A string criterion that reads as null when unset; it is separate from the read and
        /// administrator group keys.
        /// </summary>
        public String WriteSecurityGroup
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.WriteSecurityGroup, out value))
                    return null;
                return (String)value;
            }
            set
            {
                this[Criteria.WriteSecurityGroup] = value;
            }

        }

        /// <summary>
        /// A string criterion that reads as null when unset.
        /// </summary>
        public String AdministratorSecurityGroup
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.AdministratorSecurityGroup, out value))
                    return null;
                return (String)value;
            }
            set
            {
                this[Criteria.AdministratorSecurityGroup] = value;
            }

        }

        /// <summary>
        /// Unset reads as DateTime.MinValue. The stored value keeps its Kind; ToString applies
        /// ToLocalTime, so a Utc or Unspecified value prints shifted by the local offset while a
        /// Local one prints unchanged.
        /// </summary>
        public DateTime LastModified
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.LastModified, out value))
                    return DateTime.MinValue;
                // Unboxing requires a DateTime; a date stored as a string under this key throws
                // here and in ToString.
                return (DateTime)value;
            }
            set
            {
                this[Criteria.LastModified] = value;
            }

        }

        /// <summary>
        /// A string criterion that reads as null when unset.
        /// </summary>
        public String LastModifiedUser
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.LastModifiedUser, out value))
                    return null;
                return (String)value;
            }
            set
            {
                this[Criteria.LastModifiedUser] = value;
            }

        }

        /// <summary>
        /// An absent key reads as Collector.Types.Undefined; Collector.Types is listed as a known
        /// type so its boxed values serialize.
        /// </summary>
        public Collector.Types CollectorType
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.CollectorType, out value))
                    return Collector.Types.Undefined;
                return (Collector.Types)value;
            }
            set
            {
                this[Criteria.CollectorType] = value;
            }

        }

        /// <summary>
        /// Unset reads as 0, which is also a meaningful bias, so only HasCriteria shows whether a
        /// bias of 0 was requested.
        /// </summary>
        public Int32 UTCBias
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.UTCBias, out value))
                    return 0;
                return (Int32)value;
            }
            set
            {
                this[Criteria.UTCBias] = value;
            }

        }

        /// <summary>
        /// A Boolean flag that reads as false when unset.
        /// </summary>
        public Boolean CollectionDisabled
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.CollectionDisabled, out value))
                    return false;
                return (Boolean)value;
            }
            set
            {
                this[Criteria.CollectionDisabled] = value;
            }

        }

        /// <summary>
        /// A UInt32 that reads as 0 when unset; only a boxed UInt32 unboxes here.
        /// </summary>
        public UInt32 ArchiveCompressionTimeout
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.ArchiveCompressionTimeout, out value))
                    return 0;
                return (UInt32)value;
            }
            set
            {
                this[Criteria.ArchiveCompressionTimeout] = value;
            }

        }

        /// <summary>
        /// A UInt32 that reads as 0 when unset, under a key separate from the archive timeout.
        /// </summary>
        public UInt32 CollectorCompressionTimeout
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.CollectorCompressionTimeout, out value))
                    return 0;
                return (UInt32)value;
            }
            set
            {
                this[Criteria.CollectorCompressionTimeout] = value;
            }

        }

        /// <summary>
        /// A Boolean flag that reads as false when unset.
        /// </summary>
        public Boolean SpikeLogic
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.SpikeLogic, out value))
                    return false;
                return (Boolean)value;
            }
            set
            {
                this[Criteria.SpikeLogic] = value;
            }

        }

        /// <summary>
        /// A Boolean flag kept separately from SpikeLogic; the two are not linked.
        /// </summary>
        public Boolean SpikeLogicOverride
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.SpikeLogicOverride, out value))
                    return false;
                return (Boolean)value;
            }
            set
            {
                this[Criteria.SpikeLogicOverride] = value;
            }

        }

        /// <summary>
        /// A Boolean that reads as false when unset; the deadband amount is held under
        /// CollectorAbsoluteDeadband.
        /// </summary>
        public Boolean CollectorAbsoluteDeadbanding
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.CollectorAbsoluteDeadbanding, out value))
                    return false;
                return (Boolean)value;
            }
            set
            {
                this[Criteria.CollectorAbsoluteDeadbanding] = value;
            }

        }

        /// <summary>
        /// A Double that reads as 0 when unset; the setter stores it whether or not
        /// CollectorAbsoluteDeadbanding is set.
        /// </summary>
        public Double CollectorAbsoluteDeadband
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.CollectorAbsoluteDeadband, out value))
                    return 0;
                return (Double)value;
            }
            set
            {
                this[Criteria.CollectorAbsoluteDeadband] = value;
            }

        }

        /// <summary>
        /// A Boolean that reads as false when unset.
        /// </summary>
        public Boolean ArchiveAbsoluteDeadbanding
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.ArchiveAbsoluteDeadbanding, out value))
                    return false;
                return (Boolean)value;
            }
            set
            {
                this[Criteria.ArchiveAbsoluteDeadbanding] = value;
            }

        }

        /// <summary>
        /// A Double that reads as 0 when unset, independent of ArchiveAbsoluteDeadbanding.
        /// </summary>
        public Double ArchiveAbsoluteDeadband
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.ArchiveAbsoluteDeadband, out value))
                    return 0;
                return (Double)value;
            }
            set
            {
                this[Criteria.ArchiveAbsoluteDeadband] = value;
            }

        }


        /// <summary>
        /// Unset reads as false. Setting it does not set SourceAddress, which needs its own
        /// assignment.
        /// </summary>
        public Boolean SourceAddressIsMask
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.SourceAddressIsMask, out value))
                    return false;
                return (Boolean)value;
            }
            set
            {
                this[Criteria.SourceAddressIsMask] = value;
            }

        }

        /// <summary>
        /// A Boolean flag that reads as false when unset.
        /// </summary>
        public Boolean StepValue
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.StepValue, out value))
                    return false;
                return (Boolean)value;
            }
            set
            {
                this[Criteria.StepValue] = value;
            }

        }

        /// <summary>
        /// Unset reads as 0; this class places no sign or range check on the count.
        /// </summary>
        public Int32 MaxTagsToRetrieve
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.MaxTagsToRetrieve, out value))
                    return 0;
                return (Int32)value;
            }
            set
            {
                this[Criteria.MaxTagsToRetrieve] = value;
            }

        }

        /// <summary>
        /// An absent key reads as Tag.TimeResolutionType.Seconds, the same as an explicit Seconds
        /// filter.
        /// </summary>
        public Tag.TimeResolutionType TimeResolution
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.TimeResolution, out value))
                    return Tag.TimeResolutionType.Seconds;
                return (Tag.TimeResolutionType)value;
            }
            set
            {
                this[Criteria.TimeResolution] = value;
            }

        }

        /// <summary>
        /// A Boolean flag that reads as false when unset.
        /// </summary>
        public Boolean ConditionCollectionEnabled
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.ConditionCollectionEnabled, out value))
                    return false;
                return (Boolean)value;
            }
            set
            {
                this[Criteria.ConditionCollectionEnabled] = value;
            }

        }

        /// <summary>
        /// A string criterion that reads as null when unset.
        /// </summary>
        public String ConditionCollectionTriggerTag
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.ConditionCollectionTriggerTag, out value))
                    return null;
                return (String)value;
            }
            set
            {
                this[Criteria.ConditionCollectionTriggerTag] = value;
            }

        }

        /// <summary>
        /// An absent key reads as Tag.ConditionCollectionComparisonType.Undefined.
        /// </summary>
        public Tag.ConditionCollectionComparisonType ConditionCollectionComparison
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.ConditionCollectionComparison, out value))
                    return Tag.ConditionCollectionComparisonType.Undefined;
                return (Tag.ConditionCollectionComparisonType)value;
            }
            set
            {
                this[Criteria.ConditionCollectionComparison] = value;
            }

        }

        /// <summary>
        /// Stored as a string whatever the trigger tag's data type is; it reads as null when unset.
        /// </summary>
        public String ConditionCollectionCompareValue
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.ConditionCollectionCompareValue, out value))
                    return null;
                return (String)value;
            }
            set
            {
                this[Criteria.ConditionCollectionCompareValue] = value;
            }

        }

        /// <summary>
        /// A Boolean flag that reads as false when unset.
        /// </summary>
        public Boolean ConditionCollectionMarkers
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.ConditionCollectionMarkers, out value))
                    return false;
                return (Boolean)value;
            }
            set
            {
                this[Criteria.ConditionCollectionMarkers] = value;
            }

        }

        /// <summary>
        /// Unset reads as the default Guid, so HasCriteria is needed to tell that case from a
        /// stored default Guid.
        /// </summary>
        public Guid TagId
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.TagId, out value))
                    return Guid.Empty;
                return (Guid)value;
            }
            set
            {
                this[Criteria.TagId] = value;
            }
        }

        /// <summary>
        /// A string criterion that reads as null when unset.
        /// </summary>
        public String EnumeratedSetName
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.EnumeratedSetName, out value))
                    return null;
                return (String)value;
            }
            set
            {
                this[Criteria.EnumeratedSetName] = value;
            }
        }

        /// <summary>
        /// A string criterion that reads as null when unset.
        /// </summary>
        public String DataStoreName
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.DataStoreName, out value))
                    return null;
                return (String)value;
            }
            set
            {
                this[Criteria.DataStoreName] = value;
            }
        }

        /// <summary>
        /// A string criterion that reads as null when unset; any mask text is stored unchanged.
        /// </summary>
        public String CustomTypeNameMask
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.CustomTypeNameMask, out value))
                    return null;
                return (String)value;
            }
            set
            {
                this[Criteria.CustomTypeNameMask] = value;
            }
        }

        /// <summary>
        /// An Int32 that reads as 0 when unset; only a boxed Int32 unboxes here.
        /// </summary>
        public Int32 NumberOfElements
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.NumberOfElements, out value))
                    return 0;
                return (Int32)value;
            }
            set
            {
                this[Criteria.NumberOfElements] = value;
            }
        }

        /// <summary>
        /// An absent key reads as Tag.DataDensityType.DataDensityUndefined.
        /// </summary>
        public Tag.DataDensityType DataDensity
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.DataDensity, out value))
                    return Tag.DataDensityType.DataDensityUndefined;
                return (Tag.DataDensityType)value;
            }
            set
            {
                this[Criteria.DataDensity] = value;
            }
        }

        /// <summary>
        /// A Boolean flag that reads as false when unset. It is the last typed accessor; the
        /// remaining Criteria keys are reached through the indexer.
        /// </summary>
        public Boolean IncludeFields
        {
            get
            {
                object value;
                if (!TryGetValue(Criteria.IncludeFields, out value))
                    return false;
                return (Boolean)value;
            }
            set
            {
                this[Criteria.IncludeFields] = value;
            }
        }
        /// <summary>
        /// Check for the presence of a specified input property value.
        /// </summary>
        /// <param name="id">the criteria key to check for</param>
        /// <returns>true if a property value was specified in the criteria, false if not specified</returns>
        public Boolean HasCriteria(Criteria id)
        {
            // Key presence is the test, so an explicitly stored false, 0 or null still counts as a
            // criterion.
            return ContainsKey(id);
        }

        /// <summary>
        /// Produces one line for logging. For example, TagnameMask set to "Tank*" and
        /// MaxTagsToRetrieve set to 10 give "TagCriteria={TagnameMask=Tank*,
        /// MaxTagsToRetrieve=10}". An empty criteria gives "TagCriteria={}".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("TagCriteria={");
            // Counts the entries written so that a separator goes before every entry except the
            // first.
            int n = 0;
            // Entries appear in the dictionary's enumeration order, not in the enum's declaration
            // order.
            foreach (Criteria key in Keys)
            {
                object o = this[key];
                // Only LastModified is converted; its cast throws InvalidCastException if
                // something other than a DateTime was stored under that key.
                if (key == Criteria.LastModified) o = ((DateTime)this[key]).ToLocalTime();
                // The expression n++ == 0 is true only on the first pass, giving "" and then ", ".
                // A null value formats as empty text, for example "Comment=".
                sb.AppendFormat("{0}{1}={2}", n++ == 0 ? "" : ", ", key, o);
            }
            sb.Append("}");
            return sb.ToString();
        }
    }
}
