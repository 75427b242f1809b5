using System;

namespace ZendeLia
{
    /// <summary>
    /// The program's historian log: one line per entry on standard error.
    /// </summary>
    public static class HistorianLogger
    {
        public static void WriteToLog(HistorianTypeEnum Historian, string Message, HistorianLogEntryType EntryType)
        {
            Console.Error.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {Historian} {EntryType}: {Message}");
        }
    }
}
