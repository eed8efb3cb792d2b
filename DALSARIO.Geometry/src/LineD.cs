using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using DALSARIO.Utilities.Interface;

namespace DALSARIO.Geometry
{
    /// <summary>
    /// Mutable value type. Copies are independent, so setting StartPoint or EndPoint on a copy,
    /// such as one read from a property or collection, leaves the original unchanged.
    /// </summary>
    public struct LineD : IMESSerialize, IMESCopy<LineD>, I1DGeometry, IGeometry
    {
        private PointD pt1;
        private PointD pt2;

        public LineD(PointD pt1, PointD pt2)
        {
            this.pt1 = pt1;
            this.pt2 = pt2;
        }

        public double GetXGivenY(double y)
        {
            // Slope-intercept solve for x. A vertical line answers its x when y lies within its
            // endpoints' Y range, and otherwise gives NaN.
            double a, b, c, d;

            a = pt2.X - pt1.X;

            b = pt2.Y - pt1.Y;

            // is the line vertical?.
            if (Math.Abs(a) < double.Epsilon)
            {
                // is it on the line?
                if (y >= Math.Min(pt1.Y, pt2.Y) - double.Epsilon &&
                    y <= Math.Max(pt1.Y, pt2.Y) + double.Epsilon)
                {
                    return pt1.X;
                }
                else return double.NaN;
            }
            else
            {
                // line is not vertical.
                c = b / a;

                d = pt1.Y - (c * pt1.X);

                // Example: the line (0,0)-(2,4) gives c = 2 and d = 0, so y = 2 returns x = 1. For
                // a horizontal line c is zero and the division yields an infinity or NaN.
                return ((y - d) / c);
            }
        }

        public LineD(double x1, double y1, double x2, double y2) : this(new PointD(x1, y1), new PointD(x2, y2))
        {
        }

        /// <summary>
        /// The angle is in radians. The end point is placed 1000 units from the start along that
        /// direction.
        /// </summary>
        public LineD(PointD point, double angle) : this(point, point + (new PointD(Math.Cos(angle), Math.Sin(angle)) * 1000))
        {

        }

        [Browsable(false)]
        [Obsolete("Use a nullable variable instead")]
        public bool IsEmpty
        {
            get
            {
                // Empty is all-zero coordinates, so a real zero-length line at the origin also
                // reports empty.
                return this == LineD.Empty;
            }
        }

        public static LineD Empty
        {
            get
            {
                return new LineD(0, 0, 0, 0);
            }
        }

        public PointD StartPoint
        {
            get
            {
                return pt1;
            }
            set
            {
                pt1 = value;
            }
        }

        public PointD EndPoint
        {
            get
            {
                return pt2;
            }
            set
            {
                pt2 = value;
            }
        }

        public PointD Direction
        {
            get
            {
                return new PointD(pt2.X - pt1.X, pt2.Y - pt1.Y);
            }
        }

        public PointD MidPoint
        {
            get
            {
                return new PointD((pt1.X + pt2.X) / 2, (pt1.Y + pt2.Y) / 2);
            }
        }

        public double Length
        {
            get
            {
                return pt1.Distance(pt2);
            }
        }

        public LineType Type
        {
            get
            {
                // Vertical is tested first, so a zero-length line reports Vertical, never
                // Horizontal.
                if (Epsilon.IsValueZero(pt1.X - pt2.X))
                    return LineType.Vertical;
                else if (Epsilon.IsValueZero(pt1.Y - pt2.Y))
                    return LineType.Horizontal;
                else
                    return LineType.Slanted;
            }
        }

        public double Gradient()
        {
            double gradient = 0;
            // Lambdas inside a struct cannot capture this, so the body works on a local copy.
            LineD self = this;
            Epsilon.WithValue(0.001, () =>
            {
                double xDifference, yDifference;

                xDifference = self.pt2.X - self.pt1.X;

                // The horizontal test comes before the vertical one, so a zero-length line yields
                // gradient 0. The vertical test uses an absolute x span under 0.5 drawing units
                // and reports double.MaxValue in place of an infinite slope.
                yDifference = self.pt2.Y - self.pt1.Y;

                // check for horizontal line.
                if (Epsilon.IsValueZero(yDifference))
                    gradient = 0;
                else
                    // check for vertical line.
                    if (Math.Abs(xDifference) < 0.5)
                    gradient = Double.MaxValue;
                else
                {
                    // assumes slanted line
                    // y = mx + c
                    // c intercept, m gradient.
                    //
                    gradient = (yDifference / xDifference);
                }
            });
            return gradient;
        }

        public PointD UnitVector()
        {
            PointD lnVec = pt2 - pt1;

            // A zero-length line divides by zero here, giving NaN components.
            double mag = Length;

            return new PointD(lnVec.X / mag, lnVec.Y / mag);
        }

        public static double Angle(LineD ln1, LineD ln2) 
        {
            // for angle between lines to make sense,the start points must be the same.

            bool b = ln1.StartPoint == ln2.StartPoint;

            if (!b) return -1;

            PointD vec1 = ln1.UnitVector();
            PointD vec2 = ln2.UnitVector();

            double dot = PointD.Dot(vec1, vec2);

            // Rounding can push the dot product just past ±1, for example 1.0000000002, where
            // Math.Acos returns NaN. Snapping within epsilon keeps it in range.
            if (Epsilon.IsValueZero(dot - 1.0)) dot = 1.0;

            else if (Epsilon.IsValueZero(dot + 1.0)) dot = -1.0;

            // Acos yields 0..π. The sign comes from the side test below, so the result lies in
            // [-π, π]: negative when ln2 ends on ln1's right.
            double ret = Math.Acos(dot);

            // for the angle to be calc +ve or -ve in direction in my geometry which is +ve left(anticlockwise)
            // the measured point must be on the +ve right side of the line.
            // this way I am not using the cross product to determine the direction which now gives positive angle only for direction
            // normal x.y geometry

            if (Math.Abs(ret) < Epsilon.Value) return 0;

            else if (Math.Abs(ret - Math.PI) < Epsilon.Value) return Math.PI;

            else if (ln1.IsPtOnRightSide(ln2.EndPoint)) return -ret;

            else return ret;
        }

        public double AngleR(LineD ln)
        {
            double e = Epsilon.Value; // store the working epsilon value

            LineD self = this;

            // The angle is computed with the working epsilon at 0.00001 for this call only.
            double r = Epsilon.WithValue(0.00001, () => Angle(self, ln));

            // let angle's range be between 0 and 2 pi (normal geometry direction jeometry)
            if (r < 0) r = 2 * Math.PI + r;

            return r;
        }

        public double AngleD(LineD ln)
        {
            double r = AngleR(ln);

            return XMath.Rad2Deg(r);
        }

        public LineD Translate(PointD offset)
        {
            return new LineD(StartPoint + offset, EndPoint + offset);
        }

        public static PolygonD Buffer(LineD lineD, double buffer)
        {
            // p1 and p2 are offset to one side along the full length, and p3 and p4 to the other
            // side in reverse order, so the four points form a closed rectangle rather than a
            // crossed quad.
            PointD p1 = lineD.PerpendicularPoint(buffer, 0);
            PointD p2 = lineD.PerpendicularPoint(buffer, 1);

            PointD p3 = lineD.PerpendicularPoint(-buffer, 1);
            PointD p4 = lineD.PerpendicularPoint(-buffer, 0);

            // The polygon is normalised to counter-clockwise orientation whatever the line's
            // direction.
            return new PolygonD(new PointD[] { p1, p2, p3, p4 }).ReturnCounterClockWise();
        }

        public LineD Round(int decimalPlace)
        {
            return new LineD(StartPoint.Round(decimalPlace), EndPoint.Round(decimalPlace));
        }

        public LineD Truncate(int decimalPlaceToKeep)
        {
            return new LineD(StartPoint.Truncate(decimalPlaceToKeep), EndPoint.Truncate(decimalPlaceToKeep));
        }

        public PointD PerpendicularUnitVector()
        {
            // z × (x, y, 0) = (-y, x, 0), the unit direction turned 90° anticlockwise, which is
            // the left-hand normal.
            Point3D zAxis = new Point3D(0, 0, 1);
            Point3D thisUnitVec = (Point3D)this.UnitVector();
            return (PointD)Point3D.Cross(zAxis, thisUnitVec);
        }

        public LineD PerpendicularLine(PointD point)
        {
            double l2 = Length;

            // r is the projection parameter (AP·AB)/|AB|². Example: the line (0,0)-(4,0) and point
            // (1,3) give r = 4/16 = 0.25, so the foot is at (1,0).
            double r = ((point.X - pt1.X) * (pt2.X - pt1.X)) + ((point.Y - pt1.Y) * (pt2.Y - pt1.Y));

            r /= (l2 * l2);

            PointD objectPoint = new PointD(pt1.X + (r * (pt2.X - pt1.X)), pt1.Y + (r * (pt2.Y - pt1.Y)));

            return new LineD(point, objectPoint);
        }

        /// <summary>
        /// Return the perpendicular line at the specified relative distance. 
        /// It extends or shortens the line to the length if it is outside the line.
        /// </summary>
        /// <param name="distance"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public LineD PerpendicularLine(double distance, double length)
        {
            // This is the fraction of the line's length. When it is negative, a working line from
            // the extended start to EndPoint is built and the foot is taken at its start.
            double relativeDist = distance / Length;

            LineD line = default(LineD);

            // if it is out of the line on the left side
            // perpendicular line at start point will be created.
            if (relativeDist < 0)
            {
                // Interpolate with a negative fraction extends backwards past StartPoint.
                line.StartPoint = this.Interpolate(relativeDist);

                line.EndPoint = EndPoint;

                relativeDist = 0;
            }
            // if it is out of the line on the right side
            // perpendicular line at the end point will be created.
            else if (relativeDist > 0)
            {
                line.StartPoint = StartPoint;

                line.EndPoint = this.Interpolate(relativeDist);

                relativeDist = 1;
            }
            // it is on the line.
            else line = this;

            // assume the line use for requesting perpendicular points is line
            PointD objectPoint = line.PerpendicularPoint(length, relativeDist);

            return new LineD(line.Interpolate(relativeDist), objectPoint);
        }

        public LineD ParallelLine(double distance)
        {
            PointD point1 = PerpendicularPoint(distance, 0);
            PointD point2 = PerpendicularPoint(distance, 1);

            return new LineD(point1, point2);
        }

        // the start position and end position allow the user to choose the extent of the parallel line would be created.
        // for example to create parallel line at the middle only , use 0.5, 0.5
        public LineD ParallelLine(double distance, double startPosition, double endPosition)
        {
            LineD lineThatIsParallelToThis = ParallelLine(distance);

            PointD startPoint = lineThatIsParallelToThis.Interpolate(startPosition);

            PointD endPoint = lineThatIsParallelToThis.Interpolate(endPosition);

            return new LineD(startPoint, endPoint);
        }

        public LineD ParallelLine(PointD point)
        {
            // The signed distance is passed on unchanged, so a point on the right gives a parallel
            // line on the right.
            double distance = PerpDistToLine(point);

            return ParallelLine(distance);
        }

        public double DistToLineSegment(PointD point)
        {
            double pos = MapPointToLinePos(point);

            if (pos < 0)
                return StartPoint.Distance(point);
            else if (pos > 1)
                return EndPoint.Distance(point);
            else
                return Math.Abs(PendDistToLine(point));
        }

        public double PerpDistToLine(PointD point)
        {
            double a, b, c, d, l;

            a = EndPoint.X - StartPoint.X;

            b = EndPoint.Y - StartPoint.Y;

            c = StartPoint.Y - point.Y;

            d = StartPoint.X - point.X;

            l = Math.Sqrt(a * a + b * b);

            // Signed: r·l = ((Sy−Py)·dx − (Sx−Px)·dy)/l. Example: the line (0,0)-(1,0) and point
            // (0,-1) give +1. Positive means the point is on the right when looking from start to
            // end; negative means the left.
            double r = ((c * a) - (d * b)) / (l * l);

            return r * l;
        }

        public bool IsPtOnRightSide(PointD point)
        {
            double r = PerpDistToLine(point);

            // A distance within epsilon of zero counts as on the line, so it is neither right nor
            // left.
            if (!Epsilon.IsValueZero(r) && r > 0) return true;

            else return false;
        }

        public bool IsPtOnRightSideEx(PointD point)
        {
            // return the perpendicular line at the point.
            // this is what makes it different form IsPtOnRightSide
            LineD normal = PerpendicularLine(point);

            double t;

            // is the  point on the original line?
            if (IsPointOnLine(normal.EndPoint, 1, out t))

                // then use the perpendicular distance of the point from this line to identify the point positon
                return IsPtOnRightSide(point);
            else
                // this would mean the perpendicular point does not lie on the original line.
                return false;
        }

        public bool IsPtOnLeftSide(PointD point)
        {
            double r = PerpDistToLine(point);

            if (!Epsilon.IsValueZero(r) && r < 0) return true;

            else return false;
        }

        public bool IsPtOnLeftSideEx(PointD point)
        {
            // return the perpendicular line at the point.
            // this is what makes it different form IsPtOnLeftSide
            LineD normal = PerpendicularLine(point);

            double t;

            // is the  point on the original line?
            if (IsPointOnLine(normal.EndPoint, 1, out t))

                // then use the perpendicular distance of the point from this line to identify the point positon
                return IsPtOnLeftSide(point);
            else
                // this would mean the perpendicular point does not lie on the original line.
                return false;
        }

        public bool IsPointOnLine(PointD point, double tol, out double pointPos)
        {
            // pointPos stays -1 whenever the method returns false.
            pointPos = -1;

            double l2 = Length;

            double r = ((point.X - pt1.X) * (pt2.X - pt1.X)) + ((point.Y - pt1.Y) * (pt2.Y - pt1.Y));

            // Dividing once by the length turns the dot product into a distance along the line, so
            // tol is compared in drawing units. Example: the line (0,0)-(4,0) and point (2,0) give
            // r = 8/4 = 2, which is inside [−tol, 4+tol].
            r /= l2;

            // if r is within tol of the range 0-l2, then the point is in the line (within u=0 to 1 line)
            if (r < -tol || r > l2 + tol) return false;

            else
            {
                // The second division turns the distance into the 0..1 fraction returned as
                // pointPos; in the example above it gives 0.5.
                r /= l2;

                PointD objectPoint = new PointD(pt1.X + (r * (pt2.X - pt1.X)), pt1.Y + (r * (pt2.Y - pt1.Y)));

                // The point must also lie within tol of its foot on the line, which rejects points
                // off to the side.
                if (objectPoint.Distance(point) < tol)
                {
                    pointPos = r;
                    return true;
                }
                else
                    return false;
            }
        }

        public bool IsPointOnLine(PointD point, out double pointPos)
        {
            // Uses the current global Epsilon.Value as an absolute distance tolerance.
            return IsPointOnLine(point, Epsilon.Value, out pointPos);
        }

        public bool IsPointOnLine(PointD point, double tol)
        {
            double pointPos;

            return IsPointOnLine(point, tol, out pointPos);
        }

        public PointD NormalVector
        {
            get
            {
                return GetPerpLine(Length / 2, Length / 2).UnitVector();
            }
        }

        public bool IsLineOverlapEx(LineD testLine, double tol)
        {
            return IsLineOverlapEx(this, testLine, tol);
        }

        public bool IsLineOverlapEx(LineD testLine, double tol, out double tlineS, out double tlineE)
        {
            tlineS = 0;
            tlineE = 0;

            double dum, dum2;

            return IsLineOverlapEx(this, testLine, tol,
                out tlineS,
                out tlineE,
                out dum,
                out dum2);
        }

        public static bool IsLineOverlapEx(LineD l1, LineD l2, double tol)
        {
            double dum, dum2, dum3, dum4;


            return IsLineOverlapEx(l1, l2, tol,
                out dum,
                out dum2,
                out dum3,
                out dum4);
        }

        /// <summary>
        /// Each line's endpoints are tested against the other line's infinite extension, so this
        /// confirms collinearity within tol. The four out values give relative positions, which can
        /// fall outside 0..1 for disjoint collinear segments.
        /// </summary>
        public static bool IsLineOverlapEx(LineD l1, LineD l2, double tol,
            out double tline2SOnline1, out double tline2EOnline1, out double tline1SOnline2, out double tline1EOnline2)
        {
            tline2SOnline1 = 0;
            tline2EOnline1 = 0;
            tline1SOnline2 = 0;
            tline1EOnline2 = 0;

            // check if line2's StartPoint is on line1
            // save the relative positions in tline2SOnline1, tline2EOnline1
            if (!l1.IsPointOnLine2(l2.pt1, tol, out tline2SOnline1))
                return false;

            // check if the line2's EndPoint is on line1
            if (!l1.IsPointOnLine2(l2.pt2, tol, out tline2EOnline1))
                return false;

            // check if line 1's StartPoint is on line2
            // save the relative positions in tline1SOnline2, tline1EOnline2
            if (!l2.IsPointOnLine2(l1.pt1, tol, out tline1SOnline2))
                return false;

            // check if line 1's EndPoint is on line2
            if (!l2.IsPointOnLine2(l1.pt2, tol, out tline1EOnline2))
                return false;

            return true;
        }

        public bool IsPointOnLine2(PointD point, double tol)
        {
            double pointPos = 0;

            return IsPointOnLine2(point, tol, out pointPos);
        }

        /// <summary>
        /// Better re-write of the IsPointOnLine
        /// </summary>
        /// <param name="Point"></param>
        /// <param name="Tol"></param>
        /// <param name="PointPos"> 0-1 for within the line segment, 1-infinity or (-1 - infinity) outside the line segment, -1 called with invalid point</param>
        /// <returns></returns>
        public bool IsPointOnLine2(PointD Point, double Tol, out double PointPos)
        {
            PointPos = -1;

            // The perpendicular is measured to the infinite line with no range check, so collinear
            // points beyond either end still return true.
            double perpLine = GetPerpLine(Point).Length;

            if (perpLine < Tol)
            {
                double distanceFromStart = XMath.Distance2D(StartPoint, Point);

                double distanceFromEnd = XMath.Distance2D(EndPoint, Point);

                // just in case length happens to be 0, which should not be possible
                if (this.Length == 0)

                    PointPos = 0;

                else
                {

                    // Beyond the end the result is positive and above 1; before the start it is
                    // negative. Example: on the line (0,0)-(2,0), the point (3,0) gives 1.5 and
                    // (-1,0) gives -0.5.
                    if (distanceFromStart > Length && distanceFromStart > distanceFromEnd)

                        PointPos = distanceFromStart / Length;

                    // outside other side
                    else if (distanceFromEnd > Length && distanceFromEnd > distanceFromStart)

                        PointPos = -distanceFromStart / Length;

                    // (it must be within the two extremes)
                    else
                        PointPos = distanceFromStart / Length;
                }

                return true;
            }
            else
                return false;
        }

        public LineD GetPerpLine(PointD Point)
        {
            double l2 = this.Length;

            double r = ((Point.X - pt1.X) * (pt2.X - pt1.X)) + ((Point.Y - pt1.Y) * (pt2.Y - pt1.Y));
            // The same projection parameter as in PerpendicularLine(PointD); the returned line
            // runs from the point to its foot.
            r /= (l2 * l2);

            PointD objectPoint = new PointD(pt1.X + (r * (pt2.X - pt1.X)), pt1.Y + (r * (pt2.Y - pt1.Y)));

            return new LineD(Point, objectPoint);
        }

        public LineD GetPerpLine(double Distance, double length)
        {
            double relativeDist = Distance / Length;

            LineD line = default(LineD);

            // is the line outside St.X/St.Y 
            if (relativeDist < 0)
            {
                line.StartPoint = this.Interpolate(relativeDist);

                line.EndPoint = EndPoint;

                relativeDist = 0;
            }
            // is it outside the line to the end ?
            else if (relativeDist > 0)
            {
                line.StartPoint = StartPoint;

                line.EndPoint = this.Interpolate(relativeDist);

                relativeDist = 1;
            }
            else
                // it's within
                line = this;

            PointD objectPoint;

            // assume the line use for requesting perpendicular points is line
            objectPoint = line.GetPerpPoint(length, relativeDist);

            return new LineD(line.Interpolate(relativeDist), objectPoint);
        }

        public static PointD GetPerpPoint(LineD Line, double PerpDistance, double rPos)
        {
            double xDif, yDif, l, u, cY;

            xDif = Line.EndPoint.X - Line.StartPoint.X;

            yDif = Line.EndPoint.Y - Line.StartPoint.Y;

            l = XMath.Distance2D(Line.StartPoint, Line.EndPoint);

            // This works out to S + rPos·D + PerpDistance·(dy, −dx)/l, offsetting to the
            // right-hand side, which matches the positive sign of PerpDistToLine. Example: the
            // line (0,0)-(2,0) with distance 1 and rPos 0.5 gives (1,−1).
            u = (rPos * l * l * xDif + yDif * PerpDistance * l) / (xDif * xDif + yDif * yDif);

            // perpendicular to vertical line
            if (Epsilon.IsValueZero(xDif)) cY = Line.Direction.Y * rPos;
            else cY = (yDif * u - PerpDistance * l) / xDif;

            PointD RtPt = new PointD(u + Line.StartPoint.X, cY + Line.StartPoint.Y);

            return RtPt;
        }

        public PointD GetPerpPoint(double PerpDistance, double rPos)
        {
            return GetPerpPoint(this, PerpDistance, rPos);
        }

        public PointD PerpendicularPoint(double perpDistance, double rPos)
        {
            double xDif, yDif, l, u, cY;

            xDif = EndPoint.X - StartPoint.X;

            yDif = EndPoint.Y - StartPoint.Y;

            l = StartPoint.Distance(EndPoint);

            // Same formula as GetPerpPoint; see the derivation there.
            u = (rPos * l * l * xDif + yDif * perpDistance * l) / (xDif * xDif + yDif * yDif);

            if (Epsilon.IsValueZero(xDif)) cY = Direction.Y * rPos;
            else cY = (yDif * u - perpDistance * l) / xDif;

            PointD RtPt = new PointD(u + StartPoint.X, cY + StartPoint.Y);

            return RtPt;
        }

        public PointD PerpendicularPoint_Abs(double perpDistance, double aPos)
        {
            // The absolute distance is converted to a fraction and rounded to 5 decimals before
            // use.
            return PerpendicularPoint(perpDistance, Math.Round(aPos / Length, 5));
        }

        public double MapPointToLinePos(PointD point)
        {
            double l2 = Length;

            double r = ((point.X - pt1.X) * (pt2.X - pt1.X)) + ((point.Y - pt1.Y) * (pt2.Y - pt1.Y));

            r /= (l2 * l2);

            return r;
        }

        public PointD MapPointToLine(PointD point)
        {
            double r = MapPointToLinePos(point);

            return new PointD(pt1.X + (r * (pt2.X - pt1.X)), pt1.Y + (r * (pt2.Y - pt1.Y)));
        }

        public PointD MapPointToLineSegment(PointD point)
        {
            double r = MapPointToLinePos(point);
            // Clamping to 0..1 keeps the result on the segment, so points past either end map to
            // the nearer endpoint.
            r = XMath.Clamp(r, 0.0, 1.0);
            return new PointD(pt1.X + (r * (pt2.X - pt1.X)), pt1.Y + (r * (pt2.Y - pt1.Y)));
        }

        public PointD Interpolate(double r)
        {
            PointD pt = new PointD(StartPoint.X + r * (EndPoint.X - StartPoint.X), StartPoint.Y + r * (EndPoint.Y - StartPoint.Y));

            return pt;
        }

        public PointD Interpolate_Abs(double length)
        {
            // The guard avoids 0/0 on a zero-length line; the start point is returned instead.
            if (Length == 0)
                return Interpolate(0);
            else
                return Interpolate(length / Length);
        }

        public bool IsLineParallelEx(LineD ln, double ep)
        {
            double ang = 0;

            ang = XMath.GetAngleBetween2Vec2D(ln.UnitVector(), this.UnitVector());

            // The angle is compared against 180, so ep is in degrees. Both same and opposite
            // directions count as parallel.
            if (ang <= ep || Math.Abs(ang - 180) <= ep)
                return true;
            else
                return false;
        }

        private bool IntersectAny(LineD ln2, out PointD intersectPoint, out double curPos, out double ln2Pos)
        {
            intersectPoint = new PointD();

            double r, s, px, py;

            double xDif2 = ln2.EndPoint.X - ln2.StartPoint.X;

            double yDif2 = ln2.EndPoint.Y - ln2.StartPoint.Y;

            double xDif = EndPoint.X - StartPoint.X;

            double yDif = EndPoint.Y - StartPoint.Y;

            // The 2D cross product of the two directions. Zero means parallel, collinear or
            // zero-length, where no single intersection exists.
            double dem = xDif * yDif2 - yDif * xDif2;

            curPos = 0;

            ln2Pos = 0;

            // check if the denominator is zero which would mean the two are parallel.
            // I can't use the slope method to check for lines that are parallel because where one is at vertical,
            // the slope is undefined.

            // r is the parameter of mapping point on line 1 to its gradient.
            // s is the parameter of mapping point on line 2 to its gradient.

            if (Epsilon.IsValueZero(dem))

                // parallel
                return false;
            else
            {
                double xStart = StartPoint.X - ln2.StartPoint.X;

                double yStart = StartPoint.Y - ln2.StartPoint.Y;

                // r and s are the fractions along this line and ln2. Example: (0,0)-(2,0) and
                // (1,-1)-(1,1) give r = 0.5 and s = 0.5, meeting at (1,0).
                r = (yStart * xDif2 - xStart * yDif2) / dem;
                s = (yStart * xDif - xStart * yDif) / dem;

                px = StartPoint.X + r * (EndPoint.X - StartPoint.X);

                py = StartPoint.Y + r * (EndPoint.Y - StartPoint.Y);

                intersectPoint.X = px;

                intersectPoint.Y = py;

                curPos = r;

                ln2Pos = s;

                return true;
            }
        }

        public bool Intersect(LineD ln, out PointD intersectPoint, double tol = 0)
        {
            double curPos, ln2Pos;

            if (IntersectAny(ln, out intersectPoint, out curPos, out ln2Pos))
            {
                double thisLength = Length;

                double ln2Length = ln.Length;

                // Fractions are turned into lengths so tol applies in drawing units equally on
                // short and long lines.
                curPos *= thisLength;

                ln2Pos *= ln2Length;

                // apply inverse relative distance in order to get value in consistent length when measuring in the Epsilon way
                bool a = Epsilon.IsBetweenInclusive(curPos, -tol, thisLength + tol);

                bool b = Epsilon.IsBetweenInclusive(ln2Pos, -tol, ln2Length + tol);

                return a && b;
            }
            else return false;
        }

        public bool IsLineParallel(LineD ln)
        {
            double g, g2;
            // Compares Gradient values, so any two lines with an x span under 0.5 both read
            // MaxValue and count as parallel.
            g = Gradient();
            g2 = ln.Gradient();

            if (Epsilon.IsValueZero(g - g2))
                return true;
            else
                return false;
        }

        public bool IsLineParallel(LineD ln, double tol)
        {
            return IsLineParallelEx(ln, tol);
        }

        // check if the line is perpendicular to this one
        public bool IsLinePerpendicular(LineD line)
        {
            // A perpendicular 200 long at the start is built, then compared by gradient.
            return PerpendicularLine(0, 200).IsLineParallel(line);
        }

        public bool IsLineOverlap(LineD ln, double tol, out double overlapLength, out PointD point1, out PointD point2)
        {
            // note
            // a point is allowed to define the line as long as they both have the same coordinates.

            overlapLength = 0;

            point1 = point2 = PointD.Empty;

            PointD? foundPoint1 = new PointD?();

            PointD? foundPoint2 = new PointD?();

            double _double;

            // Parallelism is decided by gradient alone. Collinearity then follows from the
            // endpoint checks below.
            if (!IsLineParallel(ln))

                return false;

            else
            {
                if (IsPointOnLine(ln.pt1, tol, out _double))

                    foundPoint1 = ln.pt1;

                if (IsPointOnLine(ln.pt2, tol, out _double))

                {
                    if (!foundPoint1.HasValue)

                        foundPoint1 = ln.pt2;

                    else

                        foundPoint2 = ln.pt2;
                }

                if ((ln.IsPointOnLine(pt1, tol, out _double)))
                {
                    if (!foundPoint1.HasValue)

                        foundPoint1 = pt1;

                    else if (!foundPoint2.HasValue)

                        foundPoint2 = pt1;
                }

                if (ln.IsPointOnLine(pt2, tol, out _double))

                {
                    if (!foundPoint1.HasValue)

                        foundPoint1 = pt2;

                    else if (!foundPoint2.HasValue)

                        foundPoint2 = pt2;
                }

                if (foundPoint1.HasValue) point1 = foundPoint1.Value;

                if (foundPoint2.HasValue) point2 = foundPoint2.Value;

                // Fewer than two distinct endpoint hits means touching at most at one point.
                if (!foundPoint1.HasValue || !foundPoint2.HasValue) return false;

                else
                {
                    overlapLength = point1.Distance(point2);

                    // The overlap must be longer than tol, so segments meeting end to end return
                    // false.
                    return overlapLength > 0 + tol;
                }
            }
        }

        public bool IsLineOverlap(LineD ln)
        {
            double overlaplength;

            return IsLineOverlap(ln, out overlaplength);
        }

        public bool IsLineOverlap(LineD ln, out double overlapLength)
        {
            return IsLineOverlap(ln, Epsilon.Value, out overlapLength);
        }

        public bool IsLineOverlap(LineD ln, double tol, out double OverlapLength)
        {
            PointD pt1, pt2;

            return IsLineOverlap(ln, tol, out OverlapLength, out pt1, out pt2);
        }

        /// <summary>
        /// Parallelism uses the angle test, with tol in degrees, while the point tests use tol as a
        /// distance. True is returned once two differing endpoint hits are found.
        /// </summary>
        public bool IsLineOverlap(double tol, LineD ln)
        {
            // works strictly for lines with tolerance.
            if (!IsLineParallelEx(ln, tol)) return false;

            PointD? matchpoint = new PointD?();

            if (IsPointOnLine(ln.pt1, tol))

                matchpoint = ln.pt1;

            if (IsPointOnLine(ln.pt2, tol))
            {
                if (!matchpoint.HasValue)

                    matchpoint = ln.pt2;

                else

                    return true;
            }

            if (ln.IsPointOnLine(pt1, tol))
            {
                if (!matchpoint.HasValue)

                    matchpoint = pt1;

                else if (matchpoint != pt1)

                    return true;
            }

            if (ln.IsPointOnLine(pt2, tol))
            {
                if (!matchpoint.HasValue)

                    return false;

                if (matchpoint != pt2)

                    return true;
            }

            return false;
        }

        public bool IsLineOverlap(LineD line, double Tol, out PointD pt1, out PointD pt2)
        {
            PointD? mPt1 = new PointD?();

            PointD? mPt2 = new PointD?();

            // check if line start point is on this line.
            double t;

            if (IsPointOnLine(line.StartPoint, Tol, out t))

                mPt1 = line.StartPoint;

            if (IsPointOnLine(line.EndPoint, Tol, out t))

            {
                if (!mPt1.HasValue)

                    mPt1 = line.EndPoint;

                else

                    mPt2 = line.EndPoint;
            }

            // early return at finding 2 matching points.
            if (mPt1.HasValue && mPt2.HasValue)
            {
                pt1 = mPt1.Value;

                pt2 = mPt2.Value;

                return true;
            }
            else
            {
                if (line.IsPointOnLine(StartPoint, Tol, out t))

                {
                    PointD s = StartPoint;

                    if (!mPt1.HasValue)

                        mPt1 = s;

                    else
                        if (!mPt2.HasValue && !mPt1.Value.Equals(s))

                        mPt2 = s;
                }
            }

            if (line.IsPointOnLine(EndPoint, Tol, out t))
            {
                PointD s = EndPoint;

                if (!mPt1.HasValue)

                    mPt1 = s;

                else
                    if (!mPt2.HasValue && !mPt1.Value.Equals(s))

                    mPt2 = s;
            }

            pt1 = mPt1 ?? PointD.Empty;

            pt2 = mPt2 ?? PointD.Empty;

            // A single shared endpoint yields identical points, which is not treated as an
            // overlap.
            if (pt1.Equals(pt2))
            {
                pt1 = PointD.Empty;
                pt2 = PointD.Empty;
                return false;
            }
            else
                return mPt1.HasValue && mPt2.HasValue;
        }

        // defunt lines will only rotate themselves, 
        // stacking rotation will cause them to rotate 
        // themselves to 360 degrees multiple 

        // This method actually modifies the endpoint of the line
        // the startpoint remains fixed during the operation
        // rotation angles do accumulate because i am rotating
        // the endpoint. if you dont want this behaviour, then use RotateLIne instead.

        // rotate angle in degrees
        public void Rotate(double AngleD)
        {
            PointD dif = EndPoint - StartPoint;

            double Angle = XMath.Deg2Rad(AngleD);
            // The variable named cosAngle holds the sine and sinAngle the cosine. With that swap
            // the two lines below form the standard anticlockwise rotation about StartPoint.
            double cosAngle = Math.Sin(Angle);
            double sinAngle = Math.Cos(Angle);

            double difX = (dif.X * sinAngle - dif.Y * cosAngle);
            double difY = (dif.X * cosAngle + dif.Y * sinAngle);

            difX += StartPoint.X;
            difY += StartPoint.Y;

            // Only EndPoint is replaced, so repeated calls add up their angles.
            EndPoint = new PointD(difX, difY);
        }

        public LineD RotateLine(double Angle, out PointD Pt)
        {
            return RotateLine(Angle, Length, out Pt);
        }

        public LineD RotateLine(double AngleD, double length, out PointD Pt)
        {
            // do not modify the original line.
            PointD dif = EndPoint - StartPoint;

            double Angle = XMath.Deg2Rad(AngleD);
            double cosAngle = Math.Sin(Angle);
            double sinAngle = Math.Cos(Angle);

            double difX = (dif.X * sinAngle - dif.Y * cosAngle);
            double difY = (dif.X * cosAngle + dif.Y * sinAngle);

            difX += StartPoint.X;
            difY += StartPoint.Y;

            // use a different line object so as not to modify the current line.
            Pt = new PointD(difX, difY);

            LineD ln = new LineD(StartPoint, Pt);

            // The rotated direction is kept and its end moved to the requested length from the
            // start. A zero-length source leaves the end at the start.
            Pt = ln.Interpolate_Abs(length);

            ln.EndPoint = Pt;

            return ln;
        }

        // this is distinct from rotate that makes repeated rotations stack.
        public LineD RotateLine(double Angle, double length)
        {
            PointD pt;
            return RotateLine(Angle, length, out pt);
        }

        public LineD RotateAt(double angleR, PointD pivotPt)
        {
            return new LineD
            (
                pivotPt.Rotate(StartPoint, angleR),

                pivotPt.Rotate(EndPoint, angleR)
            );
        }

        public LineD TransformBy(MatrixD transformationMatrix)
        {
            PointD sTrans = StartPoint.TransformBy(transformationMatrix);

            PointD eTrans = EndPoint.TransformBy(transformationMatrix);

            return new LineD(sTrans, eTrans);
        }

        public bool IsPtWithinLine(PointD pt)
        {
            double pos;

            return IsPtWithinLine(pt, out pos);
        }

        public bool IsPtWithinLine(PointD pt, out double pos)
        {
            // The 0.01 tolerance applies to the relative 0..1 position, not to a distance.
            EpsilonObj g = new EpsilonObj(0.01);

            // by relative positions
            if (IsPointOnLine(pt, out pos))
                if (g.IsBetween(pos))
                    return true;

            return false;
        }

        public bool IsPtWithinLine_Abs(PointD pt)
        {
            EpsilonObj g = new EpsilonObj(0.01);

            // by absolute positions
            if (IsPointOnLine(pt, out double pos2))
            {
                double length = Length;

                double dist = length * pos2;

                // Strictly inside: the point must be more than 0.01 units from both ends, so
                // endpoints are excluded.
                if (dist > g.Value && dist < length - g.Value)
                    return true;
            }

            return false;
        }

        public double PendDistToLine(PointD Point)
        {
            return XMath.PendDistToLine(Point, this.StartPoint, this.EndPoint);
        }

        public double GetLength(double t)
        {
            PointD intPt = Interpolate(t);

            return PointD.Distance(StartPoint, intPt);
        }

        public double PendDistToLine(LineD line)
        {
            return PendDistToLine(line.StartPoint);
        }

        public override string ToString()
        {
            return "SP=" + pt1.ToString() + ", EP=" + pt2.ToString();
        }

        public string ToString(string NoOfDec)
        {
            return "SP=" + pt1.ToString(NoOfDec) + ", EP=" + pt2.ToString(NoOfDec);
        }

        public override bool Equals(Object Value)
        {
            // An exact type match is required, so a boxed LineD compares by its points.
            if (Value != null && Value.GetType() == typeof(LineD))
            {
                LineD ln = (LineD)(Value);
                return ln == this;
            }
            else return false;
        }

        public override int GetHashCode()
        {
            // XOR gives a line and its reverse the same hash. Equality still depends on order, so
            // this only costs collisions.
            return pt1.GetHashCode() ^ pt2.GetHashCode();
        }

        public static LineD operator *(double factor, LineD line1)
        {
            return line1 * factor;
        }

        public static LineD operator *(LineD line1, double factor)
        {
            // Scaling is about the origin, not about the line's own start or midpoint.
            return new LineD(line1.StartPoint * factor, line1.EndPoint * factor);
        }

        public static LineD operator /(LineD line1, double factor)
        {
            return new LineD(line1.StartPoint / factor, line1.EndPoint / factor);
        }

        public static bool operator ==(LineD line1, LineD line2)
        {
            // An exact PointD comparison with no tolerance, and direction matters.
            return ((line1.StartPoint == line2.StartPoint) && (line1.EndPoint == line2.EndPoint));
        }

        public static bool operator !=(LineD line1, LineD line2)
        {
            return !(line1 == line2);
        }

        public static LineD Create(PointD startPt, PointD direction)
        {
            return new LineD(startPt, startPt + direction);
        }

        public bool Intersection
            (IntersectionType type, LineD line, out double posMe, out double posOther)
        {
            PointD Point;

            return Intersection(type, line, out Point, out posMe, out posOther);
        }

        public bool Intersection(IntersectionType type, LineD line, out PointD intersectionPoint)
        {
            double dum, dum2;

            return Intersection(type, line, out intersectionPoint, out dum, out dum2);
        }

        public bool Intersection(IntersectionType type, LineD line, out PointD intersectionPoint, out double posMe, out double posOther)
        {
            return Intersection(type, line, Epsilon.Value, out intersectionPoint, out posMe, out posOther);
        }

        public bool Intersection
            (IntersectionType type, LineD line, double tol, out PointD intersectionPoint, out double posOnMe, out double posOnline)
        {
            bool result = XMath.LineIntersect(out intersectionPoint,
                StartPoint, EndPoint,
                line.StartPoint, line.EndPoint, out posOnMe, out posOnline);

            if (!result) return result;

            double thisLength = Length, lnLength = line.Length;

            double d = posOnMe * thisLength, e = posOnline * lnLength;

            // tol is an absolute distance, applied after positions are scaled to lengths.
            EpsilonObj epsilon = new EpsilonObj(tol);

            switch (type)
            {
                // Anywhere ignores tol and accepts any non-parallel pair.
                case IntersectionType.Anywhere:
                    return result;
                case IntersectionType.OnBoth:
                    // translate to inverse relative positions, in order to balance the left and right power of EpsilonObj

                    bool a = epsilon.IsBetweenInclusive(d, 0, thisLength);

                    bool b = epsilon.IsBetweenInclusive(e, 0, lnLength);

                    return a && b;
                case IntersectionType.OnFirstLine:
                    return epsilon.IsBetweenInclusive(d, 0, thisLength);
                case IntersectionType.OnSecondLine:
                    return epsilon.IsBetweenInclusive(e, 0, lnLength);
            }


            return false;
        }

        public bool IntersectAny(LineD ld, out PointD IntersectionPoint)
        {
            double dum, dum2;

            return XMath.LineIntersect(out IntersectionPoint,
                StartPoint, EndPoint,
                ld.StartPoint, ld.EndPoint, out dum, out dum2);
        }

        public bool Intersect(LineD ld, out PointD IntersectionPoint, out double IPos1, out double IPos2)
        {
            double dumIPos1, dumIPos2;

            if (XMath.LineIntersect(out IntersectionPoint,
                StartPoint, EndPoint,
                ld.StartPoint, ld.EndPoint, out IPos1, out IPos2))
            {
                // A fixed 0.01 unit tolerance, whatever the global epsilon.
                EpsilonObj e = new EpsilonObj(0.01);

                double thisLength = Length;

                double lnLength = ld.Length;

                dumIPos1 = IPos1 * thisLength;

                dumIPos2 = IPos2 * lnLength;

                bool a, b;

                a = e.IsBetweenInclusive(dumIPos1, 0, thisLength);

                b = e.IsBetweenInclusive(dumIPos2, 0, lnLength);

                return a && b;
            }
            else return false;
        }

        public bool IsIntersectWithinLine(LineD ld)
        {
            PointD tmp = PointD.Empty;

            return IsIntersectWithinLine(ld, out tmp);
        }

        public bool IsIntersectWithinLine(LineD ld, out PointD InterSectionPoint)
        {
            return IsIntersectWithinLine(ld, out InterSectionPoint, 0.01);
        }

        public bool IsIntersectWithinLine(LineD ld, double tol)
        {
            PointD tmp;

            return IsIntersectWithinLine(ld, out tmp, tol);
        }

        public bool IsIntersectWithinLine(LineD ld, out PointD InterSectionPoint, double tol)
        {
            // IPos1, IPos2 are the intersection points on the two lines
            // Absolute Intersection distances from Start Point
            double IPos1, IPos2;

            // it may not be geometrically feasible to intersect
            bool feasible = XMath.LineIntersect(out InterSectionPoint,
                StartPoint, EndPoint,
                ld.StartPoint, ld.EndPoint, out IPos1, out IPos2);

            if (!feasible)
            {
                return feasible;
            }
            else
            {
                // we want the intersection point to lay out within the lines.
                // hence we use the epsilon object for checking if the
                // point is within both and then return true.

                // depending on the desired accuracy set this value.
                // absolute geometrical distances are used with intersection Point
                // It is quite different from the Epsilon value which operates
                // with relative unit distances in geometry.
                EpsilonObj epsilon = new EpsilonObj(tol);

                double thisLength = Length;

                double lnLength = ld.Length;

                IPos1 *= thisLength;
                IPos2 *= lnLength;

                // IsBetween here, against IsBetweenInclusive in IsIntersectOnLine. Hits exactly at
                // an end may differ between the two methods.
                if (epsilon.IsBetween(IPos1, 0, thisLength))
                {
                    if (epsilon.IsBetween(IPos2, 0, lnLength))
                    {
                        return true;
                    }
                }
                else return false;
            }

            return false;
        }

        public bool IsIntersectOnLine(LineD ld)
        {
            PointD iPt;

            return IsIntersectOnLine(ld, out iPt);
        }

        public bool IsIntersectOnLine(LineD ld, out PointD IntersectionPoint)
        {
            return IsIntersectOnLine(ld, out IntersectionPoint, Epsilon.Value);
        }

        public bool IsIntersectOnLine(LineD ld, out PointD IntersectionPoint, double Tol)
        {
            double IPos1, IPos2;

            return IsIntersectOnLine(ld, out IntersectionPoint, Tol, out IPos1, out IPos2);
        }

        public bool IsIntersectOnLine(LineD ld, out PointD IntersectionPoint, double Tol, out double IPos1, out double IPos2)
        {
            // it may not be geometrically feasible to intersect
            bool feasible = XMath.LineIntersect(out IntersectionPoint, StartPoint,
                EndPoint, ld.StartPoint, ld.EndPoint, out IPos1, out IPos2);
            // we use the epsilon object for checking if the
            // point is within both and then return true.
            if (!feasible) return false;

            // depending on the desired accuracy set this value.
            // absolute geometrical distances are used with intersection Point
            // It is quite different from the Epsilon value which operates
            // with relative unit distances in geometry.
            EpsilonObj epsilon = new EpsilonObj(Tol);

            double thisLength = Length;

            double lnLength = ld.Length;

            // Positions are multiplied by lengths so the tolerance compares in drawing units.
            double absPos1 = IPos1 * thisLength; double absPos2 = IPos2 * lnLength;

            if (epsilon.IsBetweenInclusive(absPos1, 0, thisLength))
            {
                if (epsilon.IsBetweenInclusive(absPos2, 0, lnLength))
                {
                    return true;
                }
            }

            return false;
        }

        public LineD Reverse()
        {
            return new LineD(EndPoint, StartPoint);
        }

        /// <summary>
        /// Shorten or lenghthen the line between the startX and endX given
        /// </summary>
        /// <param name="startX"></param>
        /// <param name="endX"></param>
        /// <returns></returns>
        public LineD Truncate(double startX, double endX)
        {
            // An inverted range is rejected before any clipping.
            if (startX > endX) throw new ArgumentException("startX must be less than or equal to endX");

            PointD stp, enp;

            // use the lowest x value to point1

            if (StartPoint.X < EndPoint.X) { stp = StartPoint; enp = EndPoint; }

            else { stp = EndPoint; enp = StartPoint; }

            PointD _stPt, _enPt;

            // Fully outside the x range gives default(LineD), which equals LineD.Empty.
            if ((enp.X < startX) || (stp.X > endX))
            {
                // compeletely out of range.

                // return empty/ non-existent line

                return new LineD();
            }
            else
            {
                // assumes the x values of line pts are in between the start x and end x values
                // but the line crosses either of the start x and end x or both pieces of them.

                // translation to the startx and endx allowed to keep the end points in order 
                // instead the closest between them. this could be needed during intersection for example.

                if (stp.X < startX)
                {
                    // the point slope form of  a straight line is needed to find a new y value to go with the startX x values
                    double y = InterpolateY(stp, enp, startX);

                    _stPt = new PointD(startX, y);
                }
                else
                {
                    _stPt = stp;
                }

                if (endX < enp.X)
                {
                    // the point slope form of  a straight line is needed to find a new y value to go with the endX x values
                    double y = InterpolateY(stp, enp, endX);

                    _enPt = new PointD(endX, y);
                }
                else
                {
                    _enPt = enp;
                }

                return new LineD(_stPt, _enPt);
            }
        }

        private double InterpolateY(PointD p1, PointD p2, double x)
        {
            // point-slope form
            double m = (p2.Y - p1.Y) / (p2.X - p1.X);

            return m * ((x) - p1.X) + p1.Y;
        }

        public void Serialize(BinaryWriter writer)
        {
            // The version tag is written first so Deserialize can dispatch on it. Any layout
            // change needs a new number and a matching case.
            int ver = 1;
            writer.Write(ver);

            pt1.Serialize(writer);
            pt2.Serialize(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            // The tag must be read before the points, matching the write order.
            int ver = reader.ReadInt32();

            switch (ver)
            {
                case 1:
                    DeserializeVer1(reader);
                    return;
            }

            // Unknown versions throw instead of reading the stream with the wrong layout.
            throw new Exception("Invalid Version : DALSARIO.Geometry.LineD.Deserialize");
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            pt1.Deserialize(reader);

            pt2.Deserialize(reader);
        }

        #region IMESCopy

        public void CopyTo(LineD target)
        {
            target = Copy.CreateClone<LineD>(this);
        }

        public void CopyFrom(LineD source)
        {
            // Assigning to this is allowed in a struct and replaces both points at once.
            this = Copy.CreateClone<LineD>(source);
        }
        #endregion
    }
}
