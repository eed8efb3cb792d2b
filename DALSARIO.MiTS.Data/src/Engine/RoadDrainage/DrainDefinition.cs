/*
 * Immutable result describing one drain, made of its 3D point list, which side it is offset to and
 * its dimension type. DrainLine3D creates these. The list reference passed in is stored as is.
 */
using DALSARIO.Geometry;
using DALSARIO.Road.Data.Entities.RoadWidth.Parameters;

namespace DALSARIO.MiTS.Data.Engine.RoadDrainage
{
    public struct DrainDefinition
    {
        public System.Collections.Generic.List<Point3D> Points { get; }

        public bool OffsetLeft { get; }

        public IDrainDimension DrainType { get; }

        public DrainDefinition(System.Collections.Generic.List<Point3D> points, bool offsetLeft, IDrainDimension type)
        {
            this.Points = points;
            this.OffsetLeft = offsetLeft;
            DrainType = type;
        }
    }
}
