using System;
using System.Drawing;

namespace DALSARIO.VectorDrawUtilities.Entity
{

    /// <summary>
    /// a face of a polyface
    /// </summary>
    public struct VFace
    {
        /// <summary>
        /// Slots 0 to 3 hold the vertex indices and slot 4 holds the colour index.
        /// </summary>
        int[] _v;

        /// <summary>
        /// constructor
        /// </summary>
        public VFace(int v1, int v2, int v3, int v4, int color)
        {
            // A default VFace has no array, so reading or writing any property of it throws
            // NullReferenceException.
            _v = new int[] { v1, v2, v3, v4, color };
        }

        /// <summary>
        /// vertext 1
        /// </summary>
        public int VertexIndex1
        {
            get { return _v[0]; }
            set { _v[0] = value; }
        }

        /// <summary>
        /// vertext 2
        /// </summary>
        public int VertexIndex2
        {
            get { return _v[1]; }
            set { _v[1] = value; }
        }

        /// <summary>
        /// vertext 3
        /// </summary>
        public int VertexIndex3
        {
            get { return _v[2]; }
            set { _v[2] = value; }
        }

        /// <summary>
        /// vertext 4
        /// </summary>
        public int VertexIndex4
        {
            get { return _v[3]; }
            set { _v[3] = value; }
        }

        /// <summary>
        /// color of face
        /// </summary>
        public int ColorIndex
        {
            get { return _v[4]; }
            set { _v[4] = value; }
        }
    }

    /// <summary>
    /// faces list
    /// </summary>
    public sealed class VFaces
    {
        /// <summary>
        /// Flat store of five ints per face, in the same order as VFace, so face n begins at n * 5.
        /// </summary>
        int[] _faces;

        // constructor
        public VFaces()
        {
            _faces = new int[0];
        }

        // constructor
        public VFaces(int Size)
        {
            // Size counts faces, not ints; for example Size 3 allocates 15 entries, all zero.
            _faces = new int[Size * 5];
        }

        // constructor
        public VFaces(object FaceList)
        {
            // Only a boxed int[] is accepted, and its length must be a multiple of 5.
            if (!(FaceList is int[]))
                throw new ArgumentException();

            if (((int[])FaceList).Length % 5 != 0)
                throw new ArgumentOutOfRangeException();

            // The caller's array is kept without copying, so later changes to either side are seen
            // by both.
            _faces = (int[])FaceList;
        }

        /// <summary>
        /// get/set the #index face
        /// </summary>
        public VFace this[int index]
        {
            get
            {
                // Only the upper end is checked; a negative index reaches the array and throws
                // there.
                int i = index * 5;
                if ((i + 4) >= _faces.Length)
                    throw new IndexOutOfRangeException();

                // Returns a new VFace holding a copy of the values, so changing it does not change
                // this list until it is assigned back.
                return new VFace(_faces[i], _faces[i + 1], _faces[i + 2], _faces[i + 3], _faces[i + 4]);
            }
            set
            {
                int i = index * 5;
                if ((i + 4) >= _faces.Length)
                    throw new IndexOutOfRangeException();

                _faces[i] = value.VertexIndex1;
                _faces[i + 1] = value.VertexIndex2;
                _faces[i + 2] = value.VertexIndex3;
                _faces[i + 3] = value.VertexIndex4;
                _faces[i + 4] = value.ColorIndex;
            }
        }

        /// <summary>
        /// number of faces
        /// </summary>
        public int Count
        {
            // Whole faces only; for example a length of 15 gives 3.
            get { return _faces.Length / 5; }
        }

        /// <summary>
        /// list of faces
        /// </summary>
        public object Value
        {
            get
            {
                // Each int is boxed into an object[], which is not an int[]; the setter unboxes
                // such an array back into an int[].
                object[] o = new object[_faces.Length];
                for (int i = 0; i < _faces.Length; i++)
                    o[i] = _faces[i];

                return o;
            }
            // The setter does not check that the length is a multiple of 5, unlike the
            // constructor.
            set
            {
                object[] o = value as object[];
                if (o == null)
                {
                    _faces = (int[])value;
                    return;
                }

                int[] f = new int[o.Length];
                for (int i = 0; i < o.Length; i++)
                    f[i] = (int)o[i];

                _faces = f;
            }
        }
    }

    /// <summary>
    /// the "AcDbPolyFaceMesh" handles the vertex and face data of mesh entity
    /// </summary>
    public sealed class VPolyface : VGeometry
    {
        // internal Polyface object
        public VectorDraw.Professional.vdFigures.vdPolyface Me { get { return primary as VectorDraw.Professional.vdFigures.vdPolyface; } }


        /// <summary>
        /// constructor
        /// </summary>
        public VPolyface(VectorDraw.Professional.vdFigures.vdPolyface m) : base(m) { }

        /// <summary>
        /// the vertecies of the polyface on WCS
        /// </summary>
        public VectorDraw.Geometry.gPoints VertexList { get { return Me.VertexList; } }

        /// <summary>
        /// the faces of polyface by (p1_index , p2_index , p3_index ,p4_index)
        /// </summary>
        public VectorDraw.Geometry.Int32Array FaceList { get { return Me.FaceList; } }


        /// <summary>
        /// append a face on the face list.
        /// </summary>
        public void AddFaceItem(int i1, int i2, int i3, int i4, int color)
        {
            Me.AddFaceItem(i1, i2, i3, i4, color);
        }


        /// <summary>
        /// clear vertexlist
        /// </summary>
        public void ClearVerticies() { Me.ClearVerticies(); }


        /// <summary>
        /// construct a box.
        /// </summary>
        public bool CreateBox(DALSARIO.Geometry.Point3D pt, double len, double wid, double hei, double rot)
        {
            return Me.CreateBox(VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(pt), len, wid, hei, rot);
        }


        /// <summary>
        /// construct a cone
        /// </summary>
        public bool CreateCone(DALSARIO.Geometry.Point3D pt, double baseRad, double topRad, double hei, int num)
        {
            return Me.CreateCone(VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(pt), baseRad, topRad, hei, num);
        }


        /// <summary>
        /// construct a volumn of spehre
        /// </summary>
        public bool CreateSphere(DALSARIO.Geometry.Point3D pt, double rad, int lon, int lat)
        {
            return Me.CreateSphere(VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(pt), rad, lon, lat);
        }

        /// <summary>
        /// generate a 3d path and section
        /// </summary>
        public bool Generate3dPathSection(VectorDraw.Professional.vdFigures.vdCurve path,
                                          VectorDraw.Professional.vdFigures.vdCurve section,
                                          DALSARIO.Geometry.Point3D sectBase,
                                          int resolution, double scale)
        {
            return Me.Generate3dPathSection(path, section, VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(sectBase), resolution, scale);
        }

        /// <summary>
        /// generate a 3d path and section with orientation
        /// </summary>
        public bool Generate3dPathSection(VectorDraw.Professional.vdFigures.vdCurve path,
                                          VectorDraw.Professional.vdFigures.vdCurve section,
                                          DALSARIO.Geometry.Point3D sectBase,
                                          int resolution, double scale, DALSARIO.Geometry.Point3D startV, DALSARIO.Geometry.Point3D endV)
        {
            return Me.Generate3dPathSection(path, section, VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(sectBase), resolution, scale,
                       VectorDrawUtilities.Convertor.GeometryConvert.ToVector(startV), VectorDrawUtilities.Convertor.GeometryConvert.ToVector(endV));
        }



        /// <summary>
        /// make plane by slicing the solid
        /// </summary>
        /// <returns>generated polyline</returns>
        public VPolyline GetPlineRegion()
        {
            // The engine result is wrapped without a null check.
            return new VPolyline(Me.GetPlineRegion());
        }

        /// <summary>
        /// make plane by slicing the solid
        /// </summary>
        /// <returns>whether operation is successful</returns>
        public bool GetPlineRegion(DALSARIO.Geometry.Point3D origin, DALSARIO.Geometry.Point3D direction)
        {
            // Despite its name, this overload slices the solid through the plane at origin with
            // normal direction and returns the engine's success flag.
            return Me.Slice(VectorDrawUtilities.Convertor.GeometryConvert.ToGPoint(origin), VectorDrawUtilities.Convertor.GeometryConvert.ToVector(direction));
        }
    }
}
