namespace DALSARIO.Utilities.Logs
{
    /// <summary>
    /// Categories that callers log under; the name is the category text.
    /// </summary>
    public enum LogCategory
    {
        General,
        Error,
    }
}
