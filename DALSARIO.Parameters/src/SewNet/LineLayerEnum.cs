/*
 * SewNet line layers, numbered from 1. ManHole is set to 5 and Drain to 6, so ForceMain is 7 and
 * Pipe is 8.
 */
namespace DALSARIO.Parameters.SewNet
{
    public enum LineLayerEnum
    {
        Sewer = 1,
        GroundLevel,
        Table,
        LeadLine ,
        ManHole  = 5, 
        Drain= 6,
        ForceMain,
        Pipe,
    }
}
