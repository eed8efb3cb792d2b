// Stand-in for VectorDraw's constants (VectorDraw.Professional.Constants): the enumerations that the
// code sets on figures. Own code written from the callers (the justification values are those the
// callers cast from their own constants).
using System;

namespace VectorDraw.Professional.Constants
{
    public enum VdConstHorJust { VdTextHorLeft = 0, VdTextHorRight = 2, VdTextHorCenter = 6, VdTextHorAligned = 103, VdTextHorFit = 105 }

    public enum VdConstVerJust { VdTextVerTop = 0, VdTextVerBottom = 8, VdTextVerBaseLine = 24, VdTextVerCen = 100 }

    /// <summary>Line weights in hundredths of a millimetre, or taken from the layer or the document.</summary>
    public enum VdConstLineWeight { LW_0 = 0, LW_BYLAYER = -1, LW_DEFAULT = -3 }

    [Flags]
    public enum VdConstPlineFlag { PlFlagOPEN = 0, PlFlagCLOSE = 1, PlAREAFILL = 2 }

    public enum VdConstSplineFlag { SFlagNONE = 0, SFlagSTANDARD = 1, SFlagFITTING = 2, IsSplinePoint = 3 }

    public enum VdConstFill { VdFillModeNone = 0, VdFillModeSolid = 1, VdFillModePattern = 2 }

    public enum VdConstInters { VdIntExtendThis }

    public enum VdConstImg { }

    public enum VdConstAngDir { }

    public enum VdConstSpaceMode { }

    public enum VdConstDimType { dimRotated, dimAligned, dimAngular3P, dimDiameter, dimRadial }

    public enum VdConstDimTextVerJust { tVJust_Byline, tVJust_Above }

    public enum VdConstDimTextHorRot { tHRotation_aboveDimlineHorizontal, tHRotation_aboveDimlineCenter }

    public enum VdConstDimTextMovement { }
}
