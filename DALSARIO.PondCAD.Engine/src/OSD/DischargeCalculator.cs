using System.Linq;
namespace DALSARIO.PondCAD.Engine.OSD
{
    /// <summary>
    /// Calculate peak discharge from the rainfall intensity and the
    /// area-weighted runoff coefficient
    /// </summary>
    public class DischargeCalculator :IDischargeCalculator
    {
        public double GetDischarge(double yIt, double coefficient1, double impervious, double coefficient2, double pervious)
        {
            // The two products are summed, so C carries the weights of both parts. For example,
            // 0.5*0.9 + 0.5*0.3 = 0.6.
            double C = impervious * coefficient1 + pervious * coefficient2;
            // With yIt = 200 and C = 0.6, the result is 200*0.6/360 = 0.333.
            return yIt * C/360;
        }
    }
}
