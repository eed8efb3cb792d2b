/*
 * Two MiTS colour layer choices: Drainage (0) and WaterRet (1).
 */
namespace DALSARIO.Parameters.SewNet
{
    public enum ColorLayerMiTSEnum { Drainage, WaterRet} ;
}
