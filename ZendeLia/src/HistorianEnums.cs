namespace ZendeLia
{
    public enum HistorianTypeEnum
    {
        GE_Oblafen
    }

    /// <summary>
    /// Sample spacing of a history read. Every member but Daily is its number of minutes per
    /// sample; Daily counts calendar days.
    /// </summary>
    public enum Resolution
    {
        Minute = 1,
        FifteenMinutes = 15,
        Hourly = 60,
        Daily = 1440
    }

    public enum SummaryType
    {
        Raw,
        Minimum,
        Max,
        Avg,
        StdDev
    }

    public enum HistorianLogEntryType
    {
        Error,
        Warning,
        Event
    }
}
