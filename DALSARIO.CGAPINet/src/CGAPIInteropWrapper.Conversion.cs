/*
 * Marshals geometry between managed types and the sequential structs that the native library reads
 * and writes. Managed-to-native converters allocate each array with Marshal.AllocCoTaskMem, write
 * the elements one after another with StructureToPtr and advance a raw pointer by the element
 * size. Nested lists allocate their inner arrays first and store those pointers in the outer
 * structs. Native-to-managed converters walk the same layout with PtrToStructure, and some of them
 * drop repeated points or degenerate polygons along the way. These converters allocate but never
 * free, so the caller releases what they build with the matching Free overloads, and releases
 * native results only after conversion has finished.
 */
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace DALSARIO.CGAPINet
{
    public static partial class CGAPIInteropWrapper
    {
        /// <summary>
        /// Builds a native mesh whose element and point arrays are both newly allocated. The 2D
        /// coordinates are widened to 3D with z = 0 by PointDCgConvertor, and Free(MeshCg) releases
        /// both arrays.
        /// </summary>
        static MeshCg MeshCgConvertor(ElementCoordinate2D element)
        {
            var res = new MeshCg();

            res.element_list = ElementConvertor(element.Elements);
            res.point_list = PointDCgConvertor(element.Coordinates);

            return res;
        }

        /// <summary>
        /// ElementConvertor is lazy, so the List constructor is what actually reads the native
        /// elements; this has to happen before the native mesh is freed.
        /// </summary>
        static ElementCoordinate3D MeshCgConvertor3D(MeshCg element)
        {
            ElementCoordinate3D res = new ElementCoordinate3D();

            res.Elements = new List<Element>(ElementConvertor(element.element_list));
            res.Coordinates = new List<Point3D>(Point3DCgConvertor(element.point_list));

            return res;
        }

        /// <summary>
        /// Same as MeshCgConvertor3D, except that each point read as Point3D is passed through the
        /// explicit (PointD) cast.
        /// </summary>
        static ElementCoordinate2D MeshCgConvertor2D(MeshCg element)
        {
            ElementCoordinate2D res = new ElementCoordinate2D();

            res.Elements = new List<Element>(ElementConvertor(element.element_list));
            res.Coordinates = new List<PointD>(Point3DCgConvertor(element.point_list).Select(p => (PointD)p));

            return res;
        }


        /// <summary>
        /// Turns each PolygonD into a point list and delegates to the jagged-list overload, giving
        /// one FaceCg per polygon in input order.
        /// </summary>
        static FaceCgList PolygonListConvertor(IEnumerable<PolygonD> polyList)
        {
            return PolygonListConvertor(polyList.Select(pol => pol.ToList()).ToList());
        }

        /// <summary>
        /// 3D counterpart: takes each polygon's PtList and delegates to the
        /// List&lt;List&lt;Point3D&gt;&gt; overload.
        /// </summary>
        static FaceCg3DList PolygonListConvertor(List<Polygon3D> polyList)
        {
            return PolygonListConvertor(polyList.Select(pol => pol.PtList).ToList());
        }

        /// <summary>
        /// Allocates one contiguous block of num_faces FaceCg slots, then fills slot i with a
        /// FaceCg whose own point array was allocated by PolygonConvertor. Releasing it takes
        /// Free(FaceCgList), which frees every inner point array before the outer block. An empty
        /// input gives num_faces 0 and no loop iterations.
        /// </summary>
        static FaceCgList PolygonListConvertor(List<List<PointD>> ptJaggedList)
        {
            FaceCgList result = new FaceCgList();

            result.num_faces = ptJaggedList.Count;
            // Each slot is sized with Marshal.SizeOf of the struct type, and the pointer step
            // below uses the same size; for example, 3 faces take 3 times the size of one FaceCg.
            result.faces = Marshal.AllocCoTaskMem(result.num_faces * Marshal.SizeOf(typeof(FaceCg)));

            var elementPtr = result.faces;

            for (int i = 0; i < ptJaggedList.Count; i++)
            {
                var tempData = PolygonConvertor(ptJaggedList[i]);
                // fDeleteOld is false because the slot is fresh memory with no earlier contents to
                // release.
                Marshal.StructureToPtr(tempData, elementPtr, false);

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(tempData);
            }

            return result;
        }

        /// <summary>
        /// 3D version of the face-list builder: each slot gets a FaceCg3D with its own PointCg3D
        /// array, and Free(FaceCg3DList) releases the result.
        /// </summary>
        static FaceCg3DList PolygonListConvertor(List<List<Point3D>> ptJaggedList)
        {
            var result = new FaceCg3DList();

            result.num_faces = ptJaggedList.Count;
            result.faces = Marshal.AllocCoTaskMem(result.num_faces * Marshal.SizeOf(typeof(FaceCg3D)));

            var elementPtr = result.faces;

            for (int i = 0; i < ptJaggedList.Count; i++)
            {
                var tempData = PolygonConvertor(ptJaggedList[i]);
                Marshal.StructureToPtr(tempData, elementPtr, false);

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(tempData);
            }

            return result;
        }

        /// <summary>
        /// Writes each point as a two-double PointCg into a new block of num_points entries, so 4
        /// points make a 4-entry array. The returned FaceCg owns that block, and Free(FaceCg)
        /// releases it.
        /// </summary>
        static FaceCg PolygonConvertor(List<PointD> ptList)
        {
            var result = new FaceCg();

            result.num_points = ptList.Count;
            result.points = Marshal.AllocCoTaskMem(result.num_points * Marshal.SizeOf(typeof(PointCg)));

            var elementPtr = result.points;

            for (int i = 0; i < ptList.Count; i++)
            {
                var temp_1 = new PointCg(ptList[i].X, ptList[i].Y);
                Marshal.StructureToPtr(temp_1, elementPtr, false);

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(temp_1);
            }

            return result;
        }

        /// <summary>
        /// Delegates to the List&lt;Point3D&gt; overload using the polygon's PtList.
        /// </summary>
        static FaceCg3D PolygonConvertor(Polygon3D polygon3D)
        {
            return PolygonConvertor(polygon3D.PtList);
        }

        /// <summary>
        /// Like the 2D face builder, but writes PointCg3D records carrying x, y and z into a block
        /// sized for num_points of them.
        /// </summary>
        static FaceCg3D PolygonConvertor(List<Point3D> polygon3D)
        {
            var result = new FaceCg3D();

            result.num_points = polygon3D.Count();
            result.points = Marshal.AllocCoTaskMem(result.num_points * Marshal.SizeOf(typeof(PointCg3D)));

            var elementPtr = result.points;

            for (int i = 0; i < polygon3D.Count(); i++)
            {
                var temp_1 = new PointCg3D(polygon3D[i].X, polygon3D[i].Y, polygon3D[i].Z);
                Marshal.StructureToPtr(temp_1, elementPtr, false);

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(temp_1);
            }

            return result;
        }

        /// <summary>
        /// Builds the native triangle array. Only NodeList entries 0, 1 and 2 of each Element are
        /// written, so every element needs at least three nodes or the indexer throws; any further
        /// nodes are not passed on.
        /// </summary>
        static ElementCgList ElementConvertor(List<Element> surveyorPoints)
        {
            ElementCgList result = new ElementCgList();

            result.num_element = surveyorPoints.Count;
            result.elements = Marshal.AllocCoTaskMem(result.num_element * Marshal.SizeOf(typeof(ElementCg)));

            var elementPtr = result.elements;

            for (int i = 0; i < surveyorPoints.Count; i++)
            {
                var temp_1 = new ElementCg(surveyorPoints[i].NodeList[0], surveyorPoints[i].NodeList[1], surveyorPoints[i].NodeList[2]);
                Marshal.StructureToPtr(temp_1, elementPtr, false);

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(temp_1);
            }

            return result;
        }

        /// <summary>
        /// Iterator method: nothing is read until the sequence is enumerated. Each step reads one
        /// ElementCg, yields an Element holding its three indices, then advances by the struct
        /// size. The list has to stay valid until enumeration ends, which is why callers wrap the
        /// result in a List before freeing.
        /// </summary>
        static IEnumerable<Element> ElementConvertor(ElementCgList list)
        {
            var elementPtr = list.elements;

            for (int i = 0; i < list.num_element; i++)
            {
                var temp_1 = (ElementCg)Marshal.PtrToStructure(elementPtr, typeof(ElementCg));
                yield return new Element(new int[] { temp_1.v1, temp_1.v2, temp_1.v3 });

                elementPtr = elementPtr + Marshal.SizeOf(typeof(ElementCg));
            }
        }

        /// <summary>
        /// EdgeIndex values are copied straight into native memory, so the managed layout of
        /// EdgeIndex is the layout the native side receives. Free(EdgeIndexList) releases the
        /// single block.
        /// </summary>
        static EdgeIndexList EdgeConvertor(List<EdgeIndex> edgeIndexList)
        {
            var result = new EdgeIndexList();

            result.num_edges = edgeIndexList.Count;
            result.edges = Marshal.AllocCoTaskMem(result.num_edges * Marshal.SizeOf(typeof(EdgeIndex)));

            var elementPtr = result.edges;

            for (int i = 0; i < result.num_edges; i++)
            {
                Marshal.StructureToPtr(edgeIndexList[i], elementPtr, false);

                //Pushes to the next element in the array
                elementPtr = elementPtr + Marshal.SizeOf(edgeIndexList[i]);
            }

            return result;
        }

        /// <summary>
        /// Each LineD becomes an EdgeCg made of its start and end points. The block is sized as two
        /// PointCg per edge, which matches the two PointCg fields of EdgeCg, and the pointer
        /// advances by SizeOf(EdgeCg).
        /// </summary>
        static EdgeCgList EdgeConvertor(List<LineD> edges)
        {
            EdgeCgList result = new EdgeCgList();

            result.num_edge = edges.Count;
            result.edges = Marshal.AllocCoTaskMem(edges.Count * 2 * Marshal.SizeOf(typeof(PointCg)));

            var elementPtr = result.edges;

            for (int i = 0; i < edges.Count; i++)
            {
                EdgeCg edgeC = new EdgeCg();
                edgeC.first_point.x = edges[i].StartPoint.X;
                edgeC.first_point.y = edges[i].StartPoint.Y;
                edgeC.second_point.x = edges[i].EndPoint.X;
                edgeC.second_point.y = edges[i].EndPoint.Y;

                Marshal.StructureToPtr(edgeC, elementPtr, false);

                //Pushes to the next element in the array
                elementPtr = elementPtr + Marshal.SizeOf(edgeC);
            }

            return result;
        }

        /// <summary>
        /// Flattens a 2D array row by row: the outer block holds num_rows DoubleCgList headers, and
        /// each row gets its own array of GetLength(1) doubles. A 2x3 matrix therefore gives one
        /// 2-entry header block and two 3-double blocks. Free(DoubleCgMatrix) releases the rows
        /// first and then the header block.
        /// </summary>
        static DoubleCgMatrix DoubleCgMatrixConvertor(double[,] doubles)
        {
            DoubleCgMatrix output = new DoubleCgMatrix();
            output.num_rows = doubles.GetLength(0);
            output.rows = Marshal.AllocCoTaskMem(output.num_rows * Marshal.SizeOf(typeof(DoubleCgList)));

            var elementPtr = output.rows;

            for (int i = 0; i < output.num_rows; i++)
            {
                double[] nums = new double[doubles.GetLength(1)];

                for (int j = 0; j < nums.Length; j++)
                {
                    nums[j] = doubles[i, j];
                }

                var doubleList = DoubleCgConvertor(nums);

                Marshal.StructureToPtr(doubleList, elementPtr, false);

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(doubleList);
            }

            return output;
        }

        /// <summary>
        /// Each double is boxed and written with StructureToPtr, one 8-byte step at a time. The
        /// caller releases output.doubles with Marshal.FreeCoTaskMem, not with the native free
        /// function.
        /// </summary>
        static DoubleCgList DoubleCgConvertor(double[] doubles)
        {
            DoubleCgList output = new DoubleCgList();
            output.num_double = doubles.Length;
            output.doubles = Marshal.AllocCoTaskMem(output.num_double * Marshal.SizeOf(typeof(double)));

            var elementPtr = output.doubles;

            foreach (var num in doubles)
            {
                Marshal.StructureToPtr(num, elementPtr, false);

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(typeof(double));
            }

            return output;
        }
        
        /// <summary>
        /// Reads num_poly PolyHoleCg records and converts each one. Results whose exterior has two
        /// or fewer points are skipped, so the output can be shorter than num_poly and its
        /// positions need not match the native list.
        /// </summary>
        static List<PolyHoles> PolyHoleCgListConvertor(PolyHoleCgList polyHoleCgList)
        {
            var result = new List<PolyHoles>();

            var elementPtr = polyHoleCgList.polyCgs;

            for (int i = 0; i < polyHoleCgList.num_poly; i++)
            {
                var temp_1 = (PolyHoleCg)Marshal.PtrToStructure(elementPtr, typeof(PolyHoleCg));

                var polyHoles = PolyHoleCgConvertor(temp_1);

                if (polyHoles.Exterior.PCount > 2)
                {
                    result.Add(polyHoles);
                }

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(temp_1);
            }

            return result;
        }

        /// <summary>
        /// Converts a list of native pointers to double to a list of double.
        /// </summary>
        /// <param name="doubleCgList"></param>
        /// <returns></returns>
        internal static List<double> DoubleCgConvertor(DoubleCgList doubleCgList)
        {
            var elementPtr = doubleCgList.doubles;

            double[] result = new double[doubleCgList.num_double];

            // Marshal.Copy reads all num_double values in one bulk copy, and a count of 0 yields
            // an empty list.
            Marshal.Copy(elementPtr, result, 0, doubleCgList.num_double);

            return result.ToList();
        }

        /// <summary>
        /// The exterior goes through the polyline point reader, which removes repeated points; the
        /// holes go through PolygonCgConvertor2.
        /// </summary>
        static PolyHoles PolyHoleCgConvertor(PolyHoleCg polyHoleCg)
        {
            var exterior = PolygonCgConvertor(polyHoleCg.Boundary);

            var holes = PolygonCgConvertor2(polyHoleCg.Holes);

            return new PolyHoles(new PolygonD(exterior.ToList()), holes);
        }

        /// <summary>
        /// Converts each hole polyline into a PolygonD in native order, with repeated points
        /// removed by PolygonCgConvertor(PolylineCg).
        /// </summary>
        static List<PolygonD> PolygonCgConvertor2(PolylineCgList polylineCgList)
        {
            var result = new List<PolygonD>();

            var elementPtr = polylineCgList.polylines;

            for (int i = 0; i < polylineCgList.num_lines; i++)
            {
                var temp_1 = (PolylineCg)Marshal.PtrToStructure(elementPtr, typeof(PolylineCg));

                var points = PolygonCgConvertor(temp_1);

                result.Add(new PolygonD(points.ToList()));

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(temp_1);
            }

            return result;
        }

        /// <summary>
        /// 3D version: points are copied exactly as read, with no removal of repeated points.
        /// </summary>
        static List<Polygon3D> PolygonCgConvertor2(PolylineCgList3D polylineCgList)
        {
            var result = new List<Polygon3D>();

            var elementPtr = polylineCgList.polylines;

            for (int i = 0; i < polylineCgList.num_lines; i++)
            {
                var temp_1 = (PolylineCg3D)Marshal.PtrToStructure(elementPtr, typeof(PolylineCg3D));

                var points = PolygonCgConvertor(temp_1);

                result.Add(new Polygon3D(points.ToList()));

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(temp_1);
            }

            return result;
        }

        /// <summary>
        /// Converts a list of native faceCg3DList pointers to a jagged list.
        /// </summary>
        /// <param name="faceCg3DJaggedList"></param>
        /// <returns></returns>
        static List<List<Polygon3D>> FaceCgConvertor(FaceCg3DJaggedList faceCg3DJaggedList)
        {
            var result = new List<List<Polygon3D>>();

            var elementPtr = faceCg3DJaggedList.faceJaggedList;

            for (int i = 0; i < faceCg3DJaggedList.num_faceList; i++)
            {
                // Each slot is a FaceCg3DList header whose faces are read by the single-list
                // overload, so result[i] holds the polygons of native group i.
                var temp_1 = (FaceCg3DList)Marshal.PtrToStructure(elementPtr, typeof(FaceCg3DList));

                var polys = FaceCgConvertor(temp_1);

                result.Add(polys);

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(temp_1);
            }

            return result;
        }

        /// <summary>
        /// Reads num_faces FaceCg3D records and their PointCg3D arrays into Polygon3D objects.
        /// Unlike the 2D reader, it drops no repeated points. Fields are assigned directly into the
        /// array slots, which relies on Point3D being a value type.
        /// </summary>
        static List<Polygon3D> FaceCgConvertor(FaceCg3DList faceCg3DList)
        {
            var result = new List<Polygon3D>();

            var elementPtr = faceCg3DList.faces;

            for (int i = 0; i < faceCg3DList.num_faces; i++)
            {
                var temp_1 = (FaceCg3D)Marshal.PtrToStructure(elementPtr, typeof(FaceCg3D));
                var points = new Point3D[temp_1.num_points];
                var pointPtr = temp_1.points;

                for (int j = 0; j < points.Length; j++)
                {
                    var pt = (PointCg3D)Marshal.PtrToStructure(pointPtr, typeof(PointCg3D));
                    points[j].X = pt.x;
                    points[j].Y = pt.y;
                    points[j].Z = pt.z;

                    //Pushes to the next element in the array
                    pointPtr = pointPtr + Marshal.SizeOf(typeof(PointCg3D));

                }

                // The outer pointer advances only after the inner points have been read; the two
                // pointers walk separate blocks.
                elementPtr += Marshal.SizeOf(temp_1);

                result.Add(new Polygon3D(points));
            }

            return result;
        }

        /// <summary>
        /// Converts a list of native FaceIndexCg pointers to a list of list of integers.
        /// </summary>
        /// <param name="indices"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        static List<List<int>> FaceIndexConvertor(IntPtr indices, int size)
        {
            var result = new List<List<int>>();

            var elementPtr = indices;

            for (int i = 0; i < size; i++)
            {
                // Each FaceIndexCg holds two ints, which become a two-item list; size must not
                // exceed the number of native entries.
                var temp_1 = (FaceIndexCg)Marshal.PtrToStructure(elementPtr, typeof(FaceIndexCg));

                var pairs = new List<int>();

                pairs.Add(temp_1.index1);
                pairs.Add(temp_1.index2);

                result.Add(pairs);

                elementPtr += Marshal.SizeOf(temp_1);
            }

            return result;
        }

        /// <summary>
        /// Pairs face i with index entry i. The index block is read using num_faces as its length,
        /// so the native side must supply one FaceIndexCg per face. The polygons come from the 2D
        /// face reader, which drops back-to-back repeated points.
        /// </summary>
        static List<FaceInfo> FaceInfoConverter(FaceOverlayInfo infos)
        {
            var result = new List<FaceInfo>();

            var polylist = PolygonListConvertor(infos.face_list);
            var faceCgs = FaceIndexConvertor(infos.indices, infos.face_list.num_faces);

            for (int i = 0; i < polylist.Count; i++)
            {
                FaceInfo faceInfo = new FaceInfo();
                faceInfo.face = polylist[i];
                faceInfo.index1 = faceCgs[i][0];
                faceInfo.index2 = faceCgs[i][1];

                result.Add(faceInfo);
            }

            return result;
        }

        /// <summary>
        /// Reads num_pairs native key/value records into the framework KeyValuePair type. The name
        /// is fully qualified because inside this class the nested KeyValuePair struct would
        /// otherwise be chosen.
        /// </summary>
        static List<KeyValuePair<int, int>> KeyValuePairConvertor(KeyValuePairCgList keyValuePairCgList)
        {
            var keyValuePairs = new System.Collections.Generic.KeyValuePair<int, int>[keyValuePairCgList.num_pairs];

            var keyValuePairCg = keyValuePairCgList.pairs;

            for (int i = 0; i < keyValuePairs.Length; i++)
            {
                var temp_1 = (KeyValuePair)Marshal.PtrToStructure(keyValuePairCg, typeof(KeyValuePair));
                keyValuePairs[i] = new System.Collections.Generic.KeyValuePair<int, int>(temp_1.key, temp_1.value);
                keyValuePairCg += Marshal.SizeOf(temp_1);
            }

            return keyValuePairs.ToList();
        }

        /// <summary>
        /// index_count gives, for each face, how many consecutive entries of the flat index_list
        /// belong to it, and j is the running offset into that list. With counts [2,3], face 0
        /// takes pairs 0 and 1, and face 1 takes pairs 2 to 4.
        /// </summary>
        static List<FaceInfo2> FaceInfo2Converter(FaceOverlayInfo2 info, bool polygonOverlay = false, bool separateInputIndexRefs = false)
        {
            var result = new List<FaceInfo2>();
            var polylist = PolygonListConvertor(info.face_list);
            var indexCounts = new int[polylist.Count];
            Marshal.Copy(info.index_count, indexCounts, 0, polylist.Count);

            // Stays all zeros unless separateInputIndexRefs is set, so in that case InputIndex is
            // 0 for every face.
            var inputIndexes = new int[polylist.Count];

            // For polygon face partition, there will be no input index refs input even if the args were passed in.
            if (separateInputIndexRefs)
            {
                Marshal.Copy(info.input_indexes, inputIndexes, 0, polylist.Count);
            }
            
            var indexKeys = KeyValuePairConvertor(info.index_list);
            var j = 0;
            for (var i = 0; i < polylist.Count; i++)
            {
                var faceInfo2 = new FaceInfo2();

                faceInfo2.InputIndex = inputIndexes[i];

                //Accumulate for poly faces
                if (polygonOverlay)
                {
                    // In overlay mode the face's pairs are grouped by key. Key 0 stores its first
                    // value under 0, and the values of every other key become keys themselves with
                    // value 0. For example, pairs (0,5), (1,7) and (1,9) give {0:5, 7:0, 9:0}.
                    var newInfo = indexKeys.Skip(j).Take(indexCounts[i]).GroupBy(g => g.Key, g => g.Value);

                    faceInfo2.FaceIndexInfo = new SortedDictionary<int, int>();

                    foreach (var k in newInfo)
                    {
                        if (k.Key == 0)
                        {
                            faceInfo2.FaceIndexInfo.Add(0, k.First());
                        }
                        else
                        {
                            k.Aggregate(faceInfo2.FaceIndexInfo, (indexes, index) => { indexes[index] = 0; return indexes; });
                        }
                    }
                }
                else
                {
                    // Non-overlay mode keeps the pairs as given; ToDictionary throws if one face
                    // lists the same key twice.
                    faceInfo2.FaceIndexInfo = new SortedDictionary<int, int>(indexKeys.Skip(j).Take(indexCounts[i]).ToDictionary(k => k.Key, v => v.Value));
                }

                faceInfo2.Poly = polylist[i];
                result.Add(faceInfo2);

                // Moves the offset past this face's pairs in both modes.
                j += indexCounts[i];
            }

            return result;
        }

        /// <summary>
        /// Converts a list of ElementCoordinates to a native struct.
        /// </summary>
        /// <param name="meshList"></param>
        /// <returns></returns>
        internal static MeshCgList MeshCgListConverter(IEnumerable<ElementCoordinate2D> meshList)
        {
            // Count() enumerates meshList once and the foreach enumerates it again, so the
            // sequence must yield the same items both times for the block size to match what is
            // written.
            var size = meshList.Count();
            var result = new MeshCgList();

            result.num_meshes = size;
            result.meshes = Marshal.AllocCoTaskMem(result.num_meshes * Marshal.SizeOf(typeof(MeshCg)));

            var elementPtr = result.meshes;

            foreach (var item in meshList)
            {
                MeshCg cg = MeshCgConvertor(item);
                Marshal.StructureToPtr(cg, elementPtr, false);

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(cg);
            }
            
            return result;
        }
        
        /// <summary>
        /// Converts each native polyline into a point list, dropping repeated points in the same
        /// way as PolygonCgConvertor(PolylineCg).
        /// </summary>
        static List<List<PointD>> PolygonCgConvertor(PolylineCgList polylineCgList)
        {
            var result = new List<List<PointD>>();

            var elementPtr = polylineCgList.polylines;

            for (int i = 0; i < polylineCgList.num_lines; i++)
            {
                var temp_1 = (PolylineCg)Marshal.PtrToStructure(elementPtr, typeof(PolylineCg));

                //Get points
                var points = PolygonCgConvertor(temp_1);

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(temp_1);

                result.Add(new List<PointD>(points));
            }

            return result;
        }

        /// <summary>
        /// Copies num_points PointCg3D records unchanged into a new array. It runs eagerly, so the
        /// native list can be freed right after the call.
        /// </summary>
        static IEnumerable<Point3D> Point3DCgConvertor(PointCg3DList pointCg3DList)
        {
            var points = new Point3D[pointCg3DList.num_points];
            var elementPtr = pointCg3DList.points;

            for (int i = 0; i < points.Length; i++)
            {
                var temp_1 = (PointCg3D)Marshal.PtrToStructure(elementPtr, typeof(PointCg3D));
                points[i].X = temp_1.x;
                points[i].Y = temp_1.y;
                points[i].Z = temp_1.z;

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(temp_1);
            }

            return points;
        }

        /// <summary>
        /// Converts a native pointer to a PolylineCg struct to a point list, removes any duplicates in the coordinate arrays.
        /// </summary>
        /// <param name="polyline"></param>
        /// <returns></returns>
        internal static IEnumerable<PointD> PolygonCgConvertor(PolylineCg polyline)
        {
            // Keeps a point only if it differs from the last point kept. After the loop, if the
            // first kept point equals the last one, the first is removed; for example, A,B,B,C,A
            // becomes B,C,A.
            var result = new List<PointD>();
            var elementPtr = polyline.points;

            // prev starts as PointD.Empty, but the i == 0 test means the first point is always
            // kept, whatever Empty holds.
            PointD prev = PointD.Empty;

            for (int i = 0; i < polyline.num_points; i++)
            {
                var temp_1 = (PointCg)Marshal.PtrToStructure(elementPtr, typeof(PointCg));
                var pt = new PointD(temp_1.x, temp_1.y);

                if (i == 0 || pt.X != prev.X || pt.Y != prev.Y)
                {
                    result.Add(pt);
                    prev = pt;
                }

                elementPtr += Marshal.SizeOf(temp_1);
            }

            // With a single input point, prev equals result[0], so the returned list is empty.
            if (result.Any() && result[0] == prev)
            {
                result.RemoveAt(0);
            }

            return result;
        }

        /// <summary>
        /// No removal of repeated points in 3D; the points are returned as read.
        /// </summary>
        internal static IEnumerable<Point3D> PolygonCgConvertor(PolylineCg3D polyline)
        {
            var points = new Point3D[polyline.num_points];
            var elementPtr = polyline.points;

            for (int i = 0; i < points.Length; i++)
            {
                var temp_1 = (PointCg3D)Marshal.PtrToStructure(elementPtr, typeof(PointCg3D));
                points[i].X = temp_1.x;
                points[i].Y = temp_1.y;
                points[i].Z = temp_1.z;

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(temp_1);
            }

            return points;
        }

        /// <summary>
        /// Converts a list of native FaceCg pointers to a list of <see cref="PolygonD"/>.
        /// </summary>
        /// <param name="cycleList"></param>
        /// <returns></returns>
        internal static List<PolygonD> PolygonListConvertor(FaceCgList cycleList)
        {
            var result = new List<PolygonD>();

            var elementPtr = cycleList.faces;

            for (int i = 0; i < cycleList.num_faces; i++)
            {
                // Only back-to-back repeats are dropped; unlike the polyline reader, a closing
                // point equal to the first point is kept.
                var temp_1 = (FaceCg)Marshal.PtrToStructure(elementPtr, typeof(FaceCg));
                var points = new List<PointD>();
                var pointPtr = temp_1.points;

                for (int j = 0; j < temp_1.num_points; j++)
                {
                    var temp_3 = (PointCg)Marshal.PtrToStructure(pointPtr, typeof(PointCg));

                    var pt = new PointD(temp_3.x, temp_3.y);

                    //Don't add duplicate points or it will affect the computation of area incorrectly
                    if (points.Count == 0 || !points.Last().Equals(pt))
                    {
                        points.Add(pt);
                    }

                    //Pushes to the next element in the array
                    pointPtr = pointPtr + Marshal.SizeOf(temp_3);
                }

                elementPtr += Marshal.SizeOf(temp_1);

                result.Add(new PolygonD(points));
            }

            return result;
        }

        /// <summary>
        /// Converts a list of native AlphaShapeClassificationType values to a list of AlphaShapeClassificationType.
        /// </summary>
        /// <param name="alphaShapeClassificationTypeCgList"></param>
        /// <returns></returns>
        internal static List<AlphaShapeClassificationType> AlphaShapeConvertor(AlphaShapeClassificationTypeCgList alphaShapeClassificationTypeCgList)
        {
            var result = new List<AlphaShapeClassificationType>();

            var elementPtr = alphaShapeClassificationTypeCgList.classType;

            for (int i = 0; i < alphaShapeClassificationTypeCgList.num_faces; i++)
            {
                // Each entry is a 4-byte int cast straight to the enum with no range check, so
                // native values that have no enum member pass through unchanged.
                var temp_1 = (int)Marshal.PtrToStructure(elementPtr, typeof(int));
                result.Add((AlphaShapeClassificationType)temp_1);

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(temp_1);
            }

            return result;
        }

        /// <summary>
        /// Builds a PolylineCgList with one PolylineCg per polygon. Free(PolylineCgList) releases
        /// each point block and then the outer block.
        /// </summary>
        static PolylineCgList PolygonConvertor(List<PolygonD> polygons)
        {
            var result = new PolylineCgList();

            result.num_lines = polygons.Count;
            result.polylines = Marshal.AllocCoTaskMem(result.num_lines * Marshal.SizeOf(typeof(PolylineCg)));

            var elementPtr = result.polylines;

            for (int i = 0; i < polygons.Count; i++)
            {
                var tempData = PolygonConvertor(polygons[i]);
                Marshal.StructureToPtr(tempData, elementPtr, false);

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(tempData);
            }

            return result;
        }


        /// <summary>
        /// 3D counterpart that produces a PolylineCgList3D.
        /// </summary>
        static PolylineCgList3D PolygonConvertor(List<Polygon3D> polygons)
        {
            var result = new PolylineCgList3D();

            result.num_lines = polygons.Count;
            result.polylines = Marshal.AllocCoTaskMem(result.num_lines * Marshal.SizeOf(typeof(PolylineCg3D)));

            var elementPtr = result.polylines;

            for (int i = 0; i < polygons.Count; i++)
            {
                var tempData = PolygonConvertor(polygons[i]);
                Marshal.StructureToPtr(tempData, elementPtr, false);

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(tempData);
            }

            return result;
        }

        /// <summary>
        /// Copies PCount points through the polygon indexer into a new PointCg array; the points
        /// are sent as stored, and no closing point is added.
        /// </summary>
        internal static PolylineCg PolygonConvertor(PolygonD polygonD)
        {
            var result = new PolylineCg();

            result.num_points = polygonD.PCount;
            result.points = Marshal.AllocCoTaskMem(result.num_points * Marshal.SizeOf(typeof(PointCg)));

            var elementPtr = result.points;

            for (int i = 0; i < polygonD.PCount; i++)
            {
                var temp_1 = new PointCg(polygonD[i].X, polygonD[i].Y);
                Marshal.StructureToPtr(temp_1, elementPtr, false);

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(temp_1);
            }

            return result;
        }

        /// <summary>
        /// Builds a FaceCgList from each polygon's PointList for calls that expect faces instead of
        /// polylines; release it with Free(FaceCgList).
        /// </summary>
        internal static FaceCgList PolygonConvertor2(List<PolygonD> polygons)
        {
            var result = new FaceCgList();

            result.num_faces = polygons.Count;
            result.faces = Marshal.AllocCoTaskMem(result.num_faces * Marshal.SizeOf(typeof(FaceCg)));

            var elementPtr = result.faces;

            for (int i = 0; i < polygons.Count; i++)
            {
                var tempData = PolygonConvertor(polygons[i].PointList);
                Marshal.StructureToPtr(tempData, elementPtr, false);

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(tempData);
            }

            return result;
        }

        /// <summary>
        /// One PolyHoleCg per PolyHoles, each holding its own boundary and hole arrays;
        /// Free(PolyHoleCgList) releases them together.
        /// </summary>
        static PolyHoleCgList PolygonConvertor(List<PolyHoles> polyHoleses)
        {
            var result = new PolyHoleCgList();

            result.num_poly = polyHoleses.Count;
            result.polyCgs = Marshal.AllocCoTaskMem(result.num_poly * Marshal.SizeOf(typeof(PolyHoleCg)));

            var elementPtr = result.polyCgs;

            for (int i = 0; i < polyHoleses.Count; i++)
            {
                var tempData = PolygonConvertor(polyHoleses[i]);
                Marshal.StructureToPtr(tempData, elementPtr, false);

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(tempData);
            }

            return result;
        }

        /// <summary>
        /// The boundary and the holes are separate allocations, stored by value inside the returned
        /// struct.
        /// </summary>
        static PolyHoleCg PolygonConvertor(PolyHoles polyHoles)
        {
            return new PolyHoleCg()
            {
                Boundary = PolygonConvertor(polyHoles.Exterior),
                Holes = PolygonConvertor(polyHoles.Interiors)
            };
        }

        /// <summary>
        /// Copies x, y and z into a new PointCg3D block; release it with Free(PointCg3DList).
        /// </summary>
        static PointCg3DList Point3DConvertor(List<Point3D> surveyorPoints)
        {
            var result = new PointCg3DList();

            result.num_points = surveyorPoints.Count;
            result.points = Marshal.AllocCoTaskMem(result.num_points * Marshal.SizeOf(typeof(PointCg3D)));

            var elementPtr = result.points;

            for (int i = 0; i < surveyorPoints.Count; i++)
            {
                var temp_1 = new PointCg3D(surveyorPoints[i].X, surveyorPoints[i].Y, surveyorPoints[i].Z);
                Marshal.StructureToPtr(temp_1, elementPtr, false);

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(temp_1);
            }

            return result;
        }

        /// <summary>
        /// Widens 2D points to PointCg3D with z fixed at 0; this is used for mesh coordinates.
        /// </summary>
        static PointCg3DList PointDCgConvertor(List<PointD> surveyorPoints)
        {
            var result = new PointCg3DList();

            result.num_points = surveyorPoints.Count;
            result.points = Marshal.AllocCoTaskMem(result.num_points * Marshal.SizeOf(typeof(PointCg3D)));

            var elementPtr = result.points;

            for (int i = 0; i < surveyorPoints.Count; i++)
            {
                var temp_1 = new PointCg3D(surveyorPoints[i].X, surveyorPoints[i].Y, 0);
                Marshal.StructureToPtr(temp_1, elementPtr, false);

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(temp_1);
            }

            return result;
        }

        /// <summary>
        /// Writes 2D points as PointCg pairs. num_points counts points, not bytes.
        /// </summary>
        internal static PointCgList PointDConvertor(List<PointD> surveyorPoints)
        {
            var result = new PointCgList();

            result.num_points = surveyorPoints.Count;
            result.points = Marshal.AllocCoTaskMem(result.num_points * Marshal.SizeOf(typeof(PointCg)));

            var elementPtr = result.points;

            for (int i = 0; i < surveyorPoints.Count; i++)
            {
                var temp_1 = new PointCg(surveyorPoints[i].X, surveyorPoints[i].Y);
                Marshal.StructureToPtr(temp_1, elementPtr, false);

                //Pushes to the next element in the array
                elementPtr += Marshal.SizeOf(temp_1);
            }

            return result;
        }
    }
}
