/*
 * Carries one historian sample: a timestamp, a value of any type, and a quality that stays NotSet
 * unless the three-argument constructor or a setter gives one.
 */
using System;

namespace ZendeLia
{
    /// <summary>
    /// One dated value read from a historian.
    /// </summary>
    public class HistorianData
    {
        public enum DataQuality
        {
            Good,
            Uncertain,
            Bad,
            NotSet
        }

        public DateTime Date { get; set; }
        public object Value { get; set; }
        public DataQuality Quality { get; set; } = DataQuality.NotSet;

        public HistorianData()
        {
        }

        public HistorianData(DateTime Date, object Value, DataQuality Quality)
        {
            this.Date = Date;
            this.Value = Value;
            this.Quality = Quality;
        }
    }
}
