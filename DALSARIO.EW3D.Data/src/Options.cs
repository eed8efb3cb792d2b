/*
 * Enumerations for the analysis mode, the grid or DTM choice, and which labels to show on surveyor
 * points, combinable as bit flags.
 */
using System;

namespace DALSARIO.EW3D.Data
{
    public enum AnalysisOperation
    {
        Invalid = 0,
        Default = 1,
        AsBuilt = 2,
    }

    public enum AnalysisOptions
    {
        Grid = 1,
        DTM = 2,
        Both = Grid | DTM,
    }

    [Flags]
    public enum SurveyorPointsLabel
    {
        None = 0x00,
        Number = 0x01,
        Elevation = 0x02,
        Code = 0x04,

    }
}
