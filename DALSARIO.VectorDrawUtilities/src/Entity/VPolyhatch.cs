/*
 * Wraps a VectorDraw polyhatch and lets callers build its boundary paths and set its fill and
 * hatch pattern. Each AddPolyPath overload either takes an existing polyline or builds a new one
 * from the given points. It puts that one curve into a new vdCurves collection and appends the
 * collection to PolyCurves, so each call adds exactly one entry to Count. EraseAll empties
 * PolyCurves again. The fill, scale, angle and block properties read and write HatchProperties on
 * the figure directly.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    /// <summary>
    /// the class of path
    /// </summary>
    public sealed class VPolyhatch : VGeometry
    {
        /// <summary>
        /// Curve Resolution
        /// </summary>
        public static readonly int CurveResolution = 500;

        /// <summary>
        /// internal polyhatch object
        /// </summary>
        public VectorDraw.Professional.vdFigures.vdPolyhatch Me { get { return primary as VectorDraw.Professional.vdFigures.vdPolyhatch; } }


        /// <summary>
        /// Constructor
        /// </summary>
        public VPolyhatch(VectorDraw.Professional.vdFigures.vdPolyhatch m) : base(m) { }


        /// <summary>
        /// clear all
        /// </summary>
        public void EraseAll()
        {
            // This removes every path collection, so Count drops to 0. HatchProperties is left as
            // it was.
            Me.PolyCurves.RemoveAll();
        }

        /// <summary>
        /// add path
        /// </summary>
        public VPolyline AddPolyPath(int CombineMode, VPolyline VertexArray)
        {
            // Each path gets its own curve collection holding a single curve, so every call
            // becomes a separate PolyCurves entry.
            VectorDraw.Professional.vdCollections.vdCurves CurveArray = new VectorDraw.Professional.vdCollections.vdCurves();
            CurveArray.AddItem(VertexArray.Me);
            Me.PolyCurves.AddItem(CurveArray);
            // The caller's own wrapper is handed back, so it can keep working with the polyline it
            // passed in.
            return VertexArray;
        }

        /// <summary>
        /// add path
        /// </summary>
        public VPolyline AddPolyPath(int CombineMode, DALSARIO.Geometry.Point3D[] VertexArray)
        {
            var v3ds = VectorDrawUtilities.Convertor.GeometryConvert.ToValue(VertexArray);

            // A new polyline is built from the array in order. An empty array still adds a path
            // with no vertices, and a null array throws on Length.
            VPolyline pline = new VPolyline(new VectorDraw.Professional.vdFigures.vdPolyline());

            for (int i = 0; i < VertexArray.Length; i++)
            {
                pline.AppendVertex(VertexArray[i]);
            }

            // Same packaging as the other overloads: one new collection per call, holding just
            // this polyline.
            VectorDraw.Professional.vdCollections.vdCurves CurveArray = new VectorDraw.Professional.vdCollections.vdCurves();
            CurveArray.AddItem(pline.Me);
            Me.PolyCurves.AddItem(CurveArray);

            // The new wrapper is returned so the caller can still change the path, for example its
            // Flag, after it has been added.
            return pline;
        }

        /// <summary>
        /// add path
        /// </summary>
        public VPolyline AddPolyPath(int CombineMode, List<DALSARIO.Geometry.Point3D> VertexArray)
        {
            // The list is read in order. A null list throws on Count before anything is added.
            VPolyline pline = new VPolyline(new VectorDraw.Professional.vdFigures.vdPolyline());

            for (int i = 0; i < VertexArray.Count; i++)
            {
                pline.AppendVertex(VertexArray[i]);
            }

            VectorDraw.Professional.vdCollections.vdCurves CurveArray = new VectorDraw.Professional.vdCollections.vdCurves();
            CurveArray.AddItem(pline.Me);
            Me.PolyCurves.AddItem(CurveArray);

            return pline;
        }

        /// <summary>
        /// add path
        /// </summary>
        public VPolyline AddPolyPath(int CombineMode, PointD[] VertexArray)
        {
            // The 2D points go through the PointD overload of AppendVertex.
            VPolyline pline = new VPolyline(new VectorDraw.Professional.vdFigures.vdPolyline());

            for (int i = 0; i < VertexArray.Length; i++)
            {
                pline.AppendVertex(VertexArray[i]);
            }

            VectorDraw.Professional.vdCollections.vdCurves CurveArray = new VectorDraw.Professional.vdCollections.vdCurves();
            CurveArray.AddItem(pline.Me);
            Me.PolyCurves.AddItem(CurveArray);

            return pline;
        }

        /// <summary>
        /// add path
        /// </summary>
        public VPolyline AddPolyPath(int CombineMode, List<DALSARIO.Geometry.PointD> VertexArray)
        {
            // This is the list form of the PointD overload: same order and same packaging.
            VPolyline pline = new VPolyline(new VectorDraw.Professional.vdFigures.vdPolyline());

            for (int i = 0; i < VertexArray.Count; i++)
            {
                pline.AppendVertex(VertexArray[i]);
            }

            VectorDraw.Professional.vdCollections.vdCurves CurveArray = new VectorDraw.Professional.vdCollections.vdCurves();
            CurveArray.AddItem(pline.Me);
            Me.PolyCurves.AddItem(CurveArray);

            return pline;
        }


        /// <summary>
        /// add path
        /// </summary>
        public VPolyline AddPolyPath(int CombineMode, DALSARIO.Geometry.PolygonD polygon)
        {
            VPolyline pline = new VPolyline(new VectorDraw.Professional.vdFigures.vdPolyline());

            for (int i = 0; i < polygon.PointList.Count; i++)
            {
                pline.AppendVertex(polygon.PointList[i]);
            }

            // Only this overload marks its path closed. The others leave Flag as a new vdPolyline
            // has it.
            pline.Flag = VectorDrawUtilities.Constants.PolylineFlagType.Closed;

            VectorDraw.Professional.vdCollections.vdCurves CurveArray = new VectorDraw.Professional.vdCollections.vdCurves();
            CurveArray.AddItem(pline.Me);
            Me.PolyCurves.AddItem(CurveArray);

            return pline;
        }

        /// <summary>
        /// fill colog
        /// </summary>
        public int FillColorIndex
        {
            get { return Me.HatchProperties.FillColor.OldColorIndex; }
            // In the default unchecked context the int is narrowed to short and wraps outside
            // −32768..32767. For example, 40000 becomes 40000 − 65536 = −25536.
            set { Me.HatchProperties.FillColor.OldColorIndex = (short)value; }
        }

        /// <summary>
        /// fill mode
        /// </summary>
        public VectorDrawUtilities.Constants.FillModeConstant FillMode
        {
            // A missing HatchProperties reads as None here. The setter and the other hatch
            // properties do not check, so they throw when it is null.
            get { return Me.HatchProperties is null ? VectorDrawUtilities.Constants.FillModeConstant.None : (VectorDrawUtilities.Constants.FillModeConstant)Me.HatchProperties.FillMode; }
            set { Me.HatchProperties.FillMode = (VectorDraw.Professional.Constants.VdConstFill)value; }
        }

        /// <summary>
        /// hatch scale
        /// </summary>
        public double HatchScale { get => Me.HatchProperties.HatchScale; set => Me.HatchProperties.HatchScale = value; }

        /// <summary>
        /// hach angle
        /// </summary>
        public double HatchAngle { get => Me.HatchProperties.HatchAngle; set => Me.HatchProperties.HatchAngle = value; }

        /// <summary>
        /// hatch block
        /// </summary>
        public string HatchBlock
        {
            // If no hatch block is set, reading Name throws.
            get { return Me.HatchProperties.HatchBlock.Name; }
            // The name is looked up in the document's Blocks, and the result is assigned without a
            // check.
            set { Me.HatchProperties.HatchBlock = Me.Document.Blocks.FindName(value); }
        }

        /// <summary>
        /// hatch properties
        /// </summary>
        public VHatchProperties HatchProperties { get => new VHatchProperties(Me.HatchProperties); }


        /// <summary>
        /// length
        /// </summary>
        public int Count
        {
            // This is the number of path entries: one per AddPolyPath call since the last
            // EraseAll, plus any added directly through PolyCurves.
            get { return Me.PolyCurves.Count; }
        }

        /// <summary>
        /// path objects
        /// </summary>
        public VectorDraw.Professional.vdCollections.vdPolyCurves PolyCurves { get { return Me.PolyCurves; } }
    }

}
