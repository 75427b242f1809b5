using System;
using System.Collections.Generic;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// Modifies the criteria string based inputs to the R2 interface.
    /// </summary>
    public class CCriteriaStringModifier
    {
        /// <summary>
        /// These keys are upper case and are matched against the upper-cased input. A new code
        /// added in lower case would never match.
        /// </summary>
        private Dictionary<string, int> SamplingModeMap;
        private Dictionary<string, int> CalculationModeMap;
        private Dictionary<string, int> QuerymodifierModeMap;
        /// <summary>
        /// Enum to hold the query modifiers, the numbers are important and will
        /// Passed into the C call as the number of experiments interms of power of 2.
        /// </summary>
        enum QueryModifiers
        {
            /// <summary>
            /// Each value is a bit position, not a mask. The integer sent is 2 raised to this
            /// value, so renumbering an entry changes what the service receives.
            /// </summary>
            InputMod_ExcludeBadDQValues = 0,
            InputMod_IncludeReplacedValues = 1,
            InputMod_IncludeDeletedValues = 2,
            InputMod_IncludeBadDQWhenCollectorNotConnected = 3,
            InputMod_IncludeBadDQWhenCollectorNotUptoDate = 4,
            InputMod_IncludeBadDQValues =5,
            InputMod_IncludeFilterBadDQValues = 6,
            ihInputMod_IncludeFilterOrigValues= 7,
            InputMod_HonorEndTime =8,
            InputMod_ExamineFew = 9,
            OutputMod_NoInterpolatedValue = 10,
            OutputMod_UseLabInterpolatedValue =11,
            OutputMod_EnumeratedNativeValue =12,
	        OutputMod_MasterField = 13,
	        OutputMod_ExcludeStale = 14
        };

        /// <summary>
        /// Starts a criteria string modifier with a pre-defined mapping of values that 
        /// can be translated to criteria modes and query modifiers.
        /// </summary>
        public CCriteriaStringModifier()
        {
            SamplingModeMap = new Dictionary<string, int>();

            SamplingModeMap.Add("UNDEF", (int)DataCriteria.SamplingModeType.Undefined);
            SamplingModeMap.Add("CURVAL", (int)DataCriteria.SamplingModeType.CurrentValue);
            SamplingModeMap.Add("INTERP", (int)DataCriteria.SamplingModeType.Interpolated);
            SamplingModeMap.Add("TREND", (int)DataCriteria.SamplingModeType.Trend);
            SamplingModeMap.Add("RAWBYTIME", (int)DataCriteria.SamplingModeType.RawByTime);
            SamplingModeMap.Add("RAWBYNO", (int)DataCriteria.SamplingModeType.RawByNumber);
            SamplingModeMap.Add("LAB", (int)DataCriteria.SamplingModeType.Lab);
            SamplingModeMap.Add("INTERPTORAW", (int)DataCriteria.SamplingModeType.InterpolatedToRaw);
            SamplingModeMap.Add("TRENDTORAW", (int)DataCriteria.SamplingModeType.TrendToRaw);
            SamplingModeMap.Add("LABTORAW", (int)DataCriteria.SamplingModeType.LabToRaw);

            SamplingModeMap.Add("RAWBYFILTERTOGGLING", (int)DataCriteria.SamplingModeType.RawByFilterToggling);
            SamplingModeMap.Add("TREND2", (int)DataCriteria.SamplingModeType.Trend2);
            SamplingModeMap.Add("TRENDTORAW2", (int)DataCriteria.SamplingModeType.TrendToRaw2);

            CalculationModeMap = new Dictionary<string, int>();

            CalculationModeMap.Add("UNDEF", (int)DataCriteria.CalculationModeType.Undefined);
            CalculationModeMap.Add("AVG", (int)DataCriteria.CalculationModeType.Average);
            CalculationModeMap.Add("STDEV", (int)DataCriteria.CalculationModeType.StandardDeviation);
            CalculationModeMap.Add("TOT", (int)DataCriteria.CalculationModeType.Total);
            CalculationModeMap.Add("MIN", (int)DataCriteria.CalculationModeType.Minimum);
            CalculationModeMap.Add("MAX", (int)DataCriteria.CalculationModeType.Maximum);
            CalculationModeMap.Add("COUNT", (int)DataCriteria.CalculationModeType.Count);
            CalculationModeMap.Add("RAWAVG", (int)DataCriteria.CalculationModeType.RawAverage);
            CalculationModeMap.Add("RAWSTDEV", (int)DataCriteria.CalculationModeType.RawStandardDeviation);
            CalculationModeMap.Add("RAWTOT", (int)DataCriteria.CalculationModeType.RawTotal);
            CalculationModeMap.Add("MINTIME", (int)DataCriteria.CalculationModeType.MinimumTime);
            CalculationModeMap.Add("MAXTIME", (int)DataCriteria.CalculationModeType.MaximumTime);
            CalculationModeMap.Add("TIMEGOOD", (int)DataCriteria.CalculationModeType.TimeGood);
            CalculationModeMap.Add("STATECNT", (int)DataCriteria.CalculationModeType.StateCount);
            CalculationModeMap.Add("STATETIME", (int)DataCriteria.CalculationModeType.StateTime);
            CalculationModeMap.Add("OPCQAND", (int)DataCriteria.CalculationModeType.OPCAnd);
            CalculationModeMap.Add("OPCQOR", (int)DataCriteria.CalculationModeType.OPCOr);

            CalculationModeMap.Add("FIRSTRAWVALUE", (int)DataCriteria.CalculationModeType.FirstRawValue); 
            CalculationModeMap.Add("FIRSTRAWTIME", (int)DataCriteria.CalculationModeType.FirstRawTime);
            CalculationModeMap.Add("LASTRAWVALUE", (int)DataCriteria.CalculationModeType.LastRawValue);
            CalculationModeMap.Add("LASTRAWTIME", (int)DataCriteria.CalculationModeType.LastRawTime);
            CalculationModeMap.Add("TAGSTATS", (int)DataCriteria.CalculationModeType.TagStats);

            // Every modifier code added below is keyed to a bit position. The comments list each
            // bit as a power of two, such as 2^5 = 32 for INCLUDEBAD.
            QuerymodifierModeMap = new Dictionary<string, int>();

            // 2^0	: Don’t return bad quality values for raw and interpolation mode reads
            QuerymodifierModeMap.Add("ONLYGOOD", (int)QueryModifiers.InputMod_ExcludeBadDQValues);
            // 2^1	: Return data values in bad quality if the modification list or characteristic history has ‘origValue’ 
            // or if the value is being replaced with Add/ModifyValue
            QuerymodifierModeMap.Add("INCLUDEREPLACED", (int)QueryModifiers.InputMod_IncludeReplacedValues );
            // 2^2	: Return data values in bad quality if the modification list or characteristic history has 
            // ‘delete’.
            QuerymodifierModeMap.Add("INCLUDEDELETED", (int)QueryModifiers.InputMod_IncludeDeletedValues );
            // 2^3	: Return data values in bad quality when the collector is not connected when the value was collected
            QuerymodifierModeMap.Add("ONLYIFCONNECTED", (int)QueryModifiers.InputMod_IncludeBadDQWhenCollectorNotConnected );
            // 2^4	: Return data values in bad quality when the collector is not up to date when the value was collected
            QuerymodifierModeMap.Add("ONLYIFUPTODATE", (int)QueryModifiers.InputMod_IncludeBadDQWhenCollectorNotUptoDate );
            // 2^10 : Don’t return interpolated values for raw reads. Trend2 and TrendToRaw2 will still return 
            // the next point prior to start time.
            QuerymodifierModeMap.Add("ONLYRAW", (int)QueryModifiers.OutputMod_NoInterpolatedValue );
            // 2^11 : Return interpolated value based off of lab tagged value for lab reads
            QuerymodifierModeMap.Add("LABSAMPLING", (int)QueryModifiers.OutputMod_UseLabInterpolatedValue);
            // 2^12 : Return enumeration values as enumerated values
            QuerymodifierModeMap.Add("ENUMNATIVEVALUE", (int)QueryModifiers.OutputMod_EnumeratedNativeValue );
            // 2^5	: Return data values in bad quality
            QuerymodifierModeMap.Add("INCLUDEBAD", (int)QueryModifiers.InputMod_IncludeBadDQValues);
            // 2^6	: Return data values in bad quality if they result from filtering
            QuerymodifierModeMap.Add("FILTERINCLUDEBAD", (int)QueryModifiers.InputMod_IncludeFilterBadDQValues );
            // 2^13	: Select times where all master tags are good or just exist
            QuerymodifierModeMap.Add("USEMASTERFIELDTIME", (int)QueryModifiers.OutputMod_MasterField );
            // 2^7	: Return original values for a data record in bad quality though they got irrelevant 
            // in query modifiers such as ONLYGOOD
            QuerymodifierModeMap.Add("INCLUDEFILTERORIGVALUES", (int)QueryModifiers.ihInputMod_IncludeFilterOrigValues );
            // 2^8 Honor end time for sampling. If end time not specified honor start time if specified,
            // If start and end time not specified then honor time of present data at the time of invoking the api.
            QuerymodifierModeMap.Add("HONORENDTIME", (int)QueryModifiers.InputMod_HonorEndTime);
            // 2^9 Don't fetch next point from time archive.Only fetch next point from delta field. 
            // If end time not mentioned.Uses autofill to time.Only consider current time.
            QuerymodifierModeMap.Add("EXAMINEFEW", (int)QueryModifiers.InputMod_ExamineFew );
            // 2^14 Returns only non stale data or excludes the stale data
            QuerymodifierModeMap.Add("EXCLUDESTALE", (int)QueryModifiers.OutputMod_ExcludeStale);
        }

        /// <summary>
        /// Returns a data criteria given a string that describes it in new criteria mode.
        /// </summary>
        /// <param name="criteriaString">String input provide by a logging file or query tool.</param>
        /// <param name="criteria">An output criteria object based on the passed string.</param>
        /// <returns>True if the sampling or calculation mode was recognized.</returns>
        public bool CriteriaFromString(string criteriaString, ref DataCriteria criteria)
        {
            // The return value reports only whether the mode code was recognised. Modifier codes
            // never affect it.
            bool returnStatus = true;
            bool resetQueryModifiers = false;

            // Trim and ToUpper run before the split, so map lookups match codes in any letter
            // case, for example "interp#onlygood" behaves like "INTERP#ONLYGOOD". A null string
            // throws here, and an empty string reads as an unknown mode code.
            criteriaString = criteriaString.Trim();
            criteriaString = criteriaString.ToUpper();

            // Splitting on '#' gives the mode code first and the query modifier codes after it.
            // "RAWBYTIME#ONLYGOOD#INCLUDEDELETED" yields three options, and a leading '#' yields
            // an empty first option.
            string [] options  = criteriaString.Split('#');

            int count = 0;

            foreach (string option in options)
            {
                count++;

                // Only the first option is read as a mode, and only when the string does not start
                // with '#'. "#ONLYGOOD" leaves SamplingMode and CalculationMode as they were and
                // applies just the modifier.
                if ((criteriaString.Length == 0 || criteriaString[0] != '#') && (count == 1))
                {
                    // Sampling codes are checked before calculation codes. "UNDEF" appears in both
                    // maps, so it always resolves to SamplingModeType.Undefined and never reaches
                    // the calculation branch.
                    if (SamplingModeMap.ContainsKey(option))
                    {
                        criteria.SamplingMode = (DataCriteria.SamplingModeType)SamplingModeMap[option];
                    }
                    else if (CalculationModeMap.ContainsKey(option))
                    {
                        // Any calculation code forces SamplingMode to Calculated, because the
                        // calculation type is only honoured in that mode. "AVG" sets Calculated
                        // with Average.
                        criteria.SamplingMode = DataCriteria.SamplingModeType.Calculated;
                        criteria.CalculationMode = (DataCriteria.CalculationModeType)CalculationModeMap[option];
                    }
                    else
                    {
                       // An unknown mode code makes the method return false. It also stops every
                       // later modifier from being applied, since the branch below requires
                       // returnStatus to still be true.
                       returnStatus = false;
                    }
                }
                else if (returnStatus == true)
                {
                    if (QuerymodifierModeMap.ContainsKey(option))
                    {
                        // Modifiers already present on the criteria are cleared only when the
                        // first recognised modifier appears. A string with no recognised modifiers
                        // leaves QueryModifiers untouched.
                        if (resetQueryModifiers == false)
                        {
                            resetQueryModifiers = true;
                            criteria.QueryModifiers = 0; 
                        }
                        // Each map value is a bit position, so the modifier adds 2 to that power.
                        // ONLYGOOD (0) plus INCLUDEDELETED (2) gives 1 | 4 = 5. Repeating a code
                        // sets the same bit again and changes nothing.
                        criteria.QueryModifiers |= (Int64)Math.Pow(2, QuerymodifierModeMap[option]);
                    }
                }
            }

            return returnStatus;
        }
    }

}
