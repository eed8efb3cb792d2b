/*
 * Two MiTS colour layer choices: Drainage (0) and Sewerage (1).
 */
namespace DALSARIO.Parameters.LoopWin
{
    public enum ColorLayerMiTSEnum { Drainage, Sewerage } ;
}
