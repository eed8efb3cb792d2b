/*
 * Defines enums of node and pipe properties, each member carrying its display text in a
 * Description attribute.
 */
using DALSARIO.Networks.Data;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using System;

namespace DALSARIO.SewNet.Data.Parameters
{
    public enum NodePropertyEnum
    {
        [System.ComponentModel.Description("Ground Level")]
        GroundLevel
    }

    /// <summary>
    /// With no explicit values the members number from zero in listed order, so Mark is 0 and EndIL
    /// is 6.
    /// </summary>
    public enum PipePropertyEnum
    {
        [System.ComponentModel.Description("Mark")]
        Mark,
        [System.ComponentModel.Description("Pipe Type")]
        PipeType,
        [System.ComponentModel.Description("Diameter")]
        Diameter,
        [System.ComponentModel.Description("Length")]
        Length,
        [System.ComponentModel.Description("Slope")]
        Slope,
        [System.ComponentModel.Description("Start IL")]
        StartIL,
        [System.ComponentModel.Description("End IL")]
        EndIL
    }
}
