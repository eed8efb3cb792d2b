/*
 * LoopWin colour layer indices, each given an explicit value from 0 to 18 with no gaps. Reordering
 * the members therefore leaves every number unchanged.
 */
namespace DALSARIO.Parameters.LoopWin
{
    public enum ColorLayerEnum 
    {
        Node = 0, 
        NodeMark = 1, 
        Pipe = 2,
        PipeMark = 3,
        PipeDiameter = 4,
        PipeType =5,
        PipeLength = 6,
        PipeVelocity = 7, 
        PipeCapacity = 8,
        PipeHeadLoss = 9,
        FixHead = 10,
        FixHeadMark =11, 
        Hydrant = 12,
        HydrantMark = 13, 
        Accessoties = 14,
        Selection = 15,
        Origin = 16,
        AdditionalFixHead = 17,
        AdditionalFixHeadMark = 18
    }
}
