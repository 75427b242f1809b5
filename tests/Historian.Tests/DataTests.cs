/*
 * Exercises writing, deleting, commenting, querying and subscribing to data on the server shared
 * through the "Server" collection. It also covers the GEOblafenHistorian wrapper, which reads and
 * writes the same data. Each test first stores an hourly series from T0 with Store, then reads it
 * back through Query, which follows pages until the server reports no more. Fault turns an
 * expected server fault into its Status so it can be compared directly. Each test uses its own tag
 * names on the one server that all of them share.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Oblafen.Historian.ClientAccess.API;
using Xunit;
using ZendeLia;
using Calc = Oblafen.Historian.ClientAccess.API.DataCriteria.CalculationModeType;

namespace Historian.Tests
{
    [Collection("Server")]
    public class DataTests
    {
        /// <summary>
        /// This is the UTC start of every stored series. Where GEOblafenHistorian is used, the
        /// tests take the local-time view of it.
        /// </summary>
        static readonly DateTime T0 = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        readonly ServerFixture server;

        public DataTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>A tag with values one an hour from T0; NaN stands for a bad sample of 99.</summary>
        ServerConnection Store(string name, params double[] values)
        {
            var connection = server.Connect();
            connection.ITags.Add(new Tag { Name = name, DataType = Tag.NativeDataType.Double });
            var samples = new DataSamples<double>();
            for (int h = 0; h < values.Length; h++)
                samples.AddValue(new DataValue<double> { Time = T0.AddHours(h), Value = double.IsNaN(values[h]) ? 99 : values[h], Quality = double.IsNaN(values[h]) ? DataQuality.Bad : DataQuality.Good });
            // With no values, only the tag is created, which is what J14 needs for its
            // subscription. The Add errors are not checked.
            if (values.Length > 0)
                connection.IData.Add(new DataSet(name, samples), false, out var errors);
            return connection;
        }

        /// <summary>
        /// Connects by host name only. Each test that opens one also disconnects it.
        /// </summary>
        static GEOblafenHistorian Historian()
        {
            var historian = new GEOblafenHistorian();
            historian.Connect("localhost");
            return historian;
        }

        /// <summary>Runs a query page by page and gives the tag's samples.</summary>
        static DataSamples<T> Query<T>(ServerConnection connection, DataQueryParams query, string name)
        {
            // Setting Fields to All makes qualities and comments come back with the values, and
            // later checks read both. Pages are joined with AddRange, which keeps comment and
            // quality indexes lined up across pages.
            query.Fields = DataFields.All;
            var all = new DataSet();
            bool more;
            do
            {
                // Query returns true while more pages remain. The ref parameter carries the
                // position, so the next call continues where this one stopped.
                more = connection.IData.Query(ref query, out var page, out var errors);
                all.AddRange(page);
            }
            while (more);
            // The tag is looked up by name. The cast throws InvalidCastException if that tag's
            // samples are of another type.
            return (DataSamples<T>)all[name];
        }

        static Status Fault(Action action)
        {
            // Fails the test unless the call throws a HistorianFault fault, and returns that
            // fault's status.
            return Assert.Throws<FaultException<HistorianFault>>(action).Detail.Status;
        }

        static DataSet One(string tag, double value, DateTime time)
        {
            // Builds a one-sample set with no qualities. J14 reads such a sample back as good.
            return new DataSet(tag, new DataSamples<double> { Values = new[] { value }, Times = new[] { time } });
        }

        [Fact]
        public void J12DataAddReportsItemErrorsDeletesAndComments()
        {
            var connection = Store("Data_J12", 1, 2, 3);
            var again = new DataSet { { "Data_J12", new DataSamples<double> { Values = new[] { 7.0, 8 }, Times = new[] { T0, T0.AddHours(5) } } } };
            again.AddRange(One("Data_None", 1, T0));
            // With true, the sample at T0, which already exists, is refused with DuplicateData,
            // while the new 5h sample is still stored; the later query result 1, 3, 8 shows this.
            // The unknown tag gets its own error.
            connection.IData.Add(again, true, out var errors);
            Assert.Equal(Status.DuplicateData, errors["Data_J12"]);
            // The unknown tag's error is also found under a lower-case spelling.
            Assert.Equal(Status.InvalidTagname, errors["data_none"]);

            connection.IData.Delete(new[] { "Data_J12" }, new[] { T0.AddHours(1), T0.AddHours(9) }, out errors);
            // 1h held a sample and is deleted without error. 9h has no sample, so only it yields
            // NoValue.
            Assert.Equal(Status.NoValue, Assert.Single(errors).Value);

            // After the delete, the 2h sample (value 3) is index 1 of the queried series, which is
            // where both comments are expected.
            connection.IData.Comment("Data_J12", T0.AddHours(2), "operator", "checked");
            // A comment can carry typed bytes with a data type hint instead of text.
            connection.IData.Comment("Data_J12", T0.AddHours(2), "operator", "Int32", BitConverter.GetBytes(42));
            Assert.Equal(Status.NoValue, Fault(() => connection.IData.Comment("Data_J12", T0.AddHours(1), "operator", "gone")));

            var samples = Query<double>(connection, new RawByTimeQuery(T0, "Data_J12"), "Data_J12");
            Assert.Equal(new[] { 1.0, 3.0, 8.0 }, samples.Values);
            // A sample without comments gives null, not an empty list.
            Assert.Null(samples.GetComments(0));
            var comments = samples.GetComments(1);
            // A text comment renders as the quoted text, then its author, then '@' and a time.
            Assert.StartsWith("\"checked\" by operator @", comments[0].ToString());
            Assert.Equal(("Int32", 42), (comments[1].DatatypeHint, BitConverter.ToInt32(comments[1].Data, 0)));
            connection.Disconnect();
        }

        [Fact]
        public void J13DataQueryAnswersEachSamplingModeAndPages()
        {
            const string tag = "Data_J13";
            // Stores the values 0, 10, 20, a bad 99, 40 and 50 at hours 0 to 5.
            var connection = Store(tag, 0, 10, 20, double.NaN, 40, 50);
            // The current value is the latest sample, at 5h.
            Assert.Equal(T0.AddHours(5), Assert.Single(Query<double>(connection, new CurrentValueQuery(tag), tag).Times));

            var raw = new RawByTimeQuery(T0.AddHours(1), tag) { Criteria = { End = T0.AddHours(3) } };
            var samples = Query<double>(connection, raw, tag);
            // Both ends of the raw range are included, and the bad sample is returned together
            // with its quality.
            Assert.Equal(new[] { 10.0, 20, 99 }, samples.Values);
            Assert.True(samples.GetQuality(2).IsBad());
            raw.Criteria.BackwardTimeOrder = true;
            // Backward order gives the same three samples, latest first.
            Assert.Equal(new[] { 99.0, 20, 10 }, Query<double>(connection, raw, tag).Values);

            var byNumber = new RawByNumberQuery(T0.AddHours(2), 2, tag);
            // Counts two samples from 2h inclusive: 20, then the bad 99.
            Assert.Equal(new[] { 20.0, 99 }, Query<double>(connection, byNumber, tag).Values);
            byNumber.Criteria.BackwardTimeOrder = true;
            // Backward, the count starts at 2h and moves to earlier samples: 20, then 10.
            Assert.Equal(new[] { 20.0, 10 }, Query<double>(connection, byNumber, tag).Values);

            // Linear between good samples only: the bad one at 3h is passed over.
            samples = Query<double>(connection, new InterpolatedQuery(T0.AddHours(2), T0.AddHours(4), 4, tag), tag);
            // Four half-hour intervals from 2h are stamped at 2.5h, 3h, 3.5h and 4h. Interpolating
            // between 20 at 2h and 40 at 4h gives 25, 30, 35 and 40.
            Assert.Equal(new[] { 25.0, 30, 35, 40 }, samples.Values);

            samples = Query<double>(connection, new CalculatedQuery(Calc.Average, tag) { Criteria = { Start = T0, End = T0.AddHours(4), NumberOfSamples = 2 } }, tag);
            // Two 2-hour intervals are stamped at their ends. The first averages 0 and 10 to give
            // 5. The second holds only 20, because the bad 3h sample is skipped and the 40 at 4h
            // falls outside it.
            Assert.Equal(new[] { 5.0, 20 }, samples.Values);
            Assert.Equal(new[] { T0.AddHours(2), T0.AddHours(4) }, samples.Times);

            // No End: the library asks until now. Pages of 4 give all 6 samples once each, and a
            // comment on the second page stays on its sample when the pages are joined.
            connection.IData.Comment(tag, T0.AddHours(5), "operator", "late");
            DataQueryParams paged = new RawByTimeQuery(T0, tag) { PageSize = 4, Fields = DataFields.All };
            // True means another page is waiting. This first page holds 4 of the 6 samples.
            Assert.True(connection.IData.Query(ref paged, out var first, out var errors));
            Assert.Equal(4, first.TotalSamples);
            // False means the second page, holding the remaining 2 samples, ends the query.
            Assert.False(connection.IData.Query(ref paged, out var second, out errors));
            first.AddRange(second);
            Assert.Equal(Enumerable.Range(0, 6).Select(h => T0.AddHours(h)), first[tag].Times());
            // The comment is index 1 in the second page. Joining the pages after the first page's
            // 4 samples moves it to 5.
            Assert.Equal(5, Assert.Single(((DataSamples<double>)first[tag]).Comments).Key);
            connection.Disconnect();
        }

        [Fact]
        public void J14SubscribedConnectionGetsNewValues()
        {
            // No values are given, so only the tag exists until the writer adds to it.
            var writer = Store("Data_J14");
            writer.ITags.Add(new Tag { Name = "Data_J14b", DataType = Tag.NativeDataType.Double });
            var reader = server.Connect();
            var got = new ConcurrentQueue<CurrentValue>();
            var arrived = new ManualResetEventSlim();
            // The event is raised on another thread, so values go into a concurrent queue and the
            // event object tells the test thread they arrived.
            reader.IData.DataChangedEvent += values => { values.ForEach(got.Enqueue); arrived.Set(); };
            reader.IData.Subscribe(new DataSubscriptionInfo { Tagname = "Data_J14" });
            // Subscribing to an unknown tag faults rather than being ignored.
            Assert.Equal(Status.InvalidTagname, Fault(() => reader.IData.Subscribe(new DataSubscriptionInfo { Tagname = "Data_None" })));

            // The value is written under a lower-case name, but the change arrives with the tag's
            // stored spelling.
            writer.IData.Add(One("data_j14", 6.5, T0), false, out var errors);
            Assert.True(arrived.Wait(5000));
            var value = Assert.Single(got);
            // The value is boxed to object so the tuple's types match CurrentValue.Value.
            Assert.Equal(("Data_J14", (object)6.5, T0, true), (value.Tagname, value.Value, value.Time, value.Quality.IsGood));

            // After the drop only the new subscription is served.
            reader.IData.DropSubscriptions();
            reader.IData.Subscribe(new DataSubscriptionInfo { Tagname = "Data_J14b" });
            // The event is cleared before the writes, so the wait below is for them.
            arrived.Reset();
            writer.IData.Add(One("Data_J14", 1, T0.AddHours(1)), false, out errors);
            writer.IData.Add(One("Data_J14b", 2, T0), false, out errors);
            Assert.True(arrived.Wait(5000));
            // The queue still holds the first Data_J14 value. Of the two new writes, only
            // Data_J14b is delivered; the 1h Data_J14 write is not.
            Assert.Equal(new[] { "Data_J14", "Data_J14b" }, got.Select(v => v.Tagname));
            reader.Disconnect();
            writer.Disconnect();
        }

        [Fact]
        public void J2GEOblafenHistorianReadsTheSnapshot()
        {
            var connection = Store("Data_J2", 1, 2.5);
            var historian = Historian();
            // The snapshot is the latest sample, 2.5 at 1h, reported with the wrapper's own
            // quality enum.
            var snapshot = historian.GetSnapshot("Data_J2");
            Assert.Equal((T0.AddHours(1), (object)2.5, HistorianData.DataQuality.Good), (snapshot.Date, snapshot.Value, snapshot.Quality));
            historian.Disconnect();
            connection.Disconnect();
        }

        [Fact]
        public void J3GEOblafenHistorianReadsHistory()
        {
            // Stores 24 hourly values equal to their hour, with a bad sample at 5h.
            var connection = Store("Data_J3", Enumerable.Range(0, 24).Select(h => h == 5 ? double.NaN : h).ToArray());
            var historian = Historian();
            // The wrapper takes local times, so the range starts at T0 seen in local time.
            var day = T0.ToLocalTime();
            List<HistorianData> Read(int hours, Resolution resolution, SummaryType summary, bool bad = false) => historian.GetValues("Data_J3", day, day.AddHours(hours), resolution, summary, bad);

            var averages = Read(24, Resolution.Hourly, SummaryType.Avg);
            // There are 24 hourly intervals, each stamped at its end, so the first is dated 1h and
            // averages the 0h sample to 0. Without bad values, the interval holding the bad 5h
            // sample is left out, which leaves 23.
            Assert.Equal(23, averages.Count);
            Assert.Equal((day.AddHours(1), (object)0.0), (averages[0].Date, averages[0].Value));
            // With bad values included, index 5 is the interval from 5h to 6h, and it carries Bad
            // quality.
            Assert.Equal(HistorianData.DataQuality.Bad, Read(24, Resolution.Hourly, SummaryType.Avg, true)[5].Quality);

            var raw = Read(12, Resolution.Hourly, SummaryType.Raw, true);
            // Raw samples run from 0h up to, but not including, 12h.
            Assert.Equal(Enumerable.Range(0, 12).Select(h => day.AddHours(h)), raw.Select(v => v.Date));
            // Without bad values, the 5h sample is omitted, which leaves 11.
            Assert.Equal(11, Read(12, Resolution.Hourly, SummaryType.Raw).Count);

            // The day's maximum is stamped at the day's end and dated one day earlier.
            var daily = Assert.Single(Read(24, Resolution.Daily, SummaryType.Max));
            // The value 23 is the 23h sample, the largest of the day.
            Assert.Equal((day, (object)23.0), (daily.Date, daily.Value));
            historian.Disconnect();
            connection.Disconnect();
        }

        [Fact]
        public void J4GEOblafenHistorianWritesValuesThatReadBack()
        {
            var connection = server.Connect();
            connection.ITags.Add(new Tag { Name = "Data_J4", DataType = Tag.NativeDataType.Int32 });
            var historian = Historian();
            // This is a local midnight. The query below converts it to UTC to read the same
            // samples.
            var day = new DateTime(2026, 1, 2, 0, 0, 0, DateTimeKind.Local);
            // The dictionary lists 1h before 0h, yet the read-back below comes in time order.
            historian.WriteValues("Data_J4", new Dictionary<DateTime, object> { { day.AddHours(1), 20 }, { day, 10 } });

            var samples = Query<int>(connection, new RawByTimeQuery(day.ToUniversalTime(), "Data_J4"), "Data_J4");
            Assert.Equal(new[] { 10, 20 }, samples.Values);
            Assert.Equal(day.ToUniversalTime(), samples.Times[0]);
            // Values written through the wrapper are stored with good quality.
            Assert.True(samples.GetQuality(1).IsGood());

            historian.WriteValues("Data_None", new Dictionary<DateTime, object> { { day, 1.0 } });
            // An unknown tag does not throw. The failure is recorded in LastError with the tag
            // name and status.
            Assert.Contains("'Data_None': InvalidTagname", historian.LastError);
            historian.Disconnect();
            connection.Disconnect();
        }

        [Fact]
        public void J7GEOblafenHistorianCancelsTheNextRead()
        {
            var connection = Store("Data_J7", 1, 2);
            var historian = Historian();
            historian.RequestCancel();
            // A pending cancel makes the next read return nothing and is then used up, so the same
            // read afterwards gives both samples.
            Assert.Empty(historian.GetValues("Data_J7", T0, T0.AddHours(2), Resolution.Hourly, SummaryType.Minimum));
            Assert.Equal(2, historian.GetValues("Data_J7", T0, T0.AddHours(2), Resolution.Hourly, SummaryType.Minimum).Count);
            historian.RequestCancel();
            // A cancel before a snapshot gives a null value once. The next snapshot reads 2.0, the
            // latest sample.
            Assert.Null(historian.GetSnapshot("Data_J7").Value);
            Assert.Equal((object)2.0, historian.GetSnapshot("Data_J7").Value);
            historian.Disconnect();
            connection.Disconnect();
        }

        [Fact]
        public void DataSamplesQualityAndCriteriaRules()
        {
            // Samples without values count by their times; an index with no quality of its own has the series'.
            var samples = new DataSamples<double> { Times = new[] { T0, T0 }, Qualities = new Dictionary<int, IDataQuality> { { -1, DataQuality.Good } } };
            Assert.Equal(2, samples.Count());
            Assert.Same(DataQuality.Good, samples.GetQuality(0));

            // ToString joins the status, substatus and user status with dots.
            var quality = new DataQuality { Status = DataQuality.StatusType.Uncertain, Substatus = DataQuality.SubstatusType.CommFailure, UserStatus = 7 };
            Assert.Equal("Uncertain.CommFailure.7", quality.ToString());
            // An uncertain quality counts as 50 percent good.
            Assert.Equal(50f, ((IDataQuality)quality).PercentGood());
            quality.IsBad = false;
            // Clearing IsBad leaves the quality good.
            Assert.True(quality.IsGood);
            ((IDataQuality)quality).Set(50f);
            // Setting 50 percent makes the quality uncertain again, matching PercentGood above.
            Assert.True(quality.IsUncertain);
            Assert.Equal(new DataQuality(3), DataQuality.Good);
            // FromRaw returns the shared Bad instance itself, not an equal copy.
            Assert.Same(DataQuality.Bad, DataQuality.FromRaw(0));
            // A bad calculated percentage reads as uncertain too.
            Assert.True(((IDataQuality)CalculatedQuality.Bad).IsUncertain());

            var criteria = new CalculatedQuery(Calc.Total, "Tag1", "TAG1", "Tag2").Criteria;
            // "Tag1" and "TAG1" count as one name, so the three names give two entries.
            Assert.Equal(2, criteria.Tagnames.Count);
            // ToString includes the sampling and calculation modes separated by '|'.
            Assert.Contains("Calculated|Total", criteria.ToString());
        }
    }
}
