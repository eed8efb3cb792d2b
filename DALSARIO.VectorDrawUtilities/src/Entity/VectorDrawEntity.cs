/*
 * Gives thin wrappers over VectorDraw print, margin and section-clip objects so that callers can
 * work with Point3D, PointD and wrapper types. Each wrapper holds one library object, given at
 * construction and never replaced, and forwards its members to that object, converting points with
 * ToGPoint, ToVector and FromValue. VSectionClips builds a new VSectionClip around each item it
 * hands out, so two reads of the same clip give two wrapper objects over one library object.
 * Methods that take a wrapper read its Me or vddoc, so a null wrapper argument throws
 * NullReferenceException there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using DALSARIO.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Serialize;
using VectorDraw.Professional.vdCollections;
using System.Windows.Forms;
using System.Drawing;
using VectorDraw.Professional.UndoRedo;
using DALSARIO.VectorDrawUtilities.Convertor;
using DALSARIO.VectorDrawUtilities.Constants;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    /// <summary>
    /// Contains information about a virtual paper.
    /// </summary>
    public sealed class VPrint
    {
        private vdPrint printer;
        public VPrint(vdPrint print)
        {
            // Rejecting null here lets every member below use printer without its own check.
            if (print == null)
                throw new ArgumentNullException();
            printer = print;
        }

        public short Copies { get { return printer.Copies; } set { printer.Copies = value; } }
        public string DocumentName { get { return printer.DocumentName; } set { printer.DocumentName = value; } }
        public bool LandScape { get { return printer.LandScape; } set { printer.LandScape = value; } }
        /// <summary>
        /// Margins is a new VMARGIN built from the four values of printer.margins on each read, so
        /// it is a separate object from printer.margins.
        /// </summary>
        public VMARGIN Margins { get { return new VMARGIN(printer.margins); } }
        public int MaxBitmapSize { get { return printer.MaxBitmapSize; } set { printer.MaxBitmapSize = value; } }
        public bool BlackAndWhite { get { return printer.OutInBlackWhite; } set { printer.OutInBlackWhite = value; } }
        public Rectangle PaperSize { get { return printer.paperSize; } set { printer.paperSize = value; } }
        public DoubleArray Penwidth { get { return printer.Penwidth; } set { printer.Penwidth = value; } }
        /// <summary>
        /// Builds a new Size from the width and height of PrintableAreaMM on each read.
        /// </summary>
        public Size PrintableAreaMM { get { return new Size(printer.PrintableAreaMM.Width, printer.PrintableAreaMM.Height); } }
        public bool PrintAsAPIWhenPossible { get { return printer.PrintAsAPIWhenPossible; } set { printer.PrintAsAPIWhenPossible = value; } }
        public int Resolution { get { return printer.Resolution; } set { printer.Resolution = value; } }
        /// <summary>
        /// An empty name is stored as "SYSTEM". Null is not equal to "", so it is passed on
        /// unchanged; setting "" stores "SYSTEM", and setting "A" stores "A".
        /// </summary>
        public string PrinterName { get { return printer.PrinterName; } set { printer.PrinterName = (value != "") ? value : "SYSTEM"; } }
        public PrinterScale PrintScale { get { return printer.PrintScale; } set { printer.PrintScale = value; } }
        public Box PrintWindow { get { return printer.PrintWindow; } set { printer.PrintWindow = value; } }

        public void CenterDrawingToPaper() { printer.CenterDrawingToPaper(); }
        public bool DialogPreview() { return printer.DialogPreview(); }
        public string GetPaper() { return printer.GetPaper(); }
        public StringArray GetPapers() { return printer.GetPapers(); }
        public void PrinterDialog() { printer.PrinterDialog(); }
        public System.Windows.Forms.DialogResult PrinterSetup() { return printer.PrinterSetup(); }
        public void PrintExtents() { printer.PrintExtents(); }
        public void PrintOut() { printer.PrintOut(); }
        public void PrintOutPage() { printer.PrintOutPage(); }
        public void PrintScaleToFit() { printer.PrintScaleToFit(); }
        public void RenderToGraphics(Graphics gr) { printer.RenderToGraphics(gr); }
        public Bitmap DrawToBitmap(float dpiY, Rectangle rect, bool partial) { return printer.DrawToBitmap(dpiY, rect, partial); }
        public void SelectPaper(string paper) { printer.SelectPaper(paper); }
        public void SetLayout(vdLayout l) { printer.SetLayout(l); }
        public void Update() { printer.Update(); }
        public Box VdprintableRectDU() { return printer.VdprintableRectDU(); }
        public Box WhitePaperDU() { return printer.WhitePaperDU(); }
    }

    public sealed class VMARGIN : MARGINS
    {
        /// <summary>
        /// Arguments go to MARGINS in the order Top, Left, Bottom, Right, and the copy constructor
        /// below keeps that order when it reads mrg.
        /// </summary>
        public VMARGIN(int Top, int Left, int Bottom, int Right) : base(Top, Left, Bottom, Right) { }
        public VMARGIN(MARGINS mrg) : base(mrg.Top, mrg.Left, mrg.Bottom, mrg.Right) { }
    }

    /// <summary>
    /// Implements a vdSectionClip that defines a workplane for drawings.
    /// </summary>
    public sealed class VSectionClip
    {
        public VSectionClip(vdSectionClip clip)
        {
            // Me is get-only and set only here, so a VSectionClip never wraps null and never
            // changes which clip it wraps.
            if (clip == null)
                throw new ArgumentNullException();
            Me = clip;
        }

        public Point3D Direction { get { return Me.Direction.FromValue(); } set { Me.Direction = value.ToVector(); } }
        public bool Enable { get { return Me.Enable; } set { Me.Enable = value; } }
        public string Name { get { return Me.Name; } set { Me.Name = value; } }
        public Matrix Object2SectionMatrix { get { return Me.Object2SectionMatrix; } }
        public Point3D Origin { get { return Me.OriginPoint.FromValue(); } set { Me.OriginPoint = value.ToGPoint(); } }

        /// <summary>
        /// Browsable(false) hides the raw clip from property grids that list this wrapper's
        /// properties.
        /// </summary>
        [Browsable(false)]
        public vdSectionClip Me { get; }

        /// <summary>
        /// Returns the library clone as object, not wrapped in a VSectionClip.
        /// </summary>
        public object Clone() { return Me.Clone(); }
        public bool IsSectionVisible(Point3D pt, Matrix object2World) { return Me.IsSectionVisible(pt.ToGPoint(), object2World); }
        /// <summary>
        /// The point list is converted with ToGPoint before the visibility test.
        /// </summary>
        public bool IsSectionVisible(List<Point3D> pts, Matrix object2World) { return Me.IsSectionVisible(pts.ToGPoint(), object2World); }
        public bool SetUnRegisterDocument(VDocument doc) { return Me.SetUnRegisterDocument(doc.vddoc); }
    }

    public sealed class VSectionClips: System.Collections.IEnumerable
    {
        private vdSectionClips _sc;
        /// <summary>
        /// The constructor is internal. Create is the public way in and applies the same null
        /// check.
        /// </summary>
        internal VSectionClips(vdSectionClips sectionclips)
        {
            if (sectionclips == null) throw new ArgumentNullException();
            _sc = sectionclips;
        }
        public static VSectionClips Create(vdSectionClips sectionclips)
        {
            return new VSectionClips(sectionclips);
        }

        public VSectionClip Add(string name, Point3D origin, Point3D direction)
        {
            // If the library's Add gives null, no origin or direction is set and null is returned.
            // Otherwise the new clip gets its origin and direction before it is wrapped.
            var item = _sc.Add(name);
            if (item == null) return null;
            item.OriginPoint = origin.ToGPoint();
            item.Direction = direction.ToVector();
            return new VSectionClip(item);
        }
        public VSectionClip Add(string name, PointD origin, PointD direction)
        {
            // Same flow as the Point3D overload, with PointD converted by its own ToGPoint and
            // ToVector.
            var item = _sc.Add(name);
            if (item == null) return null;
            item.OriginPoint = origin.ToGPoint();
            item.Direction = direction.ToVector();
            return new VSectionClip(item);
        }

        public void AddItem(VSectionClip ts) { _sc.AddItem(ts.Me); }
        public void ChangeOrder(VSectionClip ts,bool toBack) { _sc.ChangeOrder(ts.Me,toBack); }
        /// <summary>
        /// Like the int indexer, this gives null when a name is not found instead of throwing.
        /// </summary>
        public VSectionClip FindName(string name) { var item = _sc.FindName(name); return (item == null) ? null : new VSectionClip(item); }
        public bool FindItem(VSectionClip item) { return _sc.FindItem(item.Me); }
        public void InsertAt(int index,VSectionClip item) { _sc.InsertAt(index,item.Me); }
        /// <summary>
        /// Forwards to the library's swap of the two wrapped clips and returns its result.
        /// </summary>
        public bool Swap(VSectionClip src, VSectionClip dest) { return _sc.swap(src.Me, dest.Me); }
        
        public void RemoveAll() { _sc.RemoveAll(); }
        public void RemoveAt(int index) { _sc.RemoveAt(index); }
        public bool RemoveItem(VSectionClip ts) { return _sc.RemoveItem(ts.Me); }

        public int Count { get { return _sc.Count; } }

        public VSectionClip this[int index]
        {
            get
            {
                // Checked first because the VSectionClip constructor throws on null.
                var item = _sc[index];
                return (item == null) ? null : new VSectionClip(item);
            }
        }
        /// <summary>
        /// Looks up by name through FindName, so a missing name gives null.
        /// </summary>
        public VSectionClip this[string name] { get { return FindName(name); } }

        /// <summary>
        /// Yields VSectionClip wrappers, as the indexers do.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            // The iterator runs lazily as the caller enumerates. The foreach casts each item to
            // vdSectionClip and yields a new wrapper for it, or null for a null item.
            foreach (vdSectionClip it in _sc)
                yield return (it == null) ? null : new VSectionClip(it);
        }
    }
}
