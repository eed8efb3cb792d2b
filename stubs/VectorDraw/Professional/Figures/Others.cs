// Stand-ins for VectorDraw's other entities (VectorDraw.Professional.vdFigures: vdInsert, vdPoint,
// vdPointCloud, vd3DFace, vdPolyface, vdPolyhatch, vdDimension, vdLeader, vdViewport, vdLight): they
// keep what the code sets and give their bounding boxes from their points. Own code written from the
// callers.
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using VectorDraw.Serialize;

namespace VectorDraw.Professional.vdFigures
{
    /// <summary>A placed copy of a block: scaled, turned by Rotation and moved to InsertionPoint.</summary>
    public partial class vdInsert : vdFigure
    {
        public vdInsert() { }
        public vdInsert(vdDocument document, vdBlock block, gPoint insertionPoint, double rotation, double xScale, double yScale, double zScale)
        {
            SetUnRegisterDocument(document);
            setDocumentDefaults();
            Block = block;
            InsertionPoint = insertionPoint;
            Rotation = rotation;
            Xscale = xScale;
            Yscale = yScale;
            Zscale = zScale;
        }

        public vdBlock Block { get; set; }
        public gPoint InsertionPoint { get; set; } = new gPoint();
        public double Rotation { get; set; }
        public double Xscale { get; set; } = 1.0;
        public double Yscale { get; set; } = 1.0;
        public double Zscale { get; set; } = 1.0;
        public int Rows { get; set; } = 1;
        public int Columns { get; set; } = 1;
        public double RowDist { get; set; }
        public double ColumnDist { get; set; }
        public Vector ExtrusionVector { get; set; } = new Vector(0, 0, 1);
        public vdAttribs Attributes { get; } = new vdAttribs();

        /// <summary>Block coordinates to world: off the block's origin, scaled, turned, then moved.</summary>
        public override Matrix ECSMatrix
        {
            get
            {
                var m = new Matrix();
                if (Block != null) m.TranslateMatrix(-Block.Origin.x, -Block.Origin.y, -Block.Origin.z);
                m.ScaleMatrix(Xscale, Yscale, Zscale);
                m.RotateZMatrix(Rotation);
                m.TranslateMatrix(InsertionPoint);
                return m;
            }
        }

        internal override gPoints GetBoundaryPoints()
        {
            var res = new gPoints();
            if (Block == null) return res;
            var box = Block.Entities.GetBoundingBox(true, false);
            if (box.IsEmpty) return res;
            var mat = ECSMatrix;
            foreach (var x in new[] { box.Left, box.Right })
                foreach (var y in new[] { box.Bottom, box.Top })
                    res.Add(mat.Transform(new gPoint(x, y, box.ZMin)));
            return res;
        }

        public override gPoints GetGripPoints() => new gPoints(new[] { new gPoint(InsertionPoint) });

        /// <summary>
        /// One plan scale goes to Xscale and Yscale here, so Zscale and any mirror or uneven scale
        /// are dropped; VectorDraw's vdInsert applies the whole matrix.
        /// </summary>
        public override void Transformby(Matrix mat)
        {
            var dir = mat.Transform(InsertionPoint + new gPoint(Math.Cos(Rotation), Math.Sin(Rotation), 0));
            InsertionPoint = mat.Transform(InsertionPoint);
            double scale = InsertionPoint.Distance2D(dir);
            Rotation = Math.Atan2(dir.y - InsertionPoint.y, dir.x - InsertionPoint.x);
            Xscale *= scale;
            Yscale *= scale;
            base.Transformby(mat);
        }

        /// <summary>Copies of the block's figures placed as this insert places them.</summary>
        public override vdEntities Explode()
        {
            var res = new vdEntities();
            res.SetUnRegisterDocument(Document);
            if (Block == null) return res;
            var mat = ECSMatrix;
            foreach (var fig in Block.Entities)
            {
                var copy = (vdFigure)fig.Clone(Document);
                copy.Transformby(mat);
                res.AddItem(copy);
            }
            return res;
        }
    }

    public class vdPoint : vdFigure
    {
        public vdPoint() { }
        public vdPoint(vdDocument document, gPoint insertionPoint) { SetUnRegisterDocument(document); setDocumentDefaults(); InsertionPoint = insertionPoint; }

        public gPoint InsertionPoint { get; set; } = new gPoint();
        public Vector ExtrusionVector { get; set; } = new Vector(0, 0, 1);

        internal override gPoints GetBoundaryPoints() => new gPoints(new[] { InsertionPoint });

        public override void Transformby(Matrix mat)
        {
            InsertionPoint = mat.Transform(InsertionPoint);
            base.Transformby(mat);
        }

        public override bool getOsnapPoints(Matrix object2viewcs, OsnapMode mode, gPoint pickPoi, gPoint LastPoi, int SegCount, OsnapPoints osnaps)
        {
            if ((mode & OsnapMode.NODE) == 0) return false;
            osnaps.AddItem(new OsnapPoint(InsertionPoint, OsnapMode.NODE, object2viewcs, ECSMatrix, OsnapPoint.PointCoordSystem.World_Coord, this, osnaps.RenderingObject as IvdRenderViewProperties));
            return true;
        }
    }

    /// <summary>A set of points drawn as one figure.</summary>
    public partial class vdPointCloud : vdFigure
    {
        public vdPointCloud() { }
        public vdPointCloud(vdDocument document) { SetUnRegisterDocument(document); setDocumentDefaults(); }

        public gPoints points = new gPoints();
        public int PointSize { get; set; } = 1;
        public int Count => points.Count;

        public void GetPointAt(int index, ref double x, ref double y, ref double z)
        {
            var p = points[index];
            x = p.x; y = p.y; z = p.z;
        }

        internal override gPoints GetBoundaryPoints() => points;

        public override void Transformby(Matrix mat)
        {
            mat.Transform(points);
            base.Transformby(mat);
        }

        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(points, nameof(points));
        }

        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (fieldname != nameof(points)) return base.DeSerialize(deserializer, fieldname, value);
            points = (gPoints)value;
            return true;
        }

        /// <summary>Called for each point while the cloud draws; true when the point itself is drawn too.</summary>
        public virtual bool OnDrawItem(vdRender render, double x, double y, double z, byte red, byte green, byte blue, bool usecolor, int half_pointsize, int index) => true;

        /// <summary>One vdPoint for each point.</summary>
        public override vdEntities Explode()
        {
            var res = new vdEntities();
            res.SetUnRegisterDocument(Document);
            foreach (var p in points)
            {
                var pt = new vdPoint { InsertionPoint = new gPoint(p) };
                pt.MatchFigure(this);
                res.AddItem(pt);
            }
            return res;
        }
    }

    public class vd3DFace : vdFigure
    {
        public vd3DFace() { }

        public gPoints VertexList { get; set; } = new gPoints();
        public int EdgeVisibility { get; set; }

        internal override gPoints GetBoundaryPoints() => VertexList;

        public override void Transformby(Matrix mat)
        {
            mat.Transform(VertexList);
            base.Transformby(mat);
        }
    }

    /// <summary>A mesh of faces; FaceList holds five numbers a face: four 1-based vertex indexes and a colour.</summary>
    public partial class vdPolyface : vdFigure
    {
        public vdPolyface() { }

        public gPoints VertexList { get; set; } = new gPoints();
        public Int32Array FaceList { get; set; } = new Int32Array();

        public void AddFaceItem(int i1, int i2, int i3, int i4, int color)
        {
            foreach (var v in new[] { i1, i2, i3, i4, color }) FaceList.Add(v);
        }

        public void ClearVerticies()
        {
            VertexList = new gPoints();
            FaceList = new Int32Array();
            Update();
        }

        internal override gPoints GetBoundaryPoints() => VertexList;

        public override void Transformby(Matrix mat)
        {
            mat.Transform(VertexList);
            base.Transformby(mat);
        }

        /// <summary>Not done by the stand-in: no solids are generated.</summary>
        public bool CreateBox(gPoint pt, double len, double wid, double hei, double rot) => false;
        /// <summary>Not done by the stand-in: no solids are generated.</summary>
        public bool CreateCone(gPoint pt, double baseRad, double topRad, double hei, int num) => false;
        /// <summary>Not done by the stand-in: no solids are generated.</summary>
        public bool CreateSphere(gPoint pt, double rad, int lon, int lat) => false;
        /// <summary>Not done by the stand-in: no sweeps are generated.</summary>
        public bool Generate3dPathSection(vdCurve path, vdCurve section, gPoint sectBase, int resolution, double scale) => false;
        /// <summary>Not done by the stand-in: no sweeps are generated.</summary>
        public bool Generate3dPathSection(vdCurve path, vdCurve section, gPoint sectBase, int resolution, double scale, Vector startDirection, Vector endDirection) => false;
        /// <summary>Not done by the stand-in: no outline is worked out.</summary>
        public vdPolyline GetPlineRegion() => null;
        /// <summary>Not done by the stand-in: nothing is sliced.</summary>
        public bool Slice(gPoint origin, Vector direction) => false;
    }

    /// <summary>A hatch bounded by lists of curves.</summary>
    public partial class vdPolyhatch : vdFigure, IvdHatchFigure
    {
        public vdPolyhatch() { }
        public vdPolyhatch(vdDocument document) { SetUnRegisterDocument(document); setDocumentDefaults(); }

        public vdPolyCurves PolyCurves { get; set; } = new vdPolyCurves();
        public vdHatchProperties HatchProperties { get; set; }

        internal override gPoints GetBoundaryPoints()
            => new gPoints(PolyCurves.SelectMany(curves => curves).SelectMany(c => c.GetCurvePoints()));

        public override void Transformby(Matrix mat)
        {
            foreach (var curves in PolyCurves)
                foreach (var c in curves) c.Transformby(mat);
            base.Transformby(mat);
        }
    }

    public class vdDimension : vdFigure, IvdDimension
    {
        public vdDimension() { }

        public VdConstDimType dimType { get; set; }
        public gPoint DefPoint1 { get; set; } = new gPoint();
        public gPoint DefPoint2 { get; set; } = new gPoint();
        /// <summary>The angle vertex of a three-point angular dimension.</summary>
        public gPoint DefPoint3 { get; set; } = new gPoint();
        public gPoint LinePosition { get; set; } = new gPoint();
        public gPoint TextPosition { get; set; } = new gPoint();
        public string dimText { get; set; } = string.Empty;
        /// <summary>The angle of a rotated dimension's line, in radians.</summary>
        public double Rotation { get; set; }
        public vdTextstyle TextStyle { get; set; }
        public double TextHeight { get; set; }
        public double ArrowSize { get; set; }
        public vdBlock ArrowBlock { get; set; }
        public double ExtLineDist1 { get; set; }
        public double ExtLineDist2 { get; set; }
        public bool ExtLineVisible { get; set; } = true;
        public VdConstDimTextVerJust TextVerJust { get; set; }
        public short DecimalPrecision { get; set; }
        public string PostString { get; set; }
        public double LinearScaleFactor { get; set; } = 1.0;
        public double ScaleFactor { get; set; } = 1.0;
        /// <summary>The measured value that the dimension shows.</summary>
        public double Measurement { get; set; }
        public vdColor ExtLineColor { get; set; } = new vdColor();
        public vdColor DimLineColor { get; set; } = new vdColor();
        public vdColor TextColor { get; set; } = new vdColor();

        internal override gPoints GetBoundaryPoints() => new gPoints(new[] { DefPoint1, DefPoint2, LinePosition, TextPosition });

        public override void Transformby(Matrix mat)
        {
            DefPoint1 = mat.Transform(DefPoint1);
            DefPoint2 = mat.Transform(DefPoint2);
            DefPoint3 = mat.Transform(DefPoint3);
            LinePosition = mat.Transform(LinePosition);
            TextPosition = mat.Transform(TextPosition);
            base.Transformby(mat);
        }

        /// <summary>Grips 0 to 3 are DefPoint1, DefPoint2, LinePosition and TextPosition.</summary>
        public override void MoveGripPointsAt(Int32Array indexes, double dx, double dy, double dz)
        {
            var offset = new gPoint(dx, dy, dz);
            foreach (var i in indexes)
            {
                if (i == 0) DefPoint1 = DefPoint1 + offset;
                else if (i == 1) DefPoint2 = DefPoint2 + offset;
                else if (i == 2) LinePosition = LinePosition + offset;
                else if (i == 3) TextPosition = TextPosition + offset;
            }
            Update();
        }
    }

    /// <summary>A leader line along its vertices, with its text.</summary>
    public class vdLeader : vdFigure
    {
        public vdLeader() { }

        public gPoints VertexList { get; set; } = new gPoints();
        public double ArrowSize { get; set; }
        public VdConstDimTextVerJust TextIsAbove { get; set; }
        public vdMText LeaderMText { get; set; }

        internal override gPoints GetBoundaryPoints() => VertexList;

        public override void Transformby(Matrix mat)
        {
            mat.Transform(VertexList);
            base.Transformby(mat);
        }
    }

    /// <summary>A window on paper space that shows the model.</summary>
    public partial class vdViewport : vdFigure
    {
        public vdViewport() { }

        public gPoint Center { get; set; } = new gPoint();
        public double Width { get; set; }
        public double Height { get; set; }
        public vdCurve ClipObj { get; set; }
        public StringArray FrozenLayerList { get; } = new StringArray();
        public Stack Actions { get; } = new Stack();
        public BaseAction ActiveAction { get; set; }
        public ActionWrapperRender ActiveActionRender { get; set; }
        public Color BkColorEx { get; set; }
        public int DisplayHeight { get; set; }
        public int DisplayWidth { get; set; }
        public double FocalLength { get; set; }
        public double LensAngle { get; set; }
        public vdRender.VdConstPerspectiveMod PerspectiveMod { get; set; }
        public vdRender Render { get; set; }
        public vdRender.Mode RenderMode { get; set; }
        public vdSectionClips Sections { get; } = new vdSectionClips();
        public bool ShowHidenEdges { get; set; }
        public bool ShowUCSAxis { get; set; }
        public double TwistAngle { get; set; }
        public Matrix View2WorldMatrix => World2ViewMatrix.GetInvertion();
        public gPoint ViewCenter { get; set; } = new gPoint();
        public Vector ViewDir { get; set; } = new Vector(0, 0, -1);
        public double ViewSize { get; set; } = 1.0;
        public Matrix World2UserMatrix { get; set; } = new Matrix();
        public Matrix World2ViewMatrix { get; set; } = new Matrix();

        internal override gPoints GetBoundaryPoints()
            => new gPoints(new[] { new gPoint(Center.x - Width / 2, Center.y - Height / 2, Center.z), new gPoint(Center.x + Width / 2, Center.y + Height / 2, Center.z) });

        /// <summary>
        /// Only Center moves here; Width and Height keep their size under a scale, unlike
        /// VectorDraw's vdViewport.
        /// </summary>
        public override void Transformby(Matrix mat)
        {
            Center = mat.Transform(Center);
            base.Transformby(mat);
        }
    }

    /// <summary>Kinds of light.</summary>
    public enum LightType { }

    public class vdLight : vdFigure, INamedItem
    {
        public enum LightIntensity { }

        public vdLight() { }

        public string Name { get; set; }
        public Color color { get; set; } = Color.White;
        public gPoint Position { get; set; } = new gPoint();
        public Vector Direction { get; set; } = new Vector(0, 0, -1);
        public Vector SpotDirection { get; set; } = new Vector(0, 0, -1);
        public double SpotAngle { get; set; }
        public bool Enable { get; set; } = true;
        public bool GlobalLight { get; set; }
        public LightIntensity Intensity { get; set; }
        public LightType TypeOfLight { get; set; }
        public bool VisibleIn2d { get; set; }

        internal override gPoints GetBoundaryPoints() => new gPoints(new[] { Position });

        public void SetDirectionalLight(Vector direction, LightIntensity intensity, Color lightColor)
        {
            Direction = direction;
            Intensity = intensity;
            color = lightColor;
        }

        public void SetPositionlLight(gPoint position, LightIntensity intensity, Color lightColor)
        {
            Position = position;
            Intensity = intensity;
            color = lightColor;
        }

        public void SetSpotLight(gPoint position, Vector direction, double spotAngle, LightIntensity intensity, Color lightColor)
        {
            Position = position;
            SpotDirection = direction;
            SpotAngle = spotAngle;
            Intensity = intensity;
            color = lightColor;
        }
    }
}
