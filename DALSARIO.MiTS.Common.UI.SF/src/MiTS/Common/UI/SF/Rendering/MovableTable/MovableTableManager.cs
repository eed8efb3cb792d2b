/*
 * Lets the user drag tables in a VectorDraw view with the left mouse button, then writes the new
 * position back to the view model. Mouse down makes the table under the pointer the view model's
 * current table and builds a preview outline and connector line. Each action draw during a move
 * shows that preview shifted by the drag offset. Mouse up scales the offset by the view model's
 * scale, adds it to the table location and drops the preview. A non-null current table serves as
 * the dragging flag, and the stored pointer position is shared by the move and draw handlers.
 */
using System.Windows.Forms;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.VM.Renderers.MovableTable;
using DALSARIO.VectorDrawUtilities;
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.Control;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Render;

using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering.MovableTable
{

    public class MovableTableManager : IDocumentExtension
    {
        private vdDocument _document;
        private readonly MovableTableManagerVM _vm;

        /// <summary>
        /// Stores the value between an unhook from the old document's control and a hook onto the
        /// new one; each side is skipped when that document has no VectorDraw action control, so
        /// setting null only unhooks.
        /// </summary>
        public vdDocument Document
        {
            get => _document;
            set
            {
                if (BaseControl != null)
                    _document.OnActionDraw -= OnActionDraw;
                if (BaseControl != null)
                    BaseControl.MouseMoveAfter -= BaseControl_MouseMoveAfter;
                if (BaseControl != null)
                    BaseControl.MouseUp -= BaseControl_MouseUp;
                if (BaseControl != null)
                    BaseControl.MouseDown -= BaseControl_MouseDown;

                _document = value;

                if (BaseControl != null)
                    _document.OnActionDraw += OnActionDraw;
                if (BaseControl != null)
                    BaseControl.MouseMoveAfter += BaseControl_MouseMoveAfter;
                if (BaseControl != null)
                    BaseControl.MouseUp += BaseControl_MouseUp;
                if (BaseControl != null)
                    BaseControl.MouseDown += BaseControl_MouseDown;
            }
        }

        private void OnActionDraw(object sender, object action, bool ismodehide, ref bool cancel)
        {
            // Skips hover and preview drawing when the last move event did not change the pointer
            // position.
            if (!_isMouseMove) return;
            
            if (!IsDragging)
            {
                // The up-arrow is set only when no other custom pointer is active, and cleared
                // only if it is still the up-arrow, so pointers set elsewhere are left alone.
                var cursor = BaseControl.GetCustomMousePointer();
                if (_vm.TableAt(VDrawMousePos) != null)
                {
                    if (cursor == null)
                    {
                        BaseControl.SetCustomMousePointer(Cursors.UpArrow);
                    }
                }
                else
                {
                    if (cursor == Cursors.UpArrow)
                    {
                        BaseControl.SetCustomMousePointer(null);
                    }
                }
            }

            var render = ((BaseAction)action).Render;
            switch (MouseButton)
            {
                case MouseButtons.Left:
                    if (IsDragging)
                    {
                        // Offset is in drawing units: start (100,100) and pointer (160,130) give
                        // (60,30), which shifts the outline and the connector's end; the table
                        // itself is not moved until mouse up.
                        var offset = VDrawMousePos - startingDragPoint;
                        var pt = _vm.CurrentTable.TableLocationWorld;
                        var polygon = _vm.CurrentTable.BoundingBox;
                        _rect = GeometryConvert.ToGPoints(polygon.Translate(offset).PointList);
                        _rect.makeClosed();
                        _line.EndPoint = new gPoint(pt.X + offset.X, pt.Y + offset.Y, pt.Z);
                        _line.Update();
                        render.DrawPLine(this, _rect, 0);
                        _line.Draw(render);
                    }
                    break;
                default:
                    break;
            }
        }

        private VectorDrawBaseControl BaseControl => Document?.ActionControl as VectorDrawBaseControl;

        private bool _isMouseMove = false;

        public MovableTableManager(MovableTableManagerVM vm)
        {
            _vm = vm;
        }

        public void Detach()
        {
            Document = null;
        }

        public Geometry.PointD VDrawMousePos { get; private set; }

        private gPoints _rect;
        private vdLine _line;
        private Geometry.PointD startingDragPoint;

        /// <summary>
        /// Button recorded at mouse down and reset to None at mouse up; the draw handler previews
        /// only while it is Left.
        /// </summary>
        private MouseButtons MouseButton;

        private bool IsDragging => _vm.CurrentTable != null;

        private void BaseControl_MouseMoveAfter(MouseEventArgs e)
        {
            var pt = VDHelper.GetMousePosition(Document);
            // Comparing before storing lets _isMouseMove tell the draw handler whether this event
            // really moved the pointer.
            _isMouseMove = VDrawMousePos != new Geometry.PointD(pt.x, pt.y);
            if (!_isMouseMove) return;
            
            VDrawMousePos = GeometryConvert.ToPointD(pt);
        }

        private void BaseControl_MouseUp(object sender, MouseEventArgs e)
        {
            MouseButton = MouseButtons.None;
            if (IsDragging)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        {
                            try
                            {
                                // Converts the drawing-unit drag into a location change: a drag of
                                // (500,-200) with scale 100 adds (5,-2,0).
                                var offset = (VDrawMousePos - startingDragPoint) / _vm.Scale;
                                _vm.CurrentTable.TableLocation += new Geometry.Point3D(offset, 0);
                            }
                            finally
                            {
                                // Runs even if updating the location throws, so the drag always
                                // ends and the view is redrawn without the preview.
                                _vm.CurrentTable = null;
                                _line = null;
                                _rect = null;
                                Document.RequestRedraw();
                            }
                        }
                        break;
                }
            }
        }

        private void BaseControl_MouseDown(object sender, MouseEventArgs e)
        {
            MouseButton = e.Button;
            switch (e.Button)
            {
                case MouseButtons.Left:
                    {
                        var pt = VDHelper.GetMousePosition(Document);
                        startingDragPoint = GeometryConvert.ToPointD(pt);
                        // A miss leaves the current table null, so no drag starts and the method
                        // returns next.
                        _vm.CurrentTable = _vm.TableAt(startingDragPoint);
                    }
                    if (!IsDragging) return;
                    _rect = GeometryConvert.ToGPoints(_vm.CurrentTable.BoundingBox.PointList);
                    _rect.makeClosed();
                    _line = new vdLine();
                    // The connector gets the document's defaults and standard layer so the draw
                    // handler can render it directly; it runs from the table's fixed point to its
                    // current location.
                    _line.SetUnRegisterDocument(Document);
                    _line.setDocumentDefaults();
                    _line.Layer = Document.Layers.Standard;
                    _line.StartPoint = GeometryConvert.ToGPoint(_vm.CurrentTable.FixLocationWorld);
                    _line.EndPoint = GeometryConvert.ToGPoint(_vm.CurrentTable.TableLocationWorld);
                    _line.PenColor.SystemColor = System.Drawing.Color.Yellow;
                    Document.RequestRedraw();
                    break;
            }
        }
    }
}
