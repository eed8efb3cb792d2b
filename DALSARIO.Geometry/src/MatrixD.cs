using System;


using System.Collections.Generic;

using DALSARIO.Utilities.Interface;


namespace DALSARIO.Geometry
{
    /// <summary>
    /// <para>
    /// Stores a 3x3 matrix that represents a geometric transformation.
    /// </para>
    /// </summary>
    [Serializable]
    public class MatrixD : IMESSerialize
    {
        private const int currenVersion = 1;
        /// <summary>
        ///  The matrix elements
        /// </summary>
        public double[,] Melem { get; }
        /// <summary>
        /// Initializes a new instance of the <see cref="MatrixD"/> class.
        /// </summary>
        /// <param name="mat">A matrix 3x3</param>
        /// <exception cref="System.ArgumentException"></exception>
        public MatrixD(double[,] mat)
        {
            // Only the upper bounds are checked, so any array of two or more dimensions with rows
            // and columns indexed 0..2 passes; a 2x2 array or a 4x4 array throws
            // ArgumentException.
            if (mat.GetUpperBound(0) != 2 || mat.GetUpperBound(1) != 2)
                throw new System.ArgumentException("Dimension not correct!");
            // The array is stored by reference, not copied, so later writes through the caller's
            // array change this matrix and the reverse also holds.
            Melem = mat;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="MatrixD"/> class.
        /// </summary>
        /// <returns>An identity 3X3 Matrix</returns>
        public MatrixD()
        {
            Melem = new double[3,3];
            Melem[0 ,0] = 1.0;   Melem[0 ,1] = 0.0; Melem[0 ,2] = 0.0;
            Melem[1 ,0] = 0.0;   Melem[1 ,1] = 1.0; Melem[1 ,2] = 0.0;
            Melem[2 ,0] = 0.0;   Melem[2 ,1] = 0.0; Melem[2 ,2] = 1.0;
           
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="MatrixD"/> class.
        /// </summary>
        /// <param name="m11">The m11.</param>
        /// <param name="m12">The m12.</param>
        /// <param name="m21">The m21.</param>
        /// <param name="m22">The m22.</param>
        /// <param name="dx">The dx.</param>
        /// <param name="dy">The dy.</param>
        /// <returns>3X3 Matrix with the specified affine transformatiom</returns>
        public MatrixD(double m11, double m12, double m21, double m22, double dx, double dy)
        {
            // Row-vector layout: rows 0 and 1 hold the linear part and row 2 holds the
            // translation, with column 2 fixed at (0, 0, 1).
            Melem = new double[3,3];
            Melem[0 ,0] = m11;   Melem[0 ,1] = m12; Melem[0 ,2] = 0.0;
            Melem[1 ,0] = m21;   Melem[1 ,1] = m22; Melem[1 ,2] = 0.0;
            Melem[2 ,0] = dx;    Melem[2 ,1] = dy;  Melem[2 ,2] = 1.0;
        }
        /// <summary>
        /// Gets or sets an element at the specified row and column.
        /// </summary>
        /// <value>The element.</value>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        public double this[int row, int column]
        {
            get
            {
                if (row < 0 || row >= 3)
                {
                    throw new ArgumentOutOfRangeException("row");
                }
                if (column < 0 || column >= 3)
                {
                    throw new ArgumentOutOfRangeException("column");
                }

                return Melem[row, column];
            }
            set
            {
                if (row < 0 || row >= 3)
                {
                    throw new ArgumentOutOfRangeException("row");
                }
                if (column < 0 || column >= 3)
                {
                    throw new ArgumentOutOfRangeException("column");
                }

                Melem[row, column] = value;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this instance is identity Matrix.
        /// </summary>
        public bool IsIdentity
        {
            get
            {
                var isid = true;
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        // Exact floating-point comparison, so a matrix that is identity only up to
                        // rounding (for example 0.9999999) reports false.
                        if (i == j) isid &= Melem[i, j] == 1.0;
                        else isid &= Melem[i, j] == 0.0;
                    }
                }
               
                return isid;
            }
        }
        /// <summary>
        /// Returns the elements that constitute the transformation matrix as an array of floating-point values.
        /// </summary>
        public double[] Elements
        => new double[] { Melem[0, 0], Melem[0, 1], Melem[1, 0], Melem[1, 1], Melem[2, 0], Melem[2, 1] };
    
    public double OffsetX
        => this.Melem[2, 0];

        public double OffsetY
        => this.Melem[2, 1];

        public bool IsInvertible
        => !Epsilon.IsValueZero( this.Determinant() );

        public double Determinant()
        {
            // Cofactor expansion along row 0 over all nine elements, so a non-affine column 2 also
            // affects the result.
            double det = (Melem[0, 0] * (Melem[1, 1] * Melem[2, 2] - Melem[1, 2] * Melem[2, 1]));
            det -= (Melem[0, 1] * (Melem[1, 0] * Melem[2, 2] - Melem[1, 2] * Melem[2, 0]));
            det += (Melem[0, 2] * (Melem[1, 0] * Melem[2, 1] - Melem[1, 1] * Melem[2, 0]));
            return det;
            
        }
        /// <summary>
        /// Solves the linear system [ b = AX  X = invA.b ]
        /// </summary>
        /// <param name="mat">The mat.</param>
        /// <param name="vector">The vector.</param>
        /// <returns></returns>
        public static double[] SolveAxB(MatrixD mat, double[] vector)
        {
            // The elements are cloned so that inverting never touches the caller's matrix. The
            // call throws NullReferenceException when mat is singular, because Invert returns
            // null.
            MatrixD a = new MatrixD((double[,])mat.Melem.Clone());
            MatrixD inverse = a.Invert();
            
            return Multiply(inverse, vector);
        }

        public static double[] Multiply(MatrixD mat, double[] vector)
        {
            // Column-vector product (mat times vector), so vector needs at least three elements.
            // This is the opposite convention from TransformPoint, which multiplies a row vector
            // by the matrix.
            double x = (mat[0, 0] * vector[0]) + (mat[0, 1] * vector[1]) + (mat[0, 2] * vector[2]);
            double y = (mat[1, 0] * vector[0]) + (mat[1, 1] * vector[1]) + (mat[1, 2] * vector[2]);
            double z = (mat[2, 0] * vector[0]) + (mat[2, 1] * vector[1]) + (mat[2, 2] * vector[2]);
            return new double[3] { x, y, z };
        }

       
        public void Multiply(MatrixD matrix)
        {
            // The single-argument overload prepends: the result is matrix times this.
            this.Multiply(matrix, MatrixOrder.Prepend); 
        }
        public void Multiply(MatrixD matrix, MatrixOrder order)
        {
            double num1=0.0;
            double num2=0.0;
            double num3 = 0.0;
            double num4 = 0.0;
            double offx = 0.0;
            double offy = 0.0;
            switch (order)
            {
                case MatrixOrder.Append:
                    {
                        // Only the affine part is computed (this times matrix, with column 2 taken
                        // as 0, 0, 1). Column 2 of this is left as it was. Example: when this is a
                        // translation by (5, 0) and matrix scales by 2, offx becomes 10.
                        num1 = ((this.Melem[0, 0] * (matrix[0, 0])) + (this.Melem[0, 1] * (matrix[1, 0])));
                        num2 = ((this.Melem[0, 0] * (matrix[0, 1])) + (this.Melem[0, 1] * (matrix[1, 1])));
                        num3 = ((this.Melem[1, 0] * (matrix[0, 0])) + (this.Melem[1, 1] * (matrix[1, 0])));
                        num4 = ((this.Melem[1, 0] * (matrix[0, 1])) + (this.Melem[1, 1] * (matrix[1, 1])));
                        offx = ((this.Melem[2, 0] * (matrix[0, 0])) + (this.Melem[2, 1] * (matrix[1, 0]))) + this.Melem[2, 2] * matrix[2, 0];
                        offy = (this.Melem[2, 0] * matrix[0, 1]) + (this.Melem[2, 1] * (matrix[1, 1])) + this.Melem[2, 2] * matrix[2, 1];
                        break;
                    }
                case MatrixOrder.Prepend:
                    {
                        // The argument comes first: the result is matrix times this, so the
                        // argument's transform is applied to points before this one.
                        num1 = ((((matrix[0, 0])) * this.Melem[0, 0]) + (((matrix[0, 1])) * this.Melem[1, 0]));
                        num2 = ((((matrix[0, 0])) * this.Melem[0, 1]) + (((matrix[0, 1])) * this.Melem[1, 1]));
                        num3 = ((((matrix[1, 0])) * this.Melem[0, 0]) + (((matrix[1, 1])) * this.Melem[1, 0]));
                        num4 = ((((matrix[1, 0])) * this.Melem[0, 1]) + (((matrix[1, 1])) * this.Melem[1, 1]));
                        offx = ((((matrix[2, 0])) * this.Melem[0, 0]) + (((matrix[2, 1])) * this.Melem[1, 0])) + matrix[2, 2] * this.Melem[2, 0];
                        offy = (((matrix[2, 0])) * this.Melem[0, 1]) + (((matrix[2, 1])) * this.Melem[1, 1]) + matrix[2, 2] * this.Melem[2, 1];
                        break;
                    }
                // Any other order value leaves num1..offy at zero, so the writes below clear the
                // linear part and the translation.
                default:
                    break;
            }
          
            this.Melem[0, 0] = (num1);
            this.Melem[0, 1] = (num2);
            this.Melem[1, 0] = (num3);
            this.Melem[1, 1] = (num4);
            this.Melem[2, 0] = (offx);
            this.Melem[2, 1] = (offy);


           
        }

        public static MatrixD Transpose(MatrixD mat)
        {
            double[,] inverse = new double[mat.Melem.GetLength(0), mat.Melem.GetLength(1)];
            for (int i = 0; i < mat.Melem.GetLength(0); i++)
            {
                for (int j = 0; j < mat.Melem.GetLength(1); j++)
                {
                    // Reads from [j, i] into a new array, so mat itself is left unchanged.
                    inverse[i, j] = mat.Melem[j, i];
                }
            }
            return new MatrixD(inverse);
        }

        public MatrixD Invert()
        {
            if ( this.IsInvertible )
            {
                // Adjugate method: each cofactor of the transpose is scaled by 1/det. The
                // IsInvertible check above keeps det away from zero.
                double inverseDeterminant = 1.0 / this.Determinant();
                double[,] a = MatrixD.Transpose(this).Melem;
                double[,] inverse = new double[3, 3];
                inverse[0, 0] = a[1, 1] * a[2, 2] - a[2, 1] * a[1, 2];

                inverse[0, 1] = -1 * (a[1, 0] * a[2, 2] - a[2, 0] * a[1, 2]);

                inverse[0, 2] = a[1, 0] * a[2, 1] - a[2, 0] * a[1, 1];

                inverse[1, 0] = -1 * (a[0, 1] * a[2, 2] - a[2, 1] * a[0, 2]);

                inverse[1, 1] = a[0, 0] * a[2, 2] - a[2, 0] * a[0, 2];

                inverse[1, 2] = -1 * (a[0, 0] * a[2, 1] - a[2, 0] * a[0, 1]);

                inverse[2, 0] = a[0, 1] * a[1, 2] - a[1, 1] * a[0, 2];

                inverse[2, 1] = -1 * (a[0, 0] * a[1, 2] - a[1, 0] * a[0, 2]);

                inverse[2, 2] = a[0, 0] * a[1, 1] - a[1, 0] * a[0, 1];

                for (int i = 0; i < inverse.GetLength(0); i++)
                {
                    for (int j = 0; j < inverse.GetLength(1); j++)
                    {
                        inverse[i, j] *= inverseDeterminant;
                    }
                }
                return new MatrixD(inverse);
            }
            // Returns null instead of throwing when the matrix is singular, so callers must check
            // the result.
            return null;
        }
        /// <summary>
        /// Resets this instance to the identity matrix.
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    Melem[i, j] = (i == j) ? 1.0 : 0.0;
                }
            }
          
        }
        /// <summary>
        /// Applies a clockwise rotation of the specified angle to this instance.
        /// </summary>
        /// <remarks>Operates with prepend order</remarks>
        /// <param name="angle">The angle.</param>
        public void Rotate(double angle)
        {
            Rotate(angle, MatrixOrder.Prepend);
        }
        /// <summary>
        /// Applies a clockwise rotation of the specified angle to the specified order in this instance.
        /// </summary>
        /// <remarks>If the order is Append then applies a post rotation else applies a pre rotation</remarks>
        /// <param name="angle">The angle.</param>
        /// <param name="order">The order.</param>
        public void Rotate(double angle, MatrixOrder order)
        {
            // The angle is in degrees and is converted to radians before the trig calls.
            double cosAngle = Math.Cos(XMath.Deg2Rad(angle));
            double sinAngle = Math.Sin(XMath.Deg2Rad(angle));
            double num = 0.0;
            double num1 = 0.0;
            double num2 = 0.0;
            double num3 = 0.0;
            switch (order)
            {
                case MatrixOrder.Append:
                    
                    // Every new element keeps full double precision.
                    num = this.Melem[0, 0] * cosAngle + this.Melem[0, 1] * sinAngle;
                    num1 = -(this.Melem[0, 0]) * (sinAngle) + this.Melem[0, 1] * cosAngle;
                    num2 = this.Melem[1, 0] * cosAngle + this.Melem[1, 1] * sinAngle;
                    num3 = -this.Melem[1, 0] * sinAngle + this.Melem[1, 1] * cosAngle;
                    // Append also rotates the translation row, so the rotation acts on the result
                    // of the existing transform.
                    double num4 = this.Melem[2, 0] * cosAngle + this.Melem[2, 1] * sinAngle;
                    double num5 = -this.Melem[2, 0] * sinAngle + this.Melem[2, 1] * cosAngle;
                    this.Melem[0, 0] = num;
                    this.Melem[0, 1] = num1;
                    this.Melem[1, 0] = num2;
                    this.Melem[1, 1] = num3;
                    this.Melem[2, 0] = num4;
                    this.Melem[2, 1] = num5;
                    break;
                case MatrixOrder.Prepend:
                    // Prepend mixes only rows 0 and 1. The translation row is untouched, so the
                    // rotation is applied before the existing transform.
                    num = this.Melem[0, 0] * cosAngle - this.Melem[1, 0] * sinAngle;
                    num1 = this.Melem[0, 1] * cosAngle - this.Melem[1, 1] * sinAngle;
                    num2 = this.Melem[0, 0] * sinAngle + this.Melem[1, 0] * cosAngle;
                    num3 = this.Melem[0, 1] * sinAngle + this.Melem[1, 1] * cosAngle;
                    this.Melem[0, 0] = num;
                    this.Melem[0, 1] = num1;
                    this.Melem[1, 0] = num2;
                    this.Melem[1, 1] = num3;
                    break;
                default:
                    break;
            }
            

        }
        /// <summary>
        /// Applies a rotation about the specified point to this <see cref="MatrixD"/>  in the prepended order.
        /// </summary>
        /// <param name="angle">The angle.</param>
        /// <param name="point">The point.</param>
        public void RotateAt(double angle, PointD point)
        {
            RotateAt(angle,point, MatrixOrder.Prepend);
        }
        /// <summary>
        /// Applies a rotation about the specified point to this<see cref="MatrixD"/>  in the specified order.
        /// </summary>
        /// <param name="angle">The angle.</param>
        /// <param name="point">The point.</param>
        /// <param name="order">The order.</param>
        public void RotateAt(double angle, PointD point, MatrixOrder order)
        {
            double cos = Math.Cos(XMath.Deg2Rad(angle));
            double sin = Math.Sin(XMath.Deg2Rad(angle));
            // The translation row makes the rotation leave point fixed. Example: with angle 90
            // and point (1, 0), dx = 1*(1-0) - 1*0 = 1 and dy = 0 + 1*1 = 1.
            var rotation = new MatrixD(cos, -sin, sin, cos, point.X * (1.0 - cos) - sin * point.Y, point.Y * (1.0 - cos) + sin * point.X);
            this.Multiply(rotation, order);
        }
        /// <summary>
        /// Applies the specified scale vector to the prepended order  of this <see cref="MatrixD"/> 
        /// </summary>
        /// <param name="scaleVector">The scale vector.</param>
        public void Scale(PointD scaleVector)
        {
            Scale(scaleVector.X, scaleVector.Y, MatrixOrder.Prepend);
        }
        /// <summary>
        /// Scales the specified scaleX.
        /// </summary>
        /// <param name="scaleX">The scale x.</param>
        /// <param name="scaleY">The scale y  of this <see cref="MatrixD"/> in the prepended order</param>
        public void Scale(double scaleX, double scaleY)
        {
            Scale(scaleX, scaleY, MatrixOrder.Prepend);
        }
        /// <summary>
        /// Scales  of this <see cref="MatrixD"/> with the specified scale vector and specified order.
        /// </summary>
        /// <param name="scaleVector">The scale vector.</param>
        /// <param name="order">The order.</param>
        public void Scale(PointD scaleVector, MatrixOrder order)
        {
            Scale(scaleVector.X,scaleVector.Y,order);

        }

        public void Scale(double scaleX, double scaleY, MatrixOrder order)
        {
            switch (order)
            {
                case MatrixOrder.Append:
                    // Append scales columns, which includes the translation row, so existing
                    // offsets are scaled too.
                    Melem[0, 0] *= scaleX;
                    Melem[0, 1] *= scaleY;
                    Melem[1, 0] *= scaleX;
                    Melem[1, 1] *= scaleY;

                    Melem[2, 0] *= scaleX;
                    Melem[2, 1] *= scaleY;
                    break;
                case MatrixOrder.Prepend:
                    // Prepend scales rows 0 and 1 only and leaves the translation unchanged.
                    Melem[0, 0] *= scaleX;
                    Melem[0, 1] *= scaleX;
                    Melem[1, 0] *= scaleY;
                    Melem[1, 1] *= scaleY;
                    break;
            }

        }

        public void Shear(double shearX,double shearY)
        {
            Shear(shearX, shearY, MatrixOrder.Prepend);
        }
        public void Shear(PointD shearVector)
        {
            Shear(shearVector.X, shearVector.Y, MatrixOrder.Prepend);
        }
        public void Shear(PointD shearVector, MatrixOrder order)
        {
            Shear(shearVector.X, shearVector.Y,order);
        }
        public void Shear(double shearX, double shearY, MatrixOrder order)
        {
            switch (order)
            {
                case MatrixOrder.Append:
                    // The original column 0 is saved before the loop because each row's column 1
                    // update needs the value from before the update.
                    double a00 = this.Melem[0, 0];
                    double a10 = this.Melem[1, 0];
                    double a20 = this.Melem[2, 0];
                    this.Melem[0, 0] = a00 + this.Melem[0, 1] * shearX;
                    this.Melem[0, 1] = a00 * shearY + this.Melem[0, 1];
                    this.Melem[1, 0] = a10 + this.Melem[1, 1] * shearX;
                    this.Melem[1, 1] = (a10 * shearY) + this.Melem[1, 1];
                    this.Melem[2, 0] = a20 + this.Melem[2, 1] * shearX;
                    this.Melem[2, 1] = a20 * shearY + this.Melem[2, 1];
                    break;
                case MatrixOrder.Prepend:
                    // Row 0 is saved first because row 1's update reads the original row 0, while
                    // row 0's update reads row 1 before row 1 changes.
                    double p00 = this.Melem[0, 0];
                    double p01 = this.Melem[0, 1];
                    this.Melem[0, 0] = p00 + this.Melem[1, 0] * shearY;
                    this.Melem[0, 1] = p01 + this.Melem[1, 1] * shearY;
                    this.Melem[1, 0] = this.Melem[1, 0] + p00 * shearX;
                    this.Melem[1, 1] = this.Melem[1, 1] + p01 * shearX;
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Applies the geometric transform represented by this <see cref="MatrixD"/>  to pt .
        /// </summary>
        /// <param name="pt"></param>
        public PointD TransformPoint(PointD pt)
        {
           // Row vector (x, y, 1) times the matrix: row 2 supplies the offset, and column 2 is
           // ignored.
           double x =  (pt.X * (Melem[0, 0])) + (pt.Y * (Melem[1, 0])) + Melem[2, 0];
           double  y = (pt.X * Melem[0, 1]) + (pt.Y * Melem[1, 1]) + Melem[2, 1];
            return new PointD(x, y);
        }
        /// <summary>
        /// Applies the geometric transform represented by this <see cref="MatrixD"/>  to pts .
        /// </summary>
        /// <param name="pts"></param>
        public void TransformPoints(PointD[] pts)
        {
            for (int i = 0; i < pts.Length; i++)
            {
                // The points are replaced in place in the caller's array. The indexer adds a
                // bounds check on every read.
                var x = (pts[i].X * (this[0,0])) + (pts[i].Y * (this[1,0])) + this[2,0];
                var y = (pts[i].X * this[0,1]) + (pts[i].Y * this[1,1]) + this[2,1];
                pts[i] = new PointD(x, y);
            }
        }
        /// <summary>
        /// Applies the geometric transform represented by this <see cref="MatrixD"/>  to pts .
        /// </summary>
        /// <param name="pts"></param>
        public void TransformPoints(List<PointD> pts)
        {
            for (int i = 0; i < pts.Count; i++)
            {
                var x = (pts[i].X * (this[0, 0])) + (pts[i].Y * (this[1, 0])) + this[2, 0];
                var y = (pts[i].X * this[0, 1]) + (pts[i].Y * this[1, 1]) + this[2, 1];
                pts[i] = new PointD(x,y);
            }
        }
        /// <summary>
        /// Applies the geometric transform to the specified array of vectors.
        /// </summary>
        /// <param name="pts">An array of vectors.</param>
        /// <remarks>A vector does not incorporate the translation of the matrix.</remarks>
        public void TransformVectors(PointD[] pts)
        {
            for (int i = 0; i < pts.Length; i++)
            {
                // The translation row is left out, so only direction and length change.
                var x = (pts[i].X * (this[0, 0])) + (pts[i].Y * (this[1, 0]));
                var y = (pts[i].X * this[0, 1]) + (pts[i].Y * this[1, 1]);
                pts[i] = new PointD(x, y);
            }
        }
        /// <summary>
        /// Applies the geometric transform to the specified list of vectors.
        /// </summary>
        /// <param name="pts"></param>
        /// <remarks>A vector does not incorporate the translation of the matrix.</remarks>
        public void TransformVectors(List<PointD> pts)
        {
            for (int i = 0; i < pts.Count; i++)
            {
                var x = (pts[i].X * (this[0, 0])) + (pts[i].Y * (this[1, 0]));
                var y = (pts[i].X * this[0, 1]) + (pts[i].Y * this[1, 1]);
                pts[i] = new PointD(x, y);
            }
        }

        /// <summary>
        /// Applies the specified translation vector to this <see cref="MatrixD"/>  in the prepended order
        /// </summary>
        /// <param name="offsetVector">The offset vector.</param>
        public void Translate(PointD offsetVector)
        {
            Translate(offsetVector.X, offsetVector.Y, MatrixOrder.Prepend);
        }
        /// <summary>
        /// Applies the specified translation vector to this<see cref="MatrixD"/> in the prepended order
        /// </summary>
        /// <param name="offsetX">The offset x.</param>
        /// <param name="offsetY">The offset y.</param>
        public void Translate(double offsetX, double offsetY)
        {
            Translate(offsetX, offsetY, MatrixOrder.Prepend);
        }
        /// <summary>
        /// Applies the specified translation vector to this<see cref="MatrixD"/>  in the specified order.
        /// </summary>
        /// <param name="offsetVector">The offset vector.</param>
        /// <param name="order">The order.</param>
        public void Translate(PointD offsetVector, MatrixOrder order)
        {
            Translate(offsetVector.X, offsetVector.Y, order);
        }

        public void Translate(double offsetX, double offsetY, MatrixOrder order)
        {
            switch (order)
            {
                case MatrixOrder.Append:
                    // Append adds the offset directly, so it is applied after the existing
                    // transform.
                    Melem[2, 0] += offsetX;
                    Melem[2, 1] += offsetY;
                    break;
                case MatrixOrder.Prepend:
                    // Prepend maps the offset through the linear part and rounds it to 2 decimal
                    // places. Example: with a scale of 2 and offsetX = 1.234, 2.47 is added.
                    Melem[2, 0] += Math.Round( offsetX * Melem[0, 0] + offsetY * Melem[1, 0] ,2);
                    Melem[2, 1] += Math.Round( offsetX * Melem[0, 1] + offsetY * Melem[1, 1] ,2);
                   
                    break;
                default:
                    break;
            }

        }





        /// <summary>
        /// Starts from the identity but overwrites all nine elements, so the identity values never
        /// remain.
        /// </summary>
        public static MatrixD operator -(MatrixD me)
        {
            var m = new MatrixD();
            m[0, 0] = -me[0, 0];
            m[0, 1] = -me[0, 1];
            m[0, 2] = -me[0, 2];
            m[1, 0] = -me[1, 0];
            m[1, 1] = -me[1, 1];
            m[1, 2] = -me[1, 2];
            m[2, 0] = -me[2, 0];
            m[2, 1] = -me[2, 1];
            m[2, 2] = -me[2, 2];

            return m;
        }
        public static MatrixD operator +(MatrixD me, MatrixD other)
        {
           
            var m = new MatrixD();
            m[0, 0] = (me[0, 0] + other[0, 0]);
            m[0, 1] = me[0, 1] + other[0, 1];
            m[0, 2] = me[0, 2] + other[0, 2];
            m[1, 0] = me[1, 0] + other[1, 0];
            m[1, 1] = me[1, 1] + other[1, 1];
            m[1, 2] = me[1, 2] + other[1, 2];
            m[2, 0] = me[2, 0] + other[2, 0];
            m[2, 1] = me[2, 1] + other[2, 1];
            m[2, 2] = me[2, 2] + other[2, 2];

            return m;
           
        }

        public static MatrixD operator -(MatrixD me, MatrixD other)
        {

            var m = new MatrixD();
            m[0, 0] = (me[0, 0] - other[0, 0]);
            m[0, 1] = me[0, 1] - other[0, 1];
            m[0, 2] = me[0, 2] - other[0, 2];
            m[1, 0] = me[1, 0] - other[1, 0];
            m[1, 1] = me[1, 1] - other[1, 1];
            m[1, 2] = me[1, 2] - other[1, 2];
            m[2, 0] = me[2, 0] - other[2, 0];
            m[2, 1] = me[2, 1] - other[2, 1];
            m[2, 2] = me[2, 2] - other[2, 2];

            return m;

        }
        public static MatrixD operator *(MatrixD me, double scale)
        {
            var m = new MatrixD();
            m[0, 0] = me[0, 0] * scale;
            m[0, 1] = me[0, 1] * scale;
            m[0, 2] = me[0, 2] * scale;
            m[1, 0] = me[1, 0] * scale;
            m[1, 1] = me[1, 1] * scale;
            m[1, 2] = me[1, 2] * scale;
            m[2, 0] = me[2, 0] * scale;
            m[2, 1] = me[2, 1] * scale;
            m[2, 2] = me[2, 2] * scale;

            return m;
        }
        public static MatrixD operator /(MatrixD me, double scale)
        {
            // Only an exact zero is rejected; very small divisors can still produce infinities.
            if (scale == 0) throw new ArithmeticException("denominator is zero");
            var m = new MatrixD();
            m[0, 0] = me[0, 0] /scale;
            m[0, 1] = me[0, 1] / scale;
            m[0, 2] = me[0, 2] / scale;
            m[1, 0] = me[1, 0] / scale;
            m[1, 1] = me[1, 1] / scale;
            m[1, 2] = me[1, 2] / scale;
            m[2, 0] = me[2, 0] / scale;
            m[2, 1] = me[2, 1] / scale;
            m[2, 2] = me[2, 2] / scale;
            return m;
        }
        /// <summary>
        /// Full 3x3 product of me times other. It returns a new matrix, unlike the instance
        /// Multiply, which changes this in place.
        /// </summary>
        public static MatrixD operator *(MatrixD me, MatrixD other)
        {
            var m = new MatrixD();
            m[0, 0] = me[0, 0] * other[0, 0] + me[0, 1] * other[1, 0] + me[0, 2] * other[2, 0];
            m[0, 1] = me[0, 0] * other[0, 1] + me[0, 1] * other[1, 1] + me[0, 2] * other[2, 1];
            m[0, 2] = me[0, 0] * other[0, 2] + me[0, 1] * other[1, 2] + me[0, 2] * other[2, 2];

            m[1, 0] = me[1, 0] * other[0, 0] + me[1, 1] * other[1, 0] + me[1, 2] * other[2, 0];
            m[1, 1] = me[1, 0] * other[0, 1] + me[1, 1] * other[1, 1] + me[1, 2] * other[2, 1];
            m[1, 2] = me[1, 0] * other[0, 2] + me[1, 1] * other[1, 2] + me[1, 2] * other[2, 2];

            m[2, 0] = me[2, 0] * other[0, 0] + me[2, 1] * other[1, 0] + me[2, 2] * other[2, 0];
            m[2, 1] = me[2, 0] * other[0, 1] + me[2, 1] * other[1, 1] + me[2, 2] * other[2, 1];
            m[2, 2] = me[2, 0] * other[0, 2] + me[2, 1] * other[1, 2] + me[2, 2] * other[2, 2];

            return m;
        }
        public void Serialize(System.IO.BinaryWriter writer)
        {
            // A version integer is written first so that Deserialize can choose the reader. After
            // it come the nine doubles in row-major order.
            writer.Write(MatrixD.currenVersion);

            writer.Write(this.Melem[0, 0]);
            writer.Write(this.Melem[0, 1]);
            writer.Write(this.Melem[0, 2]);
            writer.Write(this.Melem[1, 0]);
            writer.Write(this.Melem[1, 1]);
            writer.Write(this.Melem[1, 2]);
            writer.Write(this.Melem[2, 0]);
            writer.Write(this.Melem[2, 1]);
            writer.Write(this.Melem[2, 2]);
        }

        public void Deserialize(System.IO.BinaryReader reader)
        {
            // Unknown versions skip the switch and throw. A version of 1 reads exactly nine
            // doubles.
            switch (reader.ReadInt32())
            {

                case currenVersion:
                    DeserializeVer1(reader);
                    return;

                default:
                    break;
            }

            throw new System.Exception("Invalid Version : DALSARIO.Geometry.MatrixD.Deserialize");
        }

        private void DeserializeVer1(System.IO.BinaryReader reader)
        {
            // Overwrites the existing array in place, so any caller sharing the array passed to
            // the constructor sees the loaded values.
            this.Melem[0, 0] = reader.ReadDouble();
            this.Melem[0, 1] = reader.ReadDouble();
            this.Melem[0, 2] = reader.ReadDouble();
            this.Melem[1, 0] = reader.ReadDouble();
            this.Melem[1, 1] = reader.ReadDouble();
            this.Melem[1, 2] = reader.ReadDouble();
            this.Melem[2, 0] = reader.ReadDouble();
            this.Melem[2, 1] = reader.ReadDouble();
            this.Melem[2, 2] = reader.ReadDouble();
        }

    }
}
