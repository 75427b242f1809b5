using System;
using System.Collections.Generic;
using System.Linq;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// DataQueryParams object is used to retrieve data from an Historian.
    /// This object encapsulates the logical and event based filters to be applied.
    /// DataQueryParams also contains paging related data information to handle Data pagination semantics.
    /// This object is different from older object model in that it is also used for Unsynchronized queries.
    /// </summary> 
    public class DataQueryParams : PagedQuery
    {
        /// <summary>
        /// Default constructor for the DataQuery object.
        /// Initializes the Criteria object and also sets the fields to DataFields.Time | DataFields.Value.
        /// </summary>
        public DataQueryParams() : base()
        {
            // Each constructor sets both Criteria and Fields on its own, so a new constructor has
            // to repeat both assignments or the query will be left with default fields.
            Criteria = new DataCriteria();
            Fields= DataFields.Time | DataFields.Value;
        }

        /// <summary>
        /// Construct a query with tag names provided in the constructor.
        /// </summary>
        /// <param name="tagnames">One or more tag names to be queried</param>
        public DataQueryParams(params object[] tagnames) : base()
        {
            // With params object[], a call that passes one string[] binds to the string[] overload
            // and not here, because that overload is the more specific match.
            Criteria = new DataCriteria(tagnames);
            Fields = DataFields.Time | DataFields.Value;
        }

        /// <summary>
        /// Construct a query with tag names provided in the constructor.
        /// </summary>
        /// <param name="tagnames">One or more tag names to be queried</param>
        public DataQueryParams(string[] tagnames)
            : base()
        {
            Criteria = new DataCriteria(tagnames);
            Fields = DataFields.Time | DataFields.Value;
        }

        /// <summary>
        /// Criteria to filter data points from the Historian. 
        /// </summary> 
        public DataCriteria Criteria { get; set; }

        /// <summary>
        /// Returned Fields of DataPoint objects in DataResult. 
        /// </summary> 
        public DataFields Fields { get; set; }

        /// <summary>
        /// Overloads ToString to prepare a readable version of this class with all its attributes.
        /// </summary>
        /// <returns>A string containing a well-formatted string output of this object. </returns>
        public override string ToString()
        {
            return string.Format("DataQuery={{{0}{1}, Fields={2}}}", base.ToString(), Criteria, Fields);
        }
    }

    /// <summary>
    /// CurrentValueQuery object is used to retrieve current data values from an Historian.
    /// This object encapsulates the appropriate logical filters to automatically set the Sampling Mode to CurrentValue.
    /// It also contains the appropriate constructors to allow quick construction of the query.
    /// </summary>
    public class CurrentValueQuery : DataQueryParams
    {
        /// <summary>
        /// Construct a current value query with the given tags.
        /// </summary>
        /// <param name="tagnames"></param>
        public CurrentValueQuery(params object[] tagnames) : base()
        {
            // The base constructor has already built a DataCriteria with no tags, and this line
            // replaces it, so any criteria setting has to come after this assignment or it will be
            // lost.
            Criteria = new DataCriteria(tagnames);
            // SamplingMode has to be set after Criteria is replaced, since setting it first would
            // apply it to the discarded object.
            Criteria.SamplingMode = DataCriteria.SamplingModeType.CurrentValue;
        }
        
        /// <summary>
        /// Construct a current value query with the given tags.
        /// </summary>
        /// <param name="tagnames"></param>
        public CurrentValueQuery(string[] tagnames) : base()
        {
            Criteria = new DataCriteria(tagnames);
            Criteria.SamplingMode = DataCriteria.SamplingModeType.CurrentValue;
        }
    }

    /// <summary>
    /// InterpolatedQuery object is used to retrieve interpolated data from an Historian for the specified tags.
    /// This object encapsulates the appropriate logical filters to automatically set the Sampling Mode to Interpolated.
    /// It also contains the appropriate constructors to allow quick construction of the query.
    /// </summary>
    public class InterpolatedQuery : DataQueryParams
    {
        /// <summary>
        /// Construct an interpolated value query with the given tags.
        /// </summary>
        /// <param name="start">DateTime representing the start point of the query.</param>
        /// <param name="end">DateTime representing the end point of the query.</param>
        /// <param name="numberOfSamples">Number of equi-spaced intervals to retrieve between start and end boundaries.</param>
        /// <param name="tagnames">List of tags.</param>
        public InterpolatedQuery(DateTime start, DateTime end, uint numberOfSamples, params object[] tagnames) : base()
        {
            // Start, End and NumberOfSamples all go on the new Criteria, so Criteria must be
            // assigned before them. None of them are checked here, so a start later than end, or
            // zero samples, goes to the server unchanged.
            Criteria = new DataCriteria(tagnames);
            Criteria.SamplingMode = DataCriteria.SamplingModeType.Interpolated;
            Criteria.Start = start;
            Criteria.End = end;
            // NumberOfSamples is the count of equally spaced intervals between Start and End. For
            // example, a one-hour range with 60 samples gives one-minute spacing.
            Criteria.NumberOfSamples = numberOfSamples;
        }

        /// <summary>
        /// Construct an interpolated value query with the given tags.
        /// </summary>
        /// <param name="start">DateTime representing the start point of the query.</param>
        /// <param name="end">DateTime representing the end point of the query.</param>
        /// <param name="numberOfSamples">Number of equi-spaced intervals to retrieve between start and end boundaries.</param>
        /// <param name="tagnames">List of tags.</param>
        public InterpolatedQuery(DateTime start, DateTime end, uint numberOfSamples, string[] tagnames)
            : base()
        {
            Criteria = new DataCriteria(tagnames);
            Criteria.SamplingMode = DataCriteria.SamplingModeType.Interpolated;
            Criteria.Start = start;
            Criteria.End = end;
            Criteria.NumberOfSamples = numberOfSamples;
        }
    }

    /// <summary>
    /// RawByTimeQuery object is used to retrieve raw data values for the specified tags greater than or equal to the given date from an Historian.
    /// This object encapsulates the appropriate logical filters to automatically set the SamplingMode to RawByTime.
    /// It also contains the appropriate constructors to allow quick construction of the query.
    /// </summary>
    public class RawByTimeQuery : DataQueryParams
    {
        /// <summary>
        /// Construct a raw data by time query for the given tags.
        /// </summary>
        /// <param name="start">DateTime at which to start the search. Data values greater than or equal to start.</param>
        /// <param name="tagnames">List of tags.</param>
        public RawByTimeQuery(DateTime start, params object[] tagnames) : base()
        {
            // No End is set, so the criteria keeps whatever default End DataCriteria gives it.
            Criteria = new DataCriteria(tagnames);
            Criteria.SamplingMode = DataCriteria.SamplingModeType.RawByTime;
            Criteria.Start = start;
        }

        /// <summary>
        /// Construct a raw data by time query for the given tags.
        /// </summary>
        /// <param name="start">DateTime at which to start the search. Data values greater than or equal to start.</param>
        /// <param name="tagnames">List of tags.</param>
        public RawByTimeQuery(DateTime start, string[] tagnames)
            : base()
        {
            Criteria = new DataCriteria(tagnames);
            Criteria.SamplingMode = DataCriteria.SamplingModeType.RawByTime;
            Criteria.Start = start;
        }
    }

    /// <summary>
    /// RawByNumberQuery object is used to retrieve raw data values for the specified tags beginning at a given time from an Historian.
    /// This object encapsulates the appropriate logical filters to automatically set the SamplingMode to RawByNumber.
    /// It also contains the appropriate constructors to allow quick construction of the query.
    /// </summary>
    public class RawByNumberQuery : DataQueryParams
    {
        /// <summary>
        /// Construct a raw data by time query for the given tags.
        /// </summary>
        /// <param name="start">DateTime representing the start point of the query.</param>
        /// <param name="numberOfSamples">The number of values to return for each tag</param>
        /// <param name="tagnames">List of tags.</param>
        public RawByNumberQuery(DateTime start, uint numberOfSamples, params object[] tagnames) : base()
        {
            // NumberOfSamples is counted per tag, so 3 tags with 100 samples can return up to 300
            // values.
            Criteria = new DataCriteria(tagnames);
            Criteria.SamplingMode = DataCriteria.SamplingModeType.RawByNumber;
            Criteria.Start = start;
            Criteria.NumberOfSamples = numberOfSamples;
        }

        /// <summary>
        /// Construct a raw data by time query for the given tags.
        /// </summary>
        /// <param name="start">DateTime representing the start point of the query.</param>
        /// <param name="numberOfSamples">The number of values to return for each tag</param>
        /// <param name="tagnames">List of tags.</param>
        public RawByNumberQuery(DateTime start, uint numberOfSamples, string[] tagnames)
            : base()
        {
            Criteria = new DataCriteria(tagnames);
            Criteria.SamplingMode = DataCriteria.SamplingModeType.RawByNumber;
            Criteria.Start = start;
            Criteria.NumberOfSamples = numberOfSamples;
        }
    }

    /// <summary>
    /// CalculatedQuery object is used to retrieve calculated data for the specified tags at the given time from an Historian.
    /// This object encapsulates the appropriate logical filters to automatically set the SamplingMode to Calculated.
    /// It also contains the appropriate constructors to allow quick construction of the query.
    /// </summary>
    public class CalculatedQuery : DataQueryParams
    {
        /// <summary>
        /// Construct a raw data by time query for the given tags.
        /// </summary>
        /// <param name="calculationMode">The type of calculation to perform on the specified data.</param>
        /// <param name="tagnames">List of tags.</param>
        public CalculatedQuery(DataCriteria.CalculationModeType calculationMode, params object[] tagnames) : base()
        {
            // Only the calculation mode is set here, so the time range and sample count stay at
            // the DataCriteria defaults until a caller sets them.
            Criteria = new DataCriteria(tagnames);
            Criteria.SamplingMode = DataCriteria.SamplingModeType.Calculated;
            Criteria.CalculationMode = calculationMode;

        }

        /// <summary>
        /// Construct a raw data by time query for the given tags.
        /// </summary>
        /// <param name="calculationMode">The type of calculation to perform on the specified data.</param>
        /// <param name="tagnames">List of tags.</param>
        public CalculatedQuery(DataCriteria.CalculationModeType calculationMode, string[] tagnames)
            : base()
        {
            Criteria = new DataCriteria(tagnames);
            Criteria.SamplingMode = DataCriteria.SamplingModeType.Calculated;
            Criteria.CalculationMode = calculationMode;
        }
    }
}
