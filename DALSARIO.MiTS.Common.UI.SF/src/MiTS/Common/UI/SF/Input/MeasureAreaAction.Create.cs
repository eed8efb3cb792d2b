using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public partial class MeasureAreaAction
    {
        /// <summary>A figure set up with the document's defaults; it is drawn as a preview, not added to the drawing.</summary>
        private T Create<T>() where T : vdFigure, new()
        {
            var figure = new T();
            figure.SetUnRegisterDocument(Document);
            figure.setDocumentDefaults();
            return figure;
        }
    }
}
