// Part of the stand-in for the historian server (see HistorianService.cs): the Data operations.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Oblafen.Historian.ClientAccess.API;

namespace HistorianServer
{
    public partial class HistorianService
    {
        static readonly DataCriteria.CalculationModeType[] calculationModes =
        {
            DataCriteria.CalculationModeType.Average, DataCriteria.CalculationModeType.StandardDeviation,
            DataCriteria.CalculationModeType.Total, DataCriteria.CalculationModeType.Minimum,
            DataCriteria.CalculationModeType.Maximum, DataCriteria.CalculationModeType.Count
        };

        /// <summary>Times are kept in UTC; a time of no kind is taken as UTC already.</summary>
        static DateTime Utc(DateTime time)
        {
            return time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : DateTime.SpecifyKind(time, DateTimeKind.Utc);
        }

        public void DataAdd(DataSet dataset, bool errorOnReplace, out ItemErrors errors)
        {
            errors = new ItemErrors();
            var added = new List<CurrentValue>();
            lock (Lock)
            {
                foreach (var entry in dataset)
                {
                    if (!tags.TryGetValue(entry.Key, out var tag))
                    {
                        errors[entry.Key] = Status.InvalidTagname;
                        continue;
                    }
                    if (!samples.TryGetValue(entry.Key, out var series))
                        samples[entry.Key] = series = new List<Sample>();
                    for (int i = 0; i < entry.Value.Count(); i++)
                    {
                        var time = Utc(entry.Value.GetTime(i));
                        int replaced = series.FindIndex(s => s.Time == time);
                        if (replaced >= 0 && errorOnReplace)
                        {
                            errors[entry.Key] = Status.DuplicateData;
                            continue;
                        }
                        if (replaced >= 0)
                            series.RemoveAt(replaced);
                        var sample = new Sample { Time = time, Value = entry.Value.GetValue(i), Quality = entry.Value.GetQuality(i) ?? DataQuality.Good };
                        sample.Comments.AddRange(entry.Value.GetComments(i) ?? new Comment[0]);
                        series.Add(sample);
                        var quality = sample.Quality as DataQuality
                            ?? (sample.Quality.IsGood() ? DataQuality.Good : sample.Quality.IsBad() ? DataQuality.Bad : DataQuality.Uncertain);
                        added.Add(new CurrentValue { Tagname = tag.Name, Time = time, Value = sample.Value, Quality = quality });
                    }
                    series.Sort((a, b) => a.Time.CompareTo(b.Time));
                }
            }
            foreach (var values in added.GroupBy(v => v.Tagname))
                Notify("data", values.Key, c => c.OnDataChanged(values.ToList()));
        }

        public void DataDelete(string[] tagnames, DateTime[] times, out ItemErrors errors)
        {
            errors = new ItemErrors();
            lock (Lock)
            {
                foreach (var name in tagnames ?? new string[0])
                {
                    if (!tags.ContainsKey(name))
                    {
                        errors[name] = Status.InvalidTagname;
                        continue;
                    }
                    samples.TryGetValue(name, out var series);
                    foreach (var time in (times ?? new DateTime[0]).Select(Utc))
                    {
                        if (series == null || series.RemoveAll(s => s.Time == time) == 0)
                            errors[name] = Status.NoValue;
                    }
                }
            }
        }

        public void DataComment(string tagname, DateTime time, string username, string datatypeHint, byte[] data)
        {
            time = Utc(time);
            lock (Lock)
            {
                if (!tags.ContainsKey(tagname))
                    throw HistorianFault.Create(Status.InvalidTagname, "No such tag: " + tagname);
                var sample = samples.TryGetValue(tagname, out var series) ? series.Find(s => s.Time == time) : null;
                if (sample == null)
                    throw HistorianFault.Create(Status.NoValue, "No sample of " + tagname + " at " + time.ToString("o"));
                sample.Comments.Add(new Comment
                {
                    Time = time,
                    StoredOnTime = DateTime.UtcNow,
                    SuppliedUsername = username,
                    Username = User,
                    DatatypeHint = datatypeHint,
                    Data = data
                });
            }
        }

        public void DataQuery(DataCriteria criteria, DataFields fields, out DataSet dataset, out ItemErrors errors)
        {
            var mode = criteria.SamplingMode;
            if (mode != DataCriteria.SamplingModeType.CurrentValue && mode != DataCriteria.SamplingModeType.RawByTime
                && mode != DataCriteria.SamplingModeType.RawByNumber && mode != DataCriteria.SamplingModeType.Interpolated
                && (mode != DataCriteria.SamplingModeType.Calculated || !calculationModes.Contains(criteria.CalculationMode)))
                throw HistorianFault.Create(Status.NotSupported, "Not supported by the stand-in server: " + mode + (mode == DataCriteria.SamplingModeType.Calculated ? " " + criteria.CalculationMode : ""));

            errors = new ItemErrors();
            dataset = new DataSet();
            lock (Lock)
            {
                // Every sample of the answer, tag after tag; a page is a slice of this list.
                var answer = new List<(string Name, Type Type, Sample Sample)>();
                foreach (var name in criteria.Tagnames ?? new HashSet<string>())
                {
                    if (!tags.ContainsKey(name))
                    {
                        errors[name] = Status.InvalidTagname;
                        continue;
                    }
                    if (!samples.TryGetValue(name, out var series))
                        series = new List<Sample>();
                    // Each series answers in the type its values were written with.
                    var type = series.Count > 0 && series[0].Value != null ? series[0].Value.GetType() : typeof(double);
                    answer.AddRange(Answer(criteria, series, type).Select(s => (name, type, s)));
                }
                foreach (var part in Page(answer).GroupBy(a => a.Name))
                {
                    var result = (IDataSamples)Activator.CreateInstance(typeof(DataSamples<>).MakeGenericType(part.First().Type));
                    int index = 0;
                    foreach (var item in part)
                    {
                        if (fields.HasFlag(DataFields.Time))
                            result.AddTime(item.Sample.Time);
                        if (fields.HasFlag(DataFields.Value))
                            result.AddValue(As(item.Sample.Value, item.Type));
                        if (fields.HasFlag(DataFields.Quality))
                            result.AddQuality(index, item.Sample.Quality);
                        if (fields.HasFlag(DataFields.Comment) && item.Sample.Comments.Count > 0)
                            result.AddComments(index, item.Sample.Comments.ToArray());
                        index++;
                    }
                    dataset[part.Key] = result;
                }
            }
        }

        /// <summary>The samples that a query's sampling mode makes from one series.</summary>
        static List<Sample> Answer(DataCriteria criteria, List<Sample> series, Type type)
        {
            DateTime start = Utc(criteria.Start), end = Utc(criteria.End);
            int count = (int)criteria.NumberOfSamples;
            switch (criteria.SamplingMode)
            {
                case DataCriteria.SamplingModeType.CurrentValue:
                    return series.Skip(series.Count - 1).ToList();
                case DataCriteria.SamplingModeType.RawByTime:
                    var inRange = series.Where(s => s.Time >= start && s.Time <= end);
                    return (criteria.BackwardTimeOrder ? inRange.Reverse() : inRange).ToList();
                case DataCriteria.SamplingModeType.RawByNumber:
                    var from = criteria.BackwardTimeOrder ? series.Where(s => s.Time <= start).Reverse() : series.Where(s => s.Time >= start);
                    return from.Take(count).ToList();
                case DataCriteria.SamplingModeType.Interpolated:
                    return Enumerable.Range(1, count).Select(k => Interpolate(series, IntervalEnd(start, end, count, k), type)).ToList();
                default:
                    return Enumerable.Range(1, count).Select(k => Calculate(criteria.CalculationMode, series,
                        IntervalEnd(start, end, count, k - 1), IntervalEnd(start, end, count, k), type)).ToList();
            }
        }

        /// <summary>The end of the k-th of count equal intervals of start..end.</summary>
        static DateTime IntervalEnd(DateTime start, DateTime end, int count, int k)
        {
            return k == count ? end : start.AddTicks((end - start).Ticks / count * k);
        }

        /// <summary>The value at a time, linear between the good samples around it; bad outside them.</summary>
        static Sample Interpolate(List<Sample> series, DateTime time, Type type)
        {
            var good = series.Where(s => s.Quality.IsGood()).ToList();
            int after = good.FindIndex(s => s.Time >= time);
            if (after >= 0 && good[after].Time == time)
                return new Sample { Time = time, Value = good[after].Value, Quality = DataQuality.Good };
            if (after <= 0)
                return new Sample { Time = time, Value = Default(type), Quality = DataQuality.Bad };
            Sample before = good[after - 1], next = good[after];
            if (!IsNumeric(type))
                return new Sample { Time = time, Value = before.Value, Quality = DataQuality.Good };
            double share = (double)(time - before.Time).Ticks / (next.Time - before.Time).Ticks;
            double a = Convert.ToDouble(before.Value, CultureInfo.InvariantCulture), b = Convert.ToDouble(next.Value, CultureInfo.InvariantCulture);
            return new Sample { Time = time, Value = As(a + (b - a) * share, type), Quality = DataQuality.Good };
        }

        /// <summary>One calculated result of the good samples in from..to (to excluded), stamped at to.</summary>
        static Sample Calculate(DataCriteria.CalculationModeType mode, List<Sample> series, DateTime from, DateTime to, Type type)
        {
            var good = series.Where(s => s.Time >= from && s.Time < to && s.Quality.IsGood()).ToList();
            if (good.Count == 0)
                return new Sample { Time = to, Value = Default(type), Quality = DataQuality.Bad };
            if (mode == DataCriteria.CalculationModeType.Count)
                return new Sample { Time = to, Value = As((double)good.Count, type), Quality = DataQuality.Good };
            if (!IsNumeric(type))
                throw HistorianFault.Create(Status.NotSupported, mode + " of " + type.Name + " values is not supported by the stand-in server");
            var values = good.Select(s => Convert.ToDouble(s.Value, CultureInfo.InvariantCulture)).ToList();
            double average = values.Average(), result;
            switch (mode)
            {
                case DataCriteria.CalculationModeType.Average:
                    result = average;
                    break;
                case DataCriteria.CalculationModeType.StandardDeviation:
                    result = Math.Sqrt(values.Sum(v => (v - average) * (v - average)) / values.Count);
                    break;
                case DataCriteria.CalculationModeType.Total:
                    result = values.Sum();
                    break;
                case DataCriteria.CalculationModeType.Minimum:
                    result = values.Min();
                    break;
                default:
                    result = values.Max();
                    break;
            }
            return new Sample { Time = to, Value = As(result, type), Quality = DataQuality.Good };
        }

        static bool IsNumeric(Type type)
        {
            var code = Type.GetTypeCode(type);
            return code >= TypeCode.SByte && code <= TypeCode.Decimal;
        }

        static object Default(Type type)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        /// <summary>A value in the type of its series.</summary>
        static object As(object value, Type type)
        {
            return value == null || type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public void DataSubscribe(DataSubscriptionInfo tag)
        {
            lock (Lock)
            {
                if (tag?.Tagname != "*" && !tags.ContainsKey(tag?.Tagname ?? ""))
                    throw HistorianFault.Create(Status.InvalidTagname, "No such tag: " + tag?.Tagname);
            }
            Subscribe("data", tag.Tagname);
        }

        public void DataUnsubscribe(string tagname)
        {
            Unsubscribe("data", tagname);
        }

        public void DataDropSubscriptions()
        {
            DropSubscriptions("data");
        }
    }
}
