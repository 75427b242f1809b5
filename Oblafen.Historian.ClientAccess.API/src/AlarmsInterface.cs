using System.Linq;
using System;
using System.ServiceModel;

namespace Oblafen.Historian.ClientAccess.API
{
    /// <summary>
    /// Alarm type enumeration specifies the possible types of alarm,both online and offline, 
    /// that the historian supports.
    /// </summary>
    public enum AlarmType
    {
        /// <summary>Indicates an alarm definition used to pass through simple events or alarms from control and collector clients.</summary>
        Simple = 0x0001,
        /// <summary>Indicates a alarm definition used for tracking purposes in IH becomes acknowledged in transitions.</summary>
        Tracking = 0x0002,
        /// <summary>Indicates a alarm definition used to pass through complex OPC alarms from AE clients and OPC collectors.</summary>
        Condition = 0x0004,
        /// <summary>Indicates an offline history alarm where the source is a OPC collector that supports AE events.</summary>
        ConditionHist = 0x0008,
        /// <summary>Indicates that the alarm event occurred on IH server while it was off line and it syncs up with Archive time.</summary>
        Offline = 0x0010,
        /// <summary>Indicate an offline history alarm where the source is an alarm tag transition that has tracking after the alarm transition.</summary>
        TrackingHist = 0x0020,
        /// <summary>Indicate an offline history alarm where the source is an OPC collector AE datasource change alarm.</summary>
        DatasourceChange = 0x0040
    }

    /// <summary>
    /// AlarmBackupResponseHandler
    /// </summary>
    /// <param name="final"></param>
    /// <param name="status"></param>
    public delegate void AlarmBackupResponseHandler(bool final, Status status);

    /// <summary>
    /// AlarmQueryResponseHandler
    /// </summary>
    /// <param name="final"></param>
    /// <param name="alarmNotificationInfo"></param>
    /// <param name="numAlarms"></param>
    public delegate void AlarmQueryResponseHandler(bool final, AlarmNotificationInfo alarmNotificationInfo, int numAlarms);

    /// <summary>
    /// AlarmInterface
    /// </summary>
    public interface IAlarms
    {
        /// <summary>Occurs when an alarm result is received in response to an Open Alarm Recordset query in which autoSubmitReplies was set to true.</summary>
        event AlarmQueryResponseHandler AlarmQueryResponseEvent;

        /// <summary>
        /// Occurs when the Backup method completes on the server.
        /// </summary>
        event AlarmBackupResponseHandler AlarmBackupResponseEvent;

        /// <summary>Sends an notification to the server.</summary>
        /// <param name="notificationInfo" > The notification to send to the server.  The client can submit bulk added records at once.</param>
        void Add(AlarmNotificationInfo notificationInfo);

        /// <summary>Sends an open alarm query to the server, causing an alarm query callback on the client if autoSubmitReplies is true.</summary>
        /// <param name="recordsetInfo">Information about the query to open.</param>
        void Query(AlarmOpenRecordSetInfo recordsetInfo);

        /// <summary>Requests the server to delete the alarm transition records within the specified time period and optionally send the records to a backup file.</summary>
        /// <param name="backupFileName">The file name where the Historian alarms are being read from</param>
        /// <param name="shouldZipAlarms">Indicates whether or not the backup gets zipped up. True indicates that the backup should be zipped.</param>
        /// <param name="startTime">The time the backup to start.</param>
        /// <param name="endTime">The time the backup to end</param>
        /// <remarks>Alarm Backup completion can be determined by listening for the <seealso cref="AlarmBackupResponseEvent"/></remarks>
        void Delete(string backupFileName, bool shouldZipAlarms, DateTime startTime, DateTime endTime);

        /// <summary>Requests the server to delete the alarm transition records with the specified Ids.</summary>
        /// <param name="alarmIds"> A identifier list that references the alarm transition records in the historian database.</param>
		void DeleteByAlarmsId(int[] alarmIds);

        /// <summary>Sends a request to the server to make a backup of all current alarm configurations and all current alarm records within the specified time period.</summary>
        /// <param name="backupFileName">Indicates a file where the alarm transition history is written to.</param>
        /// <param name="startTime">Indicates the earliest time of alarm transition records to backup.</param>
        /// <param name="endTime">Indicates the latest time of alarm transition records to backup.</param>
        /// <remarks>Alarm Backup completion can be determined by listening for the <seealso cref="AlarmBackupResponseEvent"/></remarks>
        void Backup(String backupFileName, DateTime startTime, DateTime endTime);

        /// <summary>Sends a request to the server to restore all alarm configurations and all alarm records from the specified backup file..</summary>
        /// <param name="restoreFileName">Indicates a file where the alarm transition history is read from.</param>
        void Restore(string restoreFileName);

    }

}
