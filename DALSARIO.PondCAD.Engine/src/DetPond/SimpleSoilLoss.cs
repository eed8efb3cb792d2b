
/*
 * Initial loss is 10, and the proportional loss is 0.2 × (first argument − second), so (50, 30)
 * gives 4.
 */
namespace DALSARIO.PondCAD.Engine.DetPond
{
    public class SimpleSoilLoss : ISoilLoss
    {
        public double InitialSoilLoss => 10;

        public double CalcProportionalLoss(params double[] value)
        {
            return (value[0] - value[1]) * 0.2;
        }
    }
}
