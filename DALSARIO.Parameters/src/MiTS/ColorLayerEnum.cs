/*
 * MiTS colour layer indices in blocks of four per network. Drainage takes 0 to 3, sewerage 4 to 7
 * and water reticulation 8 to 11, each in the order node, node mark, pipe, pipe mark.
 */
namespace DALSARIO.Parameters.MiTS
{
    public enum ColorLayerEnum 
    {
        DrainageNode = 0, DrainageNodeMark = 1, DrainagePipe = 2, DrainagePipeMark = 3,
        SewerageNode = 4, SewerageNodeMark = 5, SeweragePipe = 6, SeweragePipeMark = 7,
        WaterReticulationNode = 8, WaterReticulationNodeMark = 9, WaterReticulationPipe = 10, WaterReticulationPipeMark = 11,
    }

}
