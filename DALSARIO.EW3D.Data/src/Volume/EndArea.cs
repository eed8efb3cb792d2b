/*
 * Models cut lines, segments between two cut lines, and a rotated square grid laid over survey
 * points whose cells can be added, split, removed and re-marked. GridSystem fits its rectangle to
 * the extreme survey points along two axes turned by Angle, rounds each side up to whole
 * Intervals, and keeps the result as the two parallel lines Left and Right, from which Bottom and
 * the cached Bound are derived. Each cell is stored as decimal X/Y indices plus a size in Interval
 * units, and its polygon is rebuilt from Left when asked for, so moving the grid moves every cell.
 * Cell changes update both IndicesLookup and the AreaElements collection, and the segment and grid
 * classes also read older serialized layouts by version.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Utilities;

namespace DALSARIO.EW3D.Data.Volume
{
    public class CutLineDefintion : IMESSerializable
    {
        public LineD Line { get; private set; }
        public string Mark { get; private set; }

        private CutLineDefintion() { }

        public CutLineDefintion(LineD line, string mark = null)
        {
            this.Line = line;
            this.Mark = mark;
        }

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(this.Line);
            writer.Write(this.Mark);
        }

        /// <summary>
        /// Reads in the same order Serialize writes: the line first, then the mark.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            this.Line = reader.Read<LineD>();
            this.Mark = reader.ReadString();
        }
    }

    public class EndAreaSegment : IMESSerializable
    {
        public CutLineDefintion From { get; private set; }
        public CutLineDefintion To { get; private set; }

        public double Length { get; private set; }

        private EndAreaSegment() { }

        /// <summary>
        /// Wraps each line in a CutLineDefintion that has no mark.
        /// </summary>
        public EndAreaSegment(LineD from, LineD to, double length) : this(new CutLineDefintion(from), new CutLineDefintion(to), length)
        {
        }

        public EndAreaSegment(CutLineDefintion from, CutLineDefintion to, double length)
        {
            this.From = from;
            this.To = to;
            this.Length = length;
        }

        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(this.From);
            writer.Write(this.To);
            writer.Write(this.Length);
        }

        /// <summary>
        /// Version 1 stored bare lines for From and To, so they are wrapped here without marks;
        /// later versions store whole CutLineDefintion objects. Length comes last in both layouts.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            if (version == 1)
            {
                this.From = new CutLineDefintion(reader.Read<LineD>());
                this.To = new CutLineDefintion(reader.Read<LineD>());
            }
            else
            {
                this.From = reader.ReadObject<CutLineDefintion>();
                this.To = reader.ReadObject<CutLineDefintion>();
            }

            this.Length = reader.ReadDouble();
        }

    }

    public class MarkChangedEventArgs : EventArgs
    {
        public AreaElement Element { get; }

        public MarkChangedEventArgs(AreaElement element)
        {
            Element = element;
        }
    }

    public class GridSystem : IMESSerializable, INotifyPropertyChanged
    {
        /// <summary>
        /// Index of cells keyed by (YIndex, XIndex): every call into it passes Y before X. The
        /// GetElementsAt calls in this class cast the decimal indices to int, so a half-size cell
        /// at index 2.5 is looked up under 2.
        /// </summary>
        public AreaElements IndicesLookup { get; } = new AreaElements();

        /// <summary>
        /// Used by the deserializer and chained by the public constructor; it creates the empty
        /// cell collection that later steps fill.
        /// </summary>
        private GridSystem()
        {
            AreaElements = new ObservableCollectionEx<AreaElement>();
        }

        public GridSystem(double angle, double interval, double leftOffset, double bottomOffset, IEnumerable<SurveyPoint> surveyPoints) : this()
        {
            Angle = angle;
            Interval = interval;
            LeftOffset = leftOffset;
            BottomOffset = bottomOffset;
            InitializeGrid(surveyPoints);
        }

        private void InitializeGrid(IEnumerable<SurveyPoint> surveyPoints)
        {
            var origin = new PointD(0, 0);
            var baseLeft = new LineD(origin, origin + new PointD(0, 1000));
            baseLeft.Rotate(Angle);
            var baseBottom = new LineD(origin, origin + new PointD(1000, 0));
            baseBottom.Rotate(Angle);

            // Each container keeps the point whose PendDistToLine value against its axis is
            // smallest (comparer not reversed) or largest (reversed). The extremes across baseLeft
            // give the column extent, and the extremes across baseBottom give the row extent.
            var minimaMajor = new NearestPointContainer(baseLeft, new DoubleComparer(false));
            var maximaMajor = new NearestPointContainer(baseLeft, new DoubleComparer(true));
            var maximaMinor = new NearestPointContainer(baseBottom, new DoubleComparer(true));
            var minimaMinor = new NearestPointContainer(baseBottom, new DoubleComparer(false));

            var args = new[] { minimaMajor, maximaMajor, maximaMinor, minimaMinor };

            foreach (var surveyPoint in surveyPoints)
            {
                foreach (var arg in args)
                {
                    arg.Update(surveyPoint.Position.ToPointD());
                }
            }

            // Left passes through the point with the smallest value across baseLeft, is turned by
            // Angle + 90, and is then shifted by LeftOffset with the sign flipped.
            var left = new LineD(minimaMajor.Nearest, minimaMajor.Nearest + new PointD(1000, 0));
            left.Rotate(Angle + 90);
            left = left.ParallelLine(-LeftOffset);

            // Counts the whole Intervals needed to span the distance, rounding up any fraction
            // larger than 1e-10: 25 / 10 = 2.5 gives 3 columns, while 30 / 10 = 3 gives exactly 3.
            var yLength = left.PendDistToLine(maximaMajor.Nearest);
            var majorIntervals = yLength / Interval;
            if (Math.Abs(majorIntervals - (int)majorIntervals) > 1e-10)
                ColumnCount = (int)Math.Floor(majorIntervals) + 1;
            else
                ColumnCount = (int)(majorIntervals);

            // Bottom passes through the point with the largest value across baseBottom and is
            // shifted by BottomOffset. The absolute distance keeps the row count positive
            // whichever side of Bottom the other extreme lies on.
            var bottom = new LineD(maximaMinor.Nearest, maximaMinor.Nearest + new PointD(1000, 0));
            bottom.Rotate(Angle);
            bottom = bottom.ParallelLine(BottomOffset);
            var xLength = Math.Abs(bottom.PendDistToLine(minimaMinor.Nearest));
            var minorIntervals = xLength / Interval;
            if (Math.Abs(minorIntervals - (int)minorIntervals) > 1e-10)
                RowCount = (int)Math.Floor(minorIntervals) + 1;
            else
                RowCount = (int)(minorIntervals);
            // The point where Left and Bottom meet becomes the grid origin. Left runs RowCount
            // Intervals along Left's direction from it, and Right is the same run started
            // ColumnCount Intervals along Bottom's direction.
            var longIntersect = GetIntersectionPoint(left, bottom);

            var left2Vec = RowCount * Interval * left.UnitVector();
            var bottom2Vec = ColumnCount * Interval * bottom.UnitVector();
            var left2End = longIntersect + left2Vec;
            var right2Start = longIntersect + bottom2Vec;
            var right2End = longIntersect + bottom2Vec + left2Vec;

            Left = new LineD(longIntersect, left2End);
            Right = new LineD(right2Start, right2End);

            _bound = null;
        }

        private PointD GetIntersectionPoint(LineD one, LineD other)
        {
            one.IntersectAny(other, out PointD point);
            return point;
        }

        public double Angle { get; private set; }
        public double Interval { get; private set; }
        public double LeftOffset { get; private set; }
        public double BottomOffset { get; private set; }

        public LineD Left { get; private set; }
        public LineD Right { get; private set; }

        public int RowCount { get; private set; }
        public int ColumnCount { get; private set; }

        /// <summary>
        /// Rebuilt from the two start points on each access, so it follows Translate and
        /// deserialization without being stored.
        /// </summary>
        public LineD Bottom => new LineD(Left.StartPoint, Right.StartPoint);

        /// <summary>
        /// Caches the four corners Left.Start, Right.Start, Right.End and Left.End. Any code that
        /// replaces Left or Right must set this back to null, or Contains keeps testing the old
        /// area.
        /// </summary>
        private ImmutablePolygonD _bound;
        public ImmutablePolygonD Bound => _bound ?? (_bound = new ImmutablePolygonD(
                                              Left.StartPoint, Right.StartPoint, Right.EndPoint, Left.EndPoint)
                                          );

        public static readonly double GridExtend = 1000;

        /// <summary>
        /// Only Left and Right move. Cells keep their indices, and because their polygons and
        /// centres are computed from Left, they move with the grid.
        /// </summary>
        public void Translate(PointD offset)
        {
            Left = Left.Translate(offset);
            Right = Right.Translate(offset);

            _bound = null;

            // An empty property name reports that the change is not tied to one named
            // property.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }

        /// <summary>
        /// When reverse is true, negating CompareTo turns ascending order into descending.
        /// </summary>
        private class DoubleComparer : IComparer<double>
        {
            private readonly int _factor;

            public DoubleComparer(bool reverse)
            {
                _factor = reverse ? -1 : 1;
            }

            public int Compare(double x, double y)
            {
                return x.CompareTo(y) * _factor;
            }
        }

        /// <summary>
        /// Tracks, over a stream of points, the one whose PendDistToLine value comes first under
        /// the comparer.
        /// </summary>
        private class NearestPointContainer
        {
            public PointD Nearest { get; private set; }
            private double _dist = double.NaN;
            private readonly LineD _line;
            private readonly IComparer<double> _comparer;

            public NearestPointContainer(LineD line, IComparer<double> comparer)
            {
                _line = line;
                _comparer = comparer;
            }

            public void Update(PointD point)
            {
                var dist = _line.PendDistToLine(point);
                // NaN means no point has been seen yet, so the first point is always taken. A
                // later point replaces it only when it compares strictly before, so ties keep the
                // earlier point. With no points, Nearest is never set.
                if (double.IsNaN(_dist) || _comparer.Compare(dist, _dist) < 0)
                {
                    Nearest = point;
                    _dist = dist;
                }
            }
        }


        /// <summary>
        /// Every add, split and remove method here also updates IndicesLookup to keep it in step
        /// with this collection.
        /// </summary>
        public ObservableCollectionEx<AreaElement> AreaElements { get; }

        public PolygonD GetBounds(AreaElement element)
        {
            return GetBasePolygon(Tuple.Create(element.XIndex, element.YIndex), element.Size);
        }

        /// <summary>
        /// Shifts Left to the cell's centre along X, then walks the centre distance along that
        /// line. For example, XIndex 2, YIndex 3, Size 1 and Interval 10 give an offset of 25 and a
        /// distance of 35.
        /// </summary>
        public PointD GetCenter(AreaElement element)
        {
            var parallel = Left.ParallelLine(((double)element.XIndex + (double)element.Size / 2) * Interval);
            return parallel.Interpolate_Abs(((double)element.YIndex + (double)element.Size / 2) * Interval);
        }

        public List<AreaElement> SplitAreaElement(AreaElement areaElement)
        {
            // Splits only when each child's side, Size / 2 * Interval, would still exceed MinSize.
            // Otherwise it returns null and leaves the cell untouched.
            if ((double)areaElement.Size * Interval > 2 * AreaElement.MinSize)
            {
                var size = areaElement.Size / 2;
                var marks = new NumericMarkGenerator()
                {
                    UsedMarks = new HashSet<string>(AreaElements.Select(e => e.Mark))
                };
                // The children sit at (X, Y), (X + half, Y), (X, Y + half) and (X + half, Y +
                // half). Each takes a mark from a generator seeded with the marks already in use.
                var firstChild = new AreaElement(marks.Generate(), areaElement.XIndex, areaElement.YIndex, size);
                var secondChild = new AreaElement(marks.Generate(), areaElement.XIndex + size, areaElement.YIndex, size);
                var thirdChild = new AreaElement(marks.Generate(), areaElement.XIndex, areaElement.YIndex + size, size);
                var fourthChild = new AreaElement(marks.Generate(), areaElement.XIndex + size, areaElement.YIndex + size, size);

                var children = new List<AreaElement> { firstChild, secondChild, thirdChild, fourthChild };

                SplitAreaElement(areaElement, children);
                return children;
            }

            return null;
        }

        /// <summary>
        /// Updates the lookup before the collection, and adds the children before removing the
        /// parent. The children are used as given and are not checked against the parent.
        /// </summary>
        public void SplitAreaElement(AreaElement areaElement, List<AreaElement> children)
        {
            IndicesLookup.Split(areaElement.YIndex, areaElement.XIndex, children, areaElement.Size);
            foreach (var child in children)
            {
                AreaElements.Add(child);
            }
            AreaElements.Remove(areaElement);
        }

        /// <summary>
        /// Returns the removed cells together with their positions, so the AddAreaElements overload
        /// taking ItemPosition values can put them back where they were.
        /// </summary>
        public IEnumerable<ItemPosition<AreaElement>> RemoveAreaElements(IEnumerable<AreaElement> elements)
        {
            foreach (var element in elements)
            {
                IndicesLookup.Remove(element.YIndex, element.XIndex);
            }
            return AreaElements.RemoveRange(elements);
        }

        /// <summary>
        /// Registers each cell in the lookup at its own indices and size, then inserts them all
        /// into the collection at the recorded positions.
        /// </summary>
        public void AddAreaElements(IEnumerable<ItemPosition<AreaElement>> elements)
        {
            foreach (var pair in elements)
            {
                IndicesLookup.Add(pair.Item.YIndex, pair.Item.XIndex, pair.Item, pair.Item.Size);
            }

            AreaElements.InsertRange(elements);
        }

        /// <summary>
        /// Adds a cell at the point, halving the size while the candidate would lie inside an
        /// existing cell. Returns null when the point is outside the grid or already inside a cell.
        /// </summary>
        public AreaElement AddAreaElement(PointD pt, decimal size = 1)
        {
            if (!Contains(pt))
                return null;

            // The cells found here, at the starting cell, are reused for every smaller candidate
            // in the loop below.
            var indices = GetIndices(pt, size);
            var overlapping = IndicesLookup.GetElementsAt((int)indices.Item2, (int)indices.Item1);

            if (overlapping.Any(existing => GetBounds(existing).Contains(pt)))
                return null;

            // Halves the size while IsPolygonInside reports true for any of those cells against
            // the candidate. Decimal keeps the halved sizes and indices exact: 1, 0.5, 0.25.
            while (true)
            {
                var poly = GetBasePolygon(indices, size);
                if (!overlapping.Any(e => GetBounds(e).IsPolygonInside(poly)))
                    break;

                size = size / 2;
                indices = GetIndices(pt, size);
            }

            var element = new AreaElement(
                new NumericMarkGenerator()
                {
                    UsedMarks = new HashSet<string>(AreaElements.Select(e => e.Mark))
                }.Generate(), indices.Item1, indices.Item2, size);

            // The lookup is filled before the collection, so it already holds the cell when the
            // collection changes.
            IndicesLookup.Add(indices.Item2, indices.Item1, element, size);
            AreaElements.Add(element);

            return element;
        }

        /// <summary>
        /// Batch form of AddAreaElement with a fixed starting size of 1: points outside the grid or
        /// inside an existing cell are skipped instead of producing null. One mark generator serves
        /// the whole batch. Each new cell enters the lookup at once, so later points see cells made
        /// by earlier ones, while the collection receives them all in one AddRange at the end.
        /// </summary>
        public IEnumerable<AreaElement> AddAreaElements(IEnumerable<PointD> pts)
        {
            var elements = new List<AreaElement>();
            var marks = new NumericMarkGenerator();

            marks.UsedMarks = new HashSet<string>(AreaElements.Select(e => e.Mark));

            foreach (var pt in pts)
            {
                if (!Contains(pt))
                    continue;

                var size = 1.0m;
                var indices = GetIndices(pt, size);
                var overlap = IndicesLookup.GetElementsAt((int)indices.Item2, (int)indices.Item1);

                if (overlap.Any(existing => GetBounds(existing).Contains(pt)))
                    continue;

                while (true)
                {
                    var poly = GetBasePolygon(indices, size);
                    if (!overlap.Any(e => GetBounds(e).IsPolygonInside(poly)))
                        break;

                    size = size / 2;
                    indices = GetIndices(pt, size);
                }

                var element = new AreaElement(marks.Generate(), indices.Item1, indices.Item2, size);

                IndicesLookup.Add(indices.Item2, indices.Item1, element, size);
                elements.Add(element);


            }

            AreaElements.AddRange(elements);

            return elements;
        }
        
        public AreaElement GetAreaElement(PointD pt)
        {
            // Searches only the cells registered at the point's size-1 cell and returns the first
            // whose polygon contains the point, or null.
            var indices = GetIndices(pt, 1);
            return IndicesLookup.GetElementsAt((int)indices.Item2, (int)indices.Item1).FirstOrDefault(existing => GetBounds(existing).Contains(pt));
        }

        public bool Contains(PointD pt)
        {
            return Bound.Contains(pt);
        }

        public event EventHandler<MarkChangedEventArgs> MarkChanged;

        /// <summary>
        /// Setting the mark through this method raises MarkChanged; assigning element.Mark directly
        /// does not.
        /// </summary>
        public void ChangeMark(AreaElement element, string mark)
        {
            element.Mark = mark;
            MarkChanged?.Invoke(this, new MarkChangedEventArgs(element));
        }

        /// <summary>
        /// Runs as an iterator, so GetEmptyRegions is called only when the result is first
        /// enumerated and sees the cells present at that moment. Each region is turned into its
        /// polygon.
        /// </summary>
        public IEnumerable<PolygonD> GetEmptyAreas()
        {
            var emptyRegions = IndicesLookup.GetEmptyRegions(ColumnCount, RowCount);

            foreach (var emptyRegion in emptyRegions)
            {
                yield return GetBasePolygon(new Tuple<decimal, decimal>(emptyRegion.X, emptyRegion.Y), emptyRegion.Size);
            }

        }

        /// <summary>
        /// Index = floor(distance / (Interval * size)) * size, with X measured from Left and Y from
        /// Bottom with the sign flipped. Take a distance of 17 from Left, a flipped value of 4 from
        /// Bottom and Interval 10: size 1 gives (1, 0), and size 0.5 gives (floor(3.4) * 0.5,
        /// floor(0.8) * 0.5) = (1.5, 0).
        /// </summary>
        private Tuple<decimal, decimal> GetIndices(PointD pt, decimal size)
        {
            var x = (int) Math.Floor(Left.PerpDistToLine(pt) / (Interval * (double) size)) * size;
            var y = (int) Math.Floor(-Bottom.PerpDistToLine(pt) / (Interval * (double) size)) * size;
            return new Tuple<decimal, decimal>(x, y);
        }

        /// <summary>
        /// Takes the lines through the cell's two X edges and interpolates along each at the Y
        /// edges, as fractions of x1's length. The corners (x, y+s), (x, y), (x+s, y), (x+s, y+s)
        /// are listed in order round the square.
        /// </summary>
        private PolygonD GetBasePolygon(Tuple<decimal, decimal> indices, decimal size)
        {
            var x = (double)indices.Item1;
            var y = (double)indices.Item2;
            var x1 = Left.ParallelLine(x * Interval);
            var x2 = Left.ParallelLine((x + (double)size) * Interval);
            var length = x1.Length;
            var p1 = x1.Interpolate(y * Interval / length);
            var p2 = x1.Interpolate((y + (double)size) * Interval / length);
            var p3 = x2.Interpolate(y * Interval / length);
            var p4 = x2.Interpolate((y + (double)size) * Interval / length);
            return new PolygonD(p2, p1, p3, p4);
        }

        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Interval);
            writer.Write(Angle);
            writer.Write(Left);
            writer.Write(Right);
            writer.Write(LeftOffset);
            writer.Write(BottomOffset);
            writer.Write(RowCount);
            writer.Write(ColumnCount);
            writer.Write(AreaElements);
            writer.Write(IndicesLookup);
        }

        /// <summary>
        /// Fields are read in the order Serialize writes them. A version-1 stream still carries
        /// cells; they are read to keep the reader in step and then discarded, leaving the grid
        /// with no cells.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Interval = reader.ReadDouble();
            Angle = reader.ReadDouble();
            Left = reader.Read<LineD>();
            Right = reader.Read<LineD>();
            _bound = null;
            LeftOffset = reader.ReadDouble();
            BottomOffset = reader.ReadDouble();
            RowCount = reader.ReadInt32();
            ColumnCount = reader.ReadInt32();
            reader.ReadListIntoCollection(AreaElements);
            reader.ReadObject<AreaElements>(IndicesLookup);
            if (version == 1)
            {
                AreaElements.Clear();
                IndicesLookup.Clear();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
