namespace DALSARIO.MiTS.Common.UI.SF.WpfUtilities
{
    /// <summary>A host of a drawing control other than the framed one; the hotkeys treat both alike.</summary>
    public class VDrawWrapper : WinFormHostEx
    {
    }
}
