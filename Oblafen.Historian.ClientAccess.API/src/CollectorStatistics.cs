using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// Calculated statistics from a Collector.
    /// </summary>
    /// 
    [Serializable]
    [DataContract(Name = "CollectorStatistics")]
    public class CollectorStatistics
    {
        /// <summary>
        /// Overruns has TYPE = UI32. It is effectively a DQMetric that counts 
        /// the number of events lost due to DQ overruns. 
        /// If DAS fails and collector is unable to store events available in 
        /// the interface, Overruns stores the count of events lost due to 
        /// this failure as well.
        /// </summary>
        /// 
        [DataMember]
        public uint Overruns
        {
            // This count is an unsigned 32-bit value, so it wraps to zero after 4294967295.
            get;
            set;
        }

        /// <summary>
        /// TotalEventsCollected has TYPE = UI32.
        /// </summary>
        /// 
        [DataMember]
        public uint TotalEventsCollected
        {
            get;
            set;
        }

        /// <summary>
        /// TotalEventsReported has TYPE = UI32.
        /// </summary>
        /// 
        [DataMember]
        public uint TotalEventsReported
        {
            get;
            set;
        }

        /// <summary>
        /// OutOfOrderEvents has TYPE = UI32. It is effectively a DQMetric that 
        /// counts the number of events, sent to Collector, whose timestamps are out of order
        /// </summary>
        /// 
        [DataMember]
        public uint OutOfOrderEvents
        {
            get;
            set;
        }

        /// <summary>
        /// AverageEventRate has TYPE = R64.
        /// The number of events per second on average during the interval. 
        /// Useful to determine if a collector is exceeding current tolerances. 
        /// AverageEventRate = TotalEventsCollected/Elapsed Time between two DATACOLLTMs.
        /// </summary>
        /// 
        [DataMember]
        public double AverageEventRate
        {
            get;
            set;
        }

        /// <summary>
        /// MinimumEventRate has TYPE = R64.
        /// The smallest number of events sent to Historian in any one second.
        /// </summary>
        /// 
        [DataMember]
        public double MinimumEventRate
        {
            get;
            set;
        }

        /// <summary>
        /// MaximumEventRate has TYPE = R64. 
        /// The largest number of events sent to Historian in any one second.
        /// </summary>
        /// 
        [DataMember]
        public double MaximumEventRate
        {
            get;
            set;
        }

        /// <summary>
        /// OverrunsPercent has TYPE = R64. 
        /// Percentage of total events lost. Overrun percentage is calculated  
        /// by dividing the number of overruns by the total number of events.
        /// </summary>
        /// 
        [DataMember]
        public double OverrunsPercent
        {
            get;
            set;
        }

        /// <summary>
        /// This status reports the last data time that representative of collector activity. 
        /// This metric will only increment when collector receive the data from the interface. 
        /// comm interface status denote the health of underlying communication system.
        /// </summary>
        /// 
        [DataMember]
        public uint InterfaceLastDataTime
        {
            // This is a raw uint with no unit conversion here. It is printed as the number itself,
            // not as a date.
            get;
            set;
        }


        /// <summary>
        /// Override default, so the message is understandable.
        /// </summary>
        /// <returns>Returns the message as a string.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("CollectorStatistics={");
            // Each statistic is printed as it stands. No rate or percentage is recomputed from the
            // counts.
            sb.AppendFormat("Overruns={0}", Overruns);
            sb.AppendFormat(", TotalEventsCollected={0}", TotalEventsCollected);
            sb.AppendFormat(", TotalEventsReported={0}", TotalEventsReported);
            sb.AppendFormat(", OutOfOrderEvents={0}", OutOfOrderEvents);
            // This value is collected events divided by the elapsed time, so 600 events over 60
            // seconds gives 10.
            sb.AppendFormat(", AverageEventRate={0}", AverageEventRate);
            sb.AppendFormat(", MinimumEventRate={0}", MinimumEventRate);
            sb.AppendFormat(", MaximumEventRate={0}", MaximumEventRate);
            // This value is overruns divided by total events. For example, 5 lost out of 1000
            // gives 0.5 percent when expressed as a percentage.
            sb.AppendFormat(", OverrunsPercent={0}", OverrunsPercent);
            sb.AppendFormat(", InterfaceLastDataTime={0}", InterfaceLastDataTime);
            sb.Append("}");
            return sb.ToString();
        }

    }
}
