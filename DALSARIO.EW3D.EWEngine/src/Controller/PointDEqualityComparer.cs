/*
 * Treats two points as equal when their X and Y, each rounded to NDecimal places, differ by less
 * than Epsilon.Value. The hash is built from the same rounded values.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Geometry;
namespace DALSARIO.EW3D.EWEngine.Controller
{
    public class PointDEqualityComparer : IEqualityComparer<PointD>
    {
        public int NDecimal { get; set; }
        public PointDEqualityComparer(int nDecimal)
        {
            NDecimal = nDecimal;
        }
        public bool Equals(PointD x, PointD y)
        {
            return Math.Abs(Math.Round(x.X, NDecimal) - Math.Round(y.X, NDecimal)) < Epsilon.Value &&
                    Math.Abs(Math.Round(x.Y, NDecimal) - Math.Round(y.Y, NDecimal)) < Epsilon.Value;
        }

        public int GetHashCode(PointD obj)
        {

            // Hashing the rounded coordinates means points that round to the same values land in
            // the same bucket, which lets hash-based collections compare them with Equals.
            return Math.Round(obj.X, NDecimal).GetHashCode() ^ Math.Round(obj.Y, NDecimal).GetHashCode();
        }
    }
}
