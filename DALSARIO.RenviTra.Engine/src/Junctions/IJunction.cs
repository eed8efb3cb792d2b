/*
 * Defines junction hint kinds and a junction contract: ID, Mark, Location, connected roads and
 * per-element junction properties.
 */
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.RenviTra.Engine.Junctions
{
    public enum JunctionHintType
    {
        NoJunction,
        JunctionT,
        JunctionX,
    }

    public interface IJunction
    {
        string ID { get; }
        string Mark { get; set; }

        PointD Location { get; }

        IEnumerable<RoadString> GetRoads();

        IEnumerable<JunctionElement> GetJunctionProperties();
    }
}
