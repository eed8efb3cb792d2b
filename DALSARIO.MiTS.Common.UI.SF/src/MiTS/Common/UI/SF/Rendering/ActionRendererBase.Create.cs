using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering;

public abstract partial class ActionRendererBase
{
    /// <summary>
    /// A figure set up with the document's defaults but not added to the drawing; the renderer
    /// draws it over the drawing once it is put in Figures.
    /// </summary>
    protected T Create<T>() where T : vdFigure, new()
    {
        var figure = new T();
        figure.SetUnRegisterDocument(Document);
        figure.setDocumentDefaults();
        return figure;
    }
}
