// Stand-in for VectorDraw's fill settings of an entity (VectorDraw.Professional.vdObjects:
// vdHatchProperties, IvdHatchFigure): they keep what the code sets. Own code written from the callers.
using System;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace VectorDraw.Professional.vdObjects
{
    /// <summary>An entity that has a fill.</summary>
    public interface IvdHatchFigure
    {
        vdHatchProperties HatchProperties { get; set; }
    }

    public partial class vdHatchProperties : vdBaseObject, ICloneable
    {
        public vdHatchProperties() { }
        public vdHatchProperties(VdConstFill fillMode) { FillMode = fillMode; }

        public VdConstFill FillMode { get; set; }
        public vdColor FillColor { get; set; } = new vdColor();
        public vdColor FillBkColor { get; set; } = new vdColor();
        public vdColor gradientColor2 { get; set; } = new vdColor();
        public double gradientAngle { get; set; }
        public vdGdiPenStyle.GradientType gradientTypeProp { get; set; }
        public double HatchAngle { get; set; }
        public double HatchScale { get; set; } = 1.0;
        public vdBlock HatchBlock { get; set; }
        public vdImageDef HatchImage { get; set; }
        public vdHatchPattern HatchPattern { get; set; }
        public byte Solid2dTransparency { get; set; }
        public bool DrawBoundary { get; set; } = true;

        public object Clone()
        {
            var c = (vdHatchProperties)MemberwiseClone();
            c.FillColor = (vdColor)FillColor.Clone();
            c.FillBkColor = (vdColor)FillBkColor.Clone();
            c.gradientColor2 = (vdColor)gradientColor2.Clone();
            return c;
        }
    }
}
