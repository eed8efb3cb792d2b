/*
 * MiTS layer kinds, numbered explicitly from Drain (0) to ContourLine (8).
 */
namespace DALSARIO.Parameters.MiTS
{
    public enum LayerEnum
    {
        Drain = 0,
        WaterPipe = 1,
        SewerPipe = 2,
        Ground = 3,
        Platform = 4,
        Road = 5,
        Wall = 6,
        Pond = 7,
        ContourLine = 8,
    }
}
