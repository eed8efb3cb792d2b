/*
 * Computes the friction slope that Manning's equation gives for a velocity, from flow area, wetted
 * perimeter and a Manning coefficient. SolutionState is always Converge because the result is
 * direct, with no iteration.
 */
using System;
using DALSARIO.Geometry.EquationSolver;
using DALSARIO.NodeBranchCompute.GradientCompute;


namespace DALSARIO.Dranet.DranetEngine.GradientCompute
{
    public class ManningGradient : IGradientCompute
    {
        public SolutionCondition SolutionState => SolutionCondition.Converge;
        public double ManningCoefficient { get; set; }

        public ManningGradient(double wettedPerimeter, double flowArea, double manCofficient)
        {
            CrossSectionArea = flowArea;
            WettedPerimeter = wettedPerimeter;
            ManningCoefficient = manCofficient;
        }
        public double CrossSectionArea { get; set; }
        public double WettedPerimeter { get; set; }
        /// <summary>
        /// This is the hydraulic radius, recomputed on each read. A zero perimeter gives Infinity,
        /// or NaN when the area is also zero.
        /// </summary>
        public double R => CrossSectionArea / WettedPerimeter;

        public double ComputeGradient(double velocity)
        {
            //reference: V=(R^(2/3))i^(1/2)/n)
            var pow2_3 = Math.Pow(R, 2.0 / 3.0);
            // The equation is solved for i, giving i = (n·V / R^(2/3))². With n = 0.013, V = 1 and
            // R = 1, i = 0.000169.
            return Math.Pow(ManningCoefficient * velocity / pow2_3, 2);
        }
    }
}
