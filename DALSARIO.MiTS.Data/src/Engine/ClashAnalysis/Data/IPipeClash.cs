/*
 * Describes a linear network element for clash checks. It gives the edge and its two end nodes,
 * the plan shape before and after any move, and a profile, including one for a given effective
 * width. It also gives the invert level at an offset, the height and the diameters.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.Networks.Data;

namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis.Data
{
    public interface IPipeClash : IClash
    {
        IEdge Data { get; }
        INode StartNode { get; }
        INode EndNode { get; }

        PointD Center { get; }
        string Mark { get; }

        IEnumerable<PointD> ShapeOriginal { get; }
        IEnumerable<PointD> Shape { get; }

        PolygonD Profile { get; }
        PolygonD EffectiveProfile(double effectiveWidth);
        double InvertLevelAt(double lengthOffset);
        double Height { get; }
        double OuterDiameter { get; }
        double InnerDiameter { get; }

        ClashingEntity EntityType { get; }
    }
}
