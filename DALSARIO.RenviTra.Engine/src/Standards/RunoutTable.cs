/*
 * Maps a design speed to a runout value from a fixed ten-row table by linear interpolation between
 * rows. The table is built once for each instance in the constructor, and GetValue only reads it.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Geometry.Interpolation;

namespace DALSARIO.RenviTra.Engine.Standards;

public class RunoutTable
{
    private readonly LinearInterpolation _linearInterpolation;

    public RunoutTable()
    {
        // Rows run in ascending key order from 30 to 120, in steps of 10.
        List<Tuple<double, double>> tupleList = new List<Tuple<double, double>>
                {
                    new Tuple<double, double>(30, 17),
                    new Tuple<double, double>(40, 22),
                    new Tuple<double, double>(50, 28),
                    new Tuple<double, double>(60, 33),
                    new Tuple<double, double>(70, 39),
                    new Tuple<double, double>(80, 44),
                    new Tuple<double, double>(90, 50),
                    new Tuple<double, double>(100, 56),
                    new Tuple<double, double>(110, 61),
                    new Tuple<double, double>(120, 67),
                };
        // Keys outside 30..120 take the end values, e.g. 20 gives 17 and 130 gives
        // 67; 45 gives 25 by interpolation.
        _linearInterpolation = new LinearInterpolation(tupleList, LinearInterpolation.InterpolationScheme.Interpolate);
    }

    /// <summary>
    /// Passes the key straight to the interpolator and applies no rounding to the result.
    /// </summary>
    public double GetValue(double givenKey)
    {
        return _linearInterpolation.GetValue(givenKey);
    }
}
