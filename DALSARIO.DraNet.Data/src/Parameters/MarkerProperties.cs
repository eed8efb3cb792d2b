/*
 * Names the drain and node properties, each value carrying its display label in a Description
 * attribute. Drains offer nine choices, from mark and type through size, dimensions, slope, length
 * and levels.
 */
namespace DALSARIO.DraNet.Data.Parameters
{
    using System;
    using System.ComponentModel;
    using DALSARIO.Library.Mvvm;
    using DALSARIO.Library.Mvvm.DataStructures;
    using DALSARIO.Library.Serialization;
    using DALSARIO.Geometry;
    using DALSARIO.MiTS.Common.Data.Layers;
    using DALSARIO.MiTS.Common.Data.Parameters;
    using DALSARIO.DraNet.Data.DrainTypes;
    using DALSARIO.DraNet.Data.Materials;

    public enum DrainPropertyEnum
    {
        [Description("Mark")]
        Mark,
        [Description("Drain Type")]
        DrainType,
        [Description("Drain Size")]
        DrainSize,
        [Description("FreeBoard")]
        FreeBoard,
        [Description("Dimensions")]
        Dimensions,
        [Description("Slope")]
        Slope,
        [Description("Length")]
        Length,
        [Description("Start IL")]
        StartIL,
        [Description("End IL")]
        EndIL,
    }

    /// <summary>
    /// Nodes offer only ground level, stored as GL and labelled Ground Level.
    /// </summary>
    public enum NodePropertyEnum
    {
        [Description("Ground Level")]
        GL,
    }
}
