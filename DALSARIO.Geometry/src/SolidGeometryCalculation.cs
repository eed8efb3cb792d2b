using System;

namespace DALSARIO.Geometry
{
    public static class SolidGeometryCalculation
    {
        /// <summary>
        /// function returns the volume of a pyramidal frustrum given its two polygonal base areas and its height
        /// </summary>
        /// <param name="topArea">Area of the smaller top face</param>
        /// <param name="bottomArea">Area of the larger bottom face</param>
        /// <param name="height">Perpendicular distance between the top and bottom faces</param>
        /// <returns>Volume of the frustrum</returns>
        public static double PyramidalFrustrumVolume(double topArea, double bottomArea, double height)
        {
            // The volume is calculated using the formula for a pyramidal frustrum:
            // V = (1/3) * h * (A1 + A2 + sqrt(A1 * A2))
            return (1.0 / 3.0) * height * (topArea + bottomArea + System.Math.Sqrt(topArea * bottomArea));
        }

    }
}
