/*
 * Resolves overlaps among 3D polygons projected to 2D and returns one polygon per input, in input
 * order. Each input is turned counter-clockwise and wrapped in a PolygonFace. Polygons in
 * overlapping pairs have their parts cleared, their arrangement is cut into faces, and each face
 * shared by several polygons is given to one owner by area closeness. Each polygon's parts are
 * then unioned, and the largest exterior is kept. Extra union pieces go into residue under the
 * input index, and an input left with no parts yields the default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.Calc
{
    [Obsolete("Use NonOverlappingPolygons; same logic but that one is more structured")]
    public static class PolygonOverlapResolver 
    {
        /// <summary>
        /// Class demands that the input geometries has the same orientation, i.g clockwise
        /// </summary>
        /// <param name="polygons"></param>
        /// <returns></returns>
        public static List<PolygonD> Resolve(List<Polygon3D> polygons)
        {
            // Same computation as the two-argument overload, with the residue discarded.
            return Resolve(polygons, out var resedual);
        }
        /// <summary>
        /// Class demands that the input geometries has the same orientation, i.g clockwise
        /// </summary>
        /// <param name="polygons"></param>
        /// <param name="residue"></param>
        /// <returns></returns>
        public static List<PolygonD> Resolve(List<Polygon3D> polygons, out Dictionary<int, List<PolygonD>> residue)
        {
            // Residue stays null unless some polygon's union produces more than one polygon.
            residue = null;
            // Positions in auxPolygon equal input indices, and the residue keys rely on this.
            var auxPolygon = polygons.Select((p, i) => new PolygonFace(p.ReturnCounterClockWise(), i)).ToList();

            var overlappingPairs = CGAPIInteropWrapper.OverlappedPolygons(auxPolygon.Select(p => p.Polygon).ToList());

            // Marks both polygons of each overlapping pair and empties their parts. A polygon that
            // appears in several pairs is simply cleared again.
            overlappingPairs.Aggregate(auxPolygon, (array, pair) =>
            {
                auxPolygon[pair.Key].Overlaps = true;
                auxPolygon[pair.Key].PolygonParts.Clear();

                auxPolygon[pair.Value].Overlaps = true;
                auxPolygon[pair.Value].PolygonParts.Clear();
                return array;
            });

            // The order of this list defines the 1-based keys that GetFaces reports in
            // FaceIndexInfo below.
            var overlappingPlatforms = auxPolygon.Where((t, i) => t.Overlaps).ToList();

            //Process only the overlapping platforms

            if (overlappingPlatforms.Count != 0)
            {
                //1) Get Composite polygons
                var faces = CGAPIInteropWrapper.GetFaces(overlappingPlatforms.Select(p => p.Polygon).ToList());

                // For each polygon key, counts how many faces reference it.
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
                            referenceCount[pair.Key] = referenceCount[pair.Key] + 1;
                        }
                    }
                }


                foreach (var face in faces)
                {
                    //So that any face that's disjoint can be spared and still preserved
                    var isDisjoint = face.FaceIndexInfo.FirstOrDefault(p => referenceCount[p.Key] == 1).Key;

                    // Keys are 1-based, so the default KeyValuePair's Key of 0 means no polygon in
                    // this face has a count of 1. Otherwise, that polygon is flagged as not
                    // overlapping and this face is not assigned to anyone.
                    if (isDisjoint != 0)
                    {
                        overlappingPlatforms[isDisjoint - 1].Overlaps = false;
                    }
                    else
                    {
                        // Only faces whose polygons all appear in several faces reach this branch,
                        // and their sanitized pieces are handed out.
                        var sanitizedBits = PolygonSanitizer.Sanitize(face.Poly);
                        foreach (var poly in sanitizedBits)
                        {
                            //Get the closest area among the pieces:
                            var orderedList = face.FaceIndexInfo
                                .Select(p => new { Info = overlappingPlatforms[p.Key - 1], Index = p.Key - 1 })
                                .OrderBy(a => Math.Abs(poly.Area - a.Info.Polygon.Area));

                            //arg max check "main" polygon
                            var maxArea = orderedList
                                .FirstOrDefault(p => !p.Info.PolygonParts.Any())
                                       ?? orderedList.First();

                            //NOt an overlap anymore
                            var tpl = overlappingPlatforms[maxArea.Index];
                            // The piece joins the chosen polygon, which prefers a polygon with no
                            // parts yet and otherwise the one whose area is closest to the piece's
                            // area.
                            tpl.PolygonParts.Add(poly);
                            tpl.Overlaps = false;
                        }
                    }
                }
            }

            //Handle all the overlapping platforms separately
            for (int i = 0; i < auxPolygon.Count; i++)
            {
                var pol = auxPolygon[i];
                var count = pol.PolygonParts.Count;
                // A polygon with no parts is left empty, and its slot in the returned list becomes
                // the default value.
                if (count == 0)
                {
                    continue; //yummy I  do not need you
                }

                // A single part is used directly, without a union call.
                var poly = pol.PolygonParts[0];
                if (count > 1)
                {
                    var result = CGAPIInteropWrapper.PolygonUnion(pol.PolygonParts);
                    // Picks the union result with the largest exterior area. For example, areas 5,
                    // 20 and 8 give indexOfMax 1, and a tie keeps the earlier index.
                    int indexOfMax = 0;
                    for (int j = 0; j < result.Count; j++)
                    {
                        if (result[j].Exterior.Area > result[indexOfMax].Exterior.Area)
                        {
                            indexOfMax = j;
                        }
                    }

                    poly = result[indexOfMax].Exterior;

                    // The union pieces that were not kept are recorded in residue under input
                    // index i.
                    if (result.Count != 1)
                    {
                        residue = residue ?? new Dictionary<int, List<PolygonD>>();

                        for (int j = 0; j < result.Count; j++)
                        {
                            if (j == indexOfMax) continue;

                            if (!residue.ContainsKey(i))
                            {
                                residue[i] = new List<PolygonD>();
                            }

                            residue[i].Add(result[j].Exterior);

                        }
                    }
                }

                // Leaves each polygon with exactly one part, which the return statement reads with
                // FirstOrDefault.
                pol.PolygonParts.Clear();
                pol.PolygonParts.Add(poly);
            }

            return auxPolygon.Select(p=>p.PolygonParts.FirstOrDefault()).ToList();
        }

        private class PolygonFace
        {
            public PolygonFace(Polygon3D polygon, int index)
            {
                // The 3D polygon is cast to PolygonD, and all further overlap work is done in 2D.
                Polygon = (PolygonD)polygon;
                InputIndexRef = index;
                PolygonParts = new List<PolygonD>() { Polygon };
            }

            public PolygonD Polygon { get; private set; }
            public List<PolygonD> PolygonParts { get; private set; }
            /// <summary>
            /// Set for polygons in an overlapping pair and cleared once they are resolved.
            /// </summary>
            public bool Overlaps { get; set; }
            public int InputIndexRef { get; private set; }
        }
    }
}
