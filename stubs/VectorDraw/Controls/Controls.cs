// Stand-ins for VectorDraw's controls and components (vdControls.vdFramedControl,
// VectorDraw.Professional.Control, VectorDraw.Professional.Components, VectorDraw.Professional.Utilities,
// VectorDraw.Professional.CommandLines, VectorDraw.Professional.PropertyList): Windows Forms controls
// that hold a document and keep their settings; nothing is shown. Own code written from the callers.
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using VectorDraw.Professional.vdObjects;

namespace vdControls
{
    /// <summary>The drawing control with its command line, layout tabs, property grid and status bar.</summary>
    public partial class vdFramedControl : UserControl
    {
        [Flags]
        public enum LayoutStyle { None = 0, CommandLine = 1, LayoutTab = 2, PropertyGrid = 4, StatusBar = 8, HorizontalScroll = 16, VerticalScroll = 32, FixedLowerLeft = 64, FixedSingle = 128, Backmenu = 256, statusops = 512, Advcursor = 1024, statusbar = 2048 }

        private readonly HashSet<LayoutStyle> shown = new HashSet<LayoutStyle>();

        public VectorDraw.Professional.Control.VectorDrawBaseControl BaseControl { get; } = new VectorDraw.Professional.Control.VectorDrawBaseControl();

        public void SetLayoutStyle(LayoutStyle style, bool show)
        {
            if (show) shown.Add(style); else shown.Remove(style);
        }
    }
}

namespace VectorDraw.Professional.Control
{
    /// <summary>The control that shows a document.</summary>
    public partial class VectorDrawBaseControl : UserControl
    {
        public vdDocument ActiveDocument { get; set; } = new vdDocument();
    }
}

namespace VectorDraw.Professional.Components
{
    /// <summary>A document without a control.</summary>
    public partial class vdDocumentComponent : System.ComponentModel.Component
    {
        public vdDocument Document { get; private set; } = new vdDocument();

        /// <summary>Hands the document over to the caller; the component goes on with a new one.</summary>
        public vdDocument detach()
        {
            var document = Document;
            Document = new vdDocument();
            return document;
        }
    }
}

namespace VectorDraw.Professional.Utilities
{
    /// <summary>Reports the progress of long operations; nobody watches here.</summary>
    public class ProgressMeter { }
}

namespace VectorDraw.Professional.CommandLines
{
    /// <summary>Runs commands as the command line would; there is no command line here.</summary>
    public partial class vdCommandAction
    {
        /// <summary>A zoom that waits for the user's picks: nothing happens.</summary>
        public bool Zoom(object mode, object corner1, object corner2) => false;
    }
}

namespace VectorDraw.Professional.PropertyList
{
    /// <summary>Edits an angle in the property grid.</summary>
    public class getAngleUITypeEditor : UITypeEditor { }
    /// <summary>Edits a distance in the property grid.</summary>
    public class getDistUITypeEditor : UITypeEditor { }
}

namespace vdxFcnv
{
    /// <summary>Writes drawing files: no converter is here, so nothing is written.</summary>
    public static partial class ConversionUtilities
    {
        public static bool SaveDwg(vdDocument document, string fileName) => false;
    }
}

namespace vdDXF
{
    /// <summary>Reads DXF files: no reader is here, so nothing is read.</summary>
    public class vdDXFopen
    {
        public bool LoadDXF(vdDocument document, string fileName) => false;
    }
}

namespace VectorDraw.Professional.Dialogs
{
    /// <summary>VectorDraw's dialogs; there is no screen, so each one is cancelled.</summary>
    public class VdrawDialogs
    {
        public void InitializeVdrawDialogs(vdDocument document) { }
        /// <summary>Null: the dialog was cancelled.</summary>
        public vdColor GetColorDlg(vdColor color) => null;
    }
}
