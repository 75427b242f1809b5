/*
 * Checks client-side rules of the data classes without a server. It covers how DataSet.AddRange
 * merges series by name and shifts per-sample qualities, how DataSamples.AddValue records
 * qualities, and which defaults unset TagCriteria and Collector properties report. In a Qualities
 * dictionary, key -1 holds the quality of samples without an entry of their own, and the other
 * keys are sample indexes.
 */
using System;
using System.Collections.Generic;
using Oblafen.Historian.ClientAccess.API;
using Xunit;

namespace Historian.Tests
{
    public class RuleTests
    {
        [Fact]
        public void DataSetAddRangeAppendsSamplesAndShiftsQualities()
        {
            var t0 = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var left = new DataSamples<double>
            {
                Values = new[] { 1.0, 2.0 },
                Times = new[] { t0, t0.AddHours(1) },
                Qualities = new Dictionary<int, IDataQuality> { { -1, DataQuality.Good }, { 1, DataQuality.Bad } }
            };
            var right = new DataSamples<double>
            {
                Values = new[] { 3.0 },
                Times = new[] { t0.AddHours(2) },
                Qualities = new Dictionary<int, IDataQuality> { { -1, DataQuality.Bad }, { 0, DataQuality.Uncertain } }
            };
            var other = new DataSamples<double> { Values = new[] { 9.0 }, Times = new[] { t0 } };

            var set = new DataSet("Tag1", left);
            // "TAG1" merges into the existing "Tag1" entry. "Tag2" is new and is added as it is.
            set.AddRange(new DataSet { { "TAG1", right }, { "Tag2", other } });

            Assert.Equal(2, set.Count);
            // The series object itself is stored, and it is found by a lower-case name.
            Assert.Same(other, set["tag2"]);
            // The merge appends to the left series in place: 2 + 1 = 3 samples.
            Assert.Equal(3, left.Count());
            Assert.Equal(3.0, left.Value(2));
            // Key -1 keeps this series' own implicit quality; the others shift by its count.
            Assert.Same(DataQuality.Good, left.GetQuality(0));
            Assert.Same(DataQuality.Bad, left.GetQuality(1));
            // The right series' key 0 lands at index 0 + 2 = 2. Its -1 Bad does not replace the
            // left series' Good.
            Assert.Same(DataQuality.Uncertain, left.GetQuality(2));

            // A series with samples but no qualities shifts the right-hand ones too.
            set.AddRange(new DataSet { { "Tag2", right } });
            // The right series' key 0, plus the other series' 1 sample, gives index 1.
            Assert.Same(DataQuality.Uncertain, other.GetQuality(1));
        }

        [Fact]
        public void DataSamplesAddValueStoresOnlyQualitiesOtherThanTheImplicitOne()
        {
            var samples = new DataSamples<int>();
            samples.AddValue(new DataValue<int> { Time = DateTime.UtcNow, Value = 1, Quality = DataQuality.Good });
            samples.AddValue(new DataValue<int> { Time = DateTime.UtcNow, Value = 2, Quality = DataQuality.Bad });

            Assert.Equal(2, samples.Qualities.Count);
            Assert.True(((IDataQuality)samples.GetQuality(0)).IsGood());
            // The second sample reads back as bad even though the first sample was good.
            Assert.True(((IDataQuality)samples.GetQuality(1)).IsBad());
        }

        [Fact]
        public void UnsetCriteriaAndCollectorPropertiesReadAsTheirDefaults()
        {
            var criteria = new TagCriteria();
            Assert.Equal(Tag.DataCollectionType.Unsolicited, criteria.CollectionType);
            Assert.Equal(Tag.TimeStampDeterminedByType.Source, criteria.TimeStampType);
            Assert.Equal(Tag.NativeDataType.Undefined, criteria.DataType);
            Assert.Null(criteria.TagnameMask);
            // Reading the unset properties stores nothing, so the criteria stay empty.
            Assert.Empty(criteria);

            var collector = new Collector();
            Assert.Equal(Tag.DataCollectionType.Unsolicited, collector.DefaultCollectionType);
            // The collector's default time stamp source differs from the criteria's Source.
            Assert.Equal(Tag.TimeStampDeterminedByType.Collector, collector.DefaultTimeStampType);
            Assert.Equal(Collector.StatusType.Unknown, collector.Status);
        }
    }
}
