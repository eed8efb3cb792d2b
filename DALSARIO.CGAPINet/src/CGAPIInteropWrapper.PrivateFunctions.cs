/*
 * Releases the memory behind the marshalling structs. The Free overloads undo the converters'
 * AllocCoTaskMem allocations: each reads the nested records back out of the outer block, frees
 * their inner arrays, then frees the outer block. The NativeFree overloads hand results produced
 * by the native library back to its own free functions. Each pointer must go to the releaser that
 * matches the side that allocated it.
 */
namespace DALSARIO.CGAPINet
{
    using System.Runtime.InteropServices;

    public static partial class CGAPIInteropWrapper
    {
        /// <summary>
        /// Used for DoubleCgList values returned by native code, such as the linear-program
        /// solution vector.
        /// </summary>
        internal static void NativeFree(ref DoubleCgList doubleCgList) => CGAPIInterop.FreeDoubleList(ref doubleCgList);

        /// <summary>
        /// Frees the element array built by ElementConvertor; the ElementCgList header is a value
        /// and needs no release of its own.
        /// </summary>
        private static void Free(ElementCgList elementCgList)
        {
            Marshal.FreeCoTaskMem(elementCgList.elements);
        }

        /// <summary>
        /// Native-side release for PolyHoleCgList results, as used after CutPolygon.
        /// </summary>
        private static void NativeFree(PolyHoleCgList elementCgList)
        {
            DALSARIO.CGAPINet.CGAPIInterop.FreePolyHoleCgList(ref elementCgList);
        }

        /// <summary>
        /// Native-side release for element lists, as used after the 3D convex hull.
        /// </summary>
        private static void NativeFree(ElementCgList elementCgList)
        {
            DALSARIO.CGAPINet.CGAPIInterop.FreeElementCgList(ref elementCgList);
        }

        private static void NativeFree(ref KeyValuePairCgList keyValuePairCgList)
        {
            CGAPIInterop.FreeKeyValuePairCgList(ref keyValuePairCgList);
        }

        /// <summary>
        /// Each row header is read back to reach its doubles block before the header block itself
        /// is freed; the reverse order would read from memory that has already been released.
        /// </summary>
        private static void Free(DoubleCgMatrix matrix)
        {
            var elementPtr = matrix.rows;

            for (int i = 0; i < matrix.num_rows; i++)
            {
                var doubleCgList = (DoubleCgList)Marshal.PtrToStructure(elementPtr, typeof(DoubleCgList));

                Marshal.FreeCoTaskMem(doubleCgList.doubles);

                elementPtr += Marshal.SizeOf(doubleCgList);
            }

            Marshal.FreeCoTaskMem(matrix.rows);
        }

        private static void NativeFree(ref PointCgList points)
        {
            CGAPIInterop.FreePointList(ref points);
        }

        internal static void NativeFree(ref FaceCgList faceCgList)
        {
            CGAPIInterop.FreeFace(ref faceCgList);
        }

        /// <summary>
        /// The inner point arrays are freed first, then the faces block that held their pointers.
        /// </summary>
        internal static void Free(FaceCgList faceCgList)
        {
            var elementPtr = faceCgList.faces;

            for (int i = 0; i < faceCgList.num_faces; i++)
            {
                var temp_2 = (FaceCg)Marshal.PtrToStructure(elementPtr, typeof(FaceCg));
                Free(temp_2);
                elementPtr = elementPtr + Marshal.SizeOf(temp_2);
            }

            Marshal.FreeCoTaskMem(faceCgList.faces);
        }

        private static void Free(FaceCg faceCgList)
        {
            Marshal.FreeCoTaskMem(faceCgList.points);
        }

        private static void Free(FaceCg3DList faceCgList)
        {
            var elementPtr = faceCgList.faces;

            for (int i = 0; i < faceCgList.num_faces; i++)
            {
                var temp_2 = (FaceCg3D)Marshal.PtrToStructure(elementPtr, typeof(FaceCg3D));
                Free(temp_2);
                elementPtr = elementPtr + Marshal.SizeOf(temp_2);
            }

            Marshal.FreeCoTaskMem(faceCgList.faces);
        }

        private static void Free(FaceCg3D faceCgList)
        {
            Marshal.FreeCoTaskMem(faceCgList.points);
        }

        internal static void Free(PolylineCg polylineCg)
        {
            Marshal.FreeCoTaskMem(polylineCg.points);
        }

        internal static void Free(PolylineCg3D polylineCg)
        {
            Marshal.FreeCoTaskMem(polylineCg.points);
        }

        private static void Free(PointCg3DList pointCg3DList)
        {
            Marshal.FreeCoTaskMem(pointCg3DList.points);
        }

        internal static void Free(PointCgList pointCgList)
        {
            Marshal.FreeCoTaskMem(pointCgList.points);
        }

        /// <summary>
        /// Releases only the nested face list, using Free(FaceCgList).
        /// </summary>
        internal static void Free(FaceCgInfo faceCgInfo)
        {
            Free(faceCgInfo.Facecg);
        }

        /// <summary>
        /// Frees both arrays of a mesh built by MeshCgConvertor; the MeshCg is a value that owns
        /// only these two blocks.
        /// </summary>
        private static void Free(MeshCg mesh)
        {
            Free(mesh.element_list);
            Free(mesh.point_list);
        }

        /// <summary>
        /// Frees the boundary and hole blocks of each record, then the record block; matches lists
        /// built by PolygonConvertor(List&lt;PolyHoles&gt;).
        /// </summary>
        private static void Free(PolyHoleCgList polyHoleCgList)
        {
            var elementPtr = polyHoleCgList.polyCgs;

            for (int i = 0; i < polyHoleCgList.num_poly; i++)
            {
                var temp_1 = (PolyHoleCg)Marshal.PtrToStructure(elementPtr, typeof(PolyHoleCg));

                Free(temp_1);


                elementPtr = elementPtr + Marshal.SizeOf(temp_1);
            }

            Marshal.FreeCoTaskMem(polyHoleCgList.polyCgs);
        }

        /// <summary>
        /// Frees the boundary points first, then every hole and the hole list.
        /// </summary>
        private static void Free(PolyHoleCg polyHoleCg)
        {
            Free(polyHoleCg.Boundary);
            Free(polyHoleCg.Holes);
        }

        private static void Free(PolyHoleCg3D polyHoleCg)
        {
            Free(polyHoleCg.Boundary);
            Free(polyHoleCg.Holes);
        }

        /// <summary>
        /// Same nested order as the face lists: each polyline's points, then the polyline block.
        /// </summary>
        private static void Free(PolylineCgList polylineCgList)
        {
            var elementPtr = polylineCgList.polylines;

            for (int i = 0; i < polylineCgList.num_lines; i++)
            {
                var temp_2 = (PolylineCg)Marshal.PtrToStructure(elementPtr, typeof(PolylineCg));
                Free(temp_2);
                elementPtr = elementPtr + Marshal.SizeOf(temp_2);
            }

            Marshal.FreeCoTaskMem(polylineCgList.polylines);
        }

        private static void Free(PolylineCgList3D polylineCgList)
        {
            var elementPtr = polylineCgList.polylines;

            for (int i = 0; i < polylineCgList.num_lines; i++)
            {
                var temp_2 = (PolylineCg3D)Marshal.PtrToStructure(elementPtr, typeof(PolylineCg3D));
                Free(temp_2);
                elementPtr = elementPtr + Marshal.SizeOf(temp_2);
            }

            Marshal.FreeCoTaskMem(polylineCgList.polylines);
        }

        private static void Free(EdgeIndexList edgeIndexList)
        {
            Marshal.FreeCoTaskMem(edgeIndexList.edges);
        }

        private static void Free(EdgeCgList edgeList)
        {
            Marshal.FreeCoTaskMem(edgeList.edges);
        }

        /// <summary>
        /// Reads each MeshCg back to free its two arrays, then frees the mesh block; matches
        /// MeshCgListConverter.
        /// </summary>
        private static void Free(MeshCgList meshCgList)
        {
            var num_mesh = meshCgList.num_meshes;

            var elementPtr = meshCgList.meshes;

            for (int i = 0; i < num_mesh; i++)
            {
                var temp_2 = (MeshCg)Marshal.PtrToStructure(elementPtr, typeof(MeshCg));
                Free(temp_2);
                elementPtr = elementPtr + Marshal.SizeOf(temp_2);
            }

            Marshal.FreeCoTaskMem(meshCgList.meshes);
        }
    }
}
