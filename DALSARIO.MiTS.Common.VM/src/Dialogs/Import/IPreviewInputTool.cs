namespace DALSARIO.MiTS.Common.VM.Dialogs.Import
{
    /// <summary>
    /// The input tool that the import preview runs, for example the one that picks the origin.
    /// </summary>
    public interface IPreviewInputTool
    {
    }
}
