/*
 * Builds BoundedCompositePlanes for one boundary line. Every plane gets the line index, neighbour
 * indices and start and end bounds given to the constructor. CreateRegular shoots rays from two
 * points, each with its own direction. CreateSlanted uses one point with a single normal
 * direction, plus separate start and end directions. Both pass true for including the start and
 * end normals and 0 for the previous and next line indices. GetDirections then picks the sequence
 * of slope directions.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2
{

    internal class CompositePlaneCreator
    {
        private readonly int _lineIndex;
        private readonly IEnumerable<int> _neighbourIndices;
        private readonly LineD _startBounds;
        private readonly LineD _endBounds;

        public CompositePlaneCreator(int lineIndex, IEnumerable<int>neighbourIndices, LineD startBounds, LineD endBounds)
        {
            _lineIndex = lineIndex;
            _neighbourIndices = neighbourIndices;
            _startBounds = startBounds;
            _endBounds = endBounds;
        }

        public BoundedCompositePlane CreateRegular(Point3D startPoint, Point3D endPoint, PointersDirection startDir, PointersDirection endDir, bool isCut)
        {
            // The start and end pointer directions are null here because each of the two points
            // already carries its own direction in the list.
            var compPlane = new BoundedCompositePlane(new List<Point3D>() { startPoint, endPoint },
                new List<PointersDirection> { startDir, endDir }, null, null, _lineIndex, true, true, 0, 0);
            compPlane.IsCutSlope = isCut;
            compPlane.StartBound = _startBounds;
            compPlane.EndBound = _endBounds;
            compPlane.NeighbourIndices = _neighbourIndices;
            // Only startDir decides the sequence; endDir's count is not consulted.
            compPlane.Directions = GetDirections(startDir, isCut);
            return compPlane;
        }

        public BoundedCompositePlane CreateSlanted(Point3D point, PointersDirection normal, PointersDirection startDir, PointersDirection endDir, bool isCut)
        {
            return new BoundedCompositePlane(new List<Point3D>() {point}, normal, startDir, endDir, _lineIndex, true, true,
                0, 0)
            {
                IsCutSlope = isCut,
                StartBound = _startBounds,
                EndBound = _endBounds,
                NeighbourIndices = _neighbourIndices,
                Directions = GetDirections(normal, isCut),
            };
        }

        List<SlopeDirection> GetDirections(PointersDirection dir, bool isCut)
        {
            // A two-entry direction always gives Normal then Flat, whether the slope is cut or
            // fill.
            if (dir.Count() == 2)
                return new List<SlopeDirection>()
                {
                    SlopeDirection.Normal,
                    SlopeDirection.Flat
                };

            // Otherwise there are four steps: cut gives Normal, Flat, Counter, Normal, while fill
            // gives Normal, Normal, Counter, Flat.
            if (isCut)
                return new List<SlopeDirection>()
                {
                    SlopeDirection.Normal,
                    SlopeDirection.Flat,
                    SlopeDirection.Counter,
                    SlopeDirection.Normal
                };
            else
                return new List<SlopeDirection>()
                {
                    SlopeDirection.Normal,
                    SlopeDirection.Normal,
                    SlopeDirection.Counter,
                    SlopeDirection.Flat
                };
        }
    }
}
