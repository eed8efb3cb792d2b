/*
 * EW3D text layer kinds, numbered from 1. PlatformMark keeps value 1 under its Obsolete attribute.
 * Removing it would renumber every later member, because TableText has no explicit value and would
 * drop from 2 to 0.
 */
using System;

namespace DALSARIO.Parameters.EW3D
{
    public enum TextLayerEnum 
    {
        [Obsolete("use Platform instead. Maintained only because I afraid it will break deserialization ( I don't know)")]
        PlatformMark = 1,
        /// <summary>
        /// Each member from here on runs on implicitly from 1, so TableText is 2, Platform is 16
        /// and TopSoilArea is 27.
        /// </summary>
        TableText,
        Cut,
        Title,
        WarningMsg,
        TableLabel,
        ScaleTxt,
        Fill,
        Axis,
        Gradient,
        Dimension,
        Drains,
        Sewers,
        Pipes,
        LegendLayout,
        Platform,
        TopSoil,
        CutFillArea,
        DimensionPlatform,
        FillAreaLabel,
        LegendText,
        PairLabel,
        PlatformSlope,
        SectionTitle,
        Text,
        TextLevel,
        TopSoilArea,
    }
}
