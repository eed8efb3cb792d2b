// Stand-in additions for VectorDraw that the WPF user interface (part 040) calls: the document
// interface (IvdDocument) and its events (kept; raised by nothing, as no user acts here), the
// reference-point and pan actions, figure constructors on a document, image embedding, sorting of
// entities, matrix rotation about an axis, and the controls' key events. Plain: an action waits
// for nothing and ends without a point.
using System;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace VectorDraw.Professional.vdObjects
{
    public interface IvdDocument
    {
        vdLayers Layers { get; }
        vdLayout Model { get; }
        void Redraw(bool doItNow);
    }

    public delegate void AfterModifyObjectEventHandler(object sender, string propertyName);
    public delegate void BeforeModifyObjectEventHandler(object sender, string propertyName, object newValue, ref bool cancel);
    public delegate void ActionDrawEventHandler(object sender, object action, bool isHideMode, ref bool cancel);
    public delegate void DocumentDrawEventHandler(object sender, VectorDraw.Render.vdRender render, ref bool cancel);
    public delegate void ActionJobLoopEventHandler(object sender, object action, ref bool cancel);
    public delegate void ActionStartEventHandler(object sender, string actionName, ref bool cancel);
    public delegate void ActionFinishEventHandler(object sender, object action);
    public delegate void ProgressEventHandler(object sender, long percent, string jobDescription);

    /// <summary>Raw bytes of an embedded image.</summary>
    public class ByteArray : List<byte>
    {
    }

    public partial class vdDocument : IvdDocument
    {
        public delegate void AfterOpenDocument(object sender);

        public event AfterModifyObjectEventHandler OnAfterModifyObject;
        public event BeforeModifyObjectEventHandler OnBeforeModifyObject;
        public event ActionDrawEventHandler OnActionDraw;
        public event DocumentDrawEventHandler OnDraw;
        public event ActionJobLoopEventHandler OnActionJobLoop;
        public event ActionStartEventHandler ActionStart;
        public event ActionFinishEventHandler ActionFinish;
        public event ActionFinishEventHandler ActionEnd;
        public event ProgressEventHandler OnProgress;
        public event AfterOpenDocument OnAfterOpenDocument;

        /// <summary>The control that runs the document's actions; none without a window.</summary>
        public object ActiveActionControl => ActionControl;

        /// <summary>Drawings referenced from this one: none are loaded here.</summary>
        public IEnumerable<vdDocument> ExternalReferences => Enumerable.Empty<vdDocument>();

        public InsUnitsEnum InsUnits { get; set; }
        public bool PolarTrackLock { get; set; }

        /// <summary>Drawing units, numbered as the INSUNITS header variable.</summary>
        public enum InsUnitsEnum { Undefined = 0, Inches = 1, Feet = 2, Miles = 3, Millimeters = 4, Centimeters = 5, Meters = 6, Kilometers = 7 }
    }
}

namespace VectorDraw.Actions
{
    public enum ValuePointCoordinateSystem { World, User, View }

    /// <summary>Asks the user for a point relative to a reference point.</summary>
    public class ActionGetRefPoint : BaseAction
    {
        public virtual bool HideRubberLine => false;
        public gPoint ReferencePoint { get; set; }
        public ValuePointCoordinateSystem ValuePointCS { get; set; }

        /// <summary>The picked point; null until one is picked.</summary>
        public object Value { get; protected set; }

        /// <summary>With no user to pick, the action ends at once without a point.</summary>
        public StatusCode WaitToFinish() => Value == null ? StatusCode.Failed : StatusCode.Succeeded;
    }
}

namespace VectorDraw.Professional.vdPrimaries
{
    public partial class vdLayout
    {
        public void ActionAdd(BaseAction action) => ActiveAction = action;
        public void Refresh() { }
    }

    public partial class vdImageDef
    {
        private ByteArray _bytes;

        /// <summary>Whether the image's bytes are held in the drawing rather than read from FileName.</summary>
        public bool IsEmbeded => _bytes != null && _bytes.Count > 0;

        public void InternalSetBytes(ByteArray bytes) => _bytes = bytes;

        /// <summary>Reads the image file into the drawing; a missing file leaves it linked.</summary>
        public void EmbedImage()
        {
            if (FileName != null && System.IO.File.Exists(FileName))
            {
                _bytes = new ByteArray();
                _bytes.AddRange(System.IO.File.ReadAllBytes(FileName));
            }
        }
    }

    public partial class vdBlock
    {
        public vdBlock(vdDocument document, string name) : this()
        {
            SetUnRegisterDocument(document);
            Name = name;
        }
    }
}

namespace VectorDraw.Professional.vdCollections
{
    public partial class vdEntities
    {
        public void Sort(IComparer<vdPrimaries.vdFigure> comparer) => items.Sort(comparer);

        public Box GetBoundingBox(bool onlyVisible) => GetBoundingBox(onlyVisible, true);

        public Box GetBoundingBox() => GetBoundingBox(true, true);
    }

    public partial class vdBlocks
    {
        public void Add(vdPrimaries.vdBlock block) => AddItem(block);
    }

    public partial class vdLineTypes
    {
        public vdPrimaries.vdLineType DPIDash => Add("DPIDASH");
    }
}

namespace VectorDraw.Professional.vdFigures
{
    public partial class vdCircle
    {
        public vdCircle(vdDocument document) { SetUnRegisterDocument(document); setDocumentDefaults(); }
    }

    public partial class vdImage
    {
        public vdImage(vdDocument document) { SetUnRegisterDocument(document); setDocumentDefaults(); }

        /// <summary>Whether a resized image keeps its width to height ratio.</summary>
        public bool KeepAspect { get; set; } = true;
    }

    public partial class vdPointCloud
    {
        public vdPointCloud(vdDocument document, gPoints points) : this(document)
        {
            this.points = points;
        }
    }

    public partial class vdViewport
    {
        public vdViewport(vdDocument document) { SetUnRegisterDocument(document); setDocumentDefaults(); }
        public void Refresh() { }
    }
}

namespace VectorDraw.Professional.vdObjects
{
    public partial class vdHatchProperties
    {
        public void Update() { }
    }
}

namespace VectorDraw.Professional.Actions
{
    public partial class ToolTipDisplayProps
    {
        public System.Drawing.Point ToolTipOffset { get; set; }
        public System.Drawing.Font FontStyle { get; set; } = System.Drawing.SystemFonts.DefaultFont;
    }
}

namespace VectorDraw.Professional.vdFigures
{
    public partial interface IvdDimension
    {
        double TextHeight { get; set; }
    }
}

namespace VectorDraw.Professional.Dialogs
{
    public partial class GetHatchPatternsDialog
    {
        /// <summary>No dialog is shown: it ends cancelled.</summary>
        public System.Windows.Forms.DialogResult DialogResult => System.Windows.Forms.DialogResult.Cancel;
    }
}

namespace VectorDraw.Actions
{
    public partial class BaseAction
    {
        /// <summary>Whether the cursor is on a snap point: none without a user.</summary>
        public bool HasOsnapPoint => CurrentOsnap != null;
        public bool IsVisible { get; set; }

        public void CancelAction(BaseAction action) { }
    }

}

namespace VectorDraw.Professional.ActionUtility
{
    /// <summary>The pan action.</summary>
    public class ActionPan : VectorDraw.Actions.BaseAction
    {
    }
}

namespace VectorDraw.Professional.Actions
{
    /// <summary>The action that runs while no command does: it waits for the next command.</summary>
    public class ActionManager : VectorDraw.Actions.BaseAction
    {
    }
}

namespace VectorDraw.Geometry
{
    public partial class Matrix
    {
        /// <summary>Rotates about an axis through the origin by the angle in radians (Rodrigues' formula).</summary>
        public void RotateAboutAxis(Vector axis, double rads)
        {
            double l = Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            double x = axis.x / l, y = axis.y / l, z = axis.z / l, c = Math.Cos(rads), s = Math.Sin(rads), t = 1 - c;
            var r = Unit();
            r[0, 0] = t * x * x + c; r[0, 1] = t * x * y - s * z; r[0, 2] = t * x * z + s * y;
            r[1, 0] = t * x * y + s * z; r[1, 1] = t * y * y + c; r[1, 2] = t * y * z - s * x;
            r[2, 0] = t * x * z - s * y; r[2, 1] = t * y * z + s * x; r[2, 2] = t * z * z + c;
            Apply(r);
        }
    }
}

namespace VectorDraw.Render
{
    public partial class grTextStyle
    {
        public Box GetBaseTextBox(string text) => GetBaseTextBox(text, null);
    }

    public partial class vdRenderGlobalProperties
    {
        public enum Wire2dUseFontOutLinesFlag { UseSHXFonts, UseTTFFonts }

        public Wire2dUseFontOutLinesFlag Wire2dUseFontOutLines { get; set; }
    }

    public partial class vdRender
    {
        public void DrawPLine(object figure, gPoints points, double thickness) { }

        public void DrawSolidPolygon(object figure, gPoints points) { }
    }
}

namespace VectorDraw.Professional.Control
{
    public delegate void KeyCancelEventHandler(System.Windows.Forms.KeyEventArgs e, ref bool cancel);

    public partial class VectorDrawBaseControl
    {
        public event KeyCancelEventHandler vdKeyDown;

        /// <summary>The file types a drawing can be saved as.</summary>
        public string GetSaveDialogFilter() => "VectorDraw (*.vdml)|*.vdml|DXF (*.dxf)|*.dxf|DWG (*.dwg)|*.dwg";
    }
}

namespace VectorDraw.Professional.CommandLines
{
    public partial class vdCommandAction
    {
        /// <summary>Commands that wait for the user's picks: nothing happens.</summary>
        public void cmdDistance() { }
        public bool CmdArea(object entity, object points, out double area, out double perimeter)
        {
            area = 0;
            perimeter = 0;
            return false;
        }
    }
}

namespace vdControls
{
    public class vdScrollableControl
    {
        public bool ShowLayoutPopupMenu { get; set; } = true;
    }

    public partial class vdFramedControl
    {
        public vdScrollableControl ScrollableControl { get; } = new vdScrollableControl();
    }
}
