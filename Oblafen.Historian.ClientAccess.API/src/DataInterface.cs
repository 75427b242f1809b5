using System.Collections.Generic;
using System;
using System.ServiceModel;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// CurrentValueHandler
    /// </summary>
    /// <param name="values"></param>
    public delegate void DataChangedHandler(List<CurrentValue> values);

    /// <summary>
    /// Data interface
    /// </summary>
    public interface IData
    {

        /// <summary>Occurs when a subscription to data changed occurs.</summary>
        event DataChangedHandler DataChangedEvent;

        /// <summary>Writes an array of data to a specified Tag.</summary>
        /// <param name="dataset">Object containing collection of DataRecords to Add.</param>
        /// <param name="errorOnReplace">Boolean indicating whether or not to error when a data value already exists at that particular time for the tag.</param>
        /// <param name="errors">ItemErrors list of blame information for write.</param>
        void Add(DataSet dataset, bool errorOnReplace, out ItemErrors errors);

        /// <summary>Deletes raw data values at the specified times for a set of tags.</summary>
        /// <param name="tagnames">Tagnames containing data to be deleted.</param>
        /// <param name="times">Times at which data is to be deleted for each tag specified.</param>
        /// <param name="errors">ItemErrors list of blame information for delete.</param>
        void Delete(string[] tagnames, DateTime[] times, out ItemErrors errors);

        /// <summary>Allow clients to add comments onto points readings in the historian for any data type.</summary>
        void Comment(string tagname, DateTime time, string username, string commentText);

        /// <summary>Allow clients to add comments onto points readings in the historian for any data type that stores data as a binary blob.</summary>
        void Comment(string tagname, DateTime time, string username, string datatypeHint, byte[] data);

        /// <summary>Requests data for the specified tagnames, with the specified query filter that are stored in the specified time period. </summary>
        /// <param name="query">Object containing data query parameters.</param>
        /// <param name="dataset">Object containing queried data.</param>
        /// <param name="errors">ItemErrors list of blame information from the query results.</param>
        bool Query(ref DataQueryParams query, out DataSet dataset, out ItemErrors errors);

        /// <summary>Sends a request to the server to subscribe to notifications (with the specified attributes) of changes to a data value (or data values).</summary>
        /// <param name="tag">Object containing the information required to Subscribe to data.</param>
        void Subscribe(DataSubscriptionInfo tag);

        /// <summary>Sends a request to the server to unsubscribe from notifications of changes to a data value (or data values).</summary>
        void Unsubscribe(String tag);

        /// <summary>Sends a request to the server to unsubscribe all active subscriptions that the client has for all types of events and data streams.</summary>
        void DropSubscriptions();
    }

    /// <summary>
    /// Data Quality interface. Provides general functionality to determine if quality is good, bad, or uncertain
    /// along with the ability to convert between the uint encoding historian uses and a percentage format. The
    /// uint encoding is described in Historian interface specification.
    /// </summary>
    public interface IDataQuality
    {
        /// <summary>Indicates if this is a Good quality value</summary>
        /// <returns>true if the quality is Good; false otherwise.</returns>
        bool IsGood();

        /// <summary>Indicates if this is a Bad quality value</summary>
        /// <returns>true if the quality is Bad; false otherwise.</returns>
        bool IsBad();

        /// <summary>Indicates if this is an Uncertain quality value</summary>
        /// <returns>true if the quality is Uncertain; false otherwise.</returns>
        bool IsUncertain();

        /// <summary>Indicates what percentage of the readings are good</summary>
        /// <returns>float containing a 0.0-1.0 value representing the percentages</returns>
        float PercentGood();

        /// <summary>Set the raw uint encoding value.</summary>
        void Set(uint raw);

        /// <summary>Set the quality value based on the percentage good.</summary>
        void Set(float percent);
    }

    /// <summary>
    /// DataSampleList encapsulates support for accessing and managing time/value/quality
    /// triples with data from a historian data query.  This data maybe present completely
    /// or maybe empty.  In addition data may be stored in a compressed row format or in
    /// a non-compressed format.  The following bools define the state:
    /// compressed   HaveTimes  HaveValues  HaveQuality |  Meaning
    ///     y           n           n           n       |  invalid
    ///     y           n           n           y       |  valid - qualities present; invalid otherwise
    ///     y           n           y           n       |  valid - values present; invalid otherwise
    ///     y           n           y           y       |  valid - values and qualities present; invalid otherwise
    ///     y           y           n           n       |  invalid
    ///     y           y           n           y       |  invalid
    ///     y           y           y           n       |  valid - values and times present; qualities invalid
    ///     y           y           y           y       |  valid - all data present
    ///     
    ///     n           n           n           n       |  valid - all except time present
    ///     n           n           n           y       |  valid - all except time and values present
    ///     n           n           y           n       |  valid - all except time and qualities present
    ///     n           n           y           y       |  valid - all data present
    ///     n           y           n           n       |  invalid
    ///     n           y           n           y       |  invalid
    ///     n           y           y           n       |  invalid
    ///     n           y           y           y       |  invalid
    /// </summary>
    public interface IDataSamples
    {
        /// <summary>Count value contains the count of data samples in the data store.</summary>
        int Count();

        /// <summary>Returns an array of data containing the data values present.</summary>
        /// <returns>An array of data values requested if the HaveValues is true; Null otherwise.</returns>
        Array Values();

        /// <summary>Returns an array of DateTimes containing the time stamps of the values present.</summary>
        /// <returns>An array of timestamps if HaveTimes is true; null otherwise.</returns>
        DateTime[] Times();

        /// <summary>A mapping of tagname to individual quality values.</summary> 
        Dictionary<int, IDataQuality> Qualities();

        /// <summary>Adds a timestamp to the row indexed element</summary>
        void AddTime(DateTime time);

        /// <summary>Gets a DateTime at the specified index if HaveTimes is true; DateTime.MinValue otherwise.</summary> 
        DateTime GetTime(int index);

        /// <summary>Adds a value to the row indexed element</summary>
        void AddValue(object value);

        /// <summary>Gets a value at the specified index if HaveValues is true; null otherwise.</summary> 
        object GetValue(int index);

        /// <summary>Adds a quality to the specified tag's row.</summary> 
        void AddQuality(int index, IDataQuality quality);

        /// <summary>Gets the quality values for the tag's row if HaveQuality is true; null if it has no qualities.</summary> 
        IDataQuality GetQuality(int index);

        /// <summary>Adds a set of Comment structure to the indexed samples element.</summary>
        void AddComments(int index, Comment[] comments);

        /// <summary>Gets a Comment structure for the indexed sample.</summary>
        Comment[] GetComments(int index);

        /// <summary>Used to indicate if the storage contains time stamps.</summary> 
        bool HaveTimes();

        /// <summary>Used to indicate if this object contains values.</summary> 
        bool HaveValues();

        /// <summary>Used to indicate if this object contains qualities.</summary> 
        bool HaveQuality();

        /// <summary>Used to indicate if this object contains comments.</summary>
        bool HaveComments();

        /// <summary>Adds a copy of the data from the rhs parameter to this IDataSamples implementation.</summary> 
        void AddRange(IDataSamples samples);
    }
}
