using System;
using System.Collections.Generic;
using Oblafen.Historian.ClientAccess.API;

namespace HistorianServer
{
    public partial class HistorianService
    {
        public void DataAdd(DataSet dataset, bool errorOnReplace, out ItemErrors errors)
        {
            errors = new ItemErrors();
            lock (Lock)
            {
                foreach (var entry in dataset)
                {
                    if (!tags.ContainsKey(entry.Key))
                    {
                        errors[entry.Key] = Status.InvalidTagname;
                        continue;
                    }
                    if (!samples.TryGetValue(entry.Key, out var series))
                        samples[entry.Key] = series = new List<Sample>();
                    for (int i = 0; i < entry.Value.Count(); i++)
                    {
                        var time = entry.Value.GetTime(i);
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
                    }
                    series.Sort((a, b) => a.Time.CompareTo(b.Time));
                }
            }
        }

        public void DataDelete(string[] tagnames, DateTime[] times, out ItemErrors errors)
        {
            throw NotYet();
        }

        public void DataComment(string tagname, DateTime time, string username, string datatypeHint, byte[] data)
        {
            throw NotYet();
        }

        public void DataQuery(DataCriteria criteria, DataFields fields, out DataSet dataset, out ItemErrors errors)
        {
            throw NotYet();
        }

        public void DataSubscribe(DataSubscriptionInfo tag)
        {
            throw NotYet();
        }

        public void DataUnsubscribe(string tagname)
        {
            throw NotYet();
        }

        public void DataDropSubscriptions()
        {
            throw NotYet();
        }
    }
}
