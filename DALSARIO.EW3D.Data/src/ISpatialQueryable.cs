/*
 * Covariant lookup of one item at a point, or of a range of items for a polygon.
 */
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;

namespace DALSARIO.EW3D.Data
{
    internal interface ISpatialQueryable<out T>
    {
        T At(PointD point);

        IEnumerable<T> Range(PolygonD polygon);
    }
}
