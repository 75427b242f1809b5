using System;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    ///  A Generic Class used to return collections of values.
    /// </summary>
    /// <typeparam name="T">Data type of value class.</typeparam>
    public class DataValue<T>
    {
        /// <summary>
        ///  The timestamp of the value.
        /// </summary>
        public DateTime Time
        {
            get;
            set;
        }

        /// <summary>
        /// The value at the timestamp.
        /// </summary>
        public T Value
        {
            get;
            set;
        }

        /// <summary>
        /// The quality of the value.
        /// </summary>
        public IDataQuality Quality
        {
            get;
            set;
        }

        /// <summary>
        /// A collection of comments associated with the value.
        /// </summary>
        public Comment[] Comments
        {
            get;
            set;
        }

        /**
	     * Creates a debug message.
	     * 
	     * @return A message that can be printed.
	     */
        public override string ToString()
        {
            // Time is shown in local time, and a null Quality prints as empty brackets.
            return string.Format("{0} {1} [{2}]", this.Time.ToLocalTime(), this.Value, this.Quality);
        }

    }
}
