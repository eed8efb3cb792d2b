/*
 * Enumerates the DraNet layer keys, grouped by what is drawn on them: coloured entities, text,
 * lines, solids and MiTS colours.
 */
namespace DALSARIO.Parameters.DraNet
{
    public enum ColorLayerEnum
    {
        Node,
        NodeMark,
        NodeMarking,
        NodeDetails,
        NodeIL,
        NodeDepth,
        Drain,
        DrainMark,
        DrainType,
        DrainSize,
        DrainFreeboard,
        DrainDimensions,
        DrainSlope,
        DrainLength,
        Catchment,
        Selection,
        Origin,
        Table,
        KeyPlanTable,
        LineConnect
    }

    public enum TextLayerEnum
    {
        Sump = 1,
        Title,
        Label,
        NumericalScale,
        Table,
        GroundLevel,
        InvertLevel,
        Distance,
        OtherElement,
        NodeDepth,
        Drain,
        Pipe,
        Sewer,
        ClashInfo,
        Gradient,
        WaterLevel
    }

    public enum LineLayerEnum
    {
        /// <summary>
        /// Numbering starts at 1. Sump and OtherElement take 5 and 6 implicitly, so the explicit
        /// Drain = 7, Pipe = 8 and Sewer = 9 continue the same sequence.
        /// </summary>
        InvertLevel = 1,
        GroundLevel,
        Table,
        LeadLine,

        Sump,
        OtherElement,
        Drain = 7,
        Pipe = 8,
        Sewer = 9
    }

    public enum SolidLayerEnum
    {
        WaterLevel
    }

    public enum ColorLayerMiTSEnum
    {
        Sewerage,
        WaterRet
    }
}
