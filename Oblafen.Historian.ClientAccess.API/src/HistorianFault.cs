using System;

using System.Runtime.Serialization;
using System.ServiceModel;


// This contract is used to embody a exception, or non-success condition.

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// An error that occured in the Historian. Examples could include a log in problem, 
    /// invalid operations, or general performance related issue.
    /// </summary>
    [Serializable]
    [DataContract]
    public class HistorianFault
    {
        /**
         * Status of this fault.
         */
        [DataMember]
        public Status Status
        {
            get;
            set;
        }

        /**
         * Creates a failed fault.
         */
        public HistorianFault()
        {
            // Without an argument the fault reports Failed, so an unset status never reads as
            // success.
            this.Status = Status.Failed;
        }

        /**
         * Creates a fault.
         * 
         * @param status
         *            Status of this fault.
         */
        public HistorianFault(Status status)
        {
            this.Status = status;
        }

        /**
	     * Creates a debug message.
	     * 
	     * @return A message that can be printed.
	     */
        public override string ToString()
        {
            return string.Format("{0}", Status);
        }

        /// <summary>
        /// This overload blames the sender, which is the client, by passing true for the fault
        /// code.
        /// </summary>
        public static FaultException<HistorianFault> Create(Status status, string reason)
        {
            // Assume the fault was caused by the client by default.
            return Create(status, reason, true);
        }

        public static FaultException<HistorianFault> Create(Status status, string reason, bool sender)
        {
            // The fault code is "Sender" when the client caused the fault and "Receiver" when the
            // service did. The reason becomes the text of the FaultException.
            return new FaultException<HistorianFault>(new HistorianFault(status), reason, new FaultCode((sender == true ? "Sender" : "Receiver")));
        }
    }
}
