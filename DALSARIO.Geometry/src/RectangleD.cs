/*
 * Models an axis-aligned rectangle as a lower-left corner (Left, Bottom) plus width and height,
 * with Y growing upward so Top is Bottom plus height. Containment comes in a strict form, where
 * edge points are outside, and an inclusive form widened by a tolerance; intersection tests treat
 * rectangles that only touch within Epsilon.Value as apart. Inflate, Offset, Intersect(rect) and
 * the setters change the instance in place, whereas the static Intersect, Union, Create, the
 * operators and the Translate, Pad and Rotate methods return new objects. Serialize writes a
 * version int and four doubles that Deserialize reads back in the same order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Geometry
{
    [Serializable]
    public class RectangleD : IMESSerialize, I2DGeometry
    {
        /// <summary>
        /// Width and height are not forced to be positive; IsZero reports a non-positive one.
        /// </summary>
        private double _w, _h;

        public static readonly RectangleD Empty = new RectangleD();

        public static RectangleD FromLTRB(double l, double t, double r, double b)
        {
            // Y grows upward, so t is the larger value: FromLTRB(0, 5, 4, 1) gives Left 0, Bottom
            // 1, width 4, height 4.
            return new RectangleD(l, b, r - l, t - b);
        }

        public RectangleD()
        {
        }
        public RectangleD(PointD firstPoint, PointD secondPoint)
        {
            // Takes the minimum of each coordinate as the corner so any two opposite corners work:
            // (5,1) and (2,4) give Left 2, Bottom 1, width 3, height 3.
            if (firstPoint.X < secondPoint.X)
                this.Left = firstPoint.X;
            else
                this.Left = secondPoint.X;

            if (firstPoint.Y < secondPoint.Y)
                this.Bottom = firstPoint.Y;
            else
                this.Bottom = secondPoint.Y;

            this._w = System.Math.Max(firstPoint.X, secondPoint.X) - this.Left;
            this._h = System.Math.Max(firstPoint.Y, secondPoint.Y) - this.Bottom;
        }

        public RectangleD(double x, double y, double width, double height)
        {
            this._w = width;
            this._h = height;
            this.Left = x;
            this.Bottom = y;
        }

        public RectangleD(PointD lowerleft, double width, double height)
        {
            this._w = width;
            this._h = height;
            this.Left = lowerleft.X;
            this.Bottom = lowerleft.Y;
        }

        public static RectangleF ToRectangleF(RectangleD rectd)
        {
            // Bottom goes into the Y slot unchanged; no axis flip is made for System.Drawing's
            // top-left convention.
            return new RectangleF((float)rectd.Left, (float)rectd.Bottom, (float)rectd.Width, (float)rectd.Height);
        }
        public static Rectangle Round(RectangleD rectd)
        {
            // Each of the four values is rounded on its own, not the right edge: Left 0.4 and
            // Width 0.4 give 0 and 0, though the true right edge 0.8 would round to 1.
            return new Rectangle((int)System.Math.Round(rectd.Left), (int)System.Math.Round(rectd.Bottom),
                (int)System.Math.Round(rectd.Width), (int)System.Math.Round(rectd.Height));
        }

        public static Rectangle Ceiling(RectangleD rectd)
        {
            return new Rectangle((int)System.Math.Ceiling(rectd.Left), (int)System.Math.Ceiling(rectd.Bottom),
                (int)System.Math.Ceiling(rectd.Width), (int)System.Math.Ceiling(rectd.Height));
        }

        public static Rectangle Floor(RectangleD rectd)
        {
            return new Rectangle((int)System.Math.Floor(rectd.Left), (int)System.Math.Floor(rectd.Bottom),
                (int)System.Math.Floor(rectd.Width), (int)System.Math.Floor(rectd.Height));
        }

        [Browsable(false)]
        public bool IsEmpty
        {
            get
            {
                // Only the all-zero rectangle at the origin counts, within the default Epsilon
                // tolerance; a zero-size rectangle elsewhere is not empty, unlike with IsZero.
                if (Epsilon.IsValueZero(Left) && Epsilon.IsValueZero(_w) && Epsilon.IsValueZero(Bottom) && Epsilon.IsValueZero(_h)) return true;
                else return false;
            }
        }

        public bool IsZero
        {
            get { return _w <= 0 || _h <= 0; }
        }


        public PointD this[int i]
        {
            get
            {
                // Corners run counter-clockwise from bottom-left: 0 BotLeft, 1 BotRight, 2
                // TopRight, 3 TopLeft; any other index returns PointD.Empty rather than throwing.
                switch (i)
                {
                    case 0: return BotLeft;
                    case 1: return BotRight;
                    case 2: return TopRight;
                    case 3: return TopLeft;
                    default:
                        return PointD.Empty;
                }
            }
        }

        public double Bottom { get; private set; }

        public double Top { get { return Bottom + _h; } }

        public double Left { get; private set; }

        public double Right { get { return Left + _w; } }


        /// <summary>
        /// X and Y alias Left and Bottom; setting them moves the rectangle and keeps its size.
        /// </summary>
        public double X { get { return Left; } set { Left = value; } }

        public double Y { get { return Bottom; } set { Bottom = value; } }


        public PointD Location
        {
            get { return new PointD(Left, Bottom); }
            set { Left = value.X; Bottom = value.Y; }
        }

        public PointD BotLeft { get { return new PointD(Left, Bottom); } }
        public PointD BotRight { get { return new PointD(Left + _w, Bottom); } }
        public PointD TopLeft { get { return new PointD(Left, Bottom + _h); } }
        public PointD TopRight { get { return new PointD(Left + _w, Bottom + _h); } }


        public double Perimeter
        {
            get
            { return 2 * (_w + _h); }
        }

        public double Area { get { return _w * _h; } }


        public double Height
        {
            get { return _h; }
            set { _h = value; }
        }

        public double Width
        {
            get { return _w; }
            set { _w = value; }
        }


        public PointD Centroid()
        {
            return new PointD(Left + (_w * 0.5), Bottom + _h * 0.5);
        }


        public bool Contains(double x, double y)
        {
            // Strict comparisons: points on an edge are outside, and a zero-width rectangle
            // contains nothing.
            if (x < this.Right && x > this.Left && y > this.Bottom && y < this.Top) return true;
            else return false;
        }
        public bool Contains(PointD pt)
        {
            if (pt.X < this.Right && pt.X > this.Left && pt.Y > this.Bottom && pt.Y < this.Top) return true;
            else return false;
        }
        public bool Contains(LineD line)
        {
            return this.Contains(line.StartPoint) && this.Contains(line.EndPoint);
        }
        public bool Contains(RectangleD rect)
        {
            // Every edge of rect must lie strictly inside, so a rectangle does not contain itself
            // or one sharing an edge.
            if (rect.Left < this.Right && rect.Left > this.Left && rect.Top > this.Bottom && rect.Top < this.Top &&
                rect.Right < this.Right && rect.Right > this.Left && rect.Bottom > this.Bottom && rect.Bottom < this.Top)
                return true;
            else return false;
        }
        public bool Contains(PolygonD Poly)
        {
            // Only vertices are tested; since the rectangle is convex, every polygon edge between
            // inside vertices is inside too.
            for (int i = 0; i < Poly.PCount; i++)
            {
                if (!this.Contains(Poly[i])) return false;
            }
            return true;
        }
        public bool ContainsInclusive(PointD pt)
        {
            return ContainsInclusive(pt, Epsilon.Value);
        }
        public bool ContainsInclusive(PointD pt, double eps)
        {
            // The bounds are widened by eps on every side, so a point up to eps outside an edge
            // still counts as contained.
            if (pt.X > this.Left - eps && pt.X < this.Right + eps && pt.Y < this.Top + eps && pt.Y > this.Bottom - eps) return true;
            else return false;
        }
        public bool ContainsInclusive(LineD line)
        {
            return this.ContainsInclusive(line.StartPoint) && this.ContainsInclusive(line.EndPoint);
        }
        public bool ContainsInclusive(RectangleD rect)
        {
            // Same edge test as Contains(RectangleD) but against bounds widened by Epsilon.Value,
            // so a rectangle now contains itself.
            double left = this.Left - Epsilon.Value;
            double right = this.Right + Epsilon.Value;
            double bottom = this.Bottom - Epsilon.Value;
            double top = this.Top + Epsilon.Value;
            if (rect.Left < right && rect.Left > left && rect.Top > bottom && rect.Top < top &&
                rect.Right < right && rect.Right > left && rect.Bottom > bottom && rect.Bottom < top)
                return true;
            else return false;
        }
        public bool ContainsInclusive(PolygonD Poly)
        {
            for (int i = 0; i < Poly.PCount; i++)
            {
                if (!this.ContainsInclusive(Poly[i])) return false;
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj is RectangleD)
            {
                RectangleD Rect = (RectangleD)obj;

                // Each of the four stored values must match within the default Epsilon tolerance.
                if (Epsilon.IsValueZero(System.Math.Abs(this.Left - Rect.Left)) && Epsilon.IsValueZero(System.Math.Abs(_w - Rect._w)) && Epsilon.IsValueZero(System.Math.Abs(this.Bottom - Rect.Bottom)) && Epsilon.IsValueZero(System.Math.Abs(_h - Rect._h)))
                    return true;

               
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Combines the hashes of the four exact double values with XOR.
            return Left.GetHashCode() ^ Bottom.GetHashCode() ^ _w.GetHashCode() ^ _h.GetHashCode();
        }

        /// <summary>
        /// Grows by size on every side, so width and height gain twice the amount: (0,0,4,2)
        /// inflated by (1,1) becomes (-1,-1,6,4); negative values shrink it.
        /// </summary>
        public void Inflate(Size size)
        {
            Left -= size.Width;
            _w += size.Width * 2;
            Bottom -= size.Height;
            _h += size.Height * 2;
        }
        public void Inflate(SizeF size)
        {
            Left -= size.Width;
            _w += size.Width * 2;
            Bottom -= size.Height;
            _h += size.Height * 2;
        }
        public void Inflate(double width, double height)
        {
            Left -= width;
            _w += width * 2;
            Bottom -= height;
            _h += height * 2;
        }
        public static RectangleD Intersect(RectangleD a, RectangleD b)
        {
            // Disjoint or merely touching rectangles yield the shared Empty instance, not a new
            // rectangle.
            if (a.IsIntersect(b))
            {
                double left = System.Math.Max(a.Left, b.Left);
                double right = System.Math.Min(a.Right, b.Right);
                double top = System.Math.Min(a.Top, b.Top);
                double bottom = System.Math.Max(a.Bottom, b.Bottom);
                return new RectangleD(left, bottom, right - left, top - bottom);
            }
            else return Empty;
        }
        public void Intersect(RectangleD rect)
        {
            // With no overlap the rectangle is left unchanged rather than becoming empty.
            if (this.IsIntersect(rect))
            {
                double num = System.Math.Max(this.Left, rect.Left);
                double num2 = System.Math.Max(this.Bottom, rect.Bottom);
                double right = System.Math.Min(this.Right, rect.Right);
                double top = System.Math.Min(this.Top, rect.Top);

                this.Left = num;
                this.Bottom = num2;
                this._w = right - num;
                this._h = top - num2;
            }
        }

        public bool IsIntersect(LineD line)
        {
            // One endpoint strictly inside means the line crosses the boundary; both inside counts
            // as no intersection, since only boundary crossings are reported here.
            if (this.Contains(line.StartPoint))
            {
                if (this.Contains(line.EndPoint)) return false;
                else return true;
            }
            else if (this.Contains(line.EndPoint)) return true;
            else
            {
                PointD pt;
                // With both endpoints outside, each edge is tested in turn: left, top, right,
                // bottom.
                LineD temp = new LineD(X, Y, X, Y + Height);
                if (temp.IsIntersectWithinLine(line, out pt)) return true;
                else
                {
                    temp = new LineD(X, Y + Height, X + Width, Y + Height);
                    if (temp.IsIntersectWithinLine(line, out pt)) return true;
                    else
                    {
                        temp = new LineD(X + Width, Y, X + Width, Y + Height);
                        if (temp.IsIntersectWithinLine(line, out pt)) return true;
                        else
                        {
                            temp = new LineD(X, Y, X + Width, Y);
                            if (temp.IsIntersectWithinLine(line, out pt)) return true;
                            else return false;
                        }
                    }
                }
            }
        }
        public bool IsIntersect(RectangleD rect)
        {
            return IsIntersect(rect, Epsilon.Value);
        }
        public bool IsIntersect(RectangleD rect, double eps)
        {
            // Separating-axis test with edges pulled in by eps: (0,0,2,2) and (2,0,2,2) touch at
            // X=2, and rect.X 2 > this.Right - eps, so they are reported as not intersecting.
            if (!(rect.X > this.Right - eps || this.X > rect.Right - eps || rect.Y > this.Top - eps || this.Y > rect.Top - eps)) return true;
            else return false;
        }
        public void Offset(Point pos)
        {
            Left += pos.X;
            Bottom += pos.Y;
        }
        public void Offset(PointF pos)
        {
            Left += pos.X;
            Bottom += pos.Y;
        }
        public void Offset(PointD pos)
        {
            Left += pos.X;
            Bottom += pos.Y;
        }
        public void Offset(double x, double y)
        {
            Left += x;
            Bottom += y;
        }


        public bool Overlap(LineD line)
        {
            // Adds containment because IsIntersect(LineD) is false for a line wholly inside the
            // rectangle.
            if (this.ContainsInclusive(line) || this.IsIntersect(line)) return true;
            else return false;
        }
        public bool Overlap(RectangleD rect)
        {
            if (this.IsIntersect(rect) || this.ContainsInclusive(rect)) return true;
            else return false;
        }

        public PolygonD Rect2Poly(PolyDirection DrawDirection)
        {
            PolygonD Out = new PolygonD();
            // Clockwise holds in the Y-up frame: bottom-left, top-left, top-right, bottom-right;
            // the other branch runs bottom-left, bottom-right, top-right, top-left.
            if (DrawDirection == PolyDirection.Clockwise)
            {
                Out.Add(new PointD(Left, Bottom));
                Out.Add(new PointD(Left, Bottom + _h));
                Out.Add(new PointD(Left + _w, Bottom + _h));
                Out.Add(new PointD(Left + _w, Bottom));
            }
            else
            {
                Out.Add(new PointD(Left, Bottom));
                Out.Add(new PointD(Left + _w, Bottom));
                Out.Add(new PointD(Left + _w, Bottom + _h));
                Out.Add(new PointD(Left, Bottom + _h));
            }
            return Out;
        }

        public PolygonD Rect2Poly()
        {
            // Always counter-clockwise, the same order as the non-clockwise branch of Rect2Poly
            // and as the indexer.
            PolygonD Out = new PolygonD();
            {
                Out.Add(new PointD(Left, Bottom));
                Out.Add(new PointD(Left + _w, Bottom));
                Out.Add(new PointD(Left + _w, Bottom + _h));
                Out.Add(new PointD(Left, Bottom + _h));
            }
            return Out;
        }

        public override string ToString()
        {
            return string.Format("{{ X={0}, Y={1}, Width={2}, Height={3} }}", new object[] { Left, Bottom, _w, _h });
        }

        public static RectangleD Union(RectangleD a, RectangleD b)
        {
            // Empty is not skipped: it counts as a zero-size rectangle at the origin and pulls the
            // bounds out to it.
            double left = System.Math.Min(a.Left, b.Left);
            double right = System.Math.Max(a.Right, b.Right);
            double top = System.Math.Max(a.Top, b.Top);
            double bottom = System.Math.Min(a.Bottom, b.Bottom);

            return new RectangleD(left, bottom, right - left, top - bottom);
        }

        public static RectangleD Union(RectangleD[] rects)
        {
            // A single element is returned as the same instance; longer arrays are folded pairwise
            // through Union(a, b).
            if (rects.Length == 0) return Empty;
            else if (rects.Length == 1) return rects[0];
            else return rects.Aggregate(Union);
        }

        public static RectangleD Create(PointD centerPt, double width)
        {
            return Create(centerPt, width, width);
        }
        public static RectangleD Create(PointD centerPt, double width, double height)
        {
            return Create(centerPt.X, centerPt.Y, width, height);
        }
        public static RectangleD Create(double cx, double cy, double width, double height)
        {
            // Centers the rectangle on (cx, cy): center (5,5) with width 4 and height 2 gives Left
            // 3, Bottom 4.
            return new RectangleD(cx - width * 0.5, cy - height * 0.5, width, height);
        }

        public PolygonD Rotate(PointD ptref, double angleR)
        {
            // Returns a polygon because a rotated rectangle is in general no longer axis-aligned.
            var poly = Rect2Poly();
            return poly.Rotate(ptref, angleR);
        }

        public PolygonD Translate(PointD pt)
        {
            // Moves a copy through TranslateNative and returns its outline as a counter-clockwise
            // polygon.
            return ((RectangleD) TranslateNative(pt)).Rect2Poly();
        }

        public I2DGeometry TranslateNative(PointD pt)
        {
            // Builds a moved copy; this rectangle stays where it is.
            return new RectangleD(X + pt.X, Y + pt.Y, Width, Height);
        }

        /// <summary>
        /// Static forms of IsIntersect and Overlap for bounding boxes.
        /// </summary>
        internal static bool IsBoundIntersect(RectangleD bound1, RectangleD bound2)
        {
            return bound1.IsIntersect(bound2);
        }

        internal static bool IsBoundOverlap(RectangleD bound1, RectangleD bound2)
        {
            return bound1.Overlap(bound2);
        }

        #region Operator Overloading

        public static RectangleD operator *(RectangleD rect, double scale)
        {
            // Location is scaled too, so scaling is about the origin: (1,1,2,2) * 2 gives
            // (2,2,4,4).
            return new RectangleD(rect.X * scale, rect.Y * scale, rect.Width * scale, rect.Height * scale);
        }

        public static RectangleD operator *(double scale, RectangleD rect)
        {
            return rect * scale;
        }

        public static RectangleD operator /(RectangleD rect, double scale)
        {
            // Multiplies by the reciprocal; a scale of 0 gives infinite or NaN values rather than
            // an exception, as with any double division.
            return rect * (1 / scale);
        }

        #endregion

        public void Serialize(BinaryWriter writer)
        {
            // Version 1 layout: the version int, then Left, Bottom, width and height as doubles,
            // read back in the same order by DeserializeVer1.
            writer.Write(1);
            writer.Write(Left);
            writer.Write(Bottom);
            writer.Write(_w);
            writer.Write(_h);
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    return;
            }

            // Any version other than 1 falls through the switch to this exception.
            throw new Exception("Invalid Version : DALSARIO.Geometry.RectangleD.Deserialize");
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            Left = reader.ReadDouble();
            Bottom = reader.ReadDouble();
            _w = reader.ReadDouble();
            _h = reader.ReadDouble();
        }

        public PolygonD Rotate(double angleR)
        {
            var poly = Rect2Poly();
            return poly.Rotate(angleR);
        }

        public PolygonD Pad(double thickness)
        {
            return ((RectangleD) PadNative(thickness)).Rect2Poly();
        }

        public I2DGeometry PadNative(double thickness)
        {
            // Grows by thickness on every side around the same centroid, like Inflate but
            // returning a new rectangle: (0,0,4,2) padded by 1 gives (-1,-1,6,4).
            return Create(Centroid(), Width + thickness * 2, Height + thickness * 2);
        }

        public RectangleD RectBound()
        {
            // Rebuilds a rectangle from the same center and size, so the result is a new object
            // with equal bounds.
            return Create(Centroid(), Width, Height);
        }
    }
}
