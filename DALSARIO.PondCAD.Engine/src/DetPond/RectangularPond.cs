/*
 * Gives the plan dimensions and area of a rectangular pond at a level measured up from the invert,
 * shrinking the top Length and Width inward along a fixed side slope. The slope ratio is created
 * in the constructor and cannot be replaced; it can only be read or filled in place by
 * Deserialize.
 */
using System.IO;
using DALSARIO.PondCAD.Engine.Misc;
using DALSARIO.Utilities.Interface;
namespace DALSARIO.PondCAD.Engine.DetPond
{
    /// <summary>
    /// This class provided the information needed to compute volume/storage for a rectangular pond area at specific depth (from invert level).
    /// </summary>
    public sealed class RectangularPond : IPondAreaProvider, IMESSerialize
    {
        public RectangularPond()
        {
            //only default pond side slop of 1 (Length) : 4 (Depth) is supported.
            PondSideSlope = new SideSlopeRatio { Numerator = 1, Denominator = 4 };
        }

        public double Length { get; set; }
        public double Width { get; set; }
        public SideSlopeRatio PondSideSlope { get; }
        public double PondDepth { get; set; }
        public double PondInvertLevel { get; set; }

        public double GetArea(double invLevel)
        {
            // Each side steps in by InverseRatio times the distance below the top (PondDepth -
            // invLevel), on both sides, hence the factor 2; at invLevel == PondDepth the area is
            // Length * Width. Nothing clamps the result, so a deep enough level gives negative
            // dimensions.
            var width = Width - 2 * this.PondSideSlope.InverseRatio * (this.PondDepth - invLevel);
            var length = Length - 2 * this.PondSideSlope.InverseRatio * (this.PondDepth - invLevel);
            return width * length;
        }
        public double AreaLength(double invLevel)
        {
            return Length - 2 * this.PondSideSlope.InverseRatio * (this.PondDepth - invLevel);
        }

        public double AreaWidth(double invLevel)
        {
            return Width - 2 * this.PondSideSlope.InverseRatio * (this.PondDepth - invLevel);
        }

        public void Serialize(BinaryWriter writer)
        {
            var version = 2; //superceded version 1

            writer.Write(version);
            writer.Write(Length);
            writer.Write(Width);
            writer.Write(PondDepth);
            writer.Write(PondInvertLevel);
            PondSideSlope.Serialize(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            Length = reader.ReadDouble();
            Width = reader.ReadDouble();
            PondDepth = reader.ReadDouble();
            PondInvertLevel = reader.ReadDouble();

            // Version 1 streams end before the side slope, so the constructor's default ratio
            // stays in place.
            if (version == 1)
            {
                return;
            }
            
            PondSideSlope.Deserialize(reader);
        }

        public PondDetailingType PondType => PondDetailingType.Rectangular;
    }
}
