/*
 * SewNet text layer kinds, numbered implicitly from ManHole (1) to Gradient (13).
 */
namespace DALSARIO.Parameters.SewNet
{
    public enum TextLayerEnum
    {
        ManHole = 1,
        Title,
        Label,
        NumericalScale,
        Table,
        GroundLevel,
        InvertLevel,
        Distance,
        Drain,
        NodeDepth,
        Sewer,
        Pipe,
        Gradient,
    }
}
