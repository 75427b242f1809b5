/*
 * Wraps a historian ServerConnection from the ClientAccess API behind the IHistorian interface.
 * Connect builds the one connection and stores it in _serverConn, and the queries, writes and tag
 * lookups check that it is non-null and connected, returning an empty or default result otherwise.
 * Reads loop over pages: the IData or ITags Query call updates the query by ref and returns true
 * while more pages remain, and the results are gathered before being turned into HistorianData,
 * string arrays or TagInfo. The shared _requestCancel flag set by RequestCancel is polled inside
 * the GetSnapshot and GetValues loops. Closed and Faulted events reconnect through Connect,
 * Disconnect unhooks them first, and LogError records failures in LastError.
 */
using Oblafen.Historian.ClientAccess.API;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.ServiceModel;
using System.ServiceModel.Security;

namespace ZendeLia
{
    public class GEOblafenHistorian : IHistorian
    {
        /// <summary>
        /// The single connection used by every query; methods test both null and IsConnected before
        /// touching it.
        /// </summary>
        private ServerConnection _serverConn;
        /// <summary>
        /// Set by RequestCancel and polled between pages and result rows in GetSnapshot and
        /// GetValues; whichever of them sees it true clears it and returns an empty result.
        /// </summary>
        private bool _requestCancel;
        /// <summary>
        /// Starts as an empty string rather than null, and is set only after a successful open, to
        /// the given user name or the current Windows identity name.
        /// </summary>
        private string _loggedInUser = "";
        /// <summary>
        /// The last non-blank server name passed to Connect; the reconnect handlers reuse it.
        /// </summary>
        private string _server;
        /// <summary>
        /// Null until the first Connect, then Connected, Disconnected, Closed or Faulted, set by
        /// Connect, Disconnect and the two event handlers.
        /// </summary>
        private string _status;
        private string _lastError;

        /// <summary>
        /// Gets the type of the historian.
        /// </summary>
        /// <value>The type of the historian.</value>
        public HistorianTypeEnum HistorianType => HistorianTypeEnum.GE_Oblafen;

        /// <summary>
        /// Gets the name of the server.
        /// </summary>
        /// <value>The name of the server.</value>
        public string Server => _server;

        /// <summary>
        /// Gets the name of the logged in user.
        /// </summary>
        /// <value>The name of the logged in user.</value>
        public string LoggedInUser => _loggedInUser;

        /// <summary>
        /// Gets the status of the current Historian connection.
        /// </summary>
        /// <value>The status.</value>
        public string Status => _status;

        /// <summary>
        /// Gets the last error.
        /// </summary>
        /// <value>The last error.</value>
        public string LastError => _lastError;

        #region Public methods

        /// <summary>
        /// Log into the server using default Windows authentication credentials.
        /// </summary>
        /// <returns></returns>
        public bool Connect(string Server)
        {
            // Call the overloaded Connect method, passing null for the user name
            // and password. This will cause Windows authentication to be used.
            return Connect(Server, null, null);
        }

        /// <summary>
        /// Log into the server using specified authentication credentials.
        /// </summary>
        /// <param name="Server"></param>
        /// <param name="Username"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public bool Connect(string Server, SecureString Username, SecureString Password)
        {
            // Skips reopening when already connected to the same server, compared
            // case-insensitively, as the same user, compared after Decrypt.
            if (IsConnected() && _server.Equals(Server, StringComparison.OrdinalIgnoreCase) && _loggedInUser.Equals(Username.Decrypt(), StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            //Fill the default properties for the connection to the Historian server
            var ConnProps = new ConnectionProperties();
            // Open, close and send timeouts are each one minute (0 hours, 1 minute, 0 seconds).
            ConnProps.OpenTimeout = new TimeSpan(0, 1, 0);
            ConnProps.CloseTimeout = new TimeSpan(0, 1, 0);
            ConnProps.SendTimeout = new TimeSpan(0, 1, 0);
            ConnProps.ReliableSessionEnabled = false;
            ConnProps.ServerCertificateValidationMode = CertificateValidationMode.ChainTrust;

            // A blank server name leaves ServerHostName unset and keeps the previous _server
            // value.
            if (!string.IsNullOrWhiteSpace(Server))
            {
                _server = Server;
                ConnProps.ServerHostName = Server;
            }

            //Add the user credentials if specified. Otherwise Windows authentication will be used.
            if (Username != null && Username.Length > 0)
            {
                ConnProps.Username = Username.Decrypt();
            }

            // The password is set independently of the user name, so either can be passed on
            // alone.
            if (Password != null && Password.Length > 0)
            {
                ConnProps.Password = Password.Decrypt();
            }


            //Get the identity name of the user that connects: the specified user name, or the current Windows user
            string loggedInUsername = "";

            if (string.IsNullOrWhiteSpace(ConnProps.Username))
            {
                loggedInUsername = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
            }
            else
            {
                loggedInUsername = ConnProps.Username;
            }

            //Open a connection to the Historian server, closing any connection opened before
            Disconnect();
            // A fresh ServerConnection is built from these properties each time, after Disconnect
            // has closed and disposed any previous one.
            _serverConn = new ServerConnection(ConnProps);

            // Only MessageSecurityException is caught here and logged as a login failure; any
            // other exception from Connect propagates to the caller.
            try
            {
                _serverConn.Connect();
            }
            catch (MessageSecurityException ex)
            {
                LogError($"Login failed for user '{loggedInUsername}':  {ex.InnerException}");
            }

            // Success is judged by IsConnected, not by the absence of an exception, so a caught
            // login failure falls through to the failure branch.
            if (_serverConn.IsConnected())
            {
                _loggedInUser = loggedInUsername;
                _status = "Connected";
                // Handlers are attached only after a successful open, and Disconnect detaches them
                // before closing.
                _serverConn.Closed += serverConn_Closed;
                _serverConn.Faulted += serverConn_Faulted;
            }
            else
            {
                LogError($"Failed to open connection to server '{Server}'");
                // Tears down the unusable connection object, which also sets the status to
                // Disconnected, before returning false.
                Disconnect();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Disconnect from the GE Oblafen server.
        /// </summary>
        /// <returns></returns>
        public bool Disconnect()
        {
            // With no connection ever made there is nothing to close, which counts as success.
            if (_serverConn == null) return true;

            // A deliberate close must not reconnect.
            _serverConn.Closed -= serverConn_Closed;
            _serverConn.Faulted -= serverConn_Faulted;
            // The status becomes Disconnected before closing, even if the close then throws.
            _status = "Disconnected";

            try
            {
                //Close the connection and check the status
                _serverConn.Disconnect();
                // True is returned only when the connection no longer reports itself connected
                // after Disconnect; it is disposed either way on this path.
                var result = _serverConn.IsConnected();

                //Dispose of the server object
                _serverConn.Dispose();

                return !result;
            }
            catch (Exception)
            {
                //ignore exception - happens when disconnecting while a callback is occurring
            }

            // Reached only when closing or disposing threw; the exception is swallowed and false
            // reported.
            return false;
        }

        /// <summary>
        /// Determines whether a connection has previously been established.
        /// </summary>
        /// <returns>True if a connection is already established, False otherwise.</returns>
        public bool IsConnected()
        {
            if (this._serverConn == null)
            {
                return false;
            }

            return this._serverConn.IsConnected();
        }

        /// <summary>
        /// Retrieve the most recent value from a tag
        /// </summary>
        /// <param name="TagName">Name of the tag to query.</param>
        /// <returns>A new <see cref="HistorianData" /> entry with the most recent value.</returns>
        public HistorianData GetSnapshot(string TagName)
        {
            // Returns an empty HistorianData when not connected, when cancelled, or when no
            // samples come back.
            if (_serverConn != null && IsConnected())
            {
                // A current-value query for one tag, asking for time, value and quality, 500
                // samples per page.
                DataQueryParams Query = new CurrentValueQuery(new string[] { TagName }) { PageSize = 500, Fields = DataFields.Time | DataFields.Value | DataFields.Quality };
                var Samples = new DataSet();
                bool res;

                do
                {
                    if (_requestCancel)
                    {
                        ResetCancelFlag();
                        return new HistorianData();
                    }

                    // Query advances Query by ref to the next page and returns true while more
                    // remain; each page is merged into Samples.
                    res = _serverConn.IData.Query(ref Query, out var qrySamples, out var ItemErrors);
                    Samples.AddRange(qrySamples);

                } while (res);

                // Time, value and quality are read from one position of the tag's series, with
                // quality mapped through ResolveDataQuality.
                if (Samples.Count > 0)
                {
                    return new HistorianData(
                        Samples[TagName].GetTime(Samples.Count - 1),
                        Samples[TagName].GetValue(Samples.Count - 1),
                        ResolveDataQuality(Samples[TagName].GetQuality(Samples.Count - 1)));
                }
            }
            return new HistorianData();
        }

        /// <summary>
        /// Retrieve one or more values from a tag.
        /// </summary>
        /// <param name="TagName">Name of the tag to query.</param>
        /// <param name="StartDate">Start date for query.</param>
        /// <param name="EndDate">End date for query.</param>
        /// <param name="Resolution">Data resolution or "resample rate".</param>
        /// <param name="SummaryType">Summary type - typically only when resampling.</param>
        /// <param name="ReturnBadQuality">if set to <c>true</c> [return bad quality].</param>
        /// <returns></returns>
        public List<HistorianData> GetValues(string TagName, DateTime StartDate, DateTime EndDate, Resolution Resolution, SummaryType SummaryType, bool ReturnBadQuality = false)
        {
            // Stays empty when not connected; a cancel returns a new empty list instead, dropping
            // rows converted so far.
            var ReturnVals = new List<HistorianData>();

            if (_serverConn != null && IsConnected())
            {
                // The calculation mode comes from ResolveSummaryType; Raw maps to Undefined and
                // switches sampling to RawByNumber instead of Calculated.
                DataQueryParams Query = new CalculatedQuery(ResolveSummaryType(SummaryType), new string[] { TagName })
                {
                    // NumberOfSamples comes from ResolveNumResults, e.g. 6 hours at a resolution
                    // whose integer value is 60 gives 360 / 60 = 6; start and end are sent as UTC.
                    Criteria = { BackwardTimeOrder = false, NumberOfSamples = (uint)ResolveNumResults(StartDate, EndDate, Resolution), SamplingMode = (SummaryType == SummaryType.Raw) ? DataCriteria.SamplingModeType.RawByNumber : DataCriteria.SamplingModeType.Calculated, Start = StartDate.ToUniversalTime(), End = EndDate.ToUniversalTime() },
                    Fields = DataFields.Value | DataFields.Time | DataFields.Quality | DataFields.Comment,
                    PageSize = 100
                };

                var Samples = new DataSet();
                bool res;

                // Same paging as GetSnapshot, 100 samples per page, with the cancel flag checked
                // before each page.
                do
                {
                    if (_requestCancel)
                    {
                        ResetCancelFlag();
                        return new List<HistorianData>();
                    }

                    res = _serverConn.IData.Query(ref Query, out var qrySamples, out var ItemErrors);
                    Samples.AddRange(qrySamples);

                } while (res);


                // Only series whose key equals TagName exactly, case-sensitively, are converted.
                foreach (var ds in Samples.Where(x => x.Key.Equals(TagName)))
                {
                    for (int i = 0; i < ds.Value.Count(); i++)
                    {
                        // Cancel is also checked per row, so a long conversion can stop midway.
                        if (_requestCancel)
                        {
                            ResetCancelFlag();
                            return new List<HistorianData>();
                        }

                        var vals = new HistorianData();

                        // Daily samples are moved back one day after conversion to local time, so
                        // a sample stamped at midnight opening one day is reported under the
                        // previous day.
                        if (Resolution == Resolution.Daily)
                        {
                            vals.Date = ds.Value.GetTime(i).ToLocalTime().AddDays(-1);
                        }
                        else
                        {
                            vals.Date = ds.Value.GetTime(i).ToLocalTime();
                        }

                        // Bad-quality samples are dropped unless ReturnBadQuality is set; Good,
                        // Uncertain and NotSet are kept.
                        var quality = ResolveDataQuality(ds.Value.GetQuality(i));

                        if(quality != HistorianData.DataQuality.Bad || ReturnBadQuality)
                        {
                            vals.Quality = quality;
                            vals.Value = ds.Value.GetValue(i);
                            ReturnVals.Add(vals);
                        }
                    }
                }
            }
            return ReturnVals;
        }

        /// <summary>
        /// Writes one or more values to a tag
        /// </summary>
        /// <param name="TagName"></param>
        /// <param name="DatedValues"></param>
        public void WriteValues(string TagName, Dictionary<DateTime, object> DatedValues)
        {
            // The first non-null value fixes the element type; a null dictionary, an empty one or
            // one holding only nulls writes nothing.
            var first = DatedValues?.Values.FirstOrDefault(v => v != null);
            if (_serverConn == null || !IsConnected() || first == null)
            {
                return;
            }

            // One series of the values' own type (that of the first value), in time order, with
            // times in UTC and good quality.
            var type = first.GetType();
            // The series is created by reflection, e.g. a double first value gives
            // DataSamples<double>.
            var Samples = (IDataSamples)Activator.CreateInstance(typeof(DataSamples<>).MakeGenericType(type));
            int index = 0;

            // Null values are skipped and the rest written in ascending time order; index counts
            // only written samples, so each quality lines up with its time and value.
            foreach (var dated in DatedValues.Where(x => x.Value != null).OrderBy(x => x.Key))
            {
                Samples.AddTime(dated.Key.ToUniversalTime());
                // Values of another type go through Convert.ChangeType, e.g. an int 5 in a double
                // series becomes 5.0; a value that cannot convert throws before anything is sent.
                Samples.AddValue(type.IsInstanceOfType(dated.Value) ? dated.Value : Convert.ChangeType(dated.Value, type));
                Samples.AddQuality(index++, DataQuality.Good);
            }

            // All samples go in one Add call; per-tag failures in ItemErrors are logged rather
            // than thrown, and LastError keeps the last one.
            _serverConn.IData.Add(new DataSet(TagName, Samples), false, out var ItemErrors);

            foreach (var error in ItemErrors)
            {
                LogError($"Failed to write values to tag '{error.Key}': {error.Value}");
            }
        }

        /// <summary>
        /// Gets a list of valid tag names from the server.
        /// </summary>
        /// <returns></returns>
        public string[] GetTagList()
        {
            // Gathers all analog, non-internal tags matching the mask "*", 100 per page, until
            // Query reports no further pages.
            var ret = new List<Tag>();

            if (_serverConn != null && IsConnected())
            {
                var TagQuery = new TagQueryParams
                {
                    Categories = Tag.Categories.Analog,
                    Criteria = { TagnameMask = "*" },
                    IncludeInternal = false,
                    PageSize = 100
                };

                bool result;

                do
                {
                    result = _serverConn.ITags.Query(ref TagQuery, out var Tags);
                    ret.AddRange(Tags);
                }
                while (result);
            }

            // Blank names are dropped; with no connection or no tags an empty array comes back.
            if (ret.Count > 0)
            {
                var list = new List<string>();

                for (int i = 0; i < ret.Count; i++)
                {
                    if (!string.IsNullOrWhiteSpace(ret[i].Name))
                    {
                        list.Add(ret[i].Name);
                    }
                }
                return list.ToArray();
            }
            return new string[0];
        }

        /// <summary>
        /// Looks up analog, non-internal tags using TagName as the mask: exactly one match gives
        /// true, none or no connection gives false, and several throw, so a name that acts as a
        /// wider mask such as "*" can throw; TagName is passed by ref but not reassigned here.
        /// </summary>
        public bool TagExists(ref string TagName)
        {
            if (_serverConn != null && IsConnected())
            {
                var TagQuery = new TagQueryParams
                {
                    Categories = Tag.Categories.Analog,
                    Criteria = { TagnameMask = TagName },
                    IncludeInternal = false,
                    PageSize = 200
                };

                var allTags = new List<Tag>();
                bool result;

                do
                {
                    result = _serverConn.ITags.Query(ref TagQuery, out var Tags);
                    allTags.AddRange(Tags);
                }
                while (result);

                if (allTags.Count == 1)
                {
                    return true;
                }
                else if (allTags.Count > 1)
                {
                    throw new InvalidOperationException($"{nameof(GEOblafenHistorian)}::{nameof(TagExists)} found multiple entries for '{TagName}'.");
                }

            }
            return false;
        }

        /// <summary>
        /// Gets the tag information for one or more tags.
        /// </summary>
        /// <param name="TagNames">List of tag names.</param>
        /// <returns>List of entries containing the tag metadata</returns>
        public List<TagInfo> GetTagInfo(params string[] TagNames)
        {
            // Each name gets a single Query call with no paging loop; one match adds a TagInfo
            // with server, name, description and data type text, any other count throws
            // InvalidOperationException, and that aborts the whole call.
            var ret = new List<TagInfo>();

            if (_serverConn != null && IsConnected())
            {
                foreach (var tagName in TagNames)
                {
                    var TagQuery = new TagQueryParams
                    {
                        Categories = Tag.Categories.Analog,
                        Criteria = { TagnameMask = tagName },
                        IncludeInternal = false
                    };

                    _serverConn.ITags.Query(ref TagQuery, out var Tags);

                    if (Tags.Count == 1)
                    {
                        var info = new TagInfo
                        {
                            Server = _server,
                            Name = Tags[0].Name,
                            Description = Tags[0].Description,
                            DataType = Tags[0].DataType.ToString()
                        };
                        ret.Add(info);
                    }
                    else
                    {
                        throw new InvalidOperationException($"{nameof(GEOblafenHistorian)}::{nameof(GetTagInfo)} found multiple entries for '{tagName}'.");
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Same single-page lookup as GetTagInfo, returning the Tag itself; null only when not
        /// connected, otherwise the one match or an exception.
        /// </summary>
        private Tag GetTagObject(string tagName)
        {
            if (_serverConn != null && IsConnected())
            {
                var TagQuery = new TagQueryParams
                {
                    Categories = Tag.Categories.Analog,
                    Criteria = { TagnameMask = tagName },
                    IncludeInternal = false
                };

                _serverConn.ITags.Query(ref TagQuery, out var Tags);

                if (Tags.Count == 1)
                {
                    return Tags[0];
                }
                else
                {
                    throw new InvalidOperationException($"{nameof(GEOblafenHistorian)}::{nameof(GetTagInfo)} found multiple entries for '{tagName}'.");
                }
            }
            return null;
        }

        /// <summary>
        /// Flattens chosen tag properties into label and value pairs, enum-like ones through
        /// GetDescription and the rest through ToString or as they are; empty when not connected,
        /// while a lookup that does not find exactly one tag throws from GetTagObject.
        /// </summary>
        public Dictionary<string, string> GetInfoItems(string TagName)
        {
            var ret = new Dictionary<string, string>();

            var Item = GetTagObject(TagName);

            if (Item != null)
            {
                ret.Add("Calculation", Item.Calculation);
                ret.Add("Collection Disabled", Item.CollectionDisabled.ToString());
                ret.Add("Collection Interval", Item.CollectionInterval.ToString());
                ret.Add("Collection Type", Item.CollectionType.GetDescription());
                ret.Add("Collector Name", Item.CollectorName);
                ret.Add("Collector Type", Item.CollectorType.GetDescription());
                ret.Add("Comment", Item.Comment);
                ret.Add("Data Store Name", Item.DataStoreName);
                ret.Add("Data Type", Item.DataType.GetDescription());
                ret.Add("Description", Item.Description);
                ret.Add("Engineering Units", Item.EngineeringUnits);
                ret.Add("General1", Item.General1);
                ret.Add("General2", Item.General2);
                ret.Add("General3", Item.General3);
                ret.Add("General4", Item.General4);
                ret.Add("General5", Item.General5);
                ret.Add("Input Scaling", Item.InputScaling.ToString());
                ret.Add("User-defined Type Name", Item.UserDefinedTypeName);
            }
            return ret;
        }

        /// <summary>
        /// Parses the server's ServerVersion text; no connection, a null configuration or
        /// unparseable text gives new Version(), that is 0.0.
        /// </summary>
        public Version GetServerVersion()
        {
            if (IsConnected())
            {
                var configInfo = _serverConn.IServer.GetConfiguration();

                if (configInfo != null && Version.TryParse(configInfo.ServerVersion, out var serverVersion))
                {
                    return serverVersion;
                }
            }

            return new Version();
        }

        /// <summary>
        /// Returns the version text unparsed, or an empty string without a connection or
        /// configuration.
        /// </summary>
        public string GetServerVersionString()
        {
            var configInfo = IsConnected() ? _serverConn.IServer.GetConfiguration() : null;

            if (configInfo != null)
            {
                return configInfo.ServerVersion;
            }
            return "";
        }

        /// <summary>
        /// Only raises the flag; a running GetSnapshot or GetValues loop stops at its next check
        /// and clears it, and if none is running the next such call returns empty at once.
        /// </summary>
        public void RequestCancel()
        {
            _requestCancel = true;
        }

        public void ResetCancelFlag()
        {
            _requestCancel = false;
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Resolves the Oblafen DataQuality enum object into an ZendeLia DataQuality enum.
        /// </summary>
        /// <param name="Quality">The IDataQuality object as returned as part of the IDataSamples interface.</param>
        /// <returns></returns>
        private HistorianData.DataQuality ResolveDataQuality(IDataQuality Quality)
        {
            // Tested in the order good, uncertain, bad; a null quality or one matching none of
            // them yields NotSet.
            if (Quality != null)
            {
                if (Quality.IsGood())
                {
                    return HistorianData.DataQuality.Good;
                }
                else if (Quality.IsUncertain())
                {
                    return HistorianData.DataQuality.Uncertain;
                }
                else if (Quality.IsBad())
                {
                    return HistorianData.DataQuality.Bad;
                }
            }

            return HistorianData.DataQuality.NotSet;
        }

        /// <summary>
        /// Any summary type not listed here, including Raw, maps to no calculation mode (Undefined).
        /// </summary>
        private DataCriteria.CalculationModeType ResolveSummaryType(SummaryType Summary)
        {
            switch (Summary)
            {
                case SummaryType.Minimum:
                    return DataCriteria.CalculationModeType.Minimum;
                case SummaryType.StdDev:
                    return DataCriteria.CalculationModeType.StandardDeviation;
                case SummaryType.Max:
                    return DataCriteria.CalculationModeType.Maximum;
                case SummaryType.Avg:
                    return DataCriteria.CalculationModeType.Average;
                default:
                    return DataCriteria.CalculationModeType.Undefined;
            }
        }

        /// <summary>
        /// Daily counts whole calendar days between the dates, e.g. 10:00 on one day to 09:00 three
        /// days later gives 3; other resolutions divide elapsed minutes by the enum's integer value
        /// and round, e.g. 100 minutes at a value of 15 gives 6.67, rounded to 7.
        /// </summary>
        private int ResolveNumResults(DateTime StartDate, DateTime EndDate, Resolution Resolution)
        {
            int ret = -1;

            if (Resolution == Resolution.Daily)
            {
                ret = (EndDate.Date - StartDate.Date).Days;
            }
            else
            {
                ret = Convert.ToInt32((EndDate - StartDate).TotalMinutes / (int)Resolution);
            }

            return ret;
        }

        /// <summary>
        /// Runs when the connection closes while still hooked: the status becomes Closed, the old
        /// connection is disconnected and Connect is retried with the stored server and no
        /// credentials, so Windows authentication is used; errors are logged, not thrown.
        /// </summary>
        private void serverConn_Closed(object sender, EventArgs e)
        {
            _status = "Closed";
            HistorianLogger.WriteToLog(HistorianType, "Connection to server was closed.", HistorianLogEntryType.Warning);
            HistorianLogger.WriteToLog(HistorianType, "Attempting to reconnect...", HistorianLogEntryType.Warning);

            try
            {
                _serverConn.Disconnect();

                if (true == Connect(_server, null, null))
                {
                    HistorianLogger.WriteToLog(HistorianType, "Reconnection successful", HistorianLogEntryType.Event);
                }
                else
                {
                    LogError("Reconnection failed");
                }
            }
            catch (Exception ex)
            {
                LogError("Error occurred in reconnection attempt:\n" + ex.ToString());
            }
        }
        /// <summary>
        /// Same reconnect sequence as serverConn_Closed, for a faulted connection, with the status
        /// set to Faulted.
        /// </summary>
        private void serverConn_Faulted(object sender, EventArgs e)
        {
            _status = "Faulted";
            HistorianLogger.WriteToLog(HistorianType, "Connection to server faulted.", HistorianLogEntryType.Warning);
            HistorianLogger.WriteToLog(HistorianType, "Attempting to reconnect...", HistorianLogEntryType.Warning);

            try
            {
                _serverConn.Disconnect();

                if (true == Connect(_server, null, null))
                {
                    HistorianLogger.WriteToLog(HistorianType, "Reconnection successful", HistorianLogEntryType.Event);
                }
                else
                {
                    LogError("Reconnection failed");
                }
            }
            catch (Exception ex)
            {
                LogError("Error occurred in reconnection attempt:\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Logs an error and keeps it as <see cref="LastError"/>.
        /// </summary>
        private void LogError(string message)
        {
            // Each new error overwrites the previous one.
            _lastError = message;
            HistorianLogger.WriteToLog(HistorianType, message, HistorianLogEntryType.Error);
        }

        #endregion Private methods
    }
}
