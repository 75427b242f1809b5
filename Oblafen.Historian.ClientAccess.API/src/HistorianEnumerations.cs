using System;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>Data Field enumeration used to determine to what are the appropriate fields for a given reduced set of fields.
    /// This enumeration is used for data queries and data bindings, to customize the result set and the bound data respectively.</summary>
    [Flags]
    public enum DataFields
    {
        /// <summary>Indicates the time field</summary>
        Time = 0x1,
        /// <summary>Indicates the value field</summary>
        Value = 0x2,
        /// <summary>Indicates the quality field</summary>
        Quality = 0x4,
        /// <summary>Indicates the comment field</summary> 
        Comment = 0x8,
        /// <summary>Indicates all fields</summary>
        All = (Time | Value | Quality | Comment)
    }

    /// <summary>
    /// Quality Status values. The four quality states are: OpcBad, OpcUncertain, OpcNA, and OpcGood. The hexadecimal
    /// integer values are documented in the historian interface specification.
    /// </summary>
    public enum QualityStatus
    {
        /// <summary>The quality is bad</summary>
        OPCBad = 0,
        /// <summary>The quality is uncertain</summary>
        OPCUncertain = 1,
        /// <summary>The quality is not available</summary>
        OPCNA = 2,
        /// <summary>The quality is good</summary>
        OPCGood = 3
    }

    /// <summary>
    /// Certificate validation modes.
    /// </summary>
    public enum CertificateValidationMode
    {
        /// <summary>No validation</summary>
        None = 0,
        /// <summary>Peer trust</summary>
        PeerTrust = 1,
        /// <summary>Chain trust</summary>
        ChainTrust = 2,
        /// <summary>Peer or chain trust</summary>
        PeerOrChainTrust = 3
    }

    /// <summary>
    /// Kind of change reported by a changed event.
    /// </summary>
    public enum ChangeType
    {
        /// <summary>An item was added</summary>
        Added = 1,
        /// <summary>An item was deleted</summary>
        Deleted = 2,
        /// <summary>An item was modified</summary>
        Modified = 3,
        /// <summary>An item was renamed</summary>
        Renamed = 4
    }

    /// <summary>
    /// Status codes returned by the server.
    /// </summary>
    public enum Status
    {
        /// <summary>
        /// Zero means success and every failure is negative, so code may test status &lt; 0. The
        /// values travel across the wire, so existing numbers must not be reused or renumbered.
        /// </summary>
        Success = 0,
        Failed = -1,
        Timeout = -2,
        NotConnected = -3,
        CollectorNotFound = -4,
        NotSupported = -5,
        DuplicateData = -6,
        InvalidUsername = -7,
        AccessDenied = -8,
        WriteInFuture = -9,
        WriteArchiveOffline = -10,
        WriteArchiveReadonly = -11,
        WriteOutsideActiveRange = -12,
        WriteNoArchiveAvailable = -13,
        InvalidTagname = -14,
        LicensedTagCountExceeded = -15,
        LicensedConnectionCountExceeded = -16,
        InternalLicenseError = -17,
        NoValue = -18,
        DuplicateCollector = -19,
        NotLicensed = -20,
        CircularReference = -21,
        BackupInsufficientSpace = -22,
        InvalidServerVersion = -23,
        QueryResultSizeExceeded = -24,
        DeleteOutsideActiveRange = -25,
        AlarmArchiverUnavailable = -26,
        ArgumentException = -27,
        ArgumentNullException = -28,
        ArgumentOutOfRangeException = -29,
        InvalidEnumeratedSet = -30,
        InvalidDataStore = -31,
        NotPermitted = -32,
        InvalidCustomDataType = -33
    }
}
