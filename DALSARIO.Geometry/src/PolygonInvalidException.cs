/*
 * An exception for invalid polygons, with an optional message and no state beyond Exception.
 */
using System;

namespace DALSARIO.Geometry
{
    public class PolygonInvalidException : Exception
    {
        public PolygonInvalidException()
        {
        }

        public PolygonInvalidException(string exStr)
            : base(exStr)
        {
        }
    }
}
