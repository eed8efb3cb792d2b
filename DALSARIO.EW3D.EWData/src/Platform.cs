/*
 * Holds a platform outline as a list of 3D vertices, with per-edge data in parallel lists:
 * cut/fill ratios, slope designs and wall heights. Edge i runs from vertex i to vertex (i+1) mod
 * count and owns entry i of each list; the LineD-keyed dictionaries are built from the 2D outline
 * on that basis. Heights come from a plane fitted to the vertices whose Z is finite and not
 * ±double.MaxValue. GetLine, GetPt3D and the retaining-wall lines drape 2D lines onto that plane,
 * and CreateOffsetPlatfrom shifts the plane along its upward normal. Serialization writes layout
 * 8, and each layout adds fields after the previous one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.EW3D.EWData
{
    public class Platform : IPlatform, IGetZer, IPolyBound, IEffectivePlatform, IMESSerialize, IMESCopy<Platform>
    {
        /// <summary>
        /// Cache behind EdgeSlopeDesign, filled on first access. It is kept afterwards even if
        /// PtList or SlopeDesigns change, for example after Move.
        /// </summary>
        private Dictionary<LineD, AutoSlopeLimitingInfo> edgeSlopeDesign;

        public string GetName()
        {
            return Name;
        }
        
        /// <summary>
        /// Selects the layout Serialize writes; 8 routes to SerializeVer8, which writes every
        /// earlier layout's fields first.
        /// </summary>
        internal int Version => 8;

        public bool GenerateExtras { get; set; }

        public string XProp { get; set; }


        public Platform() : this(new List<Point3D>(), new List<CutFillRatio>(), new List<AutoSlopeLimitingInfo>(),
            new List<StartEndWallHeight>())
        {
        }
        
        public Platform(List<Point3D> ptList, List<CutFillRatio> cutFillRatios, List<AutoSlopeLimitingInfo> slopeDesigns, List<StartEndWallHeight> retainingWallHeights)
        {

            // The lists are stored as given, so the caller and this platform share the same list
            // objects.
            PtList = ptList;
            Name = "";
            CutFillRatios = cutFillRatios;
            SlopeDesigns = slopeDesigns;
            WallHeight = retainingWallHeights;
            FixHeight = false;
            // Each cut/fill ratio belongs to the edge starting at the vertex with the same index,
            // so the counts must match. Slope designs and wall heights are not checked here; a
            // short list fails later, when PlatformHelper indexes it.
            if (ptList.Count != cutFillRatios.Count)
            {
                throw new Exception("The platform point list and the cut fill ratio ");
            }
            
            InputIndexReference = -1;

        }

        public bool FixHeight { get; set; }

        /// <summary>
        /// Counts every vertex, including those with non-finite heights, unlike IsCompletePlan.
        /// </summary>
        public bool IsValid => PtList.Count > 2;

        public int InputIndexReference { get; set; }

        /// <summary>
        /// Drops vertices whose Z is ±double.MaxValue or infinite before building the polygon, so
        /// only finite heights shape the interpolated Z.
        /// </summary>
        public double GetZ(PointD pt2D)
        {
            return new Polygon3D(PtList.Where(pt => (pt.Z != double.MaxValue) && (pt.Z != double.MinValue) && !double.IsInfinity(pt.Z)).ToList())
                .GetZ(pt2D);
        }

        /// <summary>
        /// Finds where l1 crosses the outline's edges; each hit is keyed by the index of its edge's
        /// start vertex, which is also the CutFillRatios index. The hit nearest l1's start (or end,
        /// when edgeNearStart is false) wins. Example: l1 crosses edges 0 and 2, and the edge-2 hit
        /// lies nearer the start, so with edgeNearStart true this returns CutFillRatios[2].
        /// </summary>
        public CutFillRatio GetCutFillRatio(LineD l1, bool edgeNearStart)
        {
            Dictionary<int, PointD> intersectionPts = IntersectEdgeIndex(PolyBound(), l1);
            if (intersectionPts.Count == 0)
            {
                throw new Exception("No cut fill ratio found");
            }
            PointD refPoint = GetRefPoint(l1, edgeNearStart);

            var cutFillPtPair = intersectionPts.Aggregate((cf1, cf2) => PointD.Distance(cf1.Value, refPoint) < PointD.Distance(cf2.Value, refPoint) ? cf1 : cf2);
            return CutFillRatios[cutFillPtPair.Key];
        }

        private static PointD GetRefPoint(LineD l1, bool edgeNearStart)
        {
            if (edgeNearStart)
            {
                return l1.StartPoint;
            }
            return l1.EndPoint;
        }

        /// <summary>
        /// Takes at most one intersection per edge, and only where the point lies on both the edge
        /// and l1. The modulo closes the outline with the edge from the last vertex back to vertex
        /// 0.
        /// </summary>
        private static Dictionary<int, PointD> IntersectEdgeIndex(PolygonD poly, LineD l1)
        {
            Dictionary<int, PointD> intersectionPts = new Dictionary<int, PointD>();
            for (int i = 0; i < poly.PCount; i++)
            {
                int j = (i + 1) % poly.PCount;
                LineD polyBoundarySeg = new LineD(poly[i], poly[j]);
                // Only a placeholder; Intersection overwrites it through the out argument.
                PointD temp = new PointD(); //dummy
                if (polyBoundarySeg.Intersection(IntersectionType.OnBoth, l1, out temp))
                {
                    intersectionPts.Add(i, temp);
                }
            }

            return intersectionPts;
        }

        public Dictionary<LineD, AutoSlopeLimitingInfo> EdgeSlopeDesign => edgeSlopeDesign ??= PlatformHelper.MapEdgeSlopeDesign(PolyBound(), SlopeDesigns);
        
        /// <summary>
        /// Rebuilt on every access, unlike EdgeSlopeDesign, so it follows the current PtList and
        /// CutFillRatios.
        /// </summary>
        public Dictionary<LineD, CutFillRatio> CutFillRatioDic =>
            PlatformHelper.SetCutFillRatioDic(PolyBound(), CutFillRatios);

        public List<AutoSlopeLimitingInfo> SlopeDesigns { get; set; }

        public List<StartEndWallHeight> WallHeight { get; set; }

        /// <summary>
        /// Rebuilt on every access from the current outline; GetLineRetainingWall indexes it by the
        /// line it is given.
        /// </summary>
        public Dictionary<LineD, StartEndWallHeight> WallHeightDict => PlatformHelper.WallHeightDict(PolyBound(), WallHeight);

        public List<CutFillRatio> CutFillRatios { get; set; }

        public List<Point3D> PtList { get; set; }

        /// <summary>
        /// Shifts every vertex by the same offset; CutFillRatioDic and WallHeightDict follow, but
        /// an already built EdgeSlopeDesign keeps the old edges.
        /// </summary>
        public void Move(Point3D offset)
        {
            for (int i = 0; i < PtList.Count; i++)
            {
                PtList[i] += offset;
            }
        }

        public PlatformType PlatformType { get; set; }

        public double PavementThickness { get; set; }

        /// <summary>
        /// 2D outline over all vertices, whatever their heights; the per-edge dictionaries take
        /// their edges from it.
        /// </summary>
        public PolygonD PolyBound()
        {
            return new PolygonD(PtList.ConvertTo2D());
        }

        public Polygon3D PolyBound3D()
        {
            return new Polygon3D(PtList);
        }

        /// <summary>
        /// Orders points by distance from the reference line's start point, nearest first; equal
        /// distances compare as 0.
        /// </summary>
        protected class PtOnLineSortComparer : IComparer<Point3D>
        {

            public Line3D ReferenceLine { get; private set; }
            public PtOnLineSortComparer(Line3D refLine)
            {
                this.ReferenceLine = refLine;
            }
            public int Compare(Point3D x, Point3D y)
            {

                double xdist = Point3D.Distance(x, ReferenceLine.StartPoint);
                double ydist = Point3D.Distance(y, ReferenceLine.StartPoint);
                if (xdist > ydist) return 1;
                if (ydist > xdist) return -1;
                else return 0;
            }

        }
        
        /// <summary>
        /// For each edge i to i+1, builds the plane through the edge and the fitted plane's normal.
        /// That plane stands perpendicular to the platform along the edge.
        /// </summary>
        private List<Plane3D> GetEdgeNormalPlanes()
        {
            List<Plane3D> retList = new List<Plane3D>();
            Point3D normal = GetPlan().Normal();
            for (int i = 0; i < PtList.Count; i++)
            {
                Point3D pt1 = PtList[i];
                Point3D pt2 = PtList[(i + 1) % PtList.Count];
                Point3D pt3 = pt2 + normal;
                retList.Add(new Plane3D(pt1, pt2, pt3));
            }

            return retList;
        }

        /// <summary>
        /// Tries the triangles from BreakIntoTriangles first and returns the first one the l1
        /// segment hits, in triangle order. If none is hit, it falls back to the perpendicular edge
        /// planes with the OnAnyway mode and returns the hit nearest l1's start. It returns null
        /// when no edge plane yields a hit.
        /// </summary>
        public Point3D? NearestPtOnPlatform(Line3D l1)
        {
            Polygon3D poly = new Polygon3D(PtList);
            foreach (var plane in poly.BreakIntoTriangles())
            {
                Point3D temp = new Point3D();
                if (plane.Intersect(l1, Plane3DSegmentIntersectionType.OnBoth, out temp))
                {
                    return temp;
                }
            }

            //means not in any of the triangular plane plotted by the list of points and hence cannot intersect
            //now check edges

            var projectPlanes = GetEdgeNormalPlanes().Where(plane => !plane.IsPointOnPlaneInfinite(l1.StartPoint, Epsilon.Value)).ToList();
            //these edge planes cannot be to the pt which l1 start

            var ptOnLines = new List<Point3D>();
            // Edge planes containing l1's start point within Epsilon.Value were dropped above, so
            // the start point itself cannot be returned from here.
            foreach (Plane3D plane in projectPlanes)
            {
                Point3D pt = new Point3D();
                if (plane.Intersect(l1, Plane3DSegmentIntersectionType.OnAnyway, out pt))
                {
                    ptOnLines.Add(pt);
                }
            }

            if (ptOnLines.Count == 0)
            {
                return null;
            }
            PtOnLineSortComparer comp = new PtOnLineSortComparer(l1);
            ptOnLines.Sort(comp);

            return ptOnLines.First();
        }

        /// <summary>
        /// Moves the plane down by PavementThickness along its upward normal.
        /// </summary>
        public IPlatform PavementOffsetPlatform()
        {
            return CreateOffsetPlatfrom(-PavementThickness);
        }

        /// <summary>
        /// Returns this same instance when length is 0, so changing that result changes this
        /// platform. Otherwise it rebuilds every vertex on the plane shifted by length along the
        /// upward unit normal. Example: a flat platform at Z 10 with length -0.3 gives vertices at
        /// Z 9.7 with the same X and Y.
        /// </summary>
        public Platform CreateOffsetPlatfrom(double length)
        {
            if (length == 0.0)
            {
                return this;
            }

            Polygon3D pl = new Polygon3D(this.PtList);
            double sign = GetSign(pl); //get sign to determine cut or fill
            Plane3D plane = this.GetPlan();
            // sign makes the offset follow the normal's upward-pointing direction whatever the
            // vertex winding.
            Point3D vecOffset = pl.Normal().Normalize() * sign * length;

            Plane3D offsetPlane = new Plane3D(plane.Pt1 + vecOffset, plane.Pt2 + vecOffset, plane.Pt3 + vecOffset);
            // The loop clears plOfst.PtList while reading this.PtList, which relies on the clone
            // holding its own list.
            Platform plOfst = this.CreateClone();
            plOfst.PtList.Clear();
            foreach (var item in this.PtList)
            {
                // The cast keeps X and Y only; Z is read off the offset plane, so each vertex
                // moves vertically.
                var z = offsetPlane.GetZ((PointD)item);
                plOfst.PtList.Add(new Point3D(item.X, item.Y, z));
                
            }

            return plOfst;
        }

        /// <summary>
        /// Returns +1 when the normal points up and -1 when it points down. A normal with Z = 0
        /// belongs to a vertical polygon, which has no up or down side, so it throws.
        /// </summary>
        private double GetSign(Polygon3D polygon3D)
        {
            double sign = 0.0;
            if (polygon3D.Normal().Z == 0) throw new Exception("cannot create offset platform");
            
            if (polygon3D.Normal().Z > 0)
            {
                sign = 1.0; //lowering toradius,imply filling
            }
            else
            {
                sign = -1.0; //raising toradius, imply cut
            }
            return sign;
        }

        /// <summary>
        /// Area of the 3D polygon, so a sloped platform counts its surface area, not its footprint;
        /// PavementVolume multiplies this by PavementThickness.
        /// </summary>
        public double PlatformArea => new Polygon3D(PtList).Area();

        public string Name { get; set; }

        public double PavementVolume => PlatformArea * PavementThickness;

        public List<PointD> CutPlatform(LineD sectionLine)
        {
            return PolyBound().Intersect2(sectionLine);
        }
        /// <summary>
        /// GetPlan needs at least three vertices with usable heights to fit a plane.
        /// </summary>
        public bool IsCompletePlan()
        {
            return (PtList
                    .Where(pt => (pt.Z != double.MaxValue) && (pt.Z != double.MinValue) && !double.IsInfinity(pt.Z)).ToList()
                    .Count) >= 3;
        }

        /// <summary>
        /// ZLevel1 applies to the line's start and ZLevel2 to its end.
        /// </summary>
        private (double downwardHeight, double upwardHeight) ObtainExtraHeight(WallHeightInfo wallHeightInfo)
        {
            return (wallHeightInfo.ZLevel1, wallHeightInfo.ZLevel2);
        }

        /// <summary>
        /// l1 must match a key of WallHeightDict under its comparer. The wall height settings apply
        /// to l1's start and end as given. UseNeigbor keeps the draped line, UseRelativeHeight adds
        /// ZLevel1/ZLevel2, and UseAbsHeight replaces them. Example: draped at Z 10 at both ends
        /// with levels (2, 3) gives 12 and 13 relative, or 2 and 3 absolute. Any other setting
        /// throws NotImplementedException.
        /// </summary>
        public Line3D GetLineRetainingWall(LineD l1)
        {
            Line3D line3D = GetLine(l1);

            StartEndWallHeight startEndWallHeight = WallHeightDict[l1];
            if (startEndWallHeight.SlopeStartHeight == SlopeStartHeightConfig.UseNeigbor)
            {
                return line3D;
            }

            if (startEndWallHeight.SlopeStartHeight == SlopeStartHeightConfig.UseRelativeHeight)
            {
                (double, double) extraHeight = ObtainExtraHeight(startEndWallHeight.RelativeHeight);
                Point3D start = new Point3D(0, 0, extraHeight.Item1);
                Point3D end = new Point3D(0, 0, extraHeight.Item2);
                return new Line3D(line3D.StartPoint + start, line3D.EndPoint + end);
            }

            if (startEndWallHeight.SlopeStartHeight == SlopeStartHeightConfig.UseAbsHeight)
            {
                (double, double) extraHeight = ObtainExtraHeight(startEndWallHeight.AbsoluteHeight);
                return new Line3D(line3D.StartPoint.X, line3D.StartPoint.Y, extraHeight.Item1,
                    line3D.EndPoint.X, line3D.EndPoint.Y, extraHeight.Item2);
            }

            throw new NotImplementedException();
        }

        public Line3D GetLine(LineD l1)
        {
            Point3D startPoint = GetPt3D(l1.StartPoint);
            Point3D endPoint = GetPt3D(l1.EndPoint);
            return new Line3D(startPoint, endPoint);
        }

        /// <summary>
        /// Calls GetPlan each time, so the plane is fitted again on every call.
        /// </summary>
        public Point3D GetPt3D(PointD pt)
        {
            var z = GetPlan().GetZ(pt);
            return new Point3D(pt.X, pt.Y, z);
        }

        /// <summary>
        /// Fits the plane only through vertices whose heights are finite and not ±double.MaxValue.
        /// </summary>
        public Plane3D GetPlan()
        {
            Polygon3D pl = new Polygon3D(
                PtList.Where(pt => (pt.Z != double.MaxValue) && (pt.Z != double.MinValue) && !double.IsInfinity(pt.Z))
                    .ToList());
            return pl.Plane();
        }

        /// <summary>
        /// Field order written: Name, PavementThickness, PtList, CutFillRatios, PlatformType as
        /// int, InputIndexReference, GenerateExtras, the XProp flag and string, then WallHeight.
        /// SlopeDesigns and FixHeight belong to none of these layouts.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(Version);
            switch (Version)
            {
                case 4:
                    SerializeVer4(writer);
                    break;
                case 5:
                    SerializeVer5(writer);
                    break;
                case 6:
                    SerializeVer6(writer);
                    break;
                case 7:
                    SerializeVer7(writer);
                    break;
                case 8:
                    SerializeVer8(writer);
                    break;
                default:
                    SerializeVer4(writer);
                    break;
            }
        }

        private void SerializeVer8(BinaryWriter writer)
        {
            SerializeVer7(writer);
            WallHeight.SerializeWithTypes(writer);
        }

        private void SerializeVer7(BinaryWriter writer)
        {
            SerializeVer6(writer);
            writer.Write(GenerateExtras);
            // BinaryWriter.Write(string) rejects null, so a presence flag goes first and the
            // string only when XProp is set.
            writer.Write(XProp != null);
            if (XProp != null)
            {
                writer.Write(XProp);
            }
        }

        private void SerializeVer4(BinaryWriter writer)
        {
            writer.Write(Name);
            writer.Write(PavementThickness);
            PtList.SerializeWithTypes(writer);
            CutFillRatios.SerializeWithTypes(writer);
        }

        private void SerializeVer5(BinaryWriter writer)
        {
            SerializeVer4(writer);
            writer.Write((int) PlatformType);
        }
        private void SerializeVer6(BinaryWriter writer)
        {
            SerializeVer5(writer);
            writer.Write(InputIndexReference);
        }

        /// <summary>
        /// Versions below 8 leave the fields they don't carry unchanged, and versions 1 to 3 don't
        /// read CutFillRatios at all. An unknown version throws SerializeVersionNotFound.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    deserialize1(reader);
                    break;
                case 2:
                    deserialize2(reader);
                    break;
                case 3:
                    deserialize3(reader);
                    break;
                case 4:
                    deserialize4(reader);
                    break;
                case 5:
                    deserializeVer5(reader);
                    break;
                case 6:
                    DeserializeVer6(reader);
                    break;
                case 7:
                    DeserializeVer7(reader);
                    break;
                case 8:
                    DeserializeVer8(reader);
                    break;
                default:
                    throw new SerializeVersionNotFound(version);
            }
        }

        private void deserializeVer5(BinaryReader reader)
        {
            deserialize4(reader);
            PlatformType = (PlatformType) reader.ReadInt32();
        }
        private void DeserializeVer6(BinaryReader reader)
        {
            deserializeVer5(reader);
            InputIndexReference = reader.ReadInt32();
        }

        private void DeserializeVer8(BinaryReader reader)
        {
            DeserializeVer7(reader);
            WallHeight = reader.DeserializeListWithTypes<StartEndWallHeight>();
        }

        /// <summary>
        /// XProp is assigned only when the flag is true; otherwise it keeps its previous value.
        /// </summary>
        private void DeserializeVer7(BinaryReader reader)
        {
            DeserializeVer6(reader);
            GenerateExtras = reader.ReadBoolean();
            if (reader.ReadBoolean())
            {
                XProp = reader.ReadString();
            }
        }

        private void deserialize4(BinaryReader reader)
        {
            deserialize3(reader);
            CutFillRatios = reader.DeserializeListWithTypes<CutFillRatio>();
        }

        /// <summary>
        /// Reads the same fields as layout 1; layout 4 then appends the cut/fill ratios.
        /// </summary>
        private void deserialize3(BinaryReader reader)
        {
            Name = reader.ReadString();
            PavementThickness = reader.ReadDouble();
            PtList = reader.DeserializeListWithTypes<Point3D>();
        }

        /// <summary>
        /// Layout 2 stored an extra double after the layout-1 fields; it is read and discarded to
        /// keep the stream aligned.
        /// </summary>
        private void deserialize2(BinaryReader binaryReader)
        {
            deserialize1(binaryReader);
            binaryReader.ReadDouble();
        }

        private void deserialize1(BinaryReader reader)
        {
            Name = reader.ReadString();
            PavementThickness = reader.ReadDouble();
            PtList = reader.DeserializeListWithTypes<Point3D>();
        }

        public void CopyTo(Platform target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(Platform source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
