/*
 * Defines the serializable shapes for historian sample data: a bit-packed quality word and a
 * percentage quality that share a 0/50/100 scale, a column-oriented sample batch per tag,
 * composite array and multi-field values, tag-keyed collections, and enumerated-set descriptions.
 * Producers fill a DataSamples<T> through AddValue, AddTime and AddQuality. These grow
 * accumulation lists and sparse maps. The OnSerializing hook then folds the lists into the Values
 * and Times arrays, which the serializer writes and which the enumerator, Count and AddRange read.
 * Qualities are stored sparsely: key -1 holds an implicit quality, and AddQuality skips only a
 * quality that is the very object the first call set as implicit, one of the shared static Good
 * instances. DataSet groups batches by case-insensitive tag name and merges them with AddRange,
 * which shifts quality and comment indexes by the receiving batch's sample count.
 */
namespace Oblafen.Historian.ClientAccess.API
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text;

    /// <summary>
    /// Packs a sample's quality into one 32-bit word. Bits 0-4 hold the status, bit 5 the replaced
    /// flag, bit 6 the deleted flag and bit 7 whether the user status is valid. Bits 8-15 hold the
    /// substatus and bits 16-31 the user status. Raw is the only data member, so every other
    /// property is derived from it on both sides of serialization.
    /// </summary>
    [Serializable]
    [DataContract(Name = "Quality")]
    public class DataQuality : IDataQuality
    {
        /// <summary>
        /// Stored in the low five bits. NA (2) is neither good, bad nor uncertain, so PercentGood
        /// reports it as 50.
        /// </summary>
        public enum StatusType : byte
        {
            Bad = 0x00,
            Uncertain = 0x01,
            NA = 0x02,
            Good = 0x03
        };

        /// <summary>
        /// Stored in bits 8-15 of Raw and read and written through the Substatus property.
        /// </summary>
        public enum SubstatusType : byte
        {
            Nonspecific = 0x00,
            ConfigurationError = 0x01,
            NotConnected = 0x02,
            DeviceFailure = 0x03,
            SensorFailure = 0x04,
            LastKnownValue = 0x05,
            CommFailure = 0x06,
            OutOfService = 0x07,
            ScaledOutOfRange = 0x08,
            Offline = 0x09,
            NoValue = 0x0A,
            CalculationError = 0x0B,
            ConditionCollectionHalted = 0x0C,
            CalculationTimeout = 0x0D
        };

        /// <summary>
        /// Each setter below clears its slice with the complement of the matching mask. For
        /// example, 0xFFFFFFE0 is ~StatusMask, 0xFFFFFF7F is ~UserStatusValidMask and 0xFFFF00FF is
        /// ~SubstatusMask.
        /// </summary>
        public const uint UserStatusValidMask = 0x80;
        public const uint DeletedMask = 0x40;
        public const uint ReplacedMask = 0x20;
        public const uint StatusMask = 0x1F;
        public const uint SubstatusMask = 0xFF00;
        public const uint UserStatusMask = 0xFFFF0000;

        [DataMember]
        public UInt32 Raw
        {
            get;
            set;
        }

        /// <summary>
        /// Raw 0 decodes as status Bad, with no substatus, no flags and no valid user status.
        /// </summary>
        public DataQuality()
        {
            this.Raw = 0;
        }

        public DataQuality(UInt32 raw)
        {
            this.Raw = raw;
        }

        bool IDataQuality.IsGood()
        {
            return this.IsGood;
        }

        bool IDataQuality.IsBad()
        {
            return this.IsBad;
        }

        bool IDataQuality.IsUncertain()
        {
            return this.IsUncertain;
        }

        /// <summary>
        /// Maps the status onto the CalculatedQuality scale. Good gives 100, Bad gives 0, and every
        /// other status gives 50, including NA and the unnamed codes 4 to 31.
        /// </summary>
        float IDataQuality.PercentGood()
        {
            if (this.IsGood)
                return CalculatedQuality.GoodPercent;
            else if (this.IsBad)
                return CalculatedQuality.BadPercent;

            return CalculatedQuality.UncertainPercent;
        }

        /// <summary>
        /// Replaces the whole word, so flags, substatus and user status all come from the argument.
        /// </summary>
        void IDataQuality.Set(UInt32 raw)
        {
            this.Raw = raw;
        }

        /// <summary>
        /// Sets only the status bits: 0 percent is Bad, up to 50 percent Uncertain, and above that
        /// Good.
        /// </summary>
        void IDataQuality.Set(float percent)
        {
            // Only exactly 0 is Bad. Both -5 and 50 fall to Uncertain, 50.5 gives Good, and NaN
            // also gives Good because both comparisons are false. Substatus, flags and user status
            // keep their earlier values.
            this.Status = percent == CalculatedQuality.BadPercent ? StatusType.Bad : percent <= CalculatedQuality.UncertainPercent ? StatusType.Uncertain : StatusType.Good;
        }

        /// <summary>
        /// Shared instances with Raw 3, 0 and 1. FromRaw hands them out, and DataSamples.AddQuality
        /// compares against Good by reference, so these objects must not be mutated.
        /// </summary>
        public static readonly DataQuality Good = new DataQuality() { IsGood = true };
        public static readonly DataQuality Bad = new DataQuality() { IsBad = true };
        public static readonly DataQuality Uncertain = new DataQuality() { IsUncertain = true };

        /// <summary>
        /// Gets or sets the Boolean value indicating if the DataQuality is Good or not.
        /// </summary>
        public bool IsGood
        {
            get
            {
                return (this.Raw & StatusMask) == (uint)StatusType.Good;
            }
            set
            {
                // Writes Good (3) on true and Bad (0) on false. The addition acts as an OR because
                // the status bits were just cleared.
                this.Raw = (this.Raw & 0xFFFFFFE0) + (uint)(value ? StatusType.Good : 0);
            }
        }

        /// <summary>
        /// Gets or sets the Boolean Value indicating if the DataQuality is Bad or not.
        /// </summary>
        public bool IsBad
        {
            get
            {
                return (this.Raw & StatusMask) == (uint)StatusType.Bad;
            }
            set
            {
                // True writes Bad (0). False writes Good (3), not Uncertain.
                this.Raw = (this.Raw & 0xFFFFFFE0) | (value ? 0 : (uint)StatusType.Good);
            }
        }

        /// <summary>
        /// Gets or sets the Boolean Value indicating if the DataQuality is uncertain or not.
        /// </summary>
        public bool IsUncertain
        {
            get
            {
                return (this.Raw & StatusMask) == (uint)StatusType.Uncertain;
            }
            set
            {
                // False writes Bad (0), so clearing this flag does not restore Good.
                this.Raw = (this.Raw & 0xFFFFFFE0) | (value ? (uint)StatusType.Uncertain : 0);
            }
        }

        /// <summary>
        /// Gets the Boolean Value indicating if the DataValue is deleted.
        /// </summary>
        public bool IsDeleted
        {
            get
            {
                // The deleted and replaced bits have no setter. They come only from a raw word
                // given to the constructor, to Set or to Raw.
                return (this.Raw & DeletedMask) > 0;
            }
        }

        /// <summary>
        /// Gets the Boolean Value indicating if the Data has been replaced.
        /// </summary>
        public bool IsReplaced
        {
            get
            {
                return (this.Raw & ReplacedMask) > 0;
            }
        }

        /// <summary>
        /// Gets or sets the Status of the Quality.
        /// </summary>
        public StatusType Status
        {
            get
            {
                // Codes 4 to 31 have no enum name and appear as numbers in ToString.
                return (StatusType)(this.Raw & StatusMask);
            }

            set
            {
                // Every StatusType value fits inside the five cleared bits, so no other slice of
                // Raw changes.
                this.Raw = (this.Raw & 0xFFFFFFE0) | (byte)value;
            }
        }

        /// <summary>
        /// Gets or sets the Substatus of the Quality.
        /// </summary>
        public SubstatusType Substatus
        {
            get
            {
                // Example: Raw 0x0603 gives 0x0600 >> 8 = 6, which is CommFailure.
                return (SubstatusType)((this.Raw & SubstatusMask) >> 8);
            }

            set
            {
                // Clears bits 8-15 and shifts the byte into them. Setting CommFailure on Raw 0x03
                // gives 0x0603.
                this.Raw = (this.Raw & 0xFFFF00FF) | (uint)((byte)value << 8);
            }
        }

        /// <summary>
        /// Gets or sets the Boolean Value indicating if the UserStatus is valid.
        /// </summary>
        public bool IsUserStatusValid
        {
            get
            {
                return (this.Raw & UserStatusValidMask) > 0;
            }

            set
            {
                // Only bit 7 changes; every other bit is kept.
                this.Raw = (this.Raw & 0xFFFFFF7F) | (value ? UserStatusValidMask : 0);
            }
        }

        /// <summary>
        /// Gets or sets the UserStatus.
        /// </summary>
        public ushort UserStatus
        {
            get
            {
                return (ushort)(this.Raw >> 16);
            }

            set
            {
                // Marks the user status valid first. The next line keeps the lower 16 bits, which
                // include that flag, so setting 5 on Raw 0x03 yields 0x00050083.
                this.IsUserStatusValid = true;
                this.Raw = (this.Raw & 0xFFFF) | ((uint)value << 16);
            }
        }

        /// <summary>
        /// Two DataQuality objects are equal when their Raw words match. Any other object falls
        /// back to reference equality. GetHashCode hashes Raw so that it agrees with this.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null && obj is DataQuality)
                return this.Raw == (obj as DataQuality).Raw;

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return this.Raw.GetHashCode();
        }

        /// <summary>
        /// Builds the status name, then .Substatus when the substatus is non-zero, then .UserStatus
        /// when its valid bit is set. Raw 0x00050683 prints Good.CommFailure.5, and Raw 0 prints
        /// Bad.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new System.Text.StringBuilder();

            sb.Append(this.Status);

            if (this.Substatus != 0)
            {
                sb.AppendFormat(".{0}", this.Substatus);
            }

            if (this.IsUserStatusValid)
            {
                sb.AppendFormat(".{0}", this.UserStatus);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Exact raw words 0, 1 and 3 return the shared Bad, Uncertain and Good instances. Any
        /// other word gets a new object, even one with status Good plus a substatus, such as
        /// 0x0603.
        /// </summary>
        public static DataQuality FromRaw(UInt32 raw)
        {
            switch (raw)
            {
                case 0:
                    return DataQuality.Bad;

                case 1:
                    return DataQuality.Uncertain;

                case 3:
                    return DataQuality.Good;
            }

            return new DataQuality() { Raw = raw };
        }
    }

    /// <summary>
    /// Quality expressed as a percentage of good data, with Percent as the only data member. The
    /// constants 0, 50 and 100 are the same points DataQuality maps its statuses to.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CalcQuality")]
    public class CalculatedQuality : IDataQuality
    {
        public const float GoodPercent = 100.0f;
        public const float BadPercent = 0.0f;
        public const float UncertainPercent = 50.0f;

        /// <summary>
        /// Shared instances returned by FromPercent for 0 and 100. DataSamples.AddQuality compares
        /// against Good by reference.
        /// </summary>
        public static readonly CalculatedQuality Good = new CalculatedQuality(CalculatedQuality.GoodPercent);
        public static readonly CalculatedQuality Bad = new CalculatedQuality(CalculatedQuality.BadPercent);
        public static readonly CalculatedQuality Uncertain = new CalculatedQuality(CalculatedQuality.UncertainPercent);

        [DataMember]
        public float Percent
        {
            get;
            set;
        }

        public CalculatedQuality()
        {
            this.Percent = 0.0f;
        }

        public CalculatedQuality(float percent)
        {
            this.Percent = percent;
        }

        float IDataQuality.PercentGood()
        {
            return this.Percent;
        }

        bool IDataQuality.IsGood()
        {
            // Exact float comparison, so 99.9 does not count as good.
            return this.Percent == CalculatedQuality.GoodPercent;
        }

        bool IDataQuality.IsBad()
        {
            return this.Percent == CalculatedQuality.BadPercent;
        }

        bool IDataQuality.IsUncertain()
        {
            // Anything at or below 50 counts as uncertain. As a result, 0 is reported as both bad
            // and uncertain, while 75 is none of the three.
            return this.Percent <= CalculatedQuality.UncertainPercent;
        }

        /// <summary>
        /// Only the exact words 3 and 0 map to 100 and 0. Any other word becomes 50, including 1
        /// and 0x0603 (Good with a substatus).
        /// </summary>
        void IDataQuality.Set(UInt32 raw)
        {
            if (raw == 3)
            {
                this.Percent = CalculatedQuality.GoodPercent;
                return;
            }

            if (raw == 0)
            {
                this.Percent = CalculatedQuality.BadPercent;
                return;
            }

            this.Percent = CalculatedQuality.UncertainPercent;
        }

        void IDataQuality.Set(float percent)
        {
            this.Percent = percent;
        }

        /// <summary>
        /// Equal when Percent matches exactly. Any other object falls back to reference equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null && obj is CalculatedQuality)
                return this.Percent == (obj as CalculatedQuality).Percent;

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return this.Percent.GetHashCode();
        }

        public override string ToString()
        {
            // One decimal place in the current culture, so 75 prints as 75.0.
            return string.Format("{0:0.0}", Percent);
        }

        /// <summary>
        /// Only exactly 0 and 100 return the shared instances. The value 50 and every other value
        /// get a new object, so only those two are the same objects as the statics.
        /// </summary>
        public static CalculatedQuality FromPercent(float percent)
        {
            if (percent == CalculatedQuality.BadPercent)
                return CalculatedQuality.Bad;
            else if (percent == CalculatedQuality.GoodPercent)
                return CalculatedQuality.Good;

            return new CalculatedQuality(percent);
        }
    }

    /// <summary>
    /// Column-oriented batch of samples for one tag: parallel Values and Times arrays plus sparse
    /// Qualities and Comments maps keyed by sample index. The {0} in the contract name is filled
    /// from the generic argument, so each T gets its own contract name.
    /// </summary>
    [Serializable]
    [DataContract(Name = "Samples{0}")]
    [KnownType(typeof(DataQuality))]
    [KnownType(typeof(CalculatedQuality))]
    public class DataSamples<T> : IDataSamples, IEnumerable
    {
        /// <summary>
        /// Yields one new DataValue&lt;T&gt; per sample. The index starts at -1, so the first
        /// MoveNext moves to 0.
        /// </summary>
        public class DataSamplesEnumerator : IEnumerator
        {
            internal DataSamples<T> samples;
            internal int index;

            public DataSamplesEnumerator(DataSamples<T> samples)
            {
                this.samples = samples;
                this.index = -1;
            }

            bool IEnumerator.MoveNext()
            {
                // Count() is read again on each call. It therefore follows the first non-null of
                // Values, Times, Qualities and Comments.
                return ++index < this.samples.Count();
            }

            void IEnumerator.Reset()
            {
                this.index = -1;
            }

            object IEnumerator.Current
            {
                get
                {
                    // Reads the Values and Times arrays, not the accumulation lists, so both
                    // arrays must be set. Samples added through AddValue appear here only after
                    // OnSerializing has moved them into the arrays.
                    var value = new DataValue<T>();

                    value.Value = this.samples.Values[this.index];
                    value.Time = this.samples.Times[this.index];

                    if (this.samples.HaveQuality())
                    {
                        // GetQuality falls back to the implicit quality, so every value gets a
                        // quality once Qualities exists. Comments stay null for indexes without an
                        // entry.
                        value.Quality = this.samples.GetQuality(this.index);
                    }

                    if (this.samples.HaveComments())
                    {
                        value.Comments = this.samples.GetComments(this.index);
                    }

                    return value;
                }
            }
        }

        /// <summary>
        /// The array of Values.
        /// </summary>
        [DataMember]
        public T[] Values
        {
            get;
            set;
        }

        /// <summary>
        /// The array of timestamps.
        /// </summary>
        [DataMember]
        public DateTime[] Times
        {
            get;
            set;
        }

        // Used during sample accumulation before serializing.
        [NonSerialized]
        internal List<T> valuesList;
        /// <summary>
        /// Neither list is a data member. OnSerializing copies them into the arrays and then sets
        /// them back to null.
        /// </summary>
        [NonSerialized]
        internal List<DateTime> timesList;

        /// <summary>
        /// The quality information for samples that have different quality.
        /// </summary>
        [DataMember]
        public Dictionary<int, IDataQuality> Qualities
        {
            // Key -1 holds the implicit quality; a non-negative key overrides it for that one
            // sample. Once this map exists, GetQuality and ImplicitQuality expect key -1 to be
            // present.
            get;
            set;
        }

        /// <summary>
        /// The comments information for samples that have different comments than series. This avoids sending the series comments repeatedly.
        /// </summary>
        [DataMember]
        public Dictionary<int, Comment[]> Comments
        {
            // Keys are sample positions. A missing key means the sample has no comments; there is
            // no implicit fallback as there is for qualities.
            get;
            set;
        }

        DateTime[] IDataSamples.Times()
        {
            return this.Times;
        }

        Dictionary<int, IDataQuality> IDataSamples.Qualities()
        {
            return this.Qualities;
        }

        /// <summary>
        /// Takes the size of the first non-null source, in the order Values, Times, Qualities,
        /// Comments; the accumulation lists are not counted. Qualities.Count includes the -1
        /// implicit entry. Comments is read without a null check, so at least one of the four must
        /// be set.
        /// </summary>
        public int Count()
        {
            if (this.HaveValues())
            {
                return Values.Length;
            }
            else if (this.HaveTimes())
            {
                return Times.Length;
            }
            else if (this.HaveQuality())
            {
                return Qualities.Count;
            }

            return Comments.Count;
        }

        Array IDataSamples.Values()
        {
            return this.Values;
        }

        /// <summary>
        /// Reads the list while accumulating, and the array once OnSerializing has cleared the
        /// list.
        /// </summary>
        public T Value(int index)
        {
            if (this.valuesList != null)
            {
                return this.valuesList[index];
            }

            return this.Values[index];
        }

        /// <summary>
        /// Starts a new list on first use. OnSerializing later replaces Values with this list, so
        /// values already in the Values array are not kept.
        /// </summary>
        public void AddValue(T value)
        {
            if (this.valuesList == null)
            {
                this.valuesList = new List<T>();
            }

            this.valuesList.Add(value);
        }

        object IDataSamples.GetValue(int index)
        {
            return this.valuesList != null ? valuesList[index] : Values[index];
        }

        /// <summary>
        /// The unboxing cast throws InvalidCastException when the object is not a T.
        /// </summary>
        void IDataSamples.AddValue(object value)
        {
            this.AddValue((T) value);
        }

        /// <summary>
        /// Appends one sample's time, value, quality and comments. The quality and comment key
        /// comes from valuesList after the append, so the third sample added gets key 2. This index
        /// matches the time only while both lists have grown together.
        /// </summary>
        public void AddValue(DataValue<T> value)
        {
            this.AddTime(value.Time);
            this.AddValue(value.Value);

            var index = this.valuesList.Count - 1;

            this.AddQuality(index, value.Quality);
            this.AddComments(index, value.Comments);
        }

        public DateTime Time(int index)
        {
            if (this.timesList != null)
            {
                return this.timesList[index];
            }

            return this.Times[index];
        }

        /// <summary>
        /// Creates the list on first use, like AddValue.
        /// </summary>
        public void AddTime(DateTime time)
        {
            if (this.timesList == null)
            {
                this.timesList = new List<DateTime>();
            }

            this.timesList.Add(time);
        }

        /// <summary>
        /// Same lookup as Time: the list while it exists, otherwise the array.
        /// </summary>
        public DateTime GetTime(int index)
        {
            if (this.timesList != null)
                return this.timesList[index];

            return this.Times[index];
        }

        /// <summary>
        /// Stored under key -1, which no sample index uses. The getter returns null when there is
        /// no map yet. The dictionary indexer throws KeyNotFoundException if the map exists without
        /// key -1.
        /// </summary>
        public IDataQuality ImplicitQuality
        {
            get
            {
                if (this.Qualities != null)
                {
                    return this.Qualities[-1];
                }

                return null;
            }
            set
            {
                if (this.Qualities == null)
                {
                    this.Qualities = new Dictionary<int, IDataQuality>();
                }

                this.Qualities[-1] = value;
            }
        }

        /// <summary>
        /// The first call seeds the implicit quality with the Good instance of the matching kind:
        /// DataQuality.Good for a DataQuality, otherwise CalculatedQuality.Good.
        /// </summary>
        public void AddQuality(int index, IDataQuality quality)
        {
            if (this.ImplicitQuality == null)
            {
                this.ImplicitQuality = quality is DataQuality ? DataQuality.Good : (IDataQuality) CalculatedQuality.Good;
            }

            // Reference comparison on the interface type. Only the exact implicit instance is
            // skipped, so DataQuality.FromRaw(3) is omitted but new DataQuality(3) gets its own
            // entry. Null and qualities of the other kind are stored too.
            if (quality != this.ImplicitQuality)
            {
                this.Qualities[index] = quality;
            }
        }

        /// <summary>
        /// Returns null when no map exists. Otherwise it returns the sample's own entry when
        /// present, and the -1 implicit quality when not.
        /// </summary>
        public IDataQuality GetQuality(int index)
        {
            if (Qualities == null)
                return null;

            if (!Qualities.ContainsKey(index))
                return Qualities[-1];

            return Qualities[index];
        }

        /// <summary>
        /// Null comments are ignored without creating the map. A second call for the same index
        /// replaces the earlier array.
        /// </summary>
        public void AddComments(int index, Comment[] comments)
        {
            if (comments == null)
            {
                return;
            }

            if (this.Comments == null)
            {
                this.Comments = new Dictionary<int, Comment[]>();
            }

            this.Comments[index] = comments;
        }

        public Comment[] GetComments(int index)
        {
            if (Comments == null || !Comments.ContainsKey(index))
                return null;

            return Comments[index];
        }

        /// <summary>
        /// Runs before serialization because of the OnSerializing attribute. It folds the
        /// accumulation lists into the Values and Times arrays and clears them, so later reads go
        /// to the arrays.
        /// </summary>
        [OnSerializing]
        internal void OnSerializing(StreamingContext context)
        {
            if (this.valuesList != null)
            {
                this.Values = this.valuesList.ToArray();
                if (this.HaveQuality() && this.Count() > this.Values.Length)
                {
                    throw new ArgumentException("Mismatched sample values and qualities");
                }

                // After this, the next AddValue starts an empty list. A later serialization then
                // replaces Values with only those later values.
                this.valuesList = null;
            }

            if (this.timesList != null)
            {
                this.Times = this.timesList.ToArray();
                if (this.HaveQuality() && this.Count() > this.Times.Length)
                {
                    throw new ArgumentException("Mismatched sample times and qualities");
                }

                this.timesList = null;
            }

            // When both arrays are present they must have equal length. For example, 3 values with
            // 2 times throws ArgumentException out of the serialization call.
            if (this.HaveValues() && this.HaveTimes() && this.Values.Length != this.Times.Length)
            {
                throw new ArgumentException("Mismatched sample values and times");
            }
        }

        /// <summary>
        /// These checks look only at the arrays and maps, never at valuesList or timesList. Samples
        /// still in the lists are invisible to them.
        /// </summary>
        public bool HaveTimes()
        {
            return this.Times != null;
        }

        public bool HaveValues()
        {
            return this.Values != null;
        }

        public bool HaveQuality()
        {
            return this.Qualities != null;
        }

        public bool HaveComments()
        {
            return this.Comments != null;
        }

        /// <summary>
        /// Appends another batch, which must be a DataSamples&lt;T&gt;. The count is taken before
        /// the arrays grow so that the other batch's non-negative quality and comment keys can be
        /// shifted by it. Only the arrays and maps are merged, not accumulation lists.
        /// </summary>
        public void AddRange(IDataSamples samples)
        {
            var right = samples as DataSamples<T>;
            var count = this.Count();

            // When this side has no array, the other batch's array object is adopted as is. The
            // two batches share it until a later concatenation makes a new one.
            this.Values = this.Values == null ? right.Values : this.Values.Concat(right.Values).ToArray();
            this.Times = this.Times != null ? this.Times.Concat(right.Times).ToArray() : right.Times;

            // An empty batch with no map adopts the other map object itself, including its -1
            // entry.
            if (this.Qualities == null && count == 0)
            {
                this.Qualities = right.Qualities;
            }
            else if (right.Qualities != null)
            {
                // Samples here without a map of their own take the right-hand implicit quality.
                if (this.Qualities == null)
                    this.Qualities = right.Qualities.Where(q => q.Key < 0).ToDictionary(q => q.Key, q => q.Value);
                // Example: with 3 samples here, the other batch's key 1 becomes 4. When this side
                // already had a map, the other -1 entry is not copied. The appended samples
                // without their own entry then take this side's implicit quality, as they also do
                // when the other batch had no map.
                foreach (var key in right.Qualities.Keys)
                {
                    if (key >= 0)
                        this.Qualities[key + count] = right.Qualities[key];
                }
            }

            // With a count of 0, Comments is replaced by the other map, even when that map is
            // null. Otherwise keys are shifted through AddComments, which creates the map if
            // needed.
            if (count == 0)
            {
                this.Comments = right.Comments;
            }
            else if (right.Comments != null)
            {
                foreach (var key in right.Comments.Keys)
                {
                    if (key >= 0)
                        this.AddComments(key + count, right.Comments[key]);
                }
            }
        }

        /// <summary>
        /// Writes one line per sample: local time, value, quality, and a bracketed comment list.
        /// The number of lines comes from Count(), so it follows Values when that is set.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            var count = this.Count();

            for (int i = 0; i < count; i++)
            {
                if (this.HaveTimes())
                {
                    // ToLocalTime treats an Unspecified kind as UTC and leaves Local times
                    // unchanged.
                    sb.AppendFormat("{0}", this.Times[i].ToLocalTime());
                }

                if (this.HaveValues())
                {
                    // Array and multi-field sample types are detected by comparing the array's
                    // lowercased full type name. They are then printed element by element instead
                    // of through their own ToString.
                    if (this.Values.GetType().ToString().ToLower() == "oblafen.historian.clientaccess.api.arrayvalue[]")
                    {
                        ArrayValue arrvalue = (ArrayValue)this.Values.GetValue(i);

                        foreach (ElementValue elevalue in arrvalue.Values)
                        {
                            // Each element prints as [value,ValueIsNull] followed by a space.
                            sb.AppendFormat("[{0},{1}] ", elevalue.Value, elevalue.ValueIsNull);
                        }
                    }
                    else if (this.Values.GetType().ToString().ToLower() == "oblafen.historian.clientaccess.api.multifieldvalue[]")
                    {
                        MultiFieldValue multiFieldValue = (MultiFieldValue)this.Values.GetValue(i);

                        foreach (FieldValue fieldValue in multiFieldValue.Values)
                        {
                            // Each field prints as [name,value,quality], with the quality
                            // formatted by DataQuality.ToString.
                            sb.AppendFormat("[{0},{1},{2}] ", fieldValue.Name,
                                fieldValue.Value.Value, fieldValue.Value.Quality);
                        }
                    }
                    else
                    {
                        sb.AppendFormat(" {0}", this.Values.GetValue(i));
                    }
                }

                if (this.HaveQuality())
                {
                    // GetQuality falls back to the implicit quality, so every line shows one once
                    // the map exists.
                    sb.AppendFormat(" {0}", this.GetQuality(i));
                }

                if (this.HaveComments())
                {
                    // The brackets appear on every line once any comment map exists, and stay
                    // empty for samples without comments.
                    sb.Append(" [");
                    var comments = this.GetComments(i);
                    if (comments != null)
                    {
                        foreach (var com in comments)
                        {
                            sb.Append(com);
                        }
                    }
                    sb.Append("]");
                }

                sb.Append(Environment.NewLine);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Non-generic enumeration yields boxed DataValue&lt;T&gt; objects. DataSamplesEnumerator
        /// needs both arrays to be set.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new DataSamplesEnumerator(this);
        }
    }

    /// <summary>
    /// One element of an ArrayValue: the value as an object plus a separate null flag.
    /// ExtensionData holds members unknown to this contract so that a DataContractSerializer round
    /// trip does not drop them; the classes below use the same pattern.
    /// </summary>
    [Serializable]
    [KnownType(typeof(object))]
    [DataContract(Name = "ElementValue")]
    public class ElementValue : IExtensibleDataObject
    {
        private ExtensionDataObject theData;
        public virtual ExtensionDataObject ExtensionData
        {
            get
            {
                return this.theData;
            }
            set
            {
                this.theData = value;
            }
        }

        [DataMember(Name = "Value")]
        public object Value { get; set; }

        [DataMember(Name = "ValueIsNull")]
        public bool ValueIsNull { get; set; }

        public ElementValue()
        {
        }
    }

    /// <summary>
    /// Array-valued sample. NumValues is stored independently of Values.Count, and neither the
    /// constructor nor ToString derives one from the other.
    /// </summary>
    [Serializable]
    [DataContract(Name = "ArrayValue")]
    [KnownType(typeof(ElementValue))]
    [KnownType(typeof(List<ElementValue>))]
    [KnownType(typeof(Tag.NativeDataType))]
    [KnownType(typeof(ArrayValue))]
    public class ArrayValue : IExtensibleDataObject
    {
        private ExtensionDataObject theData;
        public virtual ExtensionDataObject ExtensionData
        {
            get
            {
                return this.theData;
            }
            set
            {
                this.theData = value;
            }
        }
        
        [DataMember(Name = "NumValues")]
        public int NumValues { get; set; }

        [DataMember(Name = "ValueDataType")]
        public Tag.NativeDataType ValueDataType { get; set; }

        [DataMember(Name = "Values")]
        public List<ElementValue> Values { get; set; }


        public ArrayValue()
        {
            this.Values = new List<ElementValue>();
            this.NumValues = 0;
        }

        public override string ToString()
        {
            // Lines end with \n, whereas DataSamples.ToString uses Environment.NewLine.
            var sb = new StringBuilder();

            sb.AppendFormat("NumValues= {0}\n", this.NumValues);

            foreach (var elevalue in this.Values)
            {
                sb.AppendFormat("Value = {0}, ValueIsNull = {1} \n", elevalue.Value, elevalue.ValueIsNull);
            }

            return sb.ToString();
        }

       
    }

    /// <summary>
    /// A value carrying its own native type and DataQuality, used as the value of a FieldValue.
    /// ValueDataType is serialized under the name DetailedValueType.
    /// </summary>
    [Serializable]
    [DataContract(Name = "DetailedValue")]
    [KnownType(typeof(object))]
    [KnownType(typeof(Tag.NativeDataType))]
    [KnownType(typeof(DataQuality))]
    public class DetailedValue : IExtensibleDataObject
    {
        private ExtensionDataObject theData;
        public virtual ExtensionDataObject ExtensionData
        {
            get
            {
                return this.theData;
            }
            set
            {
                this.theData = value;
            }
        }

        [DataMember(Name = "DetailedValueType")]
        public Tag.NativeDataType ValueDataType { get; set; }

        [DataMember(Name = "Value")]
        public object Value { get; set; }

        [DataMember(Name = "Quality")]
        public DataQuality Quality { get; set; }

        public DetailedValue()
        {
        }

    }

    /// <summary>
    /// Pairs a field name with a DetailedValue. The Value property is serialized under the name
    /// DetailedValue.
    /// </summary>
    [Serializable]
    [DataContract(Name = "FieldValue")]
    [KnownType(typeof(DetailedValue))]
    public class FieldValue : IExtensibleDataObject
    {

        private ExtensionDataObject theData;
        public virtual ExtensionDataObject ExtensionData
        {
            get
            {
                return this.theData;
            }
            set
            {
                this.theData = value;
            }
        }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "DetailedValue")]
        public DetailedValue Value { get; set; }

        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendFormat("NameofField= {0}\n", this.Name);
            sb.AppendFormat("DetailedValue= {0} .\n", this.Value);

            return sb.ToString();
        }
    }

    /// <summary>
    /// Sample made of named fields. Values is serialized under the name FieldValues, and NumFields
    /// is stored independently of Values.Count.
    /// </summary>
    [Serializable]
    [DataContract(Name = "MultiFieldValue")]
    [KnownType(typeof(DetailedValue))]
    [KnownType(typeof (FieldValue))]
    [KnownType(typeof(MultiFieldValue))]
    public class MultiFieldValue : IExtensibleDataObject
    {
        private ExtensionDataObject theData;
        public virtual ExtensionDataObject ExtensionData
        {
            get
            {
                return this.theData;
            }
            set
            {
                this.theData = value;
            }
        }

        [DataMember(Name = "NumFields")]
        public int NumFields { get; set; }

        [DataMember(Name = "FieldValues")]
        public List<FieldValue> Values { get; set; }

        public MultiFieldValue()
        {
            this.Values = new List<FieldValue>();
            this.NumFields = 0;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendFormat("NumFields= {0}\n", this.NumFields);

            foreach (var fieldValue in this.Values)
            {
                sb.AppendFormat("FieldName= {0}, FieldValue = {1}, .\n",
                    fieldValue.Name, fieldValue.Value);
            }

            return sb.ToString();
        }
    }

    [Serializable]
    [CollectionDataContract(Name="DataSet", ItemName = "I", KeyName="K", ValueName="V")]
    [KnownType(typeof(DataSamples<float>))]
    [KnownType(typeof(DataSamples<double>))]
    [KnownType(typeof(DataSamples<sbyte>))]
    [KnownType(typeof(DataSamples<byte>))]
    [KnownType(typeof(DataSamples<short>))]
    [KnownType(typeof(DataSamples<ushort>))]
    [KnownType(typeof(DataSamples<int>))]
    [KnownType(typeof(DataSamples<uint>))]
    [KnownType(typeof(DataSamples<long>))]
    [KnownType(typeof(DataSamples<ulong>))]
    [KnownType(typeof(DataSamples<string>))]
    [KnownType(typeof(DataSamples<byte[]>))]
    [KnownType(typeof(DataSamples<DateTime>))]
    [KnownType(typeof(object))]
    [KnownType(typeof(Tag.NativeDataType))]
    [KnownType(typeof(DataQuality))]
    [KnownType(typeof(DetailedValue))]
    [KnownType(typeof(DetailedValue[]))]
    [KnownType(typeof(FieldValue))]
    [KnownType(typeof(FieldValue[]))]
    [KnownType(typeof(MultiFieldValue))]
    [KnownType(typeof(ArrayValue))]
    [KnownType(typeof(ElementValue))]
    [KnownType(typeof(DataSamples<ArrayValue>))]
    [KnownType(typeof(DataSamples<MultiFieldValue>))]
    public class DataSet : Dictionary<string, IDataSamples>
    {
        /// <summary>
        /// Keys compare ordinally and ignore case, so A1 and a1 are the same tag.
        /// </summary>
        public DataSet()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        public DataSet(string tagname, IDataSamples samples)
            : base(StringComparer.OrdinalIgnoreCase)
        {
            this[tagname] = samples;
        }

        /// <summary>
        /// Sums Count() over all batches, so each term follows the DataSamples.Count rules.
        /// </summary>
        public int TotalSamples
        {
            get
            {
                int total = 0;

                foreach (IDataSamples samp in this.Values)
                {
                    total += samp.Count();
                }

                return total;
            }
        }

        /// <summary>
        /// Existing tags are extended through IDataSamples.AddRange, which changes that batch
        /// object in place. New tags adopt the other set's batch object itself. Later merges into
        /// this set therefore also change the batch seen through the other set.
        /// </summary>
        public void AddRange(DataSet dataset)
        {
            foreach (var tag in dataset.Keys)
            {
                if (this.ContainsKey(tag))
                {
                    this[tag].AddRange(dataset[tag]);
                }
                else
                {
                    this[tag] = dataset[tag];
                }
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            foreach (string key in Keys)
            {
                // Each tag prints its name and a colon, then its samples block. Since that block
                // already ends with a newline, the extra newline leaves a blank separator line.
                sb.AppendFormat("{0}:{1}{2}{3}", key, Environment.NewLine, this[key].ToString(), Environment.NewLine);
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Status per item name, with keys compared case-insensitively like DataSet.
    /// </summary>
    [Serializable]
    [CollectionDataContract(Name = "ItemErrors", ItemName = "I", KeyName = "K", ValueName = "V")]
    public class ItemErrors : Dictionary<string, Status>
    {
        public ItemErrors()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        /// <summary>
        /// The first entry wins: names already present keep their Status, and the source's entry
        /// for them is ignored.
        /// </summary>
        public void AddRange(ItemErrors source)
        {
            foreach (string name in source.Keys)
            {
                if (!this.ContainsKey(name))
                {
                    this[name] = source[name];
                }
            }
        }
    }

    /// <summary>
    /// One name of an enumerated-set state. EnumeratedSetState holds a list of these.
    /// </summary>
    [Serializable]
    [DataContract(Name = "EnumeratedSetStateName")]
    public class EnumeratedSetStateName : IExtensibleDataObject
    {
        private ExtensionDataObject theData;
        public virtual ExtensionDataObject ExtensionData
        {
            get
            {
                return this.theData;
            }
            set
            {
                this.theData = value;
            }
        }

        [DataMember(Name = "StateName")]
        public string StateName { get; set; }

        [DataMember(Name = "ReservedForFuture")]
        public int ReservedForFuture { get; set; }

    }

    /// <summary>
    /// One state of an enumerated set: low and high raw values, a list of names and a description.
    /// NumStatesNames is stored independently of StatesNames.Count.
    /// </summary>
    [Serializable]
    [DataContract(Name = "EnumeratedSetState")]
    [KnownType(typeof(EnumeratedSetStateName))]
    [KnownType(typeof(List<EnumeratedSetStateName>))]
    [KnownType(typeof(object))]
    [KnownType(typeof(Tag.NativeDataType))]
    public class EnumeratedSetState : IExtensibleDataObject
    {
        private ExtensionDataObject theData;
        public virtual ExtensionDataObject ExtensionData
        {
            get
            {
                return this.theData;
            }
            set
            {
                this.theData = value;
            }
        }

        [DataMember(Name = "StateLowRawValue")]
        public object StateLowRawValue { get; set; }

        [DataMember(Name = "StateHighRawValue")]
        public object StateHighRawValue { get; set; }

        [DataMember(Name = "NumStatesNames")]
        public int NumStatesNames { get; set; }

        [DataMember(Name = "StatesNames")]
        public List<EnumeratedSetStateName> StatesNames { get; set; }

        [DataMember(Name = "Description")]
        public string Description { get; set; }


        /// <summary>
        /// The zero defaults are boxed Int32 values regardless of the set's StateRawValueDataType,
        /// so a serialized default carries an int.
        /// </summary>
        public EnumeratedSetState()
        {
            this.StatesNames = new List<EnumeratedSetStateName>();
            this.NumStatesNames = 0;
            //By default, initialize the StateLowRawValue and StateHighRawValue to zero.
            this.StateLowRawValue = 0;
            this.StateHighRawValue = 0;
        }
    }

    /// <summary>
    /// Describes an enumerated set: its states, counts, raw value type and modification details.
    /// NumberOfStates is stored independently of EnumeratedState.Count.
    /// </summary>
    [Serializable]
    [DataContract(Name = "EnumeratedSet")]
    [KnownType(typeof(Tag.NativeDataType))]
    [KnownType(typeof(EnumeratedSetState))]
    [KnownType(typeof(EnumeratedSetStateName))]
    [KnownType(typeof(EnumeratedSet))]
    [KnownType(typeof(List<EnumeratedSetState>))]
    public class EnumeratedSet : IExtensibleDataObject
    {
        private ExtensionDataObject theData;
        public virtual ExtensionDataObject ExtensionData
        {
            get
            {
                return this.theData;
            }
            set
            {
                this.theData = value;
            }
        }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "EnumeratedState")]
        public List<EnumeratedSetState> EnumeratedState { get; set; }

        [DataMember(Name = "NumberOfStates")]
        public int NumberOfStates { get; set; }

        [DataMember(Name = "NumberOfTagReferences")]
        public int NumberOfTagReferences { get; set; }

        [DataMember(Name = "StateRawValueDataType")]
        public Tag.NativeDataType StateRawValueDataType { get; set; }

        [DataMember(Name = "AdministratorSecurityGroup")]
        public string AdministratorSecurityGroup { get; set; }

        [DataMember(Name = "Description")]
        public string Description { get; set; }

        [DataMember(Name = "LastModifiedTime")]
        public DateTime LastModifiedTime { get; set; }

        [DataMember(Name = "LastModifiedUser")]
        public string LastModifiedUser { get; set; }

        public EnumeratedSet()
        {
            this.EnumeratedState = new List<EnumeratedSetState>();
            this.NumberOfStates = 0;
            this.NumberOfTagReferences = 0;
        }

        /// <summary>
        /// Writes a header line with LastModifiedTime in local time, then one line per state. The
        /// name part appears only when the state has at least one name.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendFormat("Name= {0}, AdministratorSecurityGroup= {1}, Description= {2}, LastModified= {3}, " +
                "LastModifiedUser= {4}, Number of States= {5}\n", this.Name, this.AdministratorSecurityGroup,
                this.Description, this.LastModifiedTime.ToLocalTime(), this.LastModifiedUser, this.NumberOfStates);

            foreach (var state in this.EnumeratedState)
            {
                if (state.StatesNames.Count() > 0)
                {
                    sb.AppendFormat("StateName= {0}, ", state.StatesNames[0].StateName);//Always use the 1st name for a state.
                }
                sb.AppendFormat("High= {0}, Low= {1}, Description= {2}.\n", state.StateHighRawValue,
                state.StateLowRawValue, state.Description);
            }

            return sb.ToString();
        }
    }
}
