/*
 * Internal choice between reading and setting the barred state.
 */
namespace DALSARIO.Communication.ExtraInfo
{
    internal enum FileOperationType
    {
        Read,
        SetToBarred,
    }
}
