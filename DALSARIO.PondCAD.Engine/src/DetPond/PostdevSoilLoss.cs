
/*
 * Initial loss is a fixed 1.5, and the proportional loss is always 0 whatever values are passed.
 */
namespace DALSARIO.PondCAD.Engine.DetPond
{
    public class PostdevSoilLoss : ISoilLoss
    {
        public double InitialSoilLoss => 1.5;

        public double CalcProportionalLoss(params double[] value)
        {
            // Not required for postdev pond
            return 0;
        }
    }
}
