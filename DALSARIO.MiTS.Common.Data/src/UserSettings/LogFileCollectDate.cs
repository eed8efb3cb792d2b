namespace DALSARIO.MiTS.Common.Data.UserSettings
{
    /// <summary>
    /// How far back the log files included in a backup reach.
    /// </summary>
    public enum LogFileCollectDate
    {
        SixMonth,
    }
}
