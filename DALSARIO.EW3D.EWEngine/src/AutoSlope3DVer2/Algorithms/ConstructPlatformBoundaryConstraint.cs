/*
 * Turns each platform boundary line into a vertical wall mesh that serves as a constraint.
 * ConstructConstraints walks PlatformBoundaryLines and hands each line and its integer key to
 * ConstructSingleLineToWall. That method stretches the line, spans it from the box's MaxZ down to
 * MinZ, and wraps the mesh in a WallGeometricObject with the indices of the lines touching its
 * endpoints and the polygon of its platform. The three lookup tables come from the constructor and
 * are kept by reference. PointLineMap must hold the same line values as PlatformBoundaryLines for
 * the reverse lookup to succeed.
 */
using System.Collections.Generic;
using System.Linq;
using DigitalRune.Geometry.Meshes;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.Utilities.DataStructures;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms
{
    internal class ConstructPlatformBoundaryConstraint
    {
        public BoxShapeStruct BoxShapeInfo { get; private set; }

        private readonly Dictionary<LineD, List<Platform>> _linePlatformDict;
        public BiDictionary<int, LineD> PlatformBoundaryLines { get; }
        public Dictionary<PointD, List<LineD>> PointLineMap { get; }


        /// <summary>
        /// Reverse-looks up the index of every line meeting at pt and drops currLineINdex. It
        /// throws if pt is not a key of PointLineMap, and it stays lazy until AddRange copies it.
        /// </summary>
        private IEnumerable<int> OtherLineIndex(PointD pt, int currLineINdex)
        {
            return PointLineMap[pt].Select(p => PlatformBoundaryLines.GetBySecond(p)).Where(i => i != currLineINdex);
        }

        public ConstructPlatformBoundaryConstraint(BoxShapeStruct boxShapeStruct, BiDictionary<int, LineD> platformBoundaryLines, Dictionary<LineD, List<Platform>> linePlatformDict, Dictionary<PointD, List<LineD>> pointLineMap)
        {
            BoxShapeInfo = boxShapeStruct;
            _linePlatformDict = linePlatformDict;
            PlatformBoundaryLines = platformBoundaryLines;
            PointLineMap = pointLineMap;
        }

        private WallGeometricObject ConstructSingleLineToWall(LineD segment, int index)
        {
            var boundingLength = 50d;
            var unitVectorSegment = segment.Direction.Normalized();

            // The wall overshoots each end by boundingLength along the segment. Example: a segment
            // from (0,0) to (10,0) has length 10 and unit vector (1,0), so the wall runs from
            // (-50,0) to (60,0).
            var resizedLine = new LineD(segment.StartPoint + unitVectorSegment * (-boundingLength),
                segment.StartPoint + unitVectorSegment * (segment.Length + boundingLength));

            // Vertices run top-start, top-end, bottom-end, bottom-start, so indices (0,1,3) and
            // (1,2,3) split the quad along its top-end to bottom-start diagonal; IsTwoSided below
            // makes both faces count.
            var constraintMesh = new TriangleMesh
            {
                Vertices = new List<DigitalRune.Mathematics.Algebra.Vector3F>
                {
                    StupidConvertor.Convert(new Point3D(resizedLine.StartPoint.X, resizedLine.StartPoint.Y, BoxShapeInfo.MaxZ)),
                    StupidConvertor.Convert(new Point3D(resizedLine.EndPoint.X, resizedLine.EndPoint.Y, BoxShapeInfo.MaxZ)),
                    StupidConvertor.Convert(new Point3D(resizedLine.EndPoint.X, resizedLine.EndPoint.Y, BoxShapeInfo.MinZ)),
                    StupidConvertor.Convert(new Point3D(resizedLine.StartPoint.X, resizedLine.StartPoint.Y, BoxShapeInfo.MinZ))
                },
                Indices = new List<int> { 0, 1, 3, 1, 2, 3 },
                Tag = $"Platform Global Line Index {index}"
            };

            var lineIndices = new List<int>();

            if (PointLineMap != null)
            {
                var indices = OtherLineIndex(segment.StartPoint, index);
                var indices2 = OtherLineIndex(segment.EndPoint, index);
                // A neighbour that touches both endpoints is added twice.
                lineIndices.AddRange(indices);
                lineIndices.AddRange(indices2);
            }

            // Single throws unless exactly one platform is listed for the segment; a segment
            // missing from the dictionary gives a null polygon.
            var platfs = _linePlatformDict.ContainsKey(segment) ? _linePlatformDict[segment] : null;
            var wal = new WallGeometricObject(
                new DigitalRune.Geometry.Shapes.TriangleMeshShape(constraintMesh) { IsTwoSided = true },
                platfs != null ? platfs.Single().PolyBound() : null, TriangleMeshType.Platform, index, lineIndices)
            {
                Line = segment
            };
            return wal;
        }

        public List<GeometricObjectWithIndex> ConstructConstraints()
        {
            var walls = new List<GeometricObjectWithIndex>();
            // Each key is the line's global index, which also becomes the wall's index and tag.
            foreach (var boundaryPl in PlatformBoundaryLines)
            {
                walls.Add(ConstructSingleLineToWall(boundaryPl.Value, boundaryPl.Key));
            }
            return walls;
        }
    }
}
