using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// Provides for complex and detailed queries of data.
    /// </summary>
    /// 
    [Serializable]
    [DataContract(Name="DC")]
    public class DataCriteria
    {
        /// <summary>
        /// The SamplingMode member controls how the data will be returned and interpolated.
        /// </summary>
        /// 
        public enum SamplingModeType
        {
            /// <summary>
            /// Undefined.
            /// </summary>
            Undefined = 0,
            /// <summary>
            /// Current time, or as far in the past as you can go...
            /// </summary>
            CurrentValue = 1,
            /// <summary>
            /// Interpolated.
            /// </summary>
            Interpolated = 2,
            /// <summary>
            /// Trend.
            /// </summary>
            Trend = 3,
            /// <summary>
            /// Raw by time.
            /// </summary>
            RawByTime = 4,
            /// <summary>
            /// Raw by number.
            /// </summary>
            RawByNumber = 5,
            /// <summary>
            /// Calculated.
            /// </summary>
            Calculated = 6,
            /// <summary>
            /// Lab.
            /// </summary>
            Lab = 7,
            /// <summary>
            /// Interpolate to raw.
            /// </summary>
            InterpolatedToRaw = 8,
            /// <summary>
            /// Trend to raw.
            /// </summary>
            TrendToRaw = 9,
            /// <summary>
            /// Lab to raw.
            /// </summary>
            LabToRaw = 10,
            /// <summary>
            /// Raw by filter toggling
            /// </summary>
            RawByFilterToggling = 11,

            /// <summary>
            /// Trend with next point interpolation.
            /// </summary>
            Trend2 = 12,

            /// <summary>
            /// Trend to raw with next point interpolation.
            /// </summary>
            TrendToRaw2 = 13,
        };

        /// <summary>
        /// Multipurpose modes that allow built-in calculations against data in a given collection, 
        /// or individual tag.
        /// </summary>
        /// 
        public enum CalculationModeType
        {
            /// <summary>
            /// Undefined.
            /// </summary>
            Undefined = 0,
            /// <summary>
            /// Average
            /// </summary>
            Average = 1,
            /// <summary>
            /// Standard Deviation.
            /// </summary>
            StandardDeviation = 2,
            /// <summary>
            /// Total
            /// </summary>
            Total = 3,
            /// <summary>
            /// Minimum.
            /// </summary>
            Minimum = 4,
            /// <summary>
            /// Maximum.
            /// </summary>
            Maximum = 5,
            /// <summary>
            /// Count of values.
            /// </summary>
            Count = 6,
            /// <summary>
            /// Average based on raw data.
            /// </summary>
            RawAverage = 7,
            /// <summary>
            /// Standard Deviation based on raw data.
            /// </summary>
            RawStandardDeviation = 8,
            /// <summary>
            /// Total based on raw data.
            /// </summary>
            RawTotal = 9,
            /// <summary>
            /// Minimum of raw data.
            /// </summary>
            MinimumTime = 10,
            /// <summary>
            /// Maximum of raw data.
            /// </summary>
            MaximumTime = 11,
            /// <summary>
            /// Good time.
            /// </summary>
            TimeGood = 12,
            /// <summary>
            /// State count.
            /// </summary>
            StateCount = 13,
            /// <summary>
            /// State time.
            /// </summary>
            StateTime = 14,
            /// <summary>
            /// OPC anded.
            /// </summary>
            OPCAnd = 15,
            /// <summary>
            /// OPC ored.
            /// </summary>
            OPCOr = 16,
            /// <summary>
            /// The raw value of the first sample in the bucket.
            /// </summary>
            FirstRawValue = 17,
            /// <summary>
            /// The timestamp of the first sample in the bucket
            /// </summary>
            FirstRawTime = 18,
            /// <summary>
            /// The raw value of the last sample in the bucket.
            /// </summary>
            LastRawValue = 19,
            /// <summary>
            /// The timestamp of the last sample in the bucket.
            /// </summary>
            LastRawTime = 20,
            /// <summary>
            /// CalculateTagStats. 
            /// Works only in conjunction with RawByTime Sampling mode. 
            /// Always pass resultingMetricCount as 1. 
            /// Add result tag as a new tag and remove all other inputtags.
            /// </summary>
            TagStats = 21,

        };

        /// <summary>
        /// FilterMode determines if the times for the raw and calculated Modes. 
        /// are exclusive or inclusive of the endpoint.
        /// </summary>
        public enum FilterModeType
        {
            /// <summary>
            /// Undefined
            /// </summary>
            Undefined = 0,
            /// <summary>
            /// Exclusive.
            /// </summary>
            ExactTime = 1,
            /// <summary>
            /// Before the start time.
            /// </summary>
            BeforeTime = 2,
            /// <summary>
            /// After the start time.
            /// </summary>
            AfterTime = 3,
            /// <summary>
            /// Before and after the start time, inclusive.
            /// </summary>
            BeforeAndAfterTime = 4
        };

        /// <summary>
        /// FilterComparisonMode governs numeric comparisons for filtered data queries.
        /// </summary>
        public enum FilterComparisonModeType
        {
            /// <summary>
            /// Undefined
            /// </summary>
            Undefined = 0,
            /// <summary>
            /// Equal.
            /// </summary>
            Equal = 1,
            /// <summary>
            /// Return first value.
            /// </summary>
            EqualFirst = 2,
            /// <summary>
            /// Return last value.
            /// </summary>
            EqualLast = 3,
            /// <summary>
            /// Not Equal.
            /// </summary>
            NotEqual = 4,
            /// <summary>
            /// Less than.
            /// </summary>
            LessThan = 5,
            /// <summary>
            /// Greater than.
            /// </summary>
            GreaterThan = 6,
            /// <summary>
            /// Less than or equal.
            /// </summary>
            LessThanEqual = 7,
            /// <summary>
            /// Greater than or equal.
            /// </summary>
            GreaterThanEqual = 8,
            /// <summary>
            /// In alarm condition.
            /// </summary>
            InAlarmCondition = 9,
            /// <summary>
            /// In alarm condition, or one of its sub-considitons.
            /// </summary>
            InAlarmSubCondition = 10,
            /// <summary>
            /// All of the bits are set.
            /// </summary>
            AllBitsSet = 11,
            /// <summary>
            /// Any of the bits are set.
            /// </summary>
            AnyBitSet = 12,
            /// <summary>
            /// Any of the bits are not set.
            /// </summary>
            AnyBitNotSet = 13,
            /// <summary>
            /// All of the bits are not set.
            /// </summary>
            AllBitsNotSet = 14
        };

        /// <summary>
        /// Types of exception report intervals.
        /// </summary>
        public enum IntervalTypes
        {
            /// <summary>
            /// Undefined
            /// </summary>
            Undefined,
            /// <summary>
            /// Interval is expressed in weeks.
            /// </summary>
            IntervalWeek,
            /// <summary>
            /// Interval is expressed in days.
            /// </summary>
            IntervalDay,
            /// <summary>
            /// Interval is expressed in hours.
            /// </summary>
            IntervalHour,
            /// <summary>
            /// Interval is expressed in minutes.
            /// </summary>
            IntervalMinute,
            /// <summary>
            /// Interval is expressed in seconds.
            /// </summary>
            IntervalSecond,
            /// <summary>
            /// Interval is expressed in milliseconds.
            /// </summary>
            IntervalMillisecond,
            /// <summary>
            /// Interval is expressed in microseconds.
            /// </summary>
            IntervalMicrosecond
        };

        /// <summary>
        /// List of tags that are to be included in query.
        /// </summary>
        /// 
        [DataMember]
        public HashSet<string> Tagnames;

        /// <summary>
        /// Start time for query.
        /// </summary>
        /// 
        [DataMember]
        public DateTime Start;

        /// <summary>
        /// End time for query.
        /// </summary>
        /// 
        [DataMember]
        public DateTime End;

        /// <summary>
        /// Sampling mode controls how the data is returned and interpolated.
        /// </summary>
        /// 
        [DataMember]
        public SamplingModeType SamplingMode;

        /// <summary>
        /// Do returned values change with the start time, or at the end time?
        /// True if the selected data starts at the End time, and proceeds in order 
        /// of decreasing time (End time to Start time).
        /// </summary>
        /// 
        [DataMember]
        public bool BackwardTimeOrder;

        /// <summary>
        /// Number of samples to return. Use either Number of Samples or Interval, 
        /// but not both.
        /// </summary>
        /// 
        [DataMember]
        public uint NumberOfSamples;

        /// <summary>
        ///  Returned value's timestamps are multiples of an interval, set in microseconds. 
        ///  Use either Number of Samples or Interval, but not both.
        /// </summary>
        /// 
        [DataMember]
        public Int64 IntervalMicroseconds;

        /// <summary>
        /// The type of calculation to perform when using Calculation.
        /// </summary>
        /// 
        [DataMember]
        public CalculationModeType CalculationMode;

        /// <summary>
        ///  The name of the tag in the collection to perform the filtering against.
        /// </summary>
        /// 
        [DataMember]
        public string FilterTag;

        /// <summary>
        /// FilterMode determines how filter tag will be handled.
        /// </summary>
        /// 
        [DataMember]
        public FilterModeType FilterMode;

        /// <summary>
        /// The mathemetical mode of teh comparison, like less than, or exact time.
        /// </summary>
        /// 
        [DataMember]
        public FilterComparisonModeType FilterComparisonMode;

        /// <summary>
        /// Value to use in comparison.
        /// </summary>
        /// 
        [DataMember]
        public object FilterComparisonValue;

        /// <summary>
        /// C style filter, where both filter mode, and filter tag are ignored. 
        /// Cannot be specified at the same time as one of those values...
        /// Example: (TagI > 500 or TagD > 3.14) and (TagS like 'FIC101*' or TagX != #Bad@) 
        /// Note escaped #, and @ for bad quality, and pattern matching.  
        /// Allowed Tag Values: I4, UI4, R4, R8, BSTR, and VT_NULL.
        ///    Uses SQL wild cards.
        ///    Also if you use double quotes code will treat them like single quotes.
        /// </summary>
        /// 
        [DataMember]
        public string FilterExpression;

        /// <summary>
        ///  An external object that defines the state value
        /// </summary>
        /// 
        [DataMember]
        public object StateValue;

        /// <summary>
        /// Querry modifiers allow for greater control of the data retrieved.
        /// </summary>
        /// 
        [DataMember]
        public Int64 QueryModifiers;

        /// <summary>
        /// If the collection returns data that reports 'no data' because the value doesn't change either because the 
        /// interface or the collector that the value is stale, interpolate based on the following specified interval
        /// that has to be specified in milliseconds.
        /// </summary>
        /// 
        [DataMember]
        public uint Interval;

        /// <summary>
        /// If the collection returns data that reports 'no data' because the value doesn't change either because the 
        /// interface or the collector that the value is stale, interpolate based on the following specified interval
        /// that has to be specified in milliseconds.
        /// This provides a more readable option to the caller instead of C mode string.
        /// </summary>
        /// 
        [DataMember]
        public IntervalTypes IntervalType;

        /// <summary>
        /// Create the data collection defaults.
        /// </summary>
        /// 
        public DataCriteria()
        {
            // The set ignores letter case, so "Tag1" and "TAG1" count as one tag. Adding a
            // duplicate keeps only the first spelling.
            Tagnames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // QueryModifiers equal to 0 means no modifier bits are set. CriteriaFromString ORs
            // bits onto this starting value.
            QueryModifiers = 0;
            Interval = 0;
            IntervalMicroseconds = 0;
            IntervalType = IntervalTypes.Undefined;

        }

        /// <summary>
        /// Initalize the data collection with the tags.
        /// </summary>
        /// <param name="tagnames">List of tags to be used in this data request.</param>
        public DataCriteria(object[] tagnames)
        {
            // Create a list of tags where the string comparison is case insensitive.
            Tagnames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // A null array throws here, and so does a null element when ToString is called on it.
            // Tag names that differ only in case collapse into one entry.
            foreach (object tag in tagnames)
            {
                Tagnames.Add(tag.ToString());
            }

        }

        /// <summary>
        /// Override default, so the message is understandable.
        /// </summary>
        /// <returns>Returns the message as a string.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("DataCriteria={");

            // Output in way that can be understood by a SQL reader.
            sb.Append(SamplingMode);
            // CalculationMode is written only in Calculated mode, because other sampling modes
            // leave it unused.
            if (SamplingMode == SamplingModeType.Calculated)
            {
                sb.AppendFormat("|{0}", CalculationMode);

                // StateValue is used only by the StateTime and StateCount calculations, so it is
                // printed only for those two.
                if (CalculationMode == CalculationModeType.StateTime || CalculationMode == CalculationModeType.StateCount)
                {
                    sb.AppendFormat(", StateValue ={0}", StateValue);
                }
            }

            sb.AppendFormat(", {0}", (BackwardTimeOrder == true) ? "Backward" : "Forward");

            // DateTime.MinValue is the default for an unset field, so unset times are left out of
            // the text.
            if (Start != DateTime.MinValue)
                sb.AppendFormat(", Start={0}", Start.ToLocalTime());

            if (End != DateTime.MinValue)
                sb.AppendFormat(", End={0}", End.ToLocalTime());

            // A NumberOfSamples of zero is treated as not set and is omitted.
            if (NumberOfSamples > 0)
                sb.AppendFormat(", Samples={0}", NumberOfSamples);

            if (!string.IsNullOrEmpty(FilterTag))
                sb.AppendFormat(", Filter={{{0}, {1}, {2}, {3}}}", FilterTag, FilterMode, FilterComparisonMode, FilterComparisonValue);
            if (!string.IsNullOrEmpty(FilterExpression))
                sb.AppendFormat(", Filter Expression={0}", FilterExpression);

            // The format "x2" prints the mask in hex with at least two digits. For example, 5
            // prints as "05" and 1024 as "400".
            sb.AppendFormat(", QueryModifiers={0:x2}", QueryModifiers);

            // A null Tagnames throws here. DataContract deserialisation skips the constructors, so
            // a deserialised instance can have a null Tagnames if the member is absent.
            sb.AppendFormat(", Tags={{{0}}}", string.Join(", ", Tagnames));

            sb.Append("}");
            return sb.ToString();
        }

    }
}
