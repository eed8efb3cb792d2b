/*
 * A mutable struct of two doubles that also serves as a 2D vector: the arithmetic operators, dot
 * and perp products, rotations and the affine transform all build new values. A private nonempty
 * flag separates default(PointD) and Empty from constructed points, but equality, hashing and
 * ordering look only at the coordinates. Equality and CompareTo apply the Epsilon tolerance per
 * axis, while GetHashCode uses the exact values. Binary serialization writes a version number
 * first, and Deserialize dispatches on it to read the fields in the same order.
 */
using System;
using System.Drawing;
using DALSARIO.Utilities.Interface;
using DALSARIO.Utilities;
using DALSARIO.Geometry.Extension;
using System.ComponentModel;
using System.IO;

namespace DALSARIO.Geometry
{ 
	/// <summary>
	/// Represents an ordered pair of X and Y coordinates that define a point in a two-dimensional plane.
	/// </summary>
	public struct PointD : IMESSerialize,IMESCopy<PointD>, IComparable<PointD>,I0DGeometry, IGeometry
	{
        /// <summary>
        /// False in default(PointD) and in Empty. The constructor and either setter set it true,
        /// and Deserialize restores the stored value. IsEmpty reads it, but ==, Equals, GetHashCode
        /// and CompareTo ignore it, so Empty == new PointD(0, 0) is true.
        /// </summary>
        private bool nonempty;
        private double pX;
        private double pY;


        /// <summary>
        /// Never assigned, so it holds the default value: both coordinates 0 and the flag false.
        /// </summary>
        public static readonly PointD Empty;

        public PointD(double x, double y)
        {
            nonempty = true;
            this.pX = x;
            this.pY = y;
        }

        [Obsolete("Use a nullable variable instead")]
        [Browsable(false)]
        public bool IsEmpty
        {
            get { return !nonempty; }
        }

        // Summary:
        //     Gets the x-coordinate of this MathHelper.PointD structure.
        // Returns:
        //     The x-coordinate of this MathHelper.PointD structure.
        public double X
        {
            get { return pX; }
            set
            {
                pX = value;
                nonempty = true;
            }
        }
        //
        // Summary:
        //     Gets the y-coordinate of this MathHelper.PointD structure.
        //
        // Returns:
        //     The y-coordinate of this MathHelper.PointD structure.
        public double Y
        {
            get { return pY; }
            set
            {
                pY = value;
                nonempty = true;
            }
        }


        /// <summary>
        /// The angle of the point seen as a vector from the origin, from Math.Atan2(Y, X), in
        /// radians within [-π, π]; (0, 1) gives π/2.
        /// </summary>
        public double AngleR { get { return Math.Atan2(Y, X); } }

        public Point3D ToPoint3D()
        {
            return new Point3D(X, Y, 0.0);
        }
        public PointD Truncate(int decimalPlaceKeep)
        {
            return new PointD(TruncationClass.Truncate(pX, decimalPlaceKeep), TruncationClass.Truncate(pY, decimalPlaceKeep));
        }

        /// <summary>
        /// Math.Round with its default midpoint rule rounds halves to even, so 2.5 at 0 places
        /// becomes 2 and 3.5 becomes 4.
        /// </summary>
        public PointD Round(int decimalPlace)
        {
            return new PointD(Math.Round(X, decimalPlace), Math.Round(Y, decimalPlace));
        }

        /// <summary>
        /// Divides by the Euclidean norm. The zero vector gives NaN coordinates, since 0/0 is NaN
        /// for doubles.
        /// </summary>
        public PointD Normalized()
        {
            return this / this.Norm();
        }

        public double Norm()
        {
            return Norm(this);
        }
        public static double Norm(PointD pt)
        {
            return Math.Sqrt(Dot(pt, pt));
        }

        /// <summary>
        /// Gives the same value as Norm(), computed directly from X and Y.
        /// </summary>
        public double Length()
        {
            return Math.Sqrt(X * X + Y * Y);
        }

        public double Distance(PointD point)
        {
            return Distance(this, point);
        }
        public static double Distance(PointD point1, PointD point2)
        {
            return XMath.Distance2D(point1, point2);
        }

        /// <summary>
        /// Shifts so that ptReference becomes the origin, applies the standard rotation matrix, and
        /// shifts back. Positive angles turn counterclockwise from +X toward +Y, so (2, 1) rotated
        /// about (1, 1) by π/2 becomes (1, 2), up to floating-point rounding.
        /// </summary>
        public static PointD Rotate(PointD ptRotated, PointD ptReference, double angleR)
        {
            PointD ptUnShift = ptRotated - ptReference;
            double sinT = Math.Sin(angleR);
            double cosT = Math.Cos(angleR);
            double dUnshiftX = ptUnShift.X * cosT - ptUnShift.Y * sinT;
            double dUnshiftY = ptUnShift.X * sinT + ptUnShift.Y * cosT;
            return ptReference + new PointD(dUnshiftX, dUnshiftY);
        }

        /// <summary>
        /// Rotates pt about this point, while RotateAt rotates this point about pt. Both go through
        /// rotate, which uses only its arguments and matches the static Rotate.
        /// </summary>
        public PointD Rotate(PointD pt, double angleR)
        {
            return rotate(pt, this, angleR); 
        }

        public PointD RotateAt(PointD pt, double angleR)
        {
            return rotate(this, pt, angleR);
        }

        /// <summary>
        /// The end point lies length away from this point along angleR, and the returned LineD
        /// starts here; angle 0 and length 3 from (1, 1) give (4, 1).
        /// </summary>
        public LineD CreateLineAtAngle(double angleR, double length)
        {
            double x2Coord = X + length * Math.Cos(angleR);
            double y2coord = Y + length * Math.Sin(angleR);

            PointD pt2 = new PointD(x2Coord, y2coord);
            return new LineD(this, pt2);
        }


        public PointD rotate(PointD ptRotate, PointD ptReference, double angleR)
        {
            PointD ptUnShift = ptRotate - ptReference;
            double sinT = Math.Sin(angleR);
            double cosT = Math.Cos(angleR);
            double dUnshiftX = ptUnShift.X * cosT - ptUnShift.Y * sinT;
            double dUnshiftY = ptUnShift.X * sinT + ptUnShift.Y * cosT;
            return ptReference + new PointD(dUnshiftX, dUnshiftY);
        }
        // Summary:
        //     Transforms a point by a 3x3 transformation matrix.
        // Parameters:
        //   transformationMatrix:
        //     3x3 transformation matrix.
        // Returns:
        //     Transformed point.
        public PointD TransformBy(MatrixD transformationMatrix)
        {
            //        |a  b  0 |
            //(x,y,1) |c  d  0 |
            //        |tx ty 1 |

            // To understand why tx and ty are in the lame places in the matrix, please visit page 280 of "3D Math Primer For Graphics and Game Development"
            double newX = pX * transformationMatrix[0, 0] + pY * transformationMatrix[1, 0] + 1.0 * transformationMatrix[2, 0];
            // In the row-vector form, newY reads column 1: pX·m[0,1] + pY·m[1,1] + m[2,1]. With
            // the identity plus m[2,0] = 5 and m[2,1] = -1, (1, 1) becomes (6, 0); the third
            // column is never read.
            double newY = pX * transformationMatrix[0, 1] + pY * transformationMatrix[1, 1] + 1.0 * transformationMatrix[2, 1];
            return new PointD(newX, newY);
        }
        // Summary:
        //     Returns the x- and y-coordinates of this MathHelper.PointD structure.
        // Parameters:
        //   NoOfDec:
        //     Numeric format string applied to each coordinate.
        // Returns:
        //     A string containing the x- and y-coordinates of this MathHelper.PointD structure
        //     in the format {X, Y}.

        
        public override string ToString()
        {
            // Formats each coordinate with the current culture's default double format.
            return "{" + this.X.ToString() + ", " + this.Y.ToString() + "}";
        }
        /// <summary>
        /// With "F2", the point (1.5, 2) gives {1.50, 2.00}.
        /// </summary>
        public string ToString(string NoOfDec)
        {
            return "{" + X.ToString(NoOfDec) + ", " + Y.ToString(NoOfDec) + "}";
        }

        /// <summary>
        /// Only a boxed PointD can match; anything else, including null, returns false, and a match
        /// uses the tolerance-based == operator.
        /// </summary>
        public override bool Equals(object Value)
        {
            if (Value == null) return false;
            if (Value.GetType() == typeof(PointD))
            {
                PointD X = (PointD)Value;
                return (X == this);
            }
            return false;
        }
        /// <summary>
        /// Combines the exact X and Y hash codes with a seed of 17 and a factor of 29; the nonempty
        /// flag takes no part.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;
            hash = hash * 29 + X.GetHashCode();
            hash = hash * 29 + Y.GetHashCode();
            return hash;
        }

        public static bool operator ==(PointD left, PointD right)
        {
            // Uses the shared Epsilon.Value tolerance, so two points a tiny distance apart compare
            // equal.
            return Equals(left, right, Epsilon.Value);
        }
        /// <summary>
        /// Tests each axis difference against tol on its own, so the accepted region around left is
        /// a box rather than a circle.
        /// </summary>
        public static bool Equals(PointD left, PointD right, double tol)
        {
            if (Epsilon.IsValueZero(left.X - right.X, tol) && Epsilon.IsValueZero(left.Y - right.Y, tol))
                return true;
            return false;
        }

        public static bool operator !=(PointD left, PointD right)
        {
            return !(left == right);
        }

        public static PointD operator +(PointD pt1, PointD pt2)
        {
            return new PointD(pt1.X + pt2.X, pt1.Y + pt2.Y);
        }

        public static PointD operator -(PointD pt1, PointD pt2)
        {
            return new PointD(pt1.X - pt2.X, pt1.Y - pt2.Y);
        }
        public static PointD operator -(PointD pt1)
        {
            return new PointD(-pt1.X, -pt1.Y);
        }
        public static double Dot(PointD pt1, PointD pt2)
        {
            return pt1.X * pt2.X + pt1.Y * pt2.Y;
        }
        /// <summary>
        /// The 2D cross product: positive when pt2 points counterclockwise of pt1 and zero when
        /// they are parallel; (1, 0) and (0, 1) give 1.
        /// </summary>
        public static double Perp(PointD pt1, PointD pt2)
        {
            return pt1.X * pt2.Y - pt1.Y * pt2.X;
        }

        public PointD Multiply(double Value)
        {
            return new PointD(X * Value, Y * Value);
        }
        public static PointD operator *(PointD pt, double scale)
        {
            return new PointD(pt.X * scale, pt.Y * scale);
        }
        public static PointD operator *(double scale, PointD pt)
        {
            return pt * scale;
        }
        /// <summary>
        /// There is no zero check, so dividing by 0 yields infinite or NaN coordinates rather than
        /// an exception.
        /// </summary>
        public static PointD operator /(PointD pt, double scale)
        {
            return new PointD(pt.X / scale, pt.Y / scale);
        }
        /// <summary>
        /// Divides the scalar by each coordinate separately, so 2 / (4, 0.5) gives (0.5, 4).
        /// </summary>
        public static PointD operator /(double scale, PointD pt)
        {
            return new PointD(scale / pt.X, scale / pt.Y);
        }

        #region IMESSerialize Members

        /// <summary>
        /// The layout is a version int (1), then the nonempty flag, then X and Y as doubles;
        /// DeserializeVer1 must read them in this same order.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int Ver = 1;
            writer.Write(Ver);
            writer.Write(nonempty);
            writer.Write(pX);
            writer.Write(pY);
        }

        /// <summary>
        /// Reads the version first and accepts only 1; any other value throws. As a struct method,
        /// it fills the instance it is called on, so a call on a copy leaves the original
        /// unchanged.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            var ver = reader.ReadInt32();
            switch (ver)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;
                default:
                    throw (new Exception("Invalid Version : DALSARIO.Geometry.PointD.Deserialize"));
            }
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            nonempty = reader.ReadBoolean();
            pX = reader.ReadDouble();
            pY = reader.ReadDouble();
        }

        #endregion

        #region IMESCopy<PointD> Members

        public void CopyTo(PointD target)
        {
            target = Copy.CreateClone(this);
        }

        public void CopyFrom(PointD source)
        {
            // Assigning to this replaces the whole value, the flag included.
            this = Copy.CreateClone(source);
        }

        #endregion

        #region IComparable<PointD> Members

        /// <summary>
        /// Orders by Y first and by X only when the Y values match within Epsilon.Value; a match on
        /// both gives 0. Every other case returns 1. So (5, 1) against (0, 2) gives -1 because of
        /// Y, while (3, 2) against (1, 2) gives 1.
        /// </summary>
        public int CompareTo(PointD pt)
        {
            if (Y < pt.Y - Epsilon.Value)
                return -1;
            if (Epsilon.IsValueZero(Y - pt.Y))
            {
                if( X < pt.X - Epsilon.Value)
                    return -1;
                if (Epsilon.IsValueZero(X - pt.X))
                    return 0;
            }
            return 1;
        }

        #endregion
    }


}
