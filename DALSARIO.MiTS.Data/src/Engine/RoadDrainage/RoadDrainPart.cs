/*
 * A stretch of drain between two endpoints, with its geometry. The constructor registers the part
 * with both endpoints, which is how EndPoint.GetNext can link parts together.
 */
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Road.Data.Entities.RoadWidth.Parameters;

namespace DALSARIO.MiTS.Data.Engine.RoadDrainage
{
    public class RoadDrainPart
    {
        public RoadDrainPart(EndPoint from, EndPoint to, RoadGeometry geometry)
        {
            From = from;
            To = to;
            Geometry = geometry;

            From.AddNeighbour(this);
            To.AddNeighbour(this);
        }

        public EndPoint From { get; }

        public EndPoint To { get; }

        public RoadGeometry Geometry { get; }

        /// <summary>
        /// Set during grouping; true when the walk goes through the part from To to From.
        /// </summary>
        public bool Reverse { get; set; }

        public bool LeftOfRoad { get; set; }

        public IDrainDimension DrainType { get; set; }
    }
}
