using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWData.MidPoints
{
    /// <summary>The kind of building pad in the older project format; kept as its number.</summary>
    public enum PadType : byte
    {
    }

    /// <summary>A building pad and its garage in the older project format.</summary>
    public class BuildingLayout
    {
        /// <summary>
        /// PadType declares no members here either, so Type is the raw byte; it matches the
        /// byte-based PadType of Building.
        /// </summary>
        public PadType Type { get; set; }
        public bool IsChange { get; set; }
        public bool IsDrain { get; set; }
        public bool IsSlopeCalc { get; set; }
        public bool HasGaragePad { get; set; }
        public bool HasAbsGradeElevation { get; set; }
        /// <summary>
        /// Null until set. The properties match Building one for one.
        /// </summary>
        public PolygonD FootPrint { get; set; }
        public bool HasElevation { get; set; }
        public double Elevation { get; set; }
        public double LengthHalfWidthMargin { get; set; }
        public double BuildingToMargin { get; set; }
        public double DrainOfPad { get; set; }
        public double GarageAreaMargin { get; set; }
        public double GarageDepth { get; set; }
        public double GarageElevationDecreaseLength { get; set; }
        public double GarageFloorElevDecrease { get; set; }
        public double GarageLength { get; set; }
        public bool HasSetBack { get; set; }
        public double PadConstHeight { get; set; }
        public double PadDwellELevMargin { get; set; }
        public double PadSetbackDepth { get; set; }
        public double PadSlope1InHorizontal { get; set; }
        public double PadSlope2InVertical { get; set; }
        public double PadSlope { get; set; }
    }
}
