/*
 * Frustum volume h/3·(A1 + A2 + √(A1·A2)); equal areas of 100 and a height of 2 give 200.
 */
using System;

namespace DALSARIO.PondCAD.Data.Engines.VolProvider
{
    public static class VolumeCalHelper
    {
        public static double PyramidFrustrum(double topArea, double bottomArea, double height) => 
            1.0 / 3.0 * height * (topArea + bottomArea + Math.Sqrt(topArea * bottomArea));
    }
}
