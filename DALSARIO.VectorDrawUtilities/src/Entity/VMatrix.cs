using System;
using System.Drawing;

namespace DALSARIO.VectorDrawUtilities.Entity
{

    /// <summary>
    /// the one that calculates matrix transformation
    /// </summary>
    public sealed class VMatrix
    {
        // Identity Matrix
        public static readonly VMatrix Identity = new VMatrix(VectorDraw.Geometry.Matrix.Identity);


        // matrix that is internally stored
        internal VectorDraw.Geometry.Matrix m_mat;

        // Constructor: save the parameter matrix into m_mat fields
        public VMatrix(VectorDraw.Geometry.Matrix m)
        {
            // The wrapper keeps the given engine matrix itself, so every mutating call below
            // changes that same matrix and is visible to any other holder of it.
            m_mat = m;
        }


        //// getters
        
        // internal matrix object
        public VectorDraw.Geometry.Matrix Me { get { return m_mat; } }

        // Properties: coordinates from m_mat.Offset
        public DALSARIO.Geometry.Point3D Offset
        {
            // Each get builds a new Point3D from the engine value, so changing the returned
            // point's fields does not change the matrix; assign the property instead.
            get { return VectorDrawUtilities.Convertor.GeometryConvert.FromValue(m_mat.Offset); }
            // Offset is converted as a point, while the three axis directions below are converted
            // as vectors.
            set { m_mat.Offset = VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(value); }
        }
        // Properties: coordinates from m_mat.Xdir
        public DALSARIO.Geometry.Point3D Xdir
        {
            get { return VectorDrawUtilities.Convertor.GeometryConvert.FromValue(m_mat.Xdir); }
            set { m_mat.Xdir = VectorDrawUtilities.Convertor.GeometryConvert.ToVector(value); }
        }
        // Properties: coordinates from m_mat.Ydir
        public DALSARIO.Geometry.Point3D Ydir
        {
            get { return VectorDrawUtilities.Convertor.GeometryConvert.FromValue(m_mat.Ydir); }
            set { m_mat.Ydir = VectorDrawUtilities.Convertor.GeometryConvert.ToVector(value); }
        }
        // Properties: coordinates from m_mat.Zdir
        public DALSARIO.Geometry.Point3D Zdir
        {
            get { return VectorDrawUtilities.Convertor.GeometryConvert.FromValue(m_mat.Zdir); }
            set { m_mat.Zdir = VectorDrawUtilities.Convertor.GeometryConvert.ToVector(value); }
        }
        public double ZExtrusion { get { return m_mat.ZExtrusion; } }

        public VectorDraw.Geometry.MatrixProperties Properties { get { return m_mat.Properties; } }


        // Use the Arbitrary Axis Algorithum to compute the 3D transformation matrix.
        public void ApplyECS2WCS(DALSARIO.Geometry.Point3D zAxis)
        {
            // With only the Z axis given, the engine derives the X and Y axes itself; the overload
            // below also fixes the X axis.
            m_mat.ApplyECS2WCS(VectorDrawUtilities.Convertor.GeometryConvert.ToVector(zAxis));
        }

        // Use the Arbitrary Axis Algorithum to compute the 3D transformation matrix.
        public void ApplyECS2WCS(DALSARIO.Geometry.Point3D zAxis, DALSARIO.Geometry.Point3D xAxis)
        {
            m_mat.ApplyECS2WCS(VectorDrawUtilities.Convertor.GeometryConvert.ToVector(zAxis), VectorDrawUtilities.Convertor.GeometryConvert.ToVector(xAxis));
        }

        // Use the Arbitrary Axis Algorithum to compute the 3D transformation matrix.
        public void ApplyWCS2ECS(DALSARIO.Geometry.Point3D zAxis)
        {
            m_mat.ApplyWCS2ECS(VectorDrawUtilities.Convertor.GeometryConvert.ToVector(zAxis));
        }

        // Convert 3D matrix to 2D matrix
        public double[] As2DMatrix()
        {
            return m_mat.As2dMatrix();
        }

        // Calculate transformation matrix's determinant
        public double Determinant()
        {
            return m_mat.Determinant();
        }

        // Get the invert matrix of m_mat
        public VMatrix GetInvertion()
        {
            // Returns a new wrapper around the matrix the engine returns, and this matrix is left
            // as it is; Invert below changes this matrix instead.
            return new VMatrix(m_mat.GetInvertion());
        }

        // Convert to System.Drawing.Drawing2D.Matrix
        public System.Drawing.Drawing2D.Matrix GetSystemMatrix()
        {
            return m_mat.GetSystemMatrix();
        }

        // Using this matrix transformation to the point array
        public VectorDraw.Geometry.POINT[] gPoints2GDIPOINTArray(VectorDraw.Geometry.gPoints pts)
        {
            return m_mat.gPoints2GDIPOINTArray(pts);
        }

        // Using this matrix transformation to the point array
        public VectorDraw.Geometry.POINT[] gPoints2GDIPOINTArrayTrig(VectorDraw.Geometry.gPoints pts)
        {
            return m_mat.gPoints2GDIPOINTArrayTrig(pts);
        }

        // Using this matrix transformation to the point array
        public Point[] gPoints2POINTArray(VectorDraw.Geometry.gPoints pts)
        {
            return m_mat.gPoints2POINTArray(pts);
        }

        // Using this matrix transformation to the point array
        public Point[] gPoints2POINTArrayTrig(VectorDraw.Geometry.gPoints pts)
        {
            return m_mat.gPoints2POINTArrayTrig(pts);
        }

        // Set offset vector as (0,0,0) and X, Y, Z axises' directions as their original on WCS.
        public void IdentityMatrix()
        {
            m_mat.IdentityMatrix();
        }

        // invert m_mat
        public void Invert()
        {
            m_mat.Invert();
        }

        // whether m_mat equals to the parameter m
        public bool IsEqualMatrix(VMatrix m, double equality)
        {
            // Throws NullReferenceException when m is null, because its m_mat field is read before
            // the engine is called.
            return m_mat.IsEqualMatrix(m.m_mat, equality);
        }

        // Is m_mat is a identity matrix
        public bool IsUnitMatrix()
        {
            return m_mat.IsUnitMatrix();
        }

        // The result is that m_mat * m
        public void Multiply(VMatrix m)
        {
            // Changes this matrix in place; the order of the product follows the engine's
            // Multiply.
            m_mat.Multiply(m.m_mat);
        }

        public double OneUnitDY()
        {
            return m_mat.OneUnitDY();
        }

        // Rotate about the X-axis.
        public void RotateX(double rads)
        {
            // RotateX, RotateY and RotateZ make the same engine calls as RotateXMatrix,
            // RotateYMatrix and RotateZMatrix below; the two names are kept side by side, and the
            // angle is in radians.
            m_mat.RotateXMatrix(rads);
        }

        // Rotate about the Y-axis.
        public void RotateY(double rads)
        {
            m_mat.RotateYMatrix(rads);
        }

        // Rotate about the Z-axis.
        public void RotateZ(double rads)
        {
            m_mat.RotateZMatrix(rads);
        }

        // Rotate about the X-axis.
        public void RotateXMatrix(double rads)
        {
            m_mat.RotateXMatrix(rads);
        }

        // Rotate about the Y-axis.
        public void RotateYMatrix(double rads)
        {
            m_mat.RotateYMatrix(rads);
        }

        // Rotate about the Z-axis.
        public void RotateZMatrix(double rads)
        {
            m_mat.RotateZMatrix(rads);
        }

        // Scale a,b, and c along X, Y, and Z axis respectively.
        public void ScaleMatrix(double a, double b, double c)
        {
            m_mat.ScaleMatrix(a, b, c);
        }

        //  Set the transformation matrix.
        public void SetFrom(DALSARIO.Geometry.Point3D origin, DALSARIO.Geometry.Point3D xdir, DALSARIO.Geometry.Point3D ydir)
        {
            m_mat.SetFrom(VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(origin), VectorDrawUtilities.Convertor.GeometryConvert.ToVector(xdir), VectorDrawUtilities.Convertor.GeometryConvert.ToVector(ydir));
        }

        // Perform a shearing along X and Y axises with sx and sy.
        public void Shear(double sx, double sy)
        {
            m_mat.Shear(sx, sy);
        }

        //  Transform point.
        public void TransformPt(DALSARIO.Geometry.Point3D pt, ref DALSARIO.Geometry.Point3D v)
        {
            // The engine writes the result into pv, which is then passed back through v.
            VectorDraw.Geometry.gPoint pv = new VectorDraw.Geometry.gPoint();
            m_mat.TransformPt(VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(pt), pv);
            v = VectorDrawUtilities.Convertor.GeometryConvert.FromValue(pv);
        }

        //  Transform 2D point.
        public void TransformPt(DALSARIO.Geometry.Point3D pt, double thickness, ref DALSARIO.Geometry.Point3D v)
        {
            // Same as the overload above, with a thickness value passed on to the engine.
            VectorDraw.Geometry.gPoint pv = new VectorDraw.Geometry.gPoint();
            m_mat.TransformPt(VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(pt), thickness, pv);
            v = VectorDrawUtilities.Convertor.GeometryConvert.FromValue(pv);
        }

        //  Transform xy pair.
        public void TransformPt2d(DALSARIO.Geometry.PointD pt, ref DALSARIO.Geometry.PointD v)
        {
            // The engine writes the result into pv, which is then passed back through v.
            VectorDraw.Geometry.gPoint pv = new VectorDraw.Geometry.gPoint();
            m_mat.TransformPt2d(VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(pt), pv);
            v = VectorDrawUtilities.Convertor.GeometryConvert.ToPointD(pv);
        }

        //  Transform v, only rotation, no translation.
        public void TransformVector(ref DALSARIO.Geometry.Point3D v)
        {
            // The engine transforms the converted vector in place, which is then passed back
            // through v.
            VectorDraw.Geometry.Vector pv = VectorDrawUtilities.Convertor.GeometryConvert.ToVector(v);
            m_mat.TransformVector(pv);
            v = VectorDrawUtilities.Convertor.GeometryConvert.FromValue(pv);
        }

        // Translate the matrix coordinates.
        public void TranslateMatrix(DALSARIO.Geometry.Point3D pt)
        {
            m_mat.TranslateMatrix(VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(pt));
        }

        // Translate the matrix coordinates.
        public void TranslateMatrix(double x, double y, double z)
        {
            m_mat.TranslateMatrix(x, y, z);
        }

        // Translate the matrix coordinates.
        public void Translate(DALSARIO.Geometry.Point3D translation)
        {
            // Both Translate overloads lead to TranslateMatrix, so they act exactly like it.
            TranslateMatrix(translation);
        }

        // Translate the matrix coordinates.
        public void Translate(double px, double py, double pz)
        {
            TranslateMatrix(new DALSARIO.Geometry.Point3D(px, py, pz));
        }

        public override string ToString()
        {
            return m_mat.ToString();
        }
    }
}
