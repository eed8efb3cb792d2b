namespace DALSARIO.MiTS.Common.VM.Renderers
{
    /// <summary>
    /// A renderer or tool that a drawing document shows; the view picks its counterpart by the
    /// extension's type.
    /// </summary>
    public interface IDocumentVMExtension
    {
    }
}
