/*
 * Declares the members a historian adapter offers: read-only connection state, connecting with or
 * without credentials, snapshot and ranged reads, dated writes, tag lookup, server version and a
 * cancel flag.
 */
using System;
using System.Collections.Generic;
using System.Security;

namespace ZendeLia
{
    /// <summary>
    /// The program's historian abstraction; each historian product plugs in through it.
    /// </summary>
    public interface IHistorian
    {
        HistorianTypeEnum HistorianType { get; }
        string Server { get; }
        string LoggedInUser { get; }
        string Status { get; }
        string LastError { get; }

        bool Connect(string Server);
        bool Connect(string Server, SecureString Username, SecureString Password);
        bool Disconnect();
        bool IsConnected();
        HistorianData GetSnapshot(string TagName);
        /// <summary>
        /// ReturnBadQuality is optional; a call that leaves it out passes false.
        /// </summary>
        List<HistorianData> GetValues(string TagName, DateTime StartDate, DateTime EndDate, Resolution Resolution, SummaryType SummaryType, bool ReturnBadQuality = false);
        void WriteValues(string TagName, Dictionary<DateTime, object> DatedValues);
        string[] GetTagList();
        /// <summary>
        /// TagName is passed by ref, so an implementation can hand a different name back to the
        /// caller.
        /// </summary>
        bool TagExists(ref string TagName);
        List<TagInfo> GetTagInfo(params string[] TagNames);
        Dictionary<string, string> GetInfoItems(string TagName);
        Version GetServerVersion();
        string GetServerVersionString();
        void RequestCancel();
        void ResetCancelFlag();
    }
}
