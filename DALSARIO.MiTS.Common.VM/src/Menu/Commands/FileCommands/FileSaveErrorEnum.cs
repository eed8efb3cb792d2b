/*
 * Names the kinds of I/O failure a file save can report, after the matching .NET exceptions.
 */
namespace DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands
{
    public enum FileSaveErrorEnum
    {
        UnauthorizedAccessException,
        PathTooLongException,
        GeneralIOException,
        DirectoryNotFoundException
    }
}
