/*
 * Lays a rotated grid of evenly spaced lines over the project's surveyor points and manages area
 * elements, the four-sided cells picked from that grid. Update stores the angle, spacing and
 * offset, then GenerateGridLines builds XGrids and YGrids from the points' extreme positions.
 * GetBasePolygon, EquallySplitPolygon and IsCleanArea then turn a picked point or rectangle into
 * cells that hold no existing element's centroid. Each public method that changes the grid or its
 * elements then sets an undo point on the owning project. Serialize writes a version tag before
 * the lines, angle, spacing and elements, and Deserialize reads them back in that same order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;

using DALSARIO.Geometry;
using DALSARIO.Parameters;
using DALSARIO.Utilities.Helper;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.EW3D.Data
{
    /// <summary>
    /// The owning project supplies the surveyor points and the grid bound, and receives an undo
    /// point after each change.
    /// </summary>
    public class GridSystem : IMESSerialize, IMESCopy, IMESCopy<IMESSerialize>
    {
        #region Constructor
        /// <summary>
        /// Starts with empty line and element lists, so IsEmpty is true and Bound is an empty
        /// polygon until Update or Deserialize fills them; Angle and Interval start at zero.
        /// </summary>
        public GridSystem(Project proj)
        {
            this.proj = proj;
            XGrids = new List<LineD>();
            YGrids = new List<LineD>();
            AreaElements = new List<AreaElement>();
        }
        #endregion
        #region Properties
        /// <summary>
        /// True only when both line lists are empty; area elements are not counted.
        /// </summary>
        [Browsable(false)]
        public bool IsEmpty
        {
            get
            {
                return XGrids.Count == 0 && YGrids.Count == 0;
            }
        }

        /// <summary>
        /// Each line after the first is a ParallelLine(Interval) copy of the one before, so
        /// XGrids[k] lies k times Interval from XGrids[0]; GetBasePolygon relies on this spacing to
        /// find a cell by division.
        /// </summary>
        [Browsable(false)]
        public List<LineD> XGrids
        {
            get;
            private set;
        }

        /// <summary>
        /// Each line after the first is a ParallelLine(-Interval) copy of the one before, which is
        /// the opposite step from XGrids; GetBasePolygon negates its distance to YGrids[0] to
        /// match.
        /// </summary>
        [Browsable(false)]
        public List<LineD> YGrids
        {
            get;
            private set;
        }

        /// <summary>
        /// Rotation passed to LineD.Rotate; GenerateGridLines turns one pair of bounding lines by
        /// Angle and the other pair by Angle + 90.
        /// </summary>
        [Browsable(false)]
        public Double Angle
        {
            get;
            private set;
        }

        /// <summary>
        /// Spacing between neighbouring grid lines, and so the side length of a cell before any
        /// split.
        /// </summary>
        [Browsable(false)]
        public Double Interval
        {
            get;
            private set;
        }

        [Browsable(false)]
        public List<AreaElement> AreaElements
        {
            get;
            private set;
        }

        /// <summary>
        /// Four-point outline from the start and end of the first X line and the end points of the
        /// first and last Y lines; it indexes both lists, so whenever either list holds a line,
        /// both must hold at least one.
        /// </summary>
        [Browsable(false)]
        public PolygonD Bound
        {
            get
            {
                PolygonD polyBound = new PolygonD();
                if (IsEmpty)
                {
                    return polyBound;
                }
                polyBound.PointList.Add(XGrids[0].StartPoint);
                polyBound.PointList.Add(YGrids[0].EndPoint);
                polyBound.PointList.Add(YGrids[YGrids.Count - 1].EndPoint);
                polyBound.PointList.Add(XGrids[0].EndPoint);
                return polyBound;
            }
        }
        #endregion
        #region Methods
        #region Area Elements
        /// <summary>
        /// Replaces a four-sided element larger than twice AreaElement.minSize with four quarter
        /// elements from EquallySplitPolygon and returns them; any other element gives null and
        /// nothing changes.
        /// </summary>
        public List<AreaElement> SplitAreaElement(AreaElement areaElement)
        {
            if (areaElement.Bound.PCount == 4 && areaElement.Size > 2 * AreaElement.minSize)
            {
                List<PolygonD> polygonList = EquallySplitPolygon(areaElement.Bound);
                // Each mark is generated from the list as it stands after the previous quarter was
                // added, so every call sees the marks just given out.
                string mark = Mark.GenerateNew(AreaElements.Select(ae => ae.Mark).ToList());
                AreaElement areaElement1 = new AreaElement(proj, mark, polygonList[0]);
                AreaElements.Add(areaElement1);
                mark = Mark.GenerateNew(AreaElements.Select(ae => ae.Mark).ToList());
                AreaElement areaElement2 = new AreaElement(proj, mark, polygonList[1]);
                AreaElements.Add(areaElement2);
                mark = Mark.GenerateNew(AreaElements.Select(ae => ae.Mark).ToList());
                AreaElement areaElement3 = new AreaElement(proj, mark, polygonList[2]);
                AreaElements.Add(areaElement3);
                mark = Mark.GenerateNew(AreaElements.Select(ae => ae.Mark).ToList());
                AreaElement areaElement4 = new AreaElement(proj, mark, polygonList[3]);
                AreaElements.Add(areaElement4);
                // Removed last, so its mark stays among those passed to Mark.GenerateNew for all
                // four new elements.
                AreaElements.Remove(areaElement);
                proj?.SetUndoPoint("Split area element");
                return new List<AreaElement>() { areaElement1, areaElement2, areaElement3, areaElement4 };
            }
            return null;
        }

        /// <summary>
        /// Adds one element for the grid cell under pt, quartering that cell around pt until the
        /// piece holding pt contains no existing element's centroid. A point outside the grid bound
        /// changes nothing and sets no undo point.
        /// </summary>
        public void AddAreaElement(PointD pt)
        {
            if (proj.GridSystem.Bound.Contains(pt))
            {
                PolygonD basePoly = GetBasePolygon(pt);
                // Each pass keeps only the quarter that contains pt. For example, a cell holding
                // one element's centroid in its upper-left quarter is split once when pt lies in
                // the lower-right quarter.
                while (!IsCleanArea(basePoly))
                {
                    var result = EquallySplitPolygon(basePoly);
                    basePoly = result.Find(p => p.Contains(pt));
                }
                string mark = String.Empty;
                // The first element gets mark "1"; later ones get Mark.GenerateNew over the marks
                // already in use.
                if (AreaElements.Count == 0)
                {
                    mark = "1";
                }
                else
                {
                    mark = Mark.GenerateNew(AreaElements.Select(ae => ae.Mark).ToList());
                }
                AreaElement areaElement = new AreaElement(proj, mark, basePoly);
                AreaElements.Add(areaElement);
                proj?.SetUndoPoint("Add area element");
            }
        }

        /// <summary>
        /// Visits every cell between neighbouring grid lines. For each cell that overlaps rect
        /// under PolygonOverlap, it collects the cell's clean pieces: with coverAll, only pieces
        /// that rect contains; otherwise, any piece that overlaps rect. One undo point is set even
        /// when nothing is added.
        /// </summary>
        public void AddAreaElement(RectangleD rect, bool coverAll)
        {
            // Get base polygons and try to add them
            PolygonD polyRect = rect.Rect2Poly();
            List<PolygonD> polyList = new List<PolygonD>();
            // Rows come from consecutive Y lines and columns from consecutive X lines, so 4 Y
            // lines and 6 X lines give 3 times 5, or 15 cells.
            for (int i = 0; i < YGrids.Count - 1; i++)
            {
                LineD lineUp = YGrids[i];
                LineD lineDown = YGrids[i + 1];
                for (int j = 0; j < XGrids.Count - 1; j++)
                {
                    LineD lineLeft = XGrids[j];
                    LineD lineRight = XGrids[j + 1];
                    var pUpLeft = new PointD();
                    lineUp.Intersect(lineLeft, out pUpLeft);
                    var pDownLeft = new PointD();
                    lineDown.Intersect(lineLeft, out pDownLeft);
                    var pDownRight = new PointD();
                    lineDown.Intersect(lineRight, out pDownRight);
                    var pUpRight = new PointD();
                    lineUp.Intersect(lineRight, out pUpRight);
                    // The corners go round the cell in order, as EquallySplitPolygon needs: it
                    // treats vertices 0 to 3 as consecutive and joins the midpoints of opposite
                    // sides.
                    PolygonD polyMid = new PolygonD();
                    polyMid.Add(pUpLeft);
                    polyMid.Add(pDownLeft);
                    polyMid.Add(pDownRight);
                    polyMid.Add(pUpRight);
                    if (PolygonOverlap(polyRect, polyMid))
                    {
                        List<PolygonD> cleanPolys = new List<PolygonD>();
                        // Fills cleanPolys with the parts of this cell that hold no existing
                        // element's centroid, quartering it as needed.
                        ExtractCleanPolygons(polyMid, cleanPolys);
                        for (int k = 0; k < cleanPolys.Count; k++)
                        {
                            if (coverAll && polyRect.Contains(cleanPolys[k]))
                            {
                                polyList.Add(cleanPolys[k]);
                            }
                            else if (!coverAll && PolygonOverlap(polyRect, cleanPolys[k]))
                            {
                                polyList.Add(cleanPolys[k]);
                            }
                        }
                    }
                }
            }
            // All new elements are added in the order they were collected, row by row, and each
            // gets a mark that avoids those added before it.
            for (int i = 0; i < polyList.Count; i++)
            {
                string mark = String.Empty;
                if (AreaElements.Count == 0)
                {
                    mark = "1";
                }
                else
                {
                    mark = Mark.GenerateNew(AreaElements.Select(ae => ae.Mark).ToList());
                }
                AreaElement areaElement = new AreaElement(proj, mark, polyList[i]);
                AreaElements.Add(areaElement);
            }
            proj?.SetUndoPoint("Add area element");
        }

        /// <summary>
        /// Removes each element that aes contains, as judged by Equals, then sets an undo point
        /// even if nothing matched.
        /// </summary>
        public void RemoveAreaElements(List<AreaElement> aes)
        {
            AreaElements.RemoveAll(ae => aes.Contains(ae));
            proj?.SetUndoPoint("Remove area elements");
        }
        #endregion

        /// <summary>
        /// Assigns new lists rather than clearing the old ones, so lists fetched earlier keep their
        /// contents; Angle, Interval and the offset stay unchanged.
        /// </summary>
        public void Clear()
        {
            XGrids = new List<LineD>();
            YGrids = new List<LineD>();
            AreaElements = new List<AreaElement>();
            proj?.SetUndoPoint("Remove grid system");
        }

        /// <summary>
        /// Area elements are cleared along with the lines before regeneration. If the project has
        /// no surveyor points, GenerateGridLines adds nothing and both grids stay empty.
        /// </summary>
        public void Update(Double angle, Double gridDistance, PointD offset)
        {
            XGrids.Clear();
            YGrids.Clear();
            AreaElements.Clear();
            Angle = angle;
            Interval = gridDistance;
            _offset = offset;
            GenerateGridLines();
            proj?.SetUndoPoint("Update grid system");
        }

        /// <summary>
        /// Sorts elements by distance from the first Y line, then by distance from the first X
        /// line, and renumbers their marks as "1", "2", "3" and so on in that order.
        /// </summary>
        public void ReorderAreaElement()
        {
            Comparison<AreaElement> comp = new Comparison<AreaElement>(AreaElementComparer);
            AreaElements.Sort(comp);
            for (int i = 0; i < AreaElements.Count; i++)
            {
                AreaElements[i].Mark = (i + 1).ToString();
            }
            proj?.SetUndoPoint("Reorder area element");
        }
        #endregion

        #region Util Methods
        /// <summary>
        /// Uses the project's own surveyor points, or else every point in its database, and returns
        /// without lines if both are empty. It finds the extreme points along the rotated axes,
        /// moves a bounding line through each extreme by GridExtend, shifts the corners by the
        /// offset, and lays lines Interval apart from the upper-left corner.
        /// </summary>
        void GenerateGridLines()
        {
            List<SurveyorPoint> survs = null;
            if (proj.SurveyorPoints.Count > 0)
            {
                survs = proj.SurveyorPoints.List;
            }
            else if (proj.SurveyorPointsDatabase.Count > 0)
            {
                survs = proj.SurveyorPointsDatabase.Database.Values.SelectMany(points => points.List).ToList();
            }
            else
            {
                return;
            }
            PointD basePoint = new PointD(0, 0);
            // Reference lines through the origin along the rotated axes; each point's
            // perpendicular distance to them ranks it along each axis.
            LineD lineX = new LineD(basePoint, basePoint + new PointD(0, 1000));
            lineX.Rotate(Angle);
            LineD lineY = new LineD(basePoint, basePoint + new PointD(1000, 0));
            lineY.Rotate(Angle);
            // All four extremes start at the first point, and the loop compares only the remaining
            // points against them.
            PointD ptUp = survs[0].PointD;
            PointD ptDown = ptUp;
            PointD ptLeft = ptUp;
            PointD ptRight = ptUp;
            for (int i = 1; i < survs.Count; i++)
            {
                PointD pt = survs[i].PointD;
                double dx = lineX.PendDistToLine(pt);
                double dy = lineY.PendDistToLine(pt);
                if (dx < lineX.PendDistToLine(ptUp))
                {
                    ptUp = pt;
                }
                if (dx > lineX.PendDistToLine(ptDown))
                {
                    ptDown = pt;
                }
                if (dy > lineY.PendDistToLine(ptLeft))
                {
                    ptLeft = pt;
                }
                if (dy < lineY.PendDistToLine(ptRight))
                {
                    ptRight = pt;
                }
            }
            // Each extreme gets a line through it: up and down lines turned by Angle + 90, left
            // and right by Angle. Within each pair the lines are moved GridExtend with opposite
            // signs.
            LineD lineUp = new LineD(ptUp, ptUp + new PointD(1000, 0));
            lineUp.Rotate(Angle + 90);
            lineUp = lineUp.ParallelLine(-GridExtend);
            LineD lineDown = new LineD(ptDown, ptDown + new PointD(1000, 0));
            lineDown.Rotate(Angle + 90);
            lineDown = lineDown.ParallelLine(GridExtend);
            LineD lineLeft = new LineD(ptLeft, ptLeft + new PointD(1000, 0));
            lineLeft.Rotate(Angle);
            lineLeft = lineLeft.ParallelLine(GridExtend);
            LineD lineRight = new LineD(ptRight, ptRight + new PointD(1000, 0));
            lineRight.Rotate(Angle);
            lineRight = lineRight.ParallelLine(-GridExtend);
            var pUpLeft = new PointD();
            lineUp.IntersectAny(lineLeft, out pUpLeft);
            var pDownLeft = new PointD();
            lineDown.IntersectAny(lineLeft, out pDownLeft);
            var pUpRight = new PointD();
            lineUp.IntersectAny(lineRight, out pUpRight);
            var pDownRight = new PointD();
            lineDown.IntersectAny(lineRight, out pDownRight);
            // Only the corners are shifted; the spans below are measured on the unshifted bounding
            // lines, so the offset moves the grid without changing its size.
            pUpLeft -= _offset;
            pDownLeft -= _offset;
            pUpRight -= _offset;
            pDownRight -= _offset;
            // The span is rounded up to whole intervals: for example, 2340 with Interval 500 gives
            // xNum 5 and xDist 2500.
            double xDist = Math.Abs(lineUp.PendDistToLine(lineDown.StartPoint));
            double xNum = Math.Ceiling(xDist / Interval);
            xDist = xNum * Interval;
            double yDist = Math.Abs(lineLeft.PendDistToLine(lineRight.StartPoint));
            double yNum = Math.Ceiling(yDist / Interval);
            yDist = yNum * Interval;
            // The first X line runs from pUpLeft toward pUpRight, cut to yDist, and xNum copies
            // follow, giving xNum + 1 X lines. The Y lines are built the same way from pUpLeft
            // toward pDownLeft, cut to xDist, giving yNum + 1 lines.
            int i2 = 0;
            LineD xGridLineStart = new LineD(pUpLeft, pUpRight);
            xGridLineStart = new LineD(xGridLineStart.StartPoint, xGridLineStart.Interpolate_Abs(yDist));
            XGrids.Add(xGridLineStart);
            for (; i2 < xNum; i2++)
            {
                XGrids.Add(XGrids[XGrids.Count - 1].ParallelLine(Interval));
            }
            i2 = 0;
            LineD yGridLineStart = new LineD(pUpLeft, pDownLeft);
            yGridLineStart = new LineD(yGridLineStart.StartPoint, yGridLineStart.Interpolate_Abs(xDist));
            YGrids.Add(yGridLineStart);
            for (; i2 < yNum; i2++)
            {
                YGrids.Add(YGrids[YGrids.Count - 1].ParallelLine(-Interval));
            }
        }
        /// <summary>
        /// Returns true when no existing element's centroid lies inside poly; only centroids are
        /// tested, so an element that reaches into poly with its centroid outside does not count.
        /// </summary>
        bool IsCleanArea(PolygonD poly)
        {
            for (int i = 0; i < AreaElements.Count; i++)
            {
                if (poly.Contains(AreaElements[i].Bound.Centroid))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Splits a quadrilateral into four by joining the midpoints of opposite sides, around the
        /// midpoint of the segment between the midpoints of sides 0–1 and 2–3. For corners (0,0),
        /// (0,10), (10,10), (10,0) the centre is (5,5) and each piece is a 5 by 5 square. Only
        /// vertices 0 to 3 are read, and each piece keeps the parent's vertex order.
        /// </summary>
        List<PolygonD> EquallySplitPolygon(PolygonD poly)
        {
            var pt1 = poly[0];
            var pt2 = poly[1];
            var pt3 = poly[2];
            var pt4 = poly[3];
            LineD line1 = new LineD(pt1, pt2);
            LineD line2 = new LineD(pt2, pt3);
            LineD line3 = new LineD(pt3, pt4);
            LineD line4 = new LineD(pt4, pt1);
            PointD midPt1 = line1.MidPoint;
            PointD midPt2 = line2.MidPoint;
            PointD midPt3 = line3.MidPoint;
            PointD midPt4 = line4.MidPoint;
            LineD midLine2 = new LineD(midPt1, midPt3);
            PointD intPt = midLine2.MidPoint;
            PolygonD smallPoly1 = new PolygonD(new List<PointD>() { pt1, midPt1, intPt, midPt4 });
            PolygonD smallPoly2 = new PolygonD(new List<PointD>() { midPt1, pt2, midPt2, intPt });
            PolygonD smallPoly3 = new PolygonD(new List<PointD>() { intPt, midPt2, pt3, midPt3 });
            PolygonD smallPoly4 = new PolygonD(new List<PointD>() { midPt4, intPt, midPt3, pt4 });
            return new List<PolygonD>() { smallPoly1, smallPoly2, smallPoly3, smallPoly4 };
        }

        /// <summary>
        /// Tests vertices only: returns true as soon as a vertex of poly2 lies in poly1 or a vertex
        /// of poly1 lies in poly2.
        /// </summary>
        bool PolygonOverlap(PolygonD poly1, PolygonD poly2)
        {
            for (int i = 0; i < poly2.PCount; i++)
            {
                if (poly1.Contains(poly2[i]))
                {
                    return true;
                }
            }
            for (int i = 0; i < poly1.PCount; i++)
            {
                if (poly2.Contains(poly1[i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds poly whole if it is clean. Otherwise, a poly whose centroid equals an existing
        /// element's centroid adds nothing; any other poly is quartered, and each unclean quarter
        /// is handled by recursion.
        /// </summary>
        void ExtractCleanPolygons(PolygonD poly, List<PolygonD> cleanPolys)
        {
            if (IsCleanArea(poly))
            {
                cleanPolys.Add(poly);
            }
            else
            {
                for (int i = 0; i < AreaElements.Count; i++)
                {
                    if (poly.Centroid == AreaElements[i].Bound.Centroid)
                    {
                        return;
                    }
                }
                var result = EquallySplitPolygon(poly);
                for (int i = 0; i < result.Count; i++)
                {
                    PolygonD poly1 = result[i];
                    if (IsCleanArea(poly1))
                    {
                        cleanPolys.Add(poly1);
                    }
                    else
                    {
                        ExtractCleanPolygons(poly1, cleanPolys);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the cell around pt by dividing its distances to the first X and Y lines by
        /// Interval, using floor for the near line and ceiling for the far one. For example, 1250
        /// and 600 with Interval 500 give 2.5 and 1.2, so the cell lies between XGrids[2] and
        /// XGrids[3] and between YGrids[1] and YGrids[2]. Returns null outside Bound.
        /// </summary>
        PolygonD GetBasePolygon(PointD pt)
        {
            if (proj.GridSystem.Bound.Contains(pt))
            {
                double pDistX = XGrids[0].PerpDistToLine(pt);
                // Negated to match the -Interval step between Y lines.
                double pDistY = -1 * YGrids[0].PerpDistToLine(pt);
                double xn = pDistX / Interval;
                double yn = pDistY / Interval;
                LineD lineLeft = LineD.Empty;
                LineD lineRight = LineD.Empty;
                LineD lineUp = LineD.Empty;
                LineD lineDown = LineD.Empty;
                int n;
                n = (int)Math.Floor(xn);
                lineLeft = XGrids[n];
                n = (int)Math.Ceiling(xn);
                lineRight = XGrids[n];
                n = (int)Math.Floor(yn);
                lineUp = YGrids[n];
                n = (int)Math.Ceiling(yn);
                lineDown = YGrids[n];
                // The corners are added in order round the cell (up-left, up-right, down-right,
                // down-left), so EquallySplitPolygon can split the result.
                PolygonD poly = new PolygonD();
                var pUpLeft = new PointD();
                lineLeft.IntersectAny(lineUp, out pUpLeft);
                poly.Add(pUpLeft);
                var pUpRight = new PointD();
                lineRight.IntersectAny(lineUp, out pUpRight);
                poly.Add(pUpRight);
                var pDownRight = new PointD();
                lineRight.IntersectAny(lineDown, out pDownRight);
                poly.Add(pDownRight);
                var pDownLeft = new PointD();
                lineLeft.IntersectAny(lineDown, out pDownLeft);
                poly.Add(pDownLeft);
                return poly;
            }
            return null;
        }

        /// <summary>
        /// Compares each element's first bound vertex, first by distance from the first Y line and
        /// then by distance from the first X line. Distances within Epsilon.Value count as equal,
        /// so elements level with the first Y line sort by distance from the first X line.
        /// </summary>
        Int32 AreaElementComparer(AreaElement ae1, AreaElement ae2)
        {
            if (ae1 == ae2)
            {
                return 0;
            }
            var pt1 = ae1.Bound[0];
            var pt2 = ae2.Bound[0];
            LineD lineY = YGrids[0];
            double pd1 = Math.Abs(lineY.PerpDistToLine(pt1));
            double pd2 = Math.Abs(lineY.PerpDistToLine(pt2));
            if (Math.Abs(pd1 - pd2) < Epsilon.Value)
            {
                LineD lineX = XGrids[0];
                double pd3 = Math.Abs(lineX.PerpDistToLine(pt1));
                double pd4 = Math.Abs(lineX.PerpDistToLine(pt2));
                if (Math.Abs(pd3 - pd4) < Epsilon.Value)
                {
                    return 0;
                }
                else
                {
                    if (pd3 > pd4)
                    {
                        return 1;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
            else
            {
                if (pd1 > pd2)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
        }
        #endregion
        #region IFileSerialize
        /// <summary>
        /// Writes version 1, then the X lines, the Y lines, Angle, Interval and the elements, with
        /// each list preceded by its count; Deserialize1 reads in this exact order.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            Int32 version = 1;
            writer.Write(version);
            writer.Write(XGrids.Count);
            for (int i = 0; i < XGrids.Count; i++)
            {
                XGrids[i].Serialize(writer);
            }
            writer.Write(YGrids.Count);
            for (int i = 0; i < YGrids.Count; i++)
            {
                YGrids[i].Serialize(writer);
            }
            writer.Write(Angle);
            writer.Write(Interval);
            writer.Write(AreaElements.Count);
            for (int i = 0; i < AreaElements.Count; i++)
            {
                AreaElements[i].Serialize(writer);
            }
        }

        /// <summary>
        /// Any version other than 1 leaves the grid unchanged and its bytes unread.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            Int32 version = reader.ReadInt32();
            if (version == 1)
            {
                Deserialize1(reader);
            }
        }
        #endregion
        #region IMESSerialize
        /// <summary>
        /// Clears and refills the existing lists in place, creating each element against this
        /// grid's project before reading its data.
        /// </summary>
        void Deserialize1(BinaryReader reader)
        {
            XGrids.Clear();
            Int32 count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                LineD line = new LineD();
                line.Deserialize(reader);
                XGrids.Add(line);
            }
            YGrids.Clear();
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                LineD line = new LineD();
                line.Deserialize(reader);
                YGrids.Add(line);
            }
            Angle = reader.ReadDouble();
            Interval = reader.ReadDouble();
            AreaElements.Clear();
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                AreaElement areaElement = new AreaElement(proj);
                areaElement.Deserialize(reader);
                AreaElements.Add(areaElement);
            }
        }
        #endregion
        #region IMESCopy
        /// <summary>
        /// Both copy directions go through Copy.CopyObject, with this grid as the target or the
        /// source.
        /// </summary>
        public void CopyTo(IMESSerialize target)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(IMESSerialize source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject(source, this);
        }
        #endregion

        Project proj;
        /// <summary>
        /// Set only by Update, and subtracted from the bounding corners in GenerateGridLines.
        /// </summary>
        PointD _offset;

        /// <summary>
        /// How far GenerateGridLines moves each bounding line from its extreme surveyor point
        /// before the grid lines are laid.
        /// </summary>
        public static readonly Double GridExtend = 1000;
    }
}
