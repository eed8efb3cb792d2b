// Stand-ins for the Windows Forms side of VectorDraw's controls (vdControls.vdFramedControl,
// VectorDraw.Professional.Control.VectorDrawBaseControl and its event handlers in VDrawBaseControl,
// vdDocumentComponent, the command line's commands, the object-snap dialog, the DWG/DXF converters
// and the registry helpers of VectorDraw.Professional.Utilities). The controls are real Windows Forms
// controls that keep what the code sets and pass the window's mouse, size and paint messages on as
// their own events; nothing is drawn, no command line or dialog is shown, no drawing file is read or
// written. Own code written from the callers.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using VDrawBaseControl;
using VectorDraw.Actions;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Render;

namespace VDrawBaseControl
{
    /// <summary>Runs after the control has handled a mouse move.</summary>
    public delegate void MouseMoveAfterEventHandler(MouseEventArgs e);
    /// <summary>A mouse message the handler may cancel.</summary>
    public delegate void MouseCancelEventHandler(MouseEventArgs e, ref bool cancel);
    /// <summary>A drawing step the handler may cancel.</summary>
    public delegate void DrawCancelEventHandler(object sender, vdRender render, ref bool cancel);
    /// <summary>A drawing step that has ended.</summary>
    public delegate void DrawEventHandler(object sender, vdRender render);
    /// <summary>The control's document was replaced.</summary>
    public delegate void DocumentEventHandler(object sender);
    /// <summary>A link of a figure is about to be opened.</summary>
    public delegate void OpenUrlEventHandler(object sender, ref string urlname, ref bool cancel);
    /// <summary>The control's window changed size.</summary>
    public delegate void ResizeControlWindowEventHandler(object sender, int cx, int cy, ref bool cancel);
    /// <summary>The view is about to scroll by (cx, cy) drawing units.</summary>
    public delegate void ScrollCancelEventHandler(object sender, ref double cx, ref double cy, ref bool cancel);
    /// <summary>The control's window was painted.</summary>
    public delegate void vdPaintEventHandler(PaintEventArgs e);
    /// <summary>The coordinates shown in the status bar are about to change.</summary>
    public delegate void ChangeCoordEventHandler(short stype, double x, double y, double z, ref string NewString);
}

namespace vdControls
{
    public partial class vdFramedControl
    {
        /// <summary>The drawing area fills the frame.</summary>
        public vdFramedControl()
        {
            BaseControl.Dock = DockStyle.Fill;
            Controls.Add(BaseControl);
        }

        public bool DisplayPolarCoord { get; set; }
        public uint HistoryLines { get; set; }
        public uint PropertyGridWidth { get; set; }

        /// <summary>Raised before the status bar shows new coordinates; there is no status bar here.</summary>
        public event ChangeCoordEventHandler ChangeCoord;
    }
}

namespace VectorDraw.Professional.Control
{
    public partial class VectorDrawBaseControl
    {
        private Cursor customMousePointer;

        public event MouseCancelEventHandler vdMouseDown;
        public event MouseCancelEventHandler vdMouseUp;
        public event MouseCancelEventHandler vdMouseMove;
        public event MouseCancelEventHandler vdMouseDoubleClick;
        public event MouseMoveAfterEventHandler MouseMoveAfter;
        public event ScrollCancelEventHandler vdScroll;
        public event vdPaintEventHandler vdPaint;
        public event ResizeControlWindowEventHandler ResizeControlWindow;
        public event DrawCancelEventHandler DrawBackground;
        public event DrawCancelEventHandler Draw;
        public event DrawCancelEventHandler DrawFigure;
        public event DrawEventHandler DrawAfterFigure;
        public event DrawCancelEventHandler DrawOverAll;
        public event DrawEventHandler DrawAfter;
        public event DocumentEventHandler AfterNewDocument;
        public event DocumentEventHandler AfterOpenDocument;
        public event IsValidOpenFormatEventHandler IsValidOpenFormat;
        public event OpenUrlEventHandler OpenUrl;

        /// <summary>The cursor set by the code, or null for the control's own.</summary>
        public Cursor GetCustomMousePointer() => customMousePointer;

        public void SetCustomMousePointer(Cursor cursor)
        {
            customMousePointer = cursor;
            Cursor = cursor ?? Cursors.Default;
        }

        /// <summary>
        /// Nothing is drawn: the drawing steps are raised in their order (background, drawing, each
        /// visible figure of the active layout, overall, after) with the document's render.
        /// </summary>
        public void Redraw()
        {
            var render = ActiveDocument.ActiveRender;
            bool cancel = false;
            DrawBackground?.Invoke(this, render, ref cancel);
            cancel = false;
            Draw?.Invoke(this, render, ref cancel);
            if (!cancel)
            {
                foreach (var figure in ActiveDocument.ActiveLayOut.Entities.Where(f => f.IsVisible()))
                {
                    bool skip = false;
                    DrawFigure?.Invoke(figure, render, ref skip);
                    if (!skip) DrawAfterFigure?.Invoke(figure, render);
                }
            }
            cancel = false;
            DrawOverAll?.Invoke(this, render, ref cancel);
            DrawAfter?.Invoke(this, render);
            ActiveDocument.ActiveLayOut.ActiveAction?.RaiseDrawAfter(render);
            ActiveDocument.RaiseDrawAfter(render);
            Invalidate();
        }

        /// <summary>
        /// The layout's running action follows the cursor: its point (held to no ortho direction here)
        /// becomes the drawing point under the mouse before the control's mouse events are raised.
        /// </summary>
        private bool Raise(MouseCancelEventHandler handler, MouseEventArgs e)
        {
            var layout = ActiveDocument.ActiveLayOut;
            if (layout.ActiveAction == null) layout.ActiveAction = new BaseAction();
            layout.ActiveAction.OrthoPoint = ActiveDocument.CursorPos(e.Location);
            bool cancel = false;
            handler?.Invoke(e, ref cancel);
            return cancel;
        }

        protected override void OnMouseDown(MouseEventArgs e) { if (!Raise(vdMouseDown, e)) base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { if (!Raise(vdMouseUp, e)) base.OnMouseUp(e); }
        protected override void OnMouseDoubleClick(MouseEventArgs e) { if (!Raise(vdMouseDoubleClick, e)) base.OnMouseDoubleClick(e); }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (Raise(vdMouseMove, e)) return;
            base.OnMouseMove(e);
            MouseMoveAfter?.Invoke(e);
        }

        protected override void OnResize(EventArgs e)
        {
            bool cancel = false;
            ResizeControlWindow?.Invoke(this, Width, Height, ref cancel);
            base.OnResize(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            vdPaint?.Invoke(e);
        }
    }
}

namespace VectorDraw.Professional.Components
{
    public partial class vdDocumentComponent
    {
        public vdDocumentComponent() { }
        public vdDocumentComponent(IContainer container) { container?.Add(this); }
    }
}

namespace VectorDraw.Professional.CommandLines
{
    /// <summary>Commands that the command line would run with the user's picks: there is no command line, so none runs.</summary>
    public partial class vdCommandAction
    {
        /// <summary>The commands waiting for input: none.</summary>
        public int OpenLoops => 0;

        public void Cancel() { }
        public void Cancel1() { }
        public void RegenAll() { }
        public void Pan() { }
        public void LayerControl() { }
        public bool LookAt(object cameraPosition, object destination) => false;
        public bool View3D(object view) => false;
        public bool Cmd3DMesh(object mSize, object nSize, object points) => false;
        public bool CmdBox3d(object insertPoint, object length, object width, object height, object rotation) => false;
        public bool CmdCone(object centerPoint, object baseRadius, object topRadius, object height, object segments) => false;
        public bool CmdSphere(object centerPoint, object radius, object longitudeSegments, object latitudeSegments) => false;
        public bool CmdPlineToMesh(object polyline, object thickness, object edgeInvisible) => false;
        public bool CmdMirror(object entities, object point1, object point2, object deleteSource) => false;
    }
}

namespace vdxFcnv
{
    public static partial class ConversionUtilities
    {
        /// <summary>No converter is here, so nothing is read.</summary>
        public static bool OpenDwg(vdDocument document, string fileName) => false;
    }
}

namespace vdDXF
{
    /// <summary>Writes DXF files: no writer is here.</summary>
    public class vdDXFSAVE { }
}

namespace VectorDraw.Professional.Dialogs
{
    /// <summary>The object-snap settings dialog; there is no screen, so it is cancelled.</summary>
    public static class OSnapDialog
    {
        public static DialogResult Show(vdDocument document, System.Windows.Forms.Control parent) => DialogResult.Cancel;
    }
}

namespace VectorDraw.Professional.Utilities
{
    /// <summary>Shows a point style number in the property grid: the number itself.</summary>
    public class PointStyleConverter : Int32Converter { }

    /// <summary>User settings kept as string values of a registry key.</summary>
    public static class vdGlobals
    {
        public static void writeuservalue(RegistryKey key, string name, string value) => key.SetValue(name, value);

        public static string getuservalue(RegistryKey key, string name, string defaultValue) => key.GetValue(name, defaultValue) as string ?? defaultValue;
    }
}
