/*
 * Splits a set of possibly overlapping 2D polygons so that each shared region is owned by a single
 * input polygon. Each input is turned counter-clockwise and wrapped in a PolygonFace whose part
 * list starts as the whole polygon. Generate runs HandleOverlaps, which clears the parts of every
 * overlapping polygon, cuts the overlapping set into faces through CGAPIInteropWrapper, and gives
 * each shared face to one owner. The owner is picked by area closeness, or by an ordering function
 * supplied through the protected constructor. Each polygon's parts are then unioned and returned
 * under its input index.
 */
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;

using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.Calc
{
    /// <summary>
    /// Class demands that the input geometries has the same orientation, i.g clockwise
    /// </summary>
    public class NonOverlappingPolygons
    {
        /// <summary>
        /// Holds a polygon, its position in the input, and the pieces assigned to it. The part list
        /// starts with the whole polygon, so an input that overlaps nothing passes through
        /// unchanged.
        /// </summary>
        protected class PolygonFace
        {
            public PolygonFace(PolygonD polygon, int index)
            {
                Polygon = polygon;
                InputIndexRef = index;
                PolygonParts = new List<PolygonD>() { Polygon };
            }

            public PolygonD Polygon { get; }
            public List<PolygonD> PolygonParts { get; }
            public int InputIndexRef { get; }
        }

        private readonly PolygonFace[] _polygonFaces;
        /// <summary>
        /// When null, ownership of a shared piece uses the area heuristic in
        /// GetDominantPolygonFace. Otherwise this function serves as a pairwise reducer that picks
        /// the winner among the faces covering a piece.
        /// </summary>
        private readonly Func<PolygonFace, PolygonFace, PolygonFace> _orderingFunc;

        public NonOverlappingPolygons(IEnumerable<PolygonD> input) : this(CreatePolygonFaces(input), null)
        {
        }

        private static PolygonFace[] CreatePolygonFaces(IEnumerable<PolygonD> input)
        {
            // The index i is the polygon's position in the input sequence. It becomes
            // InputIndexRef and later the key in Generate's result.
            return input.Select((p, i) => new PolygonFace(p.ReturnCounterClockWise(), i))
                .ToArray();
        }

        protected NonOverlappingPolygons(PolygonFace[] input, Func<PolygonFace, PolygonFace, PolygonFace> orderingFunc)
        {
            _polygonFaces = input;
            _orderingFunc = orderingFunc;
        }

        /// <summary>
        /// Keys are input indices. A polygon left with no parts after overlap handling yields no
        /// entry, so its key is absent from the dictionary.
        /// </summary>
        public Dictionary<int, IEnumerable<PolygonD>> Generate()
        {
            var tuples = GeneratePrivate()
                .ToList();

            var result = new Dictionary<int, IEnumerable<PolygonD>>();

            foreach (var (key, value) in tuples)
            {
                result.Add(key, value);
            }

            return result;
        }

        private IEnumerable<(int, IEnumerable<PolygonD>)> GeneratePrivate()
        {
            // Part lists of overlapping faces are cleared and rebuilt from the unchanged Polygon
            // values, so each call redoes the assignment rather than adding to an earlier one.
            HandleOverlaps(_polygonFaces);

            foreach (var p in _polygonFaces)
            {
                // A single part is returned as is, without a union call.
                if (p.PolygonParts.Count == 1)
                {
                    yield return (p.InputIndexRef, p.PolygonParts);
                    continue;
                }

                if (p.PolygonParts.Count > 1)
                {
                    // Only the exterior ring of each union result is kept, so holes are dropped
                    // and disconnected pieces come back as separate polygons.
                    var resultingPolygons = CGAPIInteropWrapper.PolygonUnion(p.PolygonParts);
                    yield return (p.InputIndexRef, resultingPolygons.Select(h => h.Exterior));
                }
            }
        }

        private void HandleOverlaps(IReadOnlyList<PolygonFace> polygonFaces)
        {
            // FaceIndexInfo keys returned by GetFaces below refer to positions in this array,
            // offset by one.
            var overlappingFaces = FindOverlappingFaces(polygonFaces).ToArray();
            if (!overlappingFaces.Any())
            {
                return;
            }

            foreach (var face in overlappingFaces)
            {
                // Clearing first means an overlapping polygon ends up with only the pieces
                // assigned to it in the loop below.
                face.PolygonParts.Clear();
            }

            //1) Get Composite polygons
            var dissolvedFaces = CGAPIInteropWrapper.GetFaces(overlappingFaces.Select(p => p.Polygon).ToList());

            //List containing the referenced count of each overlapping geometry
            var referenceCount = CalculateReferenceCount(dissolvedFaces);

            foreach (var face in dissolvedFaces)
            {
                //So that any face that's disjoint can be spared and still preserved
                if (face.FaceIndexInfo.Keys.All(p => referenceCount[p] == 1))
                {
                    continue;
                }

                // Sanitize may split a face into several polygons, and each piece is assigned to
                // an owner on its own.
                var sanitizedBits = PolygonSanitizer.Sanitize(face.Poly);
                foreach (var poly in sanitizedBits)
                {
                    // Without an ordering function, only polygons that are referenced by more than
                    // one face compete, ranked by area closeness. With one, every overlapping
                    // polygon whose 1-based key appears in this face is reduced by _orderingFunc.
                    var dominantPolygonFace = (_orderingFunc == null) ?
                        GetDominantPolygonFace(poly, overlappingFaces, face.FaceIndexInfo.Where(i => referenceCount[i.Key] > 1)) :
                        GetDominantPolygonFaceFunc(overlappingFaces, (pf, i) => face.FaceIndexInfo.ContainsKey(i + 1),
                            _orderingFunc);
                    dominantPolygonFace.PolygonParts.Add(poly);
                }
            }
        }

        private PolygonFace GetDominantPolygonFaceFunc(IReadOnlyList<PolygonFace> masterPolygonFaces,
            Func<PolygonFace, int, bool> selectFunc, Func<PolygonFace, PolygonFace, PolygonFace> orderFunc)
        {
            var faces = new List<PolygonFace>();
            for (int i = 0; i < masterPolygonFaces.Count; i++)
            {
                var pol = masterPolygonFaces[i];
                if (selectFunc.Invoke(pol, i))
                {
                    faces.Add(pol);
                }
            }

            // Aggregate without a seed reduces left to right: faces A, B and C give f(f(A, B), C).
            // An empty selection throws.
            return faces.Aggregate(orderFunc);
        }

        private static PolygonFace GetDominantPolygonFace(PolygonD poly, IReadOnlyList<PolygonFace> overlappingFaces,
            IEnumerable<KeyValuePair<int, int>> faceIndexInfo)
        {
            // Candidates are ranked by how close the piece's area is to the whole source polygon's
            // area. For example, a piece of area 10 against polygons of area 12 and 50 gives
            // differences 2 and 40, so the area-12 polygon comes first.
            var candidates = faceIndexInfo.Select(p => overlappingFaces[p.Key - 1])
                .OrderBy(a => Math.Abs(poly.Area - a.Polygon.Area))
                .ToArray();

            // A candidate that has no parts yet is preferred, so each competing polygon tends to
            // receive at least one piece. Otherwise the closest-area candidate wins. An empty
            // candidate list makes First throw.
            return candidates.FirstOrDefault(p => !p.PolygonParts.Any()) ?? candidates.First();
        }

        /// <summary>
        /// Counts how many faces reference each polygon key. For example, a polygon that appears in
        /// three faces maps to 3.
        /// </summary>
        private static Dictionary<int, int> CalculateReferenceCount(List<FaceInfo2> faces)
        {
            var referenceCount = new Dictionary<int, int>();

            foreach (var face in faces)
            {
                foreach (var pair in face.FaceIndexInfo)
                {
                    if (!referenceCount.ContainsKey(pair.Key))
                    {
                        referenceCount[pair.Key] = 1;
                    }
                    else
                    {
                        referenceCount[pair.Key]++;
                    }
                }
            }

            return referenceCount;
        }

        private static IEnumerable<PolygonFace> FindOverlappingFaces(
            IReadOnlyList<PolygonFace> polygonFaces)
        {
            // OverlappedPolygons returns index pairs into the list that is passed to it. The
            // HashSet uses reference equality on PolygonFace, so a polygon that appears in several
            // pairs is kept once.
            var overlappingPairs = CGAPIInteropWrapper.OverlappedPolygons(polygonFaces.Select(p => p.Polygon).ToList());
            var overlappingIndexSet = new HashSet<PolygonFace>();
            foreach (var pair in overlappingPairs)
            {
                overlappingIndexSet.Add(polygonFaces[pair.Key]);
                overlappingIndexSet.Add(polygonFaces[pair.Value]);
            }

            return overlappingIndexSet;
        }
    }
}
