/*
 * Extends CompositePlane with StartBound and EndBound lines that limit the plane at each end. The
 * two constructors forward every argument to the base unchanged. They differ only in taking either
 * a single PointersDirection shared by all ray starting points or a list holding one direction per
 * point.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutV2
{
    internal class BoundedCompositePlane : CompositePlane
    {
        public BoundedCompositePlane(List<Point3D> rayStartingPoints, PointersDirection directionalPointers,
            PointersDirection startPointerDirection, PointersDirection endPointerDirection, int lineIndex,
            bool includeStartNormalVector, bool includeEndNormalVector, int prevLineIndex, int nextLineIndex) : base(
            rayStartingPoints, directionalPointers, startPointerDirection, endPointerDirection, lineIndex,
            includeStartNormalVector, includeEndNormalVector, prevLineIndex, nextLineIndex)
        {
        }

        public BoundedCompositePlane(List<Point3D> rayStartingPoints, List<PointersDirection> directionalPointers,
            PointersDirection startPointerDirection, PointersDirection endPointerDirection, int lineIndex,
            bool includeStartNormalVector, bool includeEndNormalVector, int prevLineIndex, int nextLineIndex) : base(
            rayStartingPoints, directionalPointers, startPointerDirection, endPointerDirection, lineIndex,
            includeStartNormalVector, includeEndNormalVector, prevLineIndex, nextLineIndex)
        {
        }

        /// <summary>
        /// Neither constructor sets these; CompositePlaneCreator assigns both right after
        /// construction.
        /// </summary>
        public LineD StartBound { get; set; }
        public LineD EndBound { get; set; }

        static PointerDirection FooDirection = new PointerDirection(new Point3D(1, 0, 0), 10);
    }
}
