/*
 * Declares the sequential-layout structs exchanged with the native geometry library. Most lists
 * are a 32-bit count followed by a pointer to a contiguous array. Several embed other structs by
 * value, so field order and types fix the byte layout the native side reads. The converters fill
 * and read these records with StructureToPtr and PtrToStructure, and the Free and NativeFree
 * overloads release their arrays according to which side allocated them.
 */
using System;
using System.Runtime.InteropServices;

namespace DALSARIO.CGAPINet
{
    public static partial class CGAPIInteropWrapper
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct KeyValuePairCgList
        {
            /// <summary>
            /// num_pairs counts records in pairs, not bytes, and KeyValuePairConvertor reads
            /// exactly this many.
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            internal int num_pairs;
            internal IntPtr pairs; // Must Free, Must Call NativeFree
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct DoubleCgList
        {
            [MarshalAs(UnmanagedType.I4)]
            internal int num_double;
            /// <summary>
            /// Native-produced lists go through FreeDoubleList; managed-built lists through
            /// Marshal.FreeCoTaskMem.
            /// </summary>
            internal IntPtr doubles;  // Must Free, Must Call NativeFree
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct DoubleCgMatrix
        {
            /// <summary>
            /// rows points to num_rows DoubleCgList headers, each owning its own doubles block;
            /// Free(DoubleCgMatrix) walks them.
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            internal int num_rows;
            internal IntPtr rows;  // Must Free
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct AlphaShapeClassificationTypeCgList // Must Free
        {
            /// <summary>
            /// One int per face, converted to AlphaShapeClassificationType by AlphaShapeConvertor.
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            internal int num_faces;
            internal IntPtr classType;
        }

        /// <summary>
        /// Result from the compute face overlay method
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct FaceOverlayInfo
        {
            internal FaceCgList face_list; // Cannot free internally due to a memory leak (bug?)
            /// <summary>
            /// Points to one FaceIndexCg per face in face_list; FaceInfoConverter reads num_faces
            /// entries.
            /// </summary>
            internal IntPtr indices;   // Must Free
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct FaceOverlayInfo2
        {
            internal FaceCgList face_list;
            /// <summary>
            /// One int per face giving how many consecutive entries of index_list belong to it;
            /// FaceInfo2Converter walks index_list in steps of these sizes.
            /// </summary>
            internal IntPtr index_count; // Must Free
            internal KeyValuePairCgList index_list;
            /// <summary>
            /// One int per face, copied only when FaceInfo2Converter is asked for separate input
            /// index refs.
            /// </summary>
            internal IntPtr input_indexes; // Must Free
        }

        /// <summary>
        /// Used for returning the polygons generated from mesh and a list of polygons.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct FaceCgInfo
        {
            internal FaceCgList Facecg;
            internal IntPtr batchData;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct ElementCg
        {
            /// <summary>
            /// The three vertex indices of a triangle, taken from the first three nodes of an
            /// Element.
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            public int v1;
            [MarshalAs(UnmanagedType.I4)]
            public int v2;
            [MarshalAs(UnmanagedType.I4)]
            public int v3;
            public ElementCg(int v1, int v2, int v3)
            {
                this.v1 = v1;
                this.v2 = v2;
                this.v3 = v3;
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct FaceCg // Must Free faciCycleCg.points first, then faciCycleCgList.faces
        {
            /// <summary>
            /// points holds num_points PointCg records.
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            internal int num_points;
            internal IntPtr points;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct FaceCg3D // Must call CGAPIInterop.FreeFace3D after usage
        {
            /// <summary>
            /// points holds num_points PointCg3D records.
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            internal int num_points;

            internal IntPtr points;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct FaceCgList // Must Free faciCycleCgList.faces first
        {
            /// <summary>
            /// faces holds num_faces FaceCg records, each with its own point block.
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            internal int num_faces;
            internal IntPtr faces;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct FaceCg3DList // Must Free faciCycleCgList.faces first
        {
            [MarshalAs(UnmanagedType.I4)]
            internal int num_faces;
            internal IntPtr faces;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct FaceCg3DJaggedList // Must Free pFaceCycleList.faces first, then pFaceCycleListList.
        {
            /// <summary>
            /// faceJaggedList holds num_faceList FaceCg3DList headers, one for each group in the
            /// converted result.
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            internal int num_faceList;
            internal IntPtr faceJaggedList; // FaceCg3DList
        }

        /// <summary>
        /// Result from the compute face overlay method
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public partial struct FaceIndexCg
        {
            /// <summary>
            /// Copied into FaceInfo.index1 and index2 for the face at the same position.
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            public int index1;
            [MarshalAs(UnmanagedType.I4)]
            public int index2;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct MeshCg
        {
            /// <summary>
            /// Both lists are embedded by value, so a MeshCg is the element header immediately
            /// followed by the point header.
            /// </summary>
            internal ElementCgList element_list;
            internal PointCg3DList point_list;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct MeshCgList
        {
            [MarshalAs(UnmanagedType.I4)]
            internal int num_meshes;
            internal IntPtr meshes;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct EdgeCg
        {
            /// <summary>
            /// Two PointCg values back to back, four doubles in all, matching the
            /// two-PointCg-per-edge sizing in EdgeConvertor.
            /// </summary>
            internal PointCg first_point;
            internal PointCg second_point;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct EdgeCgList
        {
            /// <summary>
            /// A plain int marshals as 4 bytes, the same as the counts marked I4 elsewhere.
            /// </summary>
            internal int num_edge;
            internal IntPtr edges;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct EdgeIndexList
        {
            internal int num_edges;
            /// <summary>
            /// Holds num_edges EdgeIndex values copied straight from managed memory.
            /// </summary>
            internal IntPtr edges; // Must Free
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct ElementCgList
        {
            /// <summary>
            /// elements holds num_element ElementCg triples.
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            internal int num_element;
            internal IntPtr elements;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct KeyValuePair
        {
            /// <summary>
            /// Inside the class this nested name hides the framework KeyValuePair, which is why the
            /// converters write the generic one out in full.
            /// </summary>
            internal int key;
            internal int value;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct PointCg
        {
            /// <summary>
            /// Two doubles, or 16 bytes per point, which is the stride used when walking 2D point
            /// blocks.
            /// </summary>
            internal double x;
            internal double y;
            public PointCg(double x, double y)
            {
                this.x = x;
                this.y = y;
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct PointCgList
        {
            internal int num_points;
            internal IntPtr points;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct PointCg3D
        {
            /// <summary>
            /// Three doubles, or 24 bytes per point.
            /// </summary>
            internal double x;
            internal double y;
            internal double z;
            public PointCg3D(double x, double y, double z)
            {
                this.x = x;
                this.y = y;
                this.z = z;
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct PointCg3DList
        {
            [MarshalAs(UnmanagedType.I4)]
            internal int num_points;
            internal IntPtr points;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct PolyHoleCg
        {
            /// <summary>
            /// The outer boundary comes first, then the list of hole polylines, both embedded by
            /// value.
            /// </summary>
            internal PolylineCg Boundary;
            internal PolylineCgList Holes;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct PolyHoleCg3D
        {
            internal PolylineCg3D Boundary;
            internal PolylineCgList3D Holes;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct PolyHoleCgList
        {

            [MarshalAs(UnmanagedType.I4)]
            internal int num_poly;
            internal IntPtr polyCgs; // Must free itself
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct PolylineCg
        {
            /// <summary>
            /// points holds num_points PointCg records.
            /// </summary>
            internal int num_points;
            internal IntPtr points;

        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct PolylineCg3D
        {
            /// <summary>
            /// points holds num_points PointCg3D records.
            /// </summary>
            internal int num_points;
            internal IntPtr points;

        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct PolylineCgList
        {
            /// <summary>
            /// polylines holds num_lines PolylineCg records, each with its own point block.
            /// </summary>
            internal int num_lines;
            internal IntPtr polylines;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct PolylineCgList3D
        {
            /// <summary>
            /// polylines holds num_lines PolylineCg3D records.
            /// </summary>
            internal int num_lines;
            internal IntPtr polylines;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct ControlPoint
        {
            internal PointCg point;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct LinearProgOutput
        {
            /// <summary>
            /// Objective value, solution vector and native state code. SolveLinearProgram treats
            /// only state 3 as optimal and frees values with the native free call.
            /// </summary>
            internal double value;
            internal DoubleCgList values;
            internal int state;
        }


        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal partial struct PolygonPartitionList
        {
            /// <summary>
            /// partitions is the flat list of all pieces, and input_partition_count holds
            /// input_count ints telling how many consecutive pieces belong to each input polygon.
            /// With counts [2,1], pieces 0 and 1 belong to input 0 and piece 2 belongs to input 1.
            /// </summary>
            internal FaceCgList partitions;
            internal IntPtr input_partition_count;
            internal int input_count;
        }
    }
}
