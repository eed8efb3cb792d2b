/*
 * Declares an empty class with no fields or behavior.
 */
namespace DALSARIO.Utilities.Logs
{
    public class LogTimeEntry
    {
    }
}
