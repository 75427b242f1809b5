using System;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.ServiceModel;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// Represents Administrative statistics about the Server performance.
    /// This object is a container and its properties cannot be modified.
    /// </summary>
    [Serializable]
    [DataContract(Name = "ArchiveStatistics")]
    public class ArchiveStatistics
    {
        /// <summary>
        /// Gets total number of events written to the archiver exclusive of message and alert count.
        /// <seealso cref="TotalMessages"/>
        /// <seealso cref="TotalAlerts"/>
        /// </summary>
        [DataMember]
        public uint TotalEvents
        { get; set; }

        /// <summary>
        /// Gets total count of events that required being inserted out-of-order.
        /// <seealso cref="TotalEvents"/>
        /// </summary>
        [DataMember]
        public uint TotalOutOfOrder
        { get; set; }

        /// <summary>
        /// Gets average event rate (count of events inserted per second).
        /// <seealso cref="TotalEvents"/>
        /// </summary>
        [DataMember]
        public double AverageEventRate
        { get; set; }

        /// <summary>
        /// Gets minimum event rate.
        /// <seealso cref="AverageEventRate"/>
        /// </summary>
        [DataMember]
        public double MinimumEventRate
        { get; set; }

        /// <summary>
        /// Gets maximum event rate.
        /// <seealso cref="AverageEventRate"/>
        /// </summary>
        [DataMember]
        public double MaximumEventRate
        { get; set; }

        /// <summary>
        /// Gets percentage of Queries satisfied by the buffer cache.
        /// </summary>
        [DataMember]
        public double WriteCacheHitRatio
        { get; set; }

        /// <summary>
        /// Gets average compression ratio of the archiver.
        /// </summary>
        [DataMember]
        public double AverageCompressionRatio
        { get; set; }

        /// <summary>
        /// Gets minimum compression ratio of the archiver.
        /// </summary>
        /// <seealso cref="AverageCompressionRatio"/>
        [DataMember]
        public double MinimumCompressionRatio
        { get; set; }

        /// <summary>
        /// Gets maximum compression ratio of the archiver.
        /// </summary>
        /// <seealso cref="AverageCompressionRatio"/>
        [DataMember]
        public double MaximumCompressionRatio
        { get; set; }

        /// <summary>
        /// Gets count of failed attempts to store data to disk.
        /// </summary>
        [DataMember]
        public uint TotalFailedWrites
        { get; set; }

        /// <summary>
        /// Gets count of messages written to the archiver.
        /// </summary>
        [DataMember]
        public uint TotalMessages
        { get; set; }

        /// <summary>
        /// Gets count of alerts written to the archiver.
        /// </summary>
        [DataMember]
        public uint TotalAlerts
        { get; set; }

        /// <summary>
        /// Gets free disk space.
        ///  It is suggested to inform the user with alerts if the free space limit is less than 10240 MB or the free disk space is less than 10 % @ <see cref="ArchiveStatistics.PredictedDaysToFull"/>.
        /// </summary>
        [DataMember]
        public uint FreeSpaceMB
        { get; set; }

        /// <summary>
        /// Gets Historian space consumption rate. It is suggested to inform the user with alerts if if the rate is negetive & <see cref="ArchiveStatistics.PredictedDaysToFull"/> is within 90 days.
        /// </summary>
        [DataMember]
        public double SpaceConsumptionRate
        { get; set; }

        /// <summary>
        /// Gets number of days to fill up the Historian disk. It is suggested to inform the user via alerts the remaining days left (@ 7,15,30,60,90).
        /// </summary>
        [DataMember]
        public double PredictedDaysToFull
        { get; set; }

        /// <summary>
        /// Overriden method for printing the details.
        /// </summary>
        /// <returns>A String representation of the Object.</returns>
        public override string ToString()
        {
            // Doubled braces are literal braces in a format string, so the output starts with
            // "ArchiveStatistics={" and ends with "}".
            return string.Format("ArchiveStatistics={{TotalEvents={0}, " +
                                 "TotalOutOfOrder={1}, " +
                                 "AverageEventRate={2}, " +
                                 "MinimumEventRate={3}, " +
                                 "MaximumEventRate={4}, " +
                                 "WriteCacheHitRatio={5}, " +
                                 "AverageCompressionRatio={6}, " +
                                 "MinimumCompressionRatio={7}, " +
                                 "MaximumCompressionRatio={8}, " +
                                 "TotalFailedWrites={9}, " +
                                 "TotalMessages={10}, " +
                                 "TotalAlerts={11}, " +
                                 "FreeSpaceMB={12}, " +
                                 "SpaceConsumptionRate={13}, " +
                                 "PredictedDaysToFull={14}}}",
                                 TotalEvents,
                                 TotalOutOfOrder,
                                 AverageEventRate,
                                 MinimumEventRate,
                                 MaximumEventRate,
                                 WriteCacheHitRatio,
                                 AverageCompressionRatio,
                                 MinimumCompressionRatio,
                                 MaximumCompressionRatio,
                                 TotalFailedWrites,
                                 TotalMessages,
                                 TotalAlerts,
                                 FreeSpaceMB,
                                 SpaceConsumptionRate,
                                 PredictedDaysToFull);
        }
    }
}
