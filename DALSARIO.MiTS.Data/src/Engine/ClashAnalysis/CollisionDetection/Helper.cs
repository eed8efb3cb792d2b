/*
 * Extension methods that map a point onto the outline of a rectangle or polygon profile; a
 * rectangle is first converted to a polygon.
 */
using DigitalRune.Geometry.Collisions;
using DigitalRune.Mathematics.Algebra;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using System.Linq;

namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis.CollisionDetection
{
    public static class Helper
    {
        public static PointD MapPointToProfile(this RectangleD profile,PointD point)
        {
            return profile.Rect2Poly().MapPointToProfile(point);
        }

        public static PointD MapPointToProfile(this PolygonD profile, PointD point)
        {
            if (!profile.Any()) throw new System.NotSupportedException();
           // Appending the first vertex closes the outline, so the edge from the last vertex back
           // to the first is included; an empty polygon throws above.
           return profile.Append(profile.First()).ToList().MapPointToLineSegment(point);
        }
    }
}
