/*
 * LoopWin text layer kinds, numbered implicitly from Pipe (1) to Sewer (13).
 */
namespace DALSARIO.Parameters.LoopWin
{
    public enum TextLayerEnum 
    {
        Pipe = 1, 
        Title,
        Label,
        Node,
        Table,
        GroundLevel,
        Distance,
        Accessories,
        OtherElement,
        TableText,
        Gradient,
        Drain,
        Sewer
    }
}
