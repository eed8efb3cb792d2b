/*
 * Reduces a list of catchments to two totals through selectors the caller passes in: the sum of
 * area times runoff coefficient, and the plain sum of areas. An empty list gives 0.0 for both.
 */
using System;
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2
{

    public static class CatchmentCCoeffExtension
    {
        public static Double CASumFunc(this IList<CatchmentRunoffCoefficient> Catchments, Func<CatchmentRunoffCoefficient, double> areaFunc, Func<CatchmentRunoffCoefficient, double> cFunc)
        {
            var ret = 0.0;
            // Each catchment adds a times c. For example, areas 2 and 3 with coefficients 0.5 and
            // 0.8 give 1.0 + 2.4 = 3.4.
            foreach (var Catchment in Catchments)
            {
                var a = areaFunc(Catchment);
                var c = cFunc(Catchment);
                ret += a * c;
            }

            return ret;
        }


        public static Double AreaSumFunc(this IList<CatchmentRunoffCoefficient> Catchments, Func<CatchmentRunoffCoefficient, double> areaFunc)
        {
            var ret = 0.0;
            foreach (var Catchment in Catchments)
            {
                var a = areaFunc(Catchment);
                ret += a;
            }

            return ret;
        }
    }

}
