/*
 * Nine pipe properties, each labelled by a Description attribute: mark, type, diameter, length,
 * velocity, flow, headloss, StartIL and EndIL, valued by position from zero.
 */
using System.ComponentModel;

namespace DALSARIO.LoopWin.Data.Parameters
{
    public enum PipePropertyEnum
    {
        [Description("Mark")]
        Mark,
        [Description("Pipe Type")]
        PipeType,
        [Description("Diameter")]
        Diameter,
        [Description("Length")]
        Length,
        [Description("Velocity")]
        Velocity,
        [Description("Flow")]
        Flow,
        [Description("Headloss")]
        Headloss,
        [Description("Start IL")]
        StartIL,
        [Description("End IL")]
        EndIL
    }
}
