/*
 * Carries the offset by which every survey point was moved when the position reference changed.
 */
using System;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.Data.Entities
{
    public class GPSRefChangedEventArgs : EventArgs
    {
        public Point3D OffsetPoint { get; }

        public GPSRefChangedEventArgs(Point3D offsetPoint)
        {
            OffsetPoint = offsetPoint;
        }
    }
}
