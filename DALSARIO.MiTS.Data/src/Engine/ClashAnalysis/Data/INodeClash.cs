/*
 * Describes a round node for clash analysis: its current, original and translated centre
 * positions, outer and inner diameters, bottom level, entity type and mark.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis.Data
{
    public interface INodeClash : IClash
    {
        PointD TranslatedCenter { get; }
        PointD Position { get; }
        PointD PositionOriginal { get; }
        double OuterDiameter { get; }
        double InnerDiameter { get; }
        double BottomLevel { get; }
        ClashingEntity EntityType { get; }
        string Mark { get; }
    }
}
