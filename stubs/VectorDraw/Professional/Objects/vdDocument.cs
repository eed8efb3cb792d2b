// Stand-in for VectorDraw's drawing document (VectorDraw.Professional.vdObjects.vdDocument): it holds
// the tables (layers, blocks, styles...), the model and paper layouts and the active settings, and
// keeps what the code sets. Nothing is drawn, and no drawing file is read or written: opening and
// saving report failure. Own code written from the callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.CommandLines;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.UndoRedo;
using VectorDraw.Professional.Utilities;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace VectorDraw.Professional.vdObjects
{
    /// <summary>Reports an error met inside the document.</summary>
    public delegate void GenericErrorEventHandler(object sender, string membername, string errormessage);

    public partial class vdDocument : vdPrimary
    {
        /// <summary>Raised for errors met inside the document (none are met here).</summary>
        public event GenericErrorEventHandler GenericError;

        public enum VdConstGripBlock { }
        /// <summary>Options for opening a file; kept, as no file is opened here.</summary>
        [Flags]
        public enum OpenFlagsEnum { fitAPP = 1, plotStyleTable = 2, refBasePoint = 4, sysDialogs = 8, traceAPP = 16, ShowProgress = 32, ShowMessage = 64, ShowChanges = 128 }
        /// <summary>Which extended properties are matched when figures are copied.</summary>
        public enum MatchXpropertiesFlag { ONMOVE }

        private readonly ModificationHistory undoHistory = new ModificationHistory();
        private readonly Stack<MatchXpropertiesFlag> matchXproperties = new Stack<MatchXpropertiesFlag>();
        private vdLayout activeLayOut;

        public vdDocument() { New(); }

        /// <summary>Starts an empty drawing: the standard tables and an empty model.</summary>
        public void New()
        {
            SetUnRegisterDocument(this);
            Layers = new vdLayers();
            Blocks = new vdBlocks();
            TextStyles = new vdTextstyles();
            DimStyles = new vdDimstyles();
            LineTypes = new vdLineTypes();
            HatchPatterns = new vdHatchPatterns();
            LayOuts = new vdLayouts();
            Images = new vdImages();
            Selections = new vdSelections();
            foreach (var table in new vdPrimary[] { Layers, Blocks, TextStyles, DimStyles, LineTypes, HatchPatterns, LayOuts, Images, Selections })
                table.SetUnRegisterDocument(this);
            Model = new vdLayout { Name = "Model" };
            Model.SetUnRegisterDocument(this);
            activeLayOut = Model;
            ActiveLayer = Layers.Standard;
            ActiveTextStyle = TextStyles.Standard;
            ActiveDimStyle = DimStyles.Standard;
            ActiveLineType = LineTypes.Standard;
            ActivePenColor = new vdColor();
            FileName = string.Empty;
            IsModified = false;
            undoHistory.Clear();
        }

        public new ModificationHistory UndoHistory => undoHistory;

        public vdLayers Layers { get; private set; }
        public vdBlocks Blocks { get; private set; }
        public vdTextstyles TextStyles { get; private set; }
        public vdDimstyles DimStyles { get; private set; }
        public vdLineTypes LineTypes { get; private set; }
        public vdHatchPatterns HatchPatterns { get; private set; }
        public vdLayouts LayOuts { get; private set; }
        public vdImages Images { get; private set; }
        public vdSelections Selections { get; private set; }
        public vdPalette Palette { get; } = new vdPalette();
        public vdFileProperties FileProperties { get; } = new vdFileProperties();
        public vdRenderGlobalProperties GlobalRenderProperties { get; } = new vdRenderGlobalProperties();
        public ProgressMeter MeterProgress { get; } = new ProgressMeter();
        public vdCommandAction CommandAction { get; } = new vdCommandAction();

        /// <summary>The model space.</summary>
        public vdLayout Model { get; private set; }
        /// <summary>The layout being shown and edited.</summary>
        public vdLayout ActiveLayOut { get => activeLayOut; set => activeLayOut = value ?? Model; }
        /// <summary>The layout that actions work in (the active one).</summary>
        public vdLayout ActionLayout => ActiveLayOut;
        /// <summary>The control that hosts the document; none here.</summary>
        public System.Windows.Forms.Control ActionControl { get; set; }
        public ActionWrapperRender ActiveActionRender => ActiveLayOut.ActiveActionRender;
        public vdRender ActiveRender => ActiveLayOut.ActiveRender;

        public vdLayer ActiveLayer { get; set; }
        public vdTextstyle ActiveTextStyle { get; set; }
        public vdDimstyle ActiveDimStyle { get; set; }
        public vdLineType ActiveLineType { get; set; }
        public vdColor ActivePenColor { get; set; }
        public double ActivePenWidth { get; set; }
        public VdConstLineWeight ActiveLineWeight { get; set; } = VdConstLineWeight.LW_BYLAYER;
        public VdConstHorJust ActiveTextHorJustify { get; set; }
        public VdConstVerJust ActiveTextVerJustify { get; set; }
        public double ActiveThickness { get; set; }

        public string FileName { get; set; }
        public string Version { get; set; }
        public string SupportPath { get; set; }
        public bool IsModified { get; set; }
        public bool BackupOnSave { get; set; }
        public OpenFlagsEnum Openflags { get; set; }
        public int PrimaryCount => ActiveLayOut.Entities.Count;

        public double AngBase { get; set; }
        public VdConstAngDir Angdir { get; set; }
        public gPoint BasePoint { get; set; } = new gPoint();
        public gPoint LastPoint { get; set; } = new gPoint();
        public Box Limits { get; set; } = new Box();
        public double LineTypeScale { get; set; } = 1.0;
        public bool LineWeightDisplay { get; set; }
        public bool MirrorText { get; set; }
        public double MouseWheelZoomScale { get; set; } = 0.8;
        public bool PenCapsSquare { get; set; }
        public int PointStyleMode { get; set; }
        public double PointStyleSize { get; set; }
        public bool KeepAttributeHeight { get; set; }
        public OsnapMode osnapMode { get; set; }
        public VdConstGripBlock GripBlock { get; set; }
        public bool GripSnap { get; set; }
        public bool IgnoreLockLayers { get; set; }
        public bool ExtendedDeletedCheck { get; set; }
        public bool EnableActiveLayerFrozen { get; set; }
        public bool EnableAutoFocus { get; set; }
        public bool EnableAutoGripOn { get; set; }
        public bool EnableFullCircleArc { get; set; }
        public bool EnableToolTips { get; set; }
        public bool EnableUrls { get; set; }
        public bool DisableRedraw { get; set; }
        public bool DisableShowPrinterPaper { get; set; }
        public bool DisableXrefToolTips { get; set; }
        public bool DisableZoomOnResize { get; set; }
        public bool FreezeActions { get; set; }
        public Stack<bool> FreezeEntityDrawEvents { get; } = new Stack<bool>();
        public Stack<bool> FreezeModifyEvents { get; } = new Stack<bool>();
        public bool ShowUCSAxis { get; set; }
        public string ToolTipText { get; set; }
        public Professional.Actions.ToolTipDisplayProps ToolTipDispProps { get; } = new Professional.Actions.ToolTipDisplayProps();
        public Professional.Actions.ToolTipDisplayProps PolarTrackDispProps { get; } = new Professional.Actions.ToolTipDisplayProps();

        // The view settings are those of the active layout.
        public double FocalLength { get => ActiveLayOut.FocalLength; set => ActiveLayOut.FocalLength = value; }
        public double LensAngle { get => ActiveLayOut.LensAngle; set => ActiveLayOut.LensAngle = value; }
        public bool GridMode { get => ActiveLayOut.GridMode; set => ActiveLayOut.GridMode = value; }
        public double GridSpaceX { get => ActiveLayOut.GridSpaceX; set => ActiveLayOut.GridSpaceX = value; }
        public double GridSpaceY { get => ActiveLayOut.GridSpaceY; set => ActiveLayOut.GridSpaceY = value; }
        public bool OrthoMode { get => ActiveLayOut.OrthoMode; set => ActiveLayOut.OrthoMode = value; }
        public bool PolarTrack { get => ActiveLayOut.PolarTrack; set => ActiveLayOut.PolarTrack = value; }
        public double PolarTrackAngle { get => ActiveLayOut.PolarTrackAngle; set => ActiveLayOut.PolarTrackAngle = value; }
        public double SnapAngle { get => ActiveLayOut.SnapAngle; set => ActiveLayOut.SnapAngle = value; }
        public gPoint SnapBase { get => ActiveLayOut.SnapBase; set => ActiveLayOut.SnapBase = value; }
        public vdRender.VdConstSnapIso SnapIso { get => ActiveLayOut.SnapIso; set => ActiveLayOut.SnapIso = value; }
        public bool SnapMode { get => ActiveLayOut.SnapMode; set => ActiveLayOut.SnapMode = value; }
        public double SnapSpaceX { get => ActiveLayOut.SnapSpaceX; set => ActiveLayOut.SnapSpaceX = value; }
        public double SnapSpaceY { get => ActiveLayOut.SnapSpaceY; set => ActiveLayOut.SnapSpaceY = value; }
        public vdRender.VdConstSnapStyle SnapStyle { get => ActiveLayOut.SnapStyle; set => ActiveLayOut.SnapStyle = value; }
        public vdRender.VdConstPerspectiveMod PerspectiveMod { get => ActiveLayOut.PerspectiveMod; set => ActiveLayOut.PerspectiveMod = value; }
        public vdRender.Mode RenderMode { get => ActiveLayOut.RenderMode; set => ActiveLayOut.RenderMode = value; }
        public vdRender.RenderingQualityMode RenderingQuality { get; set; }
        public gPoint ViewCenter { get => ActiveLayOut.ViewCenter; set => ActiveLayOut.ViewCenter = value; }
        public double ViewSize { get => ActiveLayOut.ViewSize; set => ActiveLayOut.ViewSize = value; }
        public Matrix World2ViewMatrix { get => ActiveLayOut.World2ViewMatrix; set => ActiveLayOut.World2ViewMatrix = value; }
        public Matrix View2WorldMatrix => ActiveLayOut.View2WorldMatrix;
        public Matrix World2UserMatrix { get => ActiveLayOut.World2UserMatrix; set => ActiveLayOut.World2UserMatrix = value; }
        public Matrix User2WorldMatrix => ActiveLayOut.User2WorldMatrix;
        public Matrix Pixel2ViewMatrix => ActiveLayOut.Pixel2ViewMatrix;
        public Matrix View2PixelMatrix => Pixel2ViewMatrix.GetInvertion();
        public Matrix World2PixelMatrix => World2ViewMatrix * View2PixelMatrix;

        public void ZoomAll() => ActiveLayOut.ZoomAll();
        public void ZoomExtents() => ActiveLayOut.ZoomExtents();
        public void ZoomPrevious() => ActiveLayOut.ZoomPrevious();
        public void ZoomScale(double scale) => ActiveLayOut.ZoomScale(scale);
        public void ZoomWindow(gPoint corner1, gPoint corner2) => ActiveLayOut.ZoomWindow(corner1, corner2);
        /// <summary>
        /// Draws nothing in this stub, while VectorDraw repaints the active view.
        /// </summary>
        public void Redraw(bool doItNow) { }

        /// <summary>The drawing point under a pixel: pixels are drawing units here.</summary>
        public gPoint CursorPos(Point location) => Pixel2ViewMatrix.Transform(new gPoint(location.X, location.Y));
        public gPoint CursorPosCCS(Point location) => CursorPos(location);

        public void PushMatchXproperties(MatchXpropertiesFlag flag) => matchXproperties.Push(flag);
        public void PopMatchXproperties() { if (matchXproperties.Count > 0) matchXproperties.Pop(); }

        /// <summary>True when a figure of the model, a layout or a block refers to the item.</summary>
        internal bool IsReferenced(vdPrimary item)
        {
            var figures = Model.Entities.Concat(LayOuts.SelectMany(l => l.Entities)).Concat(Blocks.SelectMany(b => b.Entities));
            if (ReferenceEquals(ActiveLayer, item) || ReferenceEquals(ActiveTextStyle, item) || ReferenceEquals(ActiveDimStyle, item) || ReferenceEquals(ActiveLineType, item)) return true;
            return figures.Any(f => f.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && typeof(vdPrimary).IsAssignableFrom(p.PropertyType) && p.Name != nameof(Owner) && p.Name != nameof(Document))
                .Any(p => ReferenceEquals(p.GetValue(f), item)));
        }

        /// <summary>Removes unused layers, blocks, text and dimension styles; the count removed.</summary>
        public int Purge() => Blocks.Purge() + Layers.Purge() + TextStyles.Purge() + DimStyles.Purge();

        /// <summary>Drops the figures marked deleted from the model and the layouts.</summary>
        public void ClearEraseItems()
        {
            foreach (var ents in new[] { Model.Entities }.Concat(LayOuts.Select(l => l.Entities)))
                foreach (var f in ents.Where(f => f.Deleted)) ents.RemoveItem(f);
        }

        public void ClearAll() => New();
        public void EnsureDefaults() { Layers.EnsureDefaults(); TextStyles.EnsureDefaults(); DimStyles.EnsureDefaults(); LineTypes.EnsureDefaults(); }
        public void GarbageCollector() => ClearEraseItems();

        /// <summary>A new document holding copies of the selected figures.</summary>
        public vdDocument CreateFromSelection(vdSelection selection)
        {
            var doc = new vdDocument();
            foreach (var f in selection) doc.Model.Entities.AddItem((vdFigure)f.Clone(doc));
            return doc;
        }

        public vdSectionClips GetActiveSections() => ActiveLayOut.Sections;

        public vdLayers GetUsedLayers() => Used(Layers, new vdLayers());
        public vdTextstyles GetUsedTextStyles() => Used(TextStyles, new vdTextstyles());
        public vdDimstyles GetUsedDimStyles() => Used(DimStyles, new vdDimstyles());

        private T Used<T, TItem>(vdNamedCollection<TItem> table, T result) where T : vdNamedCollection<TItem> where TItem : vdPrimary
        {
            foreach (var item in table.Where(IsReferenced)) result.AddItem(item);
            return result;
        }

        public StringArray GetAllXpropertiesNames()
            => new StringArray(Model.Entities.SelectMany(f => f.XProperties).Select(x => x.Name).Distinct());

        // Fonts, files and dialogs: there is no font folder, file format or screen here.
        public StringArray GetTTFFonts() => new StringArray();
        public StringArray GetSHXFonts() => new StringArray();
        public StringArray GetBigSHXFonts() => new StringArray();
        public string GetEnvironmentVariable(string name) => Environment.GetEnvironmentVariable(name);
        public vdDocument[] GetExternalReferences() => new vdDocument[0];
        public void ReloadExternalReferences() { }
        public Image GetImageFromFile(string fileName) => File.Exists(fileName) ? Image.FromFile(fileName) : null;

        /// <summary>
        /// Only the name as given is tried, relative to the working folder, while VectorDraw also
        /// looks in the support path.
        /// </summary>
        public bool FindFile(string fileName, out string foundFileName)
        {
            foundFileName = File.Exists(fileName) ? Path.GetFullPath(fileName) : null;
            return foundFileName != null;
        }

        public object GetOpenFileNameDlg(short defaultExtension, string fileName, short multiSelect) => null;
        public string GetOpenImageFileDlg() => null;
        public string GetSaveFileNameDlg(string defaultFileName, out string version) { version = null; return null; }

        /// <summary>No drawing file format is read or written: these report failure.</summary>
        public bool Open(string fileName) => false;
        public bool TryOpen(string fileName) => false;
        public bool SaveAs(string fileName, object options, string version) => false;
        public bool SaveAs(string fileName) => false;
        public bool ExportToFile(string fileName) => false;
        public bool ImportFromFile(string fileName) => false;
        public bool LoadFromMemory(Stream stream) => false;
        public bool LoadFromMemory(Stream stream, bool isCompressed) => false;
        /// <summary>
        /// An empty stream rather than a failure, so callers get no drawing data, while VectorDraw
        /// writes the drawing into it.
        /// </summary>
        public MemoryStream ToStream() => new MemoryStream();
        public MemoryStream ToStream(bool compress) => new MemoryStream();
        public void ExportDistributionFiles(ref StringArray files, string folderName, string fileExtension, string cadVersion, bool overwriteExisting) { files = files ?? new StringArray(); }

        // Commands and actions: there is no command line or interactive action loop here.
        public bool SendCommandActionString(string text) => false;
        public void PostCommandActionString(System.Windows.Forms.Control control, string text) { }
        public void Prompt(string text) { }
        public void ActionAdd(BaseAction action) => ActiveLayOut.ActiveAction = action;
        public void ActionDrawFigure(vdFigure figure) { }
        public void ActionRemoveAll(bool keepBaseAction) => ActiveLayOut.Actions.Clear();
        public void ActionRemoveLast(bool removeOnlyUserWaiting) { if (ActiveLayOut.Actions.Count > 0) ActiveLayOut.Actions.Pop(); }
        /// <summary>
        /// Always empty here, while VectorDraw returns the figures under the picked point.
        /// </summary>
        public vdEntities Select3d(Point pt, int pickSize) => new vdEntities();
        /// <summary>
        /// Always null with index -1 here, while VectorDraw finds the grip under the point.
        /// </summary>
        public vdFigure GetGripFromPoint(gPoint ptViewCS, ref int index) { index = -1; return null; }
    }
}
