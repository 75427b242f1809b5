/*
 * Defines the data-contract types that a historian client API exchanges: alarm notifications and
 * the alarms they carry, the field selection and criteria used to open an alarm record set,
 * archive descriptions, browse nodes, current tag values, and user-defined multi-field types. Each
 * class carries both [Serializable] and [DataContract], so it works with formatter serialization
 * and with DataContractSerializer. The DataMember names fix the wire names independently of the C#
 * member names, and the KnownType attributes list the concrete types that object-typed or list
 * members may hold on deserialization. AlarmOpenRecordSetInfo combines an AlarmFields selection
 * with an AlarmCriteria filter, and UserDefinedType wraps a MultiField that lists Field entries.
 * Constructors pre-fill lists and nested objects so callers can fill them in at once.
 * DataContractSerializer does not run constructors when it deserializes, so a received object can
 * hold null wherever the payload omitted a member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// This structure is used to hold Alarm Notification 
    /// and Acknowledge Notification information.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "AlarmNotificationInfo")]
    [System.Runtime.Serialization.KnownType(typeof(AlarmInfo))]
    [System.Runtime.Serialization.KnownType(typeof(List<AlarmInfo>))]
    [System.Runtime.Serialization.KnownType(typeof(AlarmAttribute))]
    public class AlarmNotificationInfo
    {
        /// <summary>
        /// Set to the empty string by the constructor, so a fresh notification never carries null
        /// here.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "DataSource")]
        public string DataSource { get; set; }
        /// <summary>
        /// Stored apart from AlarmInfo; nothing in this class keeps it equal to AlarmInfo.Count, so
        /// whoever fills the list also sets this count.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "NumOfAlarms")]
        public int NumOfAlarms { get; set; }        // Number of Alarms
        /// <summary>
        /// The wire name matches the element type's name; each entry is serialized as an AlarmInfo
        /// contract.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "AlarmInfo")]
        public List<AlarmInfo> AlarmInfo { get; set; }   // Alarm information

        /// <summary>
        /// This is the default (parameterless) constructor for this class. Initialization is done here
        /// </summary>
        public AlarmNotificationInfo()
        {
            // Starts as zero alarms with an empty, non-null list, so callers can Add entries
            // without a null check.
            DataSource = "";
            NumOfAlarms = 0;
            AlarmInfo = new List<AlarmInfo>();
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            return result.ToString();
        }
    }
    /// <summary>
    /// This structure is used to hold alarm information.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "AlarmInfo")]
    [System.Runtime.Serialization.KnownType(typeof(AlarmAttribute))]
    [System.Runtime.Serialization.KnownType(typeof(List<AlarmAttribute>))]
    [System.Runtime.Serialization.KnownType(typeof(object))]
    [System.Runtime.Serialization.KnownType(typeof(Tag.NativeDataType))]
    public class AlarmInfo
    {
        /// <summary>
        /// A public field rather than a property; DataContractSerializer serializes fields marked
        /// DataMember in the same way.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "AlarmType")]
        public AlarmType AlarmType;
        /// <summary>
        /// The constructor never sets this, so a new AlarmInfo has AlarmId 0 until a caller assigns
        /// it.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "AlarmId")]
        public int AlarmId { get; set; } // Identifies the Alarm.
        [System.Runtime.Serialization.DataMember(Name = "ItemId")]
        public string ItemId { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Source")]
        public string Source { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "DataSourceName")]
        public string DataSourceName { get; set; }      // Name of Data Source from where this Alarm originated
        /// <summary>
        /// The C# property is Tagname, but it travels as "TagName"; the other side must match the
        /// wire name, including its case.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "TagName")]
        public string Tagname { get; set; }      // Tag with which this alarm is associated
        [System.Runtime.Serialization.DataMember(Name = "EventCategory")]
        public string EventCategory { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "ConditionName")]
        public string ConditionName { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "SubConditionName")]
        public string SubConditionName { get; set; }
        /// <summary>
        /// Like every DateTime here that the constructor leaves unset, this holds DateTime.MinValue
        /// until assigned.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "StateTransitionTime")]
        public DateTime StateTransitionTime { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "StartTime")]
        public DateTime StartTime { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "EndTime")]
        public DateTime EndTime { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "AckTime")]
        public DateTime AckTime { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Timestamp")]
        public DateTime Timestamp { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Message")]
        public string Message { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Enabled")]
        public bool Enabled { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Acked")]
        public bool Acked { get; set; }
        /// <summary>
        /// Unsigned, so negative severities cannot be represented; zero is the default.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "Severity")]
        public uint Severity { get; set; }
        /// <summary>
        /// Kept apart from VendorAttributes.Count; the class does not sync the two, so a sender
        /// sets both.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "NumVendorAttributes")]
        public int NumVendorAttributes { get; set; }        // Number of vendor specific attributes for an alarm
        /// <summary>
        /// Each entry is an AlarmAttribute whose Value and ValueCriteria are object-typed; the
        /// KnownType list on AlarmAttribute covers their resolution.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "VendorAttributes")]
        public List<AlarmAttribute> VendorAttributes { get; set; } // Vendor specific alarm information associated with an alarm.
        [System.Runtime.Serialization.DataMember(Name = "Actor")]
        public string Actor { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Quality")]
        public QualityStatus Quality { get; set; }           // The Quality of alarm
        /// <summary>
        /// This is the default (parameterless) constructor for this class. Initialization is done here
        /// </summary>
        public AlarmInfo()
        {
            // Only the list is created; strings stay null, bools false, numbers zero, and
            // DateTimes at DateTime.MinValue.
            VendorAttributes = new List<AlarmAttribute>();
        }
    }
    /// <summary>
    /// Structure of an alarm attribute;
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "AlarmAttribute")]
    [System.Runtime.Serialization.KnownType(typeof(object))]
    [System.Runtime.Serialization.KnownType(typeof(Tag.NativeDataType))]
    [System.Runtime.Serialization.KnownType(typeof(IntegerCriteria))]
    [System.Runtime.Serialization.KnownType(typeof(FloatCriteria))]
    [System.Runtime.Serialization.KnownType(typeof(StringCriteria))]
    [System.Runtime.Serialization.KnownType(typeof(TimeCriteria))]
    public class AlarmAttribute
    {
        /// <summary>
        /// The constructor gives this the empty string rather than null.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "Name")]
        public string Name { get; set; }
        /// <summary>
        /// Declares the type of Value, but nothing in this class checks that the two agree.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "ValueDataType")]
        public Tag.NativeDataType ValueDataType { get; set; }
        /// <summary>
        /// Declared as object, so the serialized form records the runtime type; primitive types are
        /// built in to DataContractSerializer, and other types must be among the known types.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "Value")]
        public Object Value { get; set; }
        /// <summary>
        /// Declared as object; the KnownType attributes on this class let an IntegerCriteria,
        /// FloatCriteria, StringCriteria or TimeCriteria placed here be resolved on
        /// deserialization.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "ValueCriteria")]
        public Object ValueCriteria { get; set; }

        /// <summary>
        /// This is the default (parameterless) constructor for this class. Initialization is done here
        /// </summary>
        public AlarmAttribute()
        {
            // ValueCriteria is left null, so a fresh attribute has no criteria object.
            Name = "";
            // Assigning the literal 0 boxes an Int32, so a new attribute holds an integer zero
            // whatever ValueDataType is later set to.
            Value = 0;
        }
    }

    /// <summary>
    /// Selection and ordering settings for one alarm column; AlarmFields holds one of these per
    /// column.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "AlarmField")]

    public class AlarmField
    {
        /// <summary>
        /// The parameterless constructor sets nothing, so a new AlarmField starts with Select
        /// false, OrderPriority 0, OrderBy false and Descending false.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "Select")]
        public bool Select { get; set; }
        /// <summary>
        /// A 16-bit signed value, so priorities run from -32768 to 32767.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "OrderPriority")]
        public short OrderPriority { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "OrderBy")]
        public bool OrderBy { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Descending")]
        public bool Descending { get; set; }

        /// <summary>
        /// This is the default (parameterless) constructor for this class. Initialization is done here
        /// </summary>
        public AlarmField() { }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            return result.ToString();
         }
    }
    /// <summary>
    /// This structure is used to hold alarm fields.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "AlarmFields")]
    [System.Runtime.Serialization.KnownType(typeof(AlarmField))]
    public class AlarmFields
    {
        /// <summary>
        /// The constructor sets this to true while each per-column AlarmField starts with Select
        /// false.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "AllFields")]
        public bool AllFields { get; set; }
        /// <summary>
        /// Each member below is an AlarmField under the same wire name as the matching AlarmInfo
        /// member, except TransitionTime.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "AlarmId")]
        public AlarmField AlarmId { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Acked")]
        public AlarmField Acked { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Actor")]
        public AlarmField Actor { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "ConditionName")]
        public AlarmField ConditionName { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "DataSourceName")]
        public AlarmField DataSourceName { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "EventCategory")]
        public AlarmField EventCategory { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "StartTime")]
        public AlarmField StartTime { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "EndTime")]
        public AlarmField EndTime { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "AckTime")]
        public AlarmField AckTime { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "ItemId")]
        public AlarmField ItemId { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Timestamp")]
        public AlarmField Timestamp { get; set; }
        /// <summary>
        /// AlarmInfo names the matching value StateTransitionTime on the wire and in C#; this
        /// selection uses TransitionTime for both.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "TransitionTime")]
        public AlarmField TransitionTime { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Message")]
        public AlarmField Message { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Severity")]
        public AlarmField Severity { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Source")]
        public AlarmField Source { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "SubConditionName")]
        public AlarmField SubConditionName { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Quality")]
        public AlarmField Quality { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Tagname")]
        public AlarmField Tagname { get; set; }
        /// <summary>
        /// This is the default (parameterless) constructor for this class. Initialization is done here
        /// </summary>
        public AlarmFields()
        {
             // Each column gets its own AlarmField instance; if two members shared one instance,
             // setting Select or OrderBy on one would change the other too.
             Acked = new AlarmField();
             AckTime = new AlarmField();
             Actor = new AlarmField();
             AlarmId = new AlarmField();
             // AllFields is the only non-default value set here; it is true while every individual
             // Select flag starts false.
             AllFields = true;
             ConditionName = new AlarmField();
             DataSourceName = new AlarmField();
             EndTime = new AlarmField();
             EventCategory = new AlarmField();
             ItemId = new AlarmField();
             Message = new AlarmField();
             Quality = new AlarmField();
             Severity = new AlarmField();
             Source = new AlarmField();
             StartTime = new AlarmField();
             SubConditionName = new AlarmField();
             Tagname = new AlarmField();
             Timestamp = new AlarmField();
             TransitionTime = new AlarmField();
        }

        public override string ToString()
        {
             StringBuilder result = new StringBuilder();

             return result.ToString();
        }
    }

    /// <summary>
    /// This structure is used to hold alarms criteria to open a record set.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "AlarmCriteria")]
    [System.Runtime.Serialization.KnownType(typeof(IntegerCriteria))]
    [System.Runtime.Serialization.KnownType(typeof(StringCriteria))]
    [System.Runtime.Serialization.KnownType(typeof(TimeCriteria))]
    [System.Runtime.Serialization.KnownType(typeof(AlarmAttribute))]
    [System.Runtime.Serialization.KnownType(typeof(Nullable<bool>))]
    public class AlarmCriteria
    {
        /// <summary>
        /// The constructor does not set this, so it holds the enum's zero value until assigned.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "AlarmType")]
        public AlarmType AlarmType { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "AlarmIdCriteria")]
        public IntegerCriteria AlarmIdCriteria { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "ItemIdCriteria")]
        public StringCriteria ItemIdCriteria { get; set; }
        /// <summary>
        /// Nullable, so it carries a third state, null, besides true and false; the constructor
        /// leaves it null.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "Acked")]
        public Nullable<bool> Acked { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "ActorCriteria")]
        public StringCriteria ActorCriteria { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "ConditionNameCriteria")]
        public StringCriteria ConditionNameCriteria { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "DataSourceNameCriteria")]
        public StringCriteria DataSourceNameCriteria { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "EventCategoryCriteria")]
        public StringCriteria EventCategoryCriteria { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "EndTimeCriteria")]
        public TimeCriteria EndTimeCriteria { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "StartTimeCriteria")]
        public TimeCriteria StartTimeCriteria { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "AckTimeCriteria")]
        public TimeCriteria AckTimeCriteria { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "TimestampCriteria")]
        public TimeCriteria TimestampCriteria { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "TransitionTimeCriteria")]
        public TimeCriteria TransitionTimeCriteria { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "MessageCriteria")]
        public StringCriteria MessageCriteria { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "SeverityCriteria")]
        public IntegerCriteria SeverityCriteria { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "SourceCriteria")]
        public StringCriteria SourceCriteria { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "SubConditionNameCriteria")]
        public StringCriteria SubConditionNameCriteria { get; set; }
        /// <summary>
        /// Unlike the other criteria, this is a plain string and not a StringCriteria, and the
        /// constructor leaves it null.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "Tagname")]
        public string Tagname { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "QualityCriteria")]
        public IntegerCriteria QualityCriteria { get; set; }
        /// <summary>
        /// Kept apart from VendorAttributes.Count and left at 0 by the constructor.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "NumVendorAttributes")]
        public int NumVendorAttributes { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "VendorAttributes")]
        public List<AlarmAttribute> VendorAttributes { get; set; }
        /// <summary>
        /// Not set by the constructor, so it is 0 until a caller assigns a limit.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "MaxRecords")]
        public int MaxRecords { get; set; }        // Maximum number of records that can be retrieved against this criteria.
        /// <summary>
        /// This is the default (parameterless) constructor for this class. Initialization is done here
        /// </summary>
        public AlarmCriteria()
        {
            // Every criteria member gets a fresh, zeroed instance so callers can set one bound
            // without creating the object first; AlarmType, Acked, Tagname, NumVendorAttributes
            // and MaxRecords are left at their defaults.
            AlarmIdCriteria = new IntegerCriteria();
            VendorAttributes = new List<AlarmAttribute>();
            ItemIdCriteria = new StringCriteria();
            ActorCriteria = new StringCriteria();
            ConditionNameCriteria = new StringCriteria();
            DataSourceNameCriteria = new StringCriteria();
            EndTimeCriteria = new TimeCriteria();
            EventCategoryCriteria = new StringCriteria();
            MessageCriteria = new StringCriteria();
            QualityCriteria = new IntegerCriteria();
            SeverityCriteria = new IntegerCriteria();
            SourceCriteria = new StringCriteria();
            StartTimeCriteria = new TimeCriteria();
            AckTimeCriteria = new TimeCriteria();
            SubConditionNameCriteria = new StringCriteria();
            TimestampCriteria = new TimeCriteria();
            TransitionTimeCriteria = new TimeCriteria();
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            return result.ToString();
        }
    }
    /// <summary>
    /// Pairs the columns to return (SelectFields) with the filter (AlarmCriteria) in one contract.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "AlarmOpenRecordSetInfo")]
    [System.Runtime.Serialization.KnownType(typeof(AlarmField))]
    [System.Runtime.Serialization.KnownType(typeof(AlarmFields))]
    [System.Runtime.Serialization.KnownType(typeof(AlarmCriteria))]
    public class AlarmOpenRecordSetInfo
    {
        [System.Runtime.Serialization.DataMember(Name = "SelectFields")]
        public AlarmFields SelectFields { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "AlarmCriteria")]
        public AlarmCriteria AlarmCriteria { get; set; }

        /// <summary>
        /// This is the default (parameterless) constructor for this class. Initialization is done here
        /// </summary>
        public AlarmOpenRecordSetInfo()
        {
            // Both parts are created here, so a fresh instance has AllFields true, no column
            // selected and every criteria object zeroed.
            SelectFields = new AlarmFields();
            AlarmCriteria = new AlarmCriteria();
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            return result.ToString();
        }
    }
    /// <summary>
    /// This structure holds the information for an integer criteria.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "IntegerCriteria")]
    public class IntegerCriteria
    {
        /// <summary>
        /// Held as a 32-bit int; the constructor and every other member of this class default to
        /// zero.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "MinDoubleInteger")]
        public int MinDoubleInteger { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "MaxDoubleInteger")]
        public int MaxDoubleInteger { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "EqualTo")]
        public int EqualTo { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "NotEqualTo")]
        public int NotEqualTo { get; set; }

        /// <summary>
        /// This is the default (parameterless) constructor for this class. Initialization is done here
        /// </summary>
        public IntegerCriteria()
        {
            // These assignments give the values that the int defaults would already give; zero
            // here cannot be told apart from an explicitly chosen zero.
            MinDoubleInteger = 0;
            MaxDoubleInteger = 0;
            EqualTo = 0;
            NotEqualTo = 0;
        }
    }
    /// <summary>
    /// This structure holds the information for an floating point criteria.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "FloatCriteria")]
    public class FloatCriteria
    {
        /// <summary>
        /// Public fields, not properties, like StringCriteria and TimeCriteria; each is still
        /// serialized through its DataMember attribute.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "MinDoubleFloat")]
        public double MinDoubleFloat;
        [System.Runtime.Serialization.DataMember(Name = "MaxDoubleFloat")]
        public double MaxDoubleFloat;
        [System.Runtime.Serialization.DataMember(Name = "EqualTo")]
        public double EqualTo;
        [System.Runtime.Serialization.DataMember(Name = "NotEqualTo")]
        public double NotEqualTo;

        /// <summary>
        /// This is the default (parameterless) constructor for this class. Initialization is done here
        /// </summary>
        public FloatCriteria()
        {
            // The integer literal 0 converts implicitly to 0.0 for each double field.
            MinDoubleFloat = 0;
            MaxDoubleFloat = 0;
            EqualTo = 0;
            NotEqualTo = 0;
        }
    }
    /// <summary>
    /// This structure holds the information for an string criteria.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "StringCriteria")]
    public class StringCriteria
    {
        /// <summary>
        /// A public field, serialized under the same name.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "StringMask")]
        public string StringMask;

        /// <summary>
        /// This is the default (parameterless) constructor for this class. Initialization is done here
        /// </summary>
        public StringCriteria()
        {
            // Starts as the empty string rather than null.
            StringMask = "";
        }
    }
    /// <summary>
    /// This structure holds the information for an time criteria.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "TimeCriteria")]
    public class TimeCriteria
    {
        /// <summary>
        /// Public DateTime fields; the constructor sets each to a zero-tick value.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "MinTime")]
        public DateTime MinTime;
        [System.Runtime.Serialization.DataMember(Name = "MaxTime")]
        public DateTime MaxTime;
        [System.Runtime.Serialization.DataMember(Name = "EqualTo")]
        public DateTime EqualTo;
        [System.Runtime.Serialization.DataMember(Name = "NotEqualTo")]
        public DateTime NotEqualTo;
        /// <summary>
        /// Constructor
        /// </summary>
        public TimeCriteria()
        {
            // new DateTime(0) is zero ticks, which equals DateTime.MinValue and has Kind
            // Unspecified.
            MinTime = new DateTime(0);
            MaxTime = new DateTime(0);
            EqualTo = new DateTime(0);
            NotEqualTo = new DateTime(0);
        }
    }

    /// <summary>
    /// Describes one archive file: its name, status, time span, file name, size figures and backup
    /// and modification details.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "Archive")]
    public class Archive
    {
        [System.Runtime.Serialization.DataMember(Name = "Name")]
        public string Name { get; set; }
        /// <summary>
        /// Typed with the enum ArchiveStatusType, which is nested in this class, so outside code
        /// names it Archive.ArchiveStatusType.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "Status")]
        public ArchiveStatusType Status { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "StartTime")]
        public DateTime StartTime { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "EndTime")]
        public DateTime EndTime { get; set; }
        /// <summary>
        /// The C# name is Filename, but it travels as "File"; IsCurrent and IsReadonly below
        /// likewise travel as "Current" and "Readonly".
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "File")]
        public string Filename { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Current")]
        public bool IsCurrent { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Readonly")]
        public bool IsReadonly { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "IsEndTimeFixed")]
        public bool IsEndTimeFixed { get; set; }
        /// <summary>
        /// CurrentSize, UsedSize and TargetSize are 64-bit longs, so values above 2 GB fit without
        /// overflow.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "CurrentSize")]
        public long CurrentSize { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "UsedSize")]
        public long UsedSize { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "TargetSize")]
        public long TargetSize  { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "LastBackupTime")]
        public DateTime LastBackupTime { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "LastBackupUser")]
        public string LastBackupUser { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "LastModifiedTime")]
        public DateTime LastModifiedTime { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "LastModifiedUser")]
        public string LastModifiedUser { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "DataStoreName")]
        public string DataStoreName { get; set; }

        /// <summary>
        /// The doubled braces in the format string escape to literal { and }, so the result reads
        /// "Archive={Name=..., Current=True, ... IsEndTimeFixed=False}". Status, UsedSize,
        /// TargetSize and the backup and modification members are left out.
        /// </summary>
        public override string ToString()
        {
            // ToLocalTime treats a DateTime with Kind Unspecified as UTC, so times received
            // without a Kind are shifted by the local offset when printed.
            return string.Format("Archive={{Name={0}, Current={1}, Readonly={2}, File={3}, Start={4}, End={5}, CurrentSize={6}, DataStoreName={7}, IsEndTimeFixed={8}}}",
                Name, IsCurrent, IsReadonly, Filename, StartTime.ToLocalTime(), EndTime.ToLocalTime(), CurrentSize, DataStoreName, IsEndTimeFixed);
        }

        /// <summary>
        /// Various interval periods used to create new archive files.
        /// </summary>
        public enum ArchiveDurationTypes
        {
            /// <summary>
            /// The enum values are set explicitly, so they stay fixed if members are reordered.
            /// </summary>
            Size = 0,
            Day = 1,
            Hour = 2,
            Minute = 3,
            /// <summary>
            /// Max has no explicit value and so takes 4, one past Minute.
            /// </summary>
            Max
        }

        /// <summary>
        /// Defines various types of the archive status.
        /// </summary>
        public enum ArchiveStatusType
        {
            /// <summary>
            /// Undefined is 0, so a new Archive, whose Status is never set by any constructor,
            /// reports Undefined.
            /// </summary>
            Undefined = 0,
            Empty = 1,
            NotEmpty = 2
        }
    }
    /// <summary>
    /// The DataMember attributes in this class and in CurrentValue have no Name, so the property
    /// names themselves become the wire names.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "BrowseNode")]
    public class BrowseNode
    {
        [System.Runtime.Serialization.DataMember]
        public string Name { get; set; }
        [System.Runtime.Serialization.DataMember]
        public string Fullname { get; set; }
    }
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "CurrentValue")]
    public class CurrentValue
    {
        [System.Runtime.Serialization.DataMember]
        public string Tagname { get; set; }
        [System.Runtime.Serialization.DataMember]
        public DateTime Time { get; set; }
        /// <summary>
        /// Declared as object, so the payload records the runtime type of the value; no KnownType
        /// attributes are listed on this class.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Object Value { get; set; }
        [System.Runtime.Serialization.DataMember]
        public DataQuality Quality { get; set; }
        /// <summary>
        /// Produces "Tagname: localtime, value, quality"; string.Format writes a null Tagname or
        /// Value as an empty string, and the time goes through ToLocalTime first.
        /// </summary>
        public override string ToString()
        {
             return string.Format("{0}: {1}, {2}, {3}", Tagname, Time.ToLocalTime(), Value, Quality );
        }
     }
    /// <summary>
    /// Implementing IExtensibleDataObject lets DataContractSerializer keep members from an incoming
    /// payload that this contract does not declare, and write them out again when the same object
    /// is serialized.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "Field")]
    [System.Runtime.Serialization.KnownType(typeof(Tag.NativeDataType))]
    public class Field : System.Runtime.Serialization.IExtensibleDataObject
    {
        /// <summary>
        /// Virtual, so a derived class can replace where the extension data is kept; it is not
        /// itself a DataMember.
        /// </summary>
        public virtual System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get { return theData; }
            set { theData = value; }
        }
        /// <summary>
        /// Backing store for ExtensionData; the serializer fills it during deserialization and
        /// reads it when writing.
        /// </summary>
        System.Runtime.Serialization.ExtensionDataObject theData;
        [System.Runtime.Serialization.DataMember(Name = "Name")]
        public string Name { get; set; }    // Name of a field
        [System.Runtime.Serialization.DataMember(Name = "Description")]
        public string Description { get; set; }    // Description of a field
        [System.Runtime.Serialization.DataMember(Name = "FieldValueDataType")]
        public Tag.NativeDataType FieldValueDataType { get; set; }   // Value data type of a field
        /// <summary>
        /// A plain flag; nothing in the code here reads it.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "IsMasterField")]
        public bool IsMasterField { get; set; }    // Indicates whether the field is a master field or not
    }
    /// <summary>
    /// Groups a list of Field entries under a name; it also implements IExtensibleDataObject, so
    /// undeclared incoming members survive a round trip.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "MultiField")]
    [System.Runtime.Serialization.KnownType(typeof(Tag.NativeDataType))]
    [System.Runtime.Serialization.KnownType(typeof(Field))]
    [System.Runtime.Serialization.KnownType(typeof(List<Field>))]
    public class MultiField : System.Runtime.Serialization.IExtensibleDataObject
    {
        public virtual System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get { return theData; }
            set { theData = value; }
        }
        System.Runtime.Serialization.ExtensionDataObject theData;
        [System.Runtime.Serialization.DataMember(Name = "Name")]
        public string Name { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "Description")]
        public string Description { get; set; }
        /// <summary>
        /// The constructor creates an empty list; a deserialized instance can still hold null if
        /// the payload omits Fields.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "Fields")]
        public List<Field> Fields { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "StoreFieldQualities")]
        public bool StoreFieldQualities { get; set; }
        /// <summary>
        /// Not derived from Fields.Count; UserDefinedType.ToString uses this count, not the list,
        /// to decide whether to print field lines.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "NumberOfFields")]
        public int NumberOfFields { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "NumberOfTagReferences")]
        public int NumberOfTagReferences { get; set; }
        /// <summary>
        /// Left null by the constructor, as are Name and Description.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "AdministratorSecurityGroup")]
        public string AdministratorSecurityGroup { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "LastModified")]
        public DateTime LastModified { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "LastModifiedUser")]
        public string LastModifiedUser { get; set; }

        /// <summary>
        /// LastModifiedUser starts as the empty string, while Name, Description and
        /// AdministratorSecurityGroup stay null and LastModified stays at DateTime.MinValue.
        /// </summary>
        public MultiField()
        {
            Fields = new List<Field>();
            NumberOfFields = 0;
            NumberOfTagReferences = 0;
            LastModifiedUser = "";
        }
    }

    /// <summary>
    /// Pairs a NativeDataType tag with an object payload in Type; with DataType MultiField, Type is
    /// read as a MultiField.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "UserDefinedType")]
    [System.Runtime.Serialization.KnownType(typeof(Tag.NativeDataType))]
    [System.Runtime.Serialization.KnownType(typeof(object))]
    [System.Runtime.Serialization.KnownType(typeof(MultiField))]
    [System.Runtime.Serialization.KnownType(typeof(Field))]
    public class UserDefinedType : System.Runtime.Serialization.IExtensibleDataObject
    {
        public virtual System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get { return theData; }
            set { theData = value; }
        }
        System.Runtime.Serialization.ExtensionDataObject theData;
        /// <summary>
        /// Chooses how Type is read; ToString only unpacks Type when this equals
        /// Tag.NativeDataType.MultiField.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "DataType")]
        public Tag.NativeDataType DataType { get; set; }
        /// <summary>
        /// Declared as object; the KnownType attributes let a MultiField or Field stored here be
        /// resolved on deserialization.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "Type")]
        public object Type { get; set; }

        /// <summary>
        /// Writes a header line for the MultiField held in Type, then one line per field. When
        /// DataType is anything other than MultiField, or Type is null, the header shows an empty
        /// placeholder instead: null strings, zero fields, and LastModified at DateTime.MinValue.
        /// </summary>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();

            // A fresh MultiField acts as the fallback, giving NumberOfFields 0 and an empty Fields
            // list when Type is not used.
            MultiField multiField = new MultiField();

            // When DataType is MultiField, Type must hold a MultiField. Any other object makes the
            // cast throw InvalidCastException; a null Type keeps the placeholder.
            if (DataType == Tag.NativeDataType.MultiField && Type != null)
            {
                multiField = (MultiField)Type;
            }
            
            // Lines end with "\n", not Environment.NewLine; null Name, Description or
            // AdministratorSecurityGroup values are written as empty text.
            result.AppendFormat("Name= {0}, Description= {1},  Number of Fields= {2}, AdministratorSecurityGroup= {3}, LastModified= {4}, LastModifiedUser= {5} \n", multiField.Name, multiField.Description, multiField.NumberOfFields, multiField.AdministratorSecurityGroup, multiField.LastModified.ToLocalTime(), multiField.LastModifiedUser);

            // For example, NumberOfFields 0 with three entries in Fields prints only the header,
            // while NumberOfFields 2 with an empty list also prints only the header; a null Fields
            // with a positive count throws NullReferenceException in the loop.
            if (multiField.NumberOfFields > 0)
            {
                foreach (Field field in multiField.Fields)
                {
                    // Writes one line per entry in Fields, in list order, whatever count
                    // NumberOfFields states.
                    result.AppendFormat("FieldName= {0}, Description= {1}, DataType = {2}.\n", field.Name, field.Description, field.FieldValueDataType);
                }
            }

            // Returns the header plus any field lines, each ending in "\n".
            return result.ToString();
        }
    }
}
