/*
 * Computes a polygon's minimum-area bounding box in native code. A clockwise polygon is first made
 * counterclockwise, then converted to a native polyline and passed to
 * CGAPIInterop.MinimumAreaBoundingBox. The returned box is converted back before the input buffer
 * is freed.
 */
using DALSARIO.Geometry;
using System.Linq;

namespace DALSARIO.CGAPINet
{
    public static class PolygonBoundingBox
    {
        public static PolygonD MinimumAreaBoundingBox(this PolygonD polygon)
        {
            var poly = polygon;
            if (polygon.Direction == PolyDirection.Clockwise)
            {
                poly = polygon.ReturnCounterClockWise();
            }

            var polylineCg = CGAPIInteropWrapper.PolygonConvertor(poly);
            var boundingBoxCg = CGAPIInterop.MinimumAreaBoundingBox(ref polylineCg);
            var result = new PolygonD(CGAPIInteropWrapper.PolygonCgConvertor(boundingBoxCg).ToList());
            CGAPIInteropWrapper.Free(polylineCg);
            return result;
        }
    }

}
