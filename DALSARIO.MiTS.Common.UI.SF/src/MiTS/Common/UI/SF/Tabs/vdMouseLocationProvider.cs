/*
 * Exposes the cursor position of the VectorDraw document's active action as an observable PointD
 * and raises a Position change on every mouse move of the control, so bindings read it again.
 * Position uses the object snap point when there is one and snapping is not disabled in the
 * document's snap mode, otherwise the ortho point. It is null when there is no visible action or
 * no point. Dispose unhooks the mouse handler.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.VectorDrawUtilities.Convertor;
using System.Windows.Forms;
using VectorDraw.Professional.Control;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
    public class vdMouseLocationProvider : DALSARIO.Library.Mvvm.ObservableObject, IMouseLocationProvider
    {
        /// <summary>
        /// Bit of the document's osnapMode; when it is set, Position ignores snap points and uses
        /// the ortho point.
        /// </summary>
        private const int OsnapDisabledFlag = 8192;

        private VectorDrawBaseControl BaseControl { get; }
        private vdDocument Document { get; }
        public vdMouseLocationProvider(VectorDrawBaseControl control, vdDocument document)
        {
            this.BaseControl = control;
            this.Document = document;
            this.BaseControl.vdMouseMove += OnMouseMove;
        }

        private void OnMouseMove(MouseEventArgs e, ref bool cancel)
        {
            this.RaisePropertyChanged(nameof(Position));
        }
        public PointD? Position
        {
            get
            {
                var action = this.Document.ActionLayout.ActiveAction;
                if(null == action || !action.IsVisible)
                    return null;

                var gpt = action.HasOsnapPoint && ((int)this.Document.osnapMode & OsnapDisabledFlag) == 0 ? 
                    action.CurrentOsnap : action.OrthoPoint;

                if (null == gpt)
                    return null;


                return GeometryConvert.ToPointD(gpt);
            }
        }

        public void Dispose()
        {
            this.BaseControl.vdMouseMove -= OnMouseMove;
        }
    }
}
