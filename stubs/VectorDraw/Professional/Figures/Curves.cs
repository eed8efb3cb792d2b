// Stand-ins for VectorDraw's curve entities (VectorDraw.Professional.vdFigures: vdLine, vdPolyline,
// vdCircle, vdArc, vdEllipse, vdRect, vdImage): they keep their defining points and sizes and trace
// themselves for lengths and bounding boxes. Own code written from the callers.
using System;
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace VectorDraw.Professional.vdFigures
{
    public class vdLine : vdCurve
    {
        public vdLine() { }
        public vdLine(vdDocument document) { SetUnRegisterDocument(document); setDocumentDefaults(); }
        public vdLine(gPoint startPoint, gPoint endPoint) { StartPoint = startPoint; EndPoint = endPoint; }
        public vdLine(vdDocument document, gPoint startPoint, gPoint endPoint) : this(document) { StartPoint = startPoint; EndPoint = endPoint; }

        public gPoint StartPoint { get; set; } = new gPoint();
        public gPoint EndPoint { get; set; } = new gPoint();

        internal override gPoints GetCurvePoints(int segmentsPerCircle) => new gPoints(new[] { StartPoint, EndPoint });

        public override void Transformby(Matrix mat)
        {
            StartPoint = mat.Transform(StartPoint);
            EndPoint = mat.Transform(EndPoint);
            base.Transformby(mat);
        }
    }

    public class vdPolyline : vdCurve, IvdHatchFigure
    {
        public vdPolyline() { }
        public vdPolyline(vdDocument document) { SetUnRegisterDocument(document); setDocumentDefaults(); }
        public vdPolyline(vdDocument document, Vertexes vertexList) : this(document) { VertexList = vertexList; }
        public vdPolyline(vdDocument document, gPoints points) : this(document, new Vertexes(points)) { }

        public Vertexes VertexList { get; set; } = new Vertexes();
        public VdConstPlineFlag Flag { get; set; }
        public VdConstSplineFlag SPlineFlag { get; set; }
        public vdHatchProperties HatchProperties { get; set; }
        public DoubleArray Weights { get; } = new DoubleArray();
        public Vector StartTangent { get; set; }
        public Vector EndTangent { get; set; }

        private bool Closed => (Flag & (VdConstPlineFlag.PlFlagCLOSE | VdConstPlineFlag.PlAREAFILL)) != 0;

        internal override gPoints GetCurvePoints(int segmentsPerCircle)
        {
            var res = new gPoints();
            int n = VertexList.Count;
            int segments = Closed ? n : n - 1;
            if (n > 0) res.Add(new gPoint(VertexList[0]));
            for (int i = 0; i < segments; i++)
            {
                var a = VertexList[i];
                var b = VertexList[(i + 1) % n];
                if (a.Bulge == 0)
                {
                    res.Add(new gPoint(b));
                    continue;
                }
                // A bulge is the tangent of a quarter of the arc's sweep, positive counter-clockwise.
                double sweep = 4 * Math.Atan(a.Bulge);
                double chord = a.Distance2D(b);
                double radius = chord / (2 * Math.Sin(Math.Abs(sweep) / 2));
                var mid = (a + b) / 2.0;
                double h = Math.Sqrt(Math.Max(0, radius * radius - chord * chord / 4)) * Math.Sign(a.Bulge) * (Math.Abs(sweep) > Math.PI ? -1 : 1);
                var center = new gPoint(mid.x - h * (b.y - a.y) / chord, mid.y + h * (b.x - a.x) / chord, a.z);
                double start = Math.Atan2(a.y - center.y, a.x - center.x);
                int steps = Math.Max(1, (int)Math.Ceiling(segmentsPerCircle * Math.Abs(sweep) / (2 * Math.PI)));
                for (int s = 1; s <= steps; s++)
                {
                    double ang = start + sweep * s / steps;
                    res.Add(new gPoint(center.x + radius * Math.Cos(ang), center.y + radius * Math.Sin(ang), a.z));
                }
            }
            return res;
        }

        public override gPoints GetGripPoints() => new gPoints(VertexList.Select(v => new gPoint(v)));

        public override void Transformby(Matrix mat)
        {
            foreach (var v in VertexList) mat.TransformPt(v, v);
            base.Transformby(mat);
        }

        public bool AppendVertex(Vertex vertex) { VertexList.Add(vertex); Update(); return true; }
        public void InsertVertex(int index, Vertex vertex) { VertexList.InsertAt(index, vertex); Update(); }
        public bool HasBulges() => VertexList.Any(v => v.Bulge != 0);
        public bool Is2D() => VertexList.All(v => v.z == (VertexList.Count > 0 ? VertexList[0].z : 0));

        /// <summary>True when the vertices run clockwise in plan.</summary>
        public bool IsClockwise()
        {
            double sum = 0;
            for (int i = 0; i < VertexList.Count; i++)
            {
                var a = VertexList[i];
                var b = VertexList[(i + 1) % VertexList.Count];
                sum += (b.x - a.x) * (b.y + a.y);
            }
            return sum > 0;
        }

        public void Reverse()
        {
            var pts = VertexList.Reverse().ToList();
            VertexList = new Vertexes();
            for (int i = 0; i < pts.Count; i++)
            {
                // A bulge belongs to the segment that starts at its vertex, so it moves one place and turns sign.
                double bulge = i + 1 < pts.Count ? -pts[i + 1].Bulge : 0;
                VertexList.Add(new Vertex(pts[i].x, pts[i].y, pts[i].z, bulge));
            }
            Update();
        }

        /// <summary>The index of the segment (from vertex index to index + 1) nearest to pt; -1 when none is within equality.</summary>
        public int SegmentIndexFromPoint(gPoint pt, double equality)
        {
            int segments = Closed ? VertexList.Count : VertexList.Count - 1;
            for (int i = 0; i < segments; i++)
            {
                var seg = new vdLine(VertexList[i], VertexList[(i + 1) % VertexList.Count]);
                if (seg.getClosestPointTo(pt).Distance3D(pt) <= equality) return i;
            }
            return -1;
        }

        /// <summary>The index of the segment where the distance param along the polyline falls.</summary>
        public int SegmentIndexFromParam(double param)
        {
            double walked = 0;
            int segments = Closed ? VertexList.Count : VertexList.Count - 1;
            for (int i = 0; i < segments; i++)
            {
                walked += VertexList[i].Distance3D(VertexList[(i + 1) % VertexList.Count]);
                if (param <= walked) return i;
            }
            return -1;
        }

        /// <summary>The bulge of the segment at param and of the one before it.</summary>
        public bool BulgeAtParam(double param, out double bulge, out double prevBulge)
        {
            int i = SegmentIndexFromParam(param);
            bulge = i >= 0 ? VertexList[i].Bulge : 0;
            prevBulge = i > 0 ? VertexList[i - 1].Bulge : 0;
            return i >= 0;
        }

        /// <summary>Adds a vertex at the point that lies param along the polyline.</summary>
        public bool InsertPointAtParam(double param)
        {
            int i = SegmentIndexFromParam(param);
            var pt = getPointAtDist(param);
            if (i < 0 || pt == null) return false;
            InsertVertex(i + 1, new Vertex(pt));
            return true;
        }

        /// <summary>Not done by the stand-in: no fillets.</summary>
        public void FilletRadius(double radius) { }
        /// <summary>Not done by the stand-in: no fillets.</summary>
        public void FilletRadiusAtIndex(double radius, int index) { }
        /// <summary>Not done by the stand-in: nothing is joined.</summary>
        public vdEntities JoinEntities(vdSelection entities, double equality) => new vdEntities();
        /// <summary>Not done by the stand-in: nothing is joined.</summary>
        public bool JoinEntity(vdCurve entity, double equality) => false;
        /// <summary>Not done by the stand-in: no boolean union.</summary>
        public bool Union(vdFigure figure) => false;
    }

    public partial class vdCircle : vdCurve, IvdHatchFigure
    {
        public vdCircle() { }

        public gPoint Center { get; set; } = new gPoint();
        public double Radius { get; set; }
        public vdHatchProperties HatchProperties { get; set; }

        internal override gPoints GetCurvePoints(int segmentsPerCircle) => ArcPoints(Center, Radius, Radius, 0, 0, 2 * Math.PI, segmentsPerCircle);

        public override void Transformby(Matrix mat)
        {
            var onCircle = mat.Transform(Center + new gPoint(Radius, 0, 0));
            Center = mat.Transform(Center);
            Radius = Center.Distance3D(onCircle);
            base.Transformby(mat);
        }

        public vdEllipse AsEllipse()
        {
            var e = new vdEllipse { Center = new gPoint(Center), MajorLength = Radius, MinorLength = Radius };
            e.MatchFigure(this);
            return e;
        }

        public vdPolyline AsPolyline()
        {
            var pl = new vdPolyline { VertexList = new Vertexes(GetCurvePoints()), Flag = VdConstPlineFlag.PlFlagCLOSE };
            pl.MatchFigure(this);
            return pl;
        }
    }

    /// <summary>An arc of a circle; not a vdCircle, so callers tell the two apart by type.</summary>
    public class vdArc : vdCurve, IvdHatchFigure
    {
        public vdArc() { }

        public gPoint Center { get; set; } = new gPoint();
        public double Radius { get; set; }
        public vdHatchProperties HatchProperties { get; set; }

        /// <summary>Angles in radians, counter-clockwise from the x axis.</summary>
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }

        internal override gPoints GetCurvePoints(int segmentsPerCircle) => ArcPoints(Center, Radius, Radius, 0, StartAngle, EndAngle, segmentsPerCircle);

        /// <summary>
        /// Only Center and Radius follow the matrix here, so a turn or mirror leaves StartAngle and
        /// EndAngle as they were; VectorDraw's vdArc turns its angles with the matrix.
        /// </summary>
        public override void Transformby(Matrix mat)
        {
            var onArc = mat.Transform(Center + new gPoint(Radius, 0, 0));
            Center = mat.Transform(Center);
            Radius = Center.Distance3D(onArc);
            base.Transformby(mat);
        }
    }

    public class vdEllipse : vdCurve, IvdHatchFigure
    {
        public vdEllipse() { }

        public gPoint Center { get; set; } = new gPoint();
        public double MajorLength { get; set; }
        public double MinorLength { get; set; }
        public double MajorAngle { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; } = 2 * Math.PI;
        public vdHatchProperties HatchProperties { get; set; }

        internal override gPoints GetCurvePoints(int segmentsPerCircle) => ArcPoints(Center, MajorLength, MinorLength, MajorAngle, StartAngle, EndAngle, segmentsPerCircle);

        /// <summary>
        /// Only Center moves here, so MajorLength, MinorLength and MajorAngle stay through a scale
        /// or turn, whereas VectorDraw's vdEllipse is transformed as a whole.
        /// </summary>
        public override void Transformby(Matrix mat)
        {
            Center = mat.Transform(Center);
            base.Transformby(mat);
        }
    }

    /// <summary>A rectangle from its insertion (lower-left) point, turned by Rotation.</summary>
    public partial class vdRect : vdCurve, IvdHatchFigure
    {
        public vdRect() { }
        public vdRect(vdDocument document, gPoint insertionPoint, double width, double height, double rotation)
        {
            SetUnRegisterDocument(document);
            setDocumentDefaults();
            InsertionPoint = insertionPoint;
            Width = width;
            Height = height;
            Rotation = rotation;
        }

        public gPoint InsertionPoint { get; set; } = new gPoint();
        public double Width { get; set; }
        public double Height { get; set; }
        public double Rotation { get; set; }
        public vdHatchProperties HatchProperties { get; set; }

        internal override gPoints GetCurvePoints(int segmentsPerCircle)
        {
            double cos = Math.Cos(Rotation), sin = Math.Sin(Rotation);
            var res = new gPoints();
            foreach (var (x, y) in new[] { (0.0, 0.0), (Width, 0.0), (Width, Height), (0.0, Height), (0.0, 0.0) })
                res.Add(new gPoint(InsertionPoint.x + x * cos - y * sin, InsertionPoint.y + x * sin + y * cos, InsertionPoint.z));
            return res;
        }

        /// <summary>
        /// Only InsertionPoint and Rotation follow the matrix here; Width and Height keep their
        /// size under a scale, unlike VectorDraw's vdRect.
        /// </summary>
        public override void Transformby(Matrix mat)
        {
            var corner = mat.Transform(InsertionPoint + new gPoint(Math.Cos(Rotation), Math.Sin(Rotation), 0));
            InsertionPoint = mat.Transform(InsertionPoint);
            Rotation = Math.Atan2(corner.y - InsertionPoint.y, corner.x - InsertionPoint.x);
            base.Transformby(mat);
        }

        public vdPolyline AsPolyline()
        {
            var pts = GetCurvePoints();
            pts.RemoveAt(pts.Count - 1);
            var pl = new vdPolyline { VertexList = new Vertexes(pts), Flag = VdConstPlineFlag.PlFlagCLOSE };
            pl.MatchFigure(this);
            return pl;
        }
    }

    public partial class vdImage : vdRect
    {
        public vdImage() { }

        public gPoints ClipBoundary { get; set; }
        public VdConstImg Display { get; set; }
        public vdImageDef ImageDefinition { get; set; }
        public double ImageScale { get; set; } = 1.0;
    }
}
