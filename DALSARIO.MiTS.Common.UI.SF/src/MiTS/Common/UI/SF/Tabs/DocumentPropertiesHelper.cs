/*
 * Mirrors four drawing aids of a VectorDraw document (ortho, object snap, polar tracking and polar
 * angle) into an InputDocumentProperties object that the UI can bind to. The constructor copies
 * the document's current values once. After that, changes flow one way only, from Data back into
 * the document, through the PropertyChanged handler.
 */
using DALSARIO.MiTS.Common.VM.Various;
using System.ComponentModel;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
  public class DocumentPropertiesHelper
  {
    /// <summary>
    /// Uses a vdInputProvider built on the same document as the input provider.
    /// </summary>
    public DocumentPropertiesHelper ( vdDocument document ) : this( document, new vdInputProvider( document ) )
    {
    }

    public DocumentPropertiesHelper ( vdDocument document, IUserInputProvider inputProvider )
    {
      Document = document;
      var data = new InputDocumentProperties(inputProvider)
      {
        Ortho = Document.OrthoMode,
        OSnapActive = !Document.osnapMode.HasFlag(OsnapMode.DISABLE),
        Polar = Document.PolarTrack,
        PolarAngle = Document.PolarTrackAngle
      };
      // Subscribed after the initial values are assigned, so that filling the object does not
      // write back into the document.
      data.PropertyChanged += OnDocumentPropertyChanged;
      Data = data;
    }

    private vdDocument Document { get; }

    public InputDocumentProperties Data { get; }

    private void OnDocumentPropertyChanged ( object sender, PropertyChangedEventArgs e )
    {
      var data = (InputDocumentProperties)sender;
      if (e.PropertyName == "Ortho")
      {
        Document.OrthoMode = data.Ortho;
      }
      if (e.PropertyName == "OSnapActive")
      {
        // Only the DISABLE bit is toggled, so the chosen snap modes survive switching snapping off
        // and on.
        if (data.OSnapActive)
          Document.osnapMode &= ~OsnapMode.DISABLE;
        else
          Document.osnapMode |= OsnapMode.DISABLE;
      }
      if (e.PropertyName == "Polar")
      {
        Document.PolarTrack = data.Polar;
      }
      if (e.PropertyName == "PolarAngle")
      {
        Document.PolarTrackAngle = data.PolarAngle;
      }
    }
  }
}
