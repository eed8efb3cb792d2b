// Stand-in for devDept Eyeshot's WPF viewport control (devDept.Eyeshot.Control.Workspace, Design,
// Model; viewports, toolbar, legends, camera, layers, blocks, work units). A plain WPF control that
// keeps its entities, layers, blocks and settings; work units run on the calling thread when the
// control is asked to do them; nothing is rendered, and no point of the screen hits an entity.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;

namespace devDept
{
    public class WorkCompletedEventArgs : EventArgs
    {
        public WorkCompletedEventArgs(WorkUnit workUnit) { WorkUnit = workUnit; }
        public WorkUnit WorkUnit { get; }
    }

    public class WorkFailedEventArgs : EventArgs
    {
        public WorkFailedEventArgs(WorkUnit workUnit, Exception error) { WorkUnit = workUnit; Error = error; }
        public WorkUnit WorkUnit { get; }
        public Exception Error { get; }
    }

    /// <summary>A piece of work that a viewport runs; DoWork() runs it on the calling thread.</summary>
    public abstract class WorkUnit
    {
        public string Log { get; protected set; } = string.Empty;

        public abstract void DoWork(BackgroundWorker worker, DoWorkEventArgs doWorkEventArgs);

        public virtual void WorkCompleted(object sender) { }

        public void DoWork() => DoWork(null, new DoWorkEventArgs(null));
    }
}

namespace devDept.Graphics
{
    /// <summary>The depth buffer of the renderer; nothing is rendered here.</summary>
    public class ZBuffer
    {
    }

    public enum depthStencilStateType { DepthTestLessEqual_DepthWrite_Stencil_Off, NoDepthTest_NoDepthWrite_Stencil_Off }

    public abstract class RenderContextBase
    {
        private readonly Stack<depthStencilStateType> _states = new Stack<depthStencilStateType>();
        public depthStencilStateType State { get; private set; }
        public void PushDepthStencilState() => _states.Push(State);
        public void PopDepthStencilState() { if (_states.Count > 0) State = _states.Pop(); }
        public void SetState(depthStencilStateType state, bool force) => State = state;
        public virtual void DrawMulticolorPlainTriangles(IndexTriangle[] triangles, Point3D[] vertices, Vector3D[] normals, byte alpha) { }
        public virtual void DrawMulticolorSmoothTriangles(IndexTriangle[] triangles, Point3D[] vertices, Vector3D[] normals, byte alpha) { }
    }
}

namespace devDept.Eyeshot
{
    public enum actionType { None, Zoom, Pan, Rotate, ZoomWindow, SelectByPick, SelectByBox, SelectVisibleByPick, SelectVisibleByBox }
    public enum viewType { Top, Bottom, Front, Rear, Left, Right, Isometric }
    public enum cursorType { Default, Pan, Zoom, ZoomWindow, Rotate, Help }
    public enum displayType { Wireframe, Shaded, Rendered, HiddenLines, Flat }
    public enum edgeColorMethodType { SingleColor, EntityColor, BlackEdge }
    public enum mouseButtonsZPR { None, LeftPress, MiddlePress, RightPress }
    public enum modifierKeys { None, Shift, Ctrl, Alt }

    public class MouseButton
    {
        public MouseButton(mouseButtonsZPR button, modifierKeys modifier) { Button = button; Modifier = modifier; }
        public mouseButtonsZPR Button { get; }
        public modifierKeys Modifier { get; }
    }

    public class NavigationSettings
    {
        public MouseButton MouseButton { get; set; }
    }

    public class DisplayModeSettingsRendered
    {
        public DisplayModeSettingsRendered(bool showEdges, edgeColorMethodType edgeColorMethod, System.Drawing.Color edgeColor)
        {
            ShowEdges = showEdges; EdgeColorMethod = edgeColorMethod; EdgeColor = edgeColor;
        }

        public bool ShowEdges { get; }
        public edgeColorMethodType EdgeColorMethod { get; }
        public System.Drawing.Color EdgeColor { get; }
    }

    public class Legend
    {
        public string Title { get; set; }
        public IList<System.Windows.Media.Brush> ColorTable { get; set; } = new List<System.Windows.Media.Brush>();
        public double[] Values { get; set; } = new double[0];
    }

    public class Viewport
    {
        public Control.ToolBar ToolBar { get; } = new Control.ToolBar();
        public List<Legend> Legends { get; } = new List<Legend>();
        public NavigationSettings Pan { get; } = new NavigationSettings();
        public NavigationSettings Rotate { get; } = new NavigationSettings();
        public displayType DisplayMode { get; set; }
        public Camera Camera { get; set; } = new Camera();
    }

    public class Camera
    {
        public viewType View { get; set; }

        /// <summary>Whether the point lies on the inner side of every plane of the frustum.</summary>
        public static bool IsInFrustum(Point3D point, Plane[] frustum) => frustum == null || frustum.All(p => p.DistanceTo(point) >= 0);
    }

    public class CameraMoveEventArgs : EventArgs
    {
    }

    public class CancelButton
    {
        public bool Visible { get; set; } = true;
    }

    public class ProgressBar
    {
        public CancelButton CancelButton { get; } = new CancelButton();
    }

    public class DrawSceneParams
    {
        public RenderContextBase RenderContext { get; set; }
    }

    public class DrawParams
    {
        public RenderContextBase RenderContext { get; set; }
    }

    public class RenderParams : DrawParams
    {
    }

    public class FrustumParams
    {
        public Plane[] Frustum { get; set; }
    }

    public class ScreenPolygonParams
    {
        public System.Drawing.Point Min { get; set; }
        public System.Drawing.Point Max { get; set; }
        public IList<Point2D> ScreenPolygon { get; set; } = new List<Point2D>();
    }

    public class CompileParams
    {
        public CompileParams(devDept.Eyeshot.Control.Workspace workspace) { Workspace = workspace; }
        public devDept.Eyeshot.Control.Workspace Workspace { get; }
    }

    public enum rendererType { Direct3D, OpenGL, Native }

    public partial class Layer
    {
        public Layer(string name, System.Drawing.Color color) : this(name) { Color = color; }
        public System.Drawing.Color Color { get; set; } = System.Drawing.Color.Black;
        public bool Visible { get; set; } = true;
    }

    public partial class LayerKeyedCollection
    {
        public Layer this[string name] => this.First(l => l.Name == name);
        public void TurnOn(string name) => this[name].Visible = true;
        public void TurnOff(string name) => this[name].Visible = false;
    }

    public class Material
    {
        public static Material Bronze => new Material("Bronze");
        public Material(string name) { Name = name; }
        public string Name { get; }
    }
}

namespace devDept.Eyeshot.Control
{
    public class ToolBarButton : DependencyObject
    {
        public enum styleType { PushButton, ToggleButton, Separator }

        public static readonly DependencyProperty PushedProperty =
            DependencyProperty.Register(nameof(Pushed), typeof(bool), typeof(ToolBarButton));

        public ToolBarButton(System.Windows.Media.ImageSource image, string name, string toolTip, styleType style, bool visible, bool enabled = true)
        {
            Image = image; Name = name; ToolTip = toolTip; Style = style; Visible = visible; Enabled = enabled;
        }

        public System.Windows.Media.ImageSource Image { get; }

        public event EventHandler Click;
        public string Name { get; }
        public string ToolTip { get; }
        public styleType Style { get; }
        public bool Visible { get; set; }
        public bool Enabled { get; set; }

        public bool Pushed
        {
            get => (bool)GetValue(PushedProperty);
            set => SetValue(PushedProperty, value);
        }
    }

    public class ToolBar
    {
        public ObservableCollection<ToolBarButton> Buttons { get; } = new ObservableCollection<ToolBarButton>();

        /// <summary>Nothing is laid out, so no point is on the toolbar.</summary>
        public bool Contains(System.Drawing.Point point) => false;
    }


    public class SelectionChangedEventArgs : EventArgs
    {
    }

    /// <summary>The document behind a design: its entities, layers and blocks.</summary>
    public class Document
    {
        internal Document(Workspace owner) { Owner = owner; }
        public Workspace Owner { get; }
    }

    public abstract class WorkspaceBase : System.Windows.Controls.Control, IDisposable
    {
        public virtual void Dispose() { }
    }

    public class Workspace : WorkspaceBase
    {
        public Workspace()
        {
            Document = new Document(this);
            Viewports.Add(new Viewport());
        }

        public EntityList Entities { get; } = new EntityList();
        public LayerKeyedCollection Layers { get; } = new LayerKeyedCollection();
        public BlockKeyedCollection Blocks { get; } = new BlockKeyedCollection();
        public Document Document { get; }
        public List<Viewport> Viewports { get; } = new List<Viewport>();
        public Viewport ActiveViewport => Viewports[0];
        public Block CurrentBlock { get; } = new Block("RootBlock");
        public ProgressBar ProgressBar { get; } = new ProgressBar();
        public actionType ActionMode { get; set; }
        public bool AutoRefresh { get; set; }
        public bool AskForDirect3DLevel9_3 { get; set; }
        public bool ForceHardwareAcceleration { get; set; }
        public rendererType Renderer { get; set; }
        public DisplayModeSettingsRendered Rendered { get; set; }
        protected bool doRender => IsLoaded;

        public Dictionary<cursorType, Cursor> CursorTypes { get; } = Enum.GetValues(typeof(cursorType)).Cast<cursorType>().ToDictionary(c => c, c => Cursors.Arrow);

        public event EventHandler<CameraMoveEventArgs> CameraMoveBegin;
        public event EventHandler<CameraMoveEventArgs> CameraMoveEnd;
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        public event EventHandler<WorkCompletedEventArgs> WorkCompleted;
        public event EventHandler<WorkFailedEventArgs> WorkFailed;

        /// <summary>Runs the unit now and reports how it ended.</summary>
        public void StartWork(devDept.WorkUnit unit)
        {
            try
            {
                unit.DoWork();
                unit.WorkCompleted(this);
                WorkCompleted?.Invoke(this, new WorkCompletedEventArgs(unit));
            }
            catch (Exception e)
            {
                WorkFailed?.Invoke(this, new WorkFailedEventArgs(unit, e));
            }
        }

        public void DoWork(devDept.WorkUnit unit) => StartWork(unit);

        public void Invalidate() => InvalidateVisual();

        public System.Drawing.Size Size
        {
            get => new System.Drawing.Size((int)Width, (int)Height);
            set { Width = value.Width; Height = value.Height; }
        }

        /// <summary>Nothing is rendered: the picture is blank, of the view's size, in the format asked.</summary>
        public void WriteToFileRaster(int scaleFactor, string fileName, System.Drawing.Imaging.ImageFormat imageFormat, bool transparentBackground, bool useWhiteBackground)
        {
            int w = Math.Max(1, (double.IsNaN(Width) ? 1 : (int)Width) * scaleFactor), h = Math.Max(1, (double.IsNaN(Height) ? 1 : (int)Height) * scaleFactor);
            using (var bitmap = new System.Drawing.Bitmap(w, h))
            {
                using (var g = System.Drawing.Graphics.FromImage(bitmap)) g.Clear(System.Drawing.Color.White);
                bitmap.Save(fileName, imageFormat);
            }
        }
        /// <summary>
        /// The camera is left as it is, whereas Eyeshot moves it to frame the entities.
        /// </summary>
        public void ZoomFit() { }

        /// <summary>No printer is driven by the stand-in.</summary>
        public void Print() { }
        public void ZoomFitSelectedLeaves() { }
        public void UpdateBoundingBox() { }
        public void SetView(viewType view) => ActiveViewport.Camera.View = view;
        /// <summary>
        /// Only the view type is kept, whereas an Eyeshot camera also carries its position and
        /// zoom.
        /// </summary>
        public void SaveView(out Camera camera) => camera = new Camera { View = ActiveViewport.Camera.View };
        public void RestoreView(Camera camera) => ActiveViewport.Camera = camera;
        public void SetFocus() => Focus();
        public System.Windows.Point GetMousePosition(MouseEventArgs e) => e.GetPosition(this);

        /// <summary>Nothing is rendered, so no entity is under any point.</summary>
        public int GetEntityUnderMouseCursor(System.Drawing.Point location, bool firstOnly) => -1;

        public List<HitTriangle> FindClosestTriangle(Mesh mesh, System.Drawing.Point location) => new List<HitTriangle>();

        /// <summary>Without a camera there is no screen mapping: null.</summary>
        public Point3D ScreenToWorld(System.Drawing.Point location) => null;

        /// <summary>
        /// The z value is dropped and x and y pass through unchanged, whereas Eyeshot projects the
        /// point through the camera.
        /// </summary>
        public System.Drawing.PointF WorldToScreen(double x, double y, double z) => new System.Drawing.PointF((float)x, (float)y);

        /// <summary>
        /// Draws nothing, whereas Eyeshot draws the text on the viewport.
        /// </summary>
        public void DrawText(int x, int y, string text, System.Drawing.Font font, System.Drawing.Color color, System.Drawing.ContentAlignment alignment) { }

        protected virtual void DrawOverlay(DrawSceneParams data) { }
    }

    public partial class Design : Workspace
    {
    }

    public class Model : Design
    {
    }
}
