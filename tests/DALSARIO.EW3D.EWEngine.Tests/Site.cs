using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.Tests
{
    /// <summary>
    /// Shared ground: a 100 x 100 terrain rising 0.1 in x (z = 0.1 x), as two triangles.
    /// </summary>
    internal static class Site
    {
        public static ElementCoordinate3D SlopingTerrain(double gradient = 0.1, double scale = 1) => ElementCoordinate3D.ConvertToElemCoord(
            new Plane3D(new Point3D(0, 0, 0), new Point3D(100 * scale, 0, 100 * scale * gradient), new Point3D(100 * scale, 100 * scale, 100 * scale * gradient)),
            new Plane3D(new Point3D(0, 0, 0), new Point3D(100 * scale, 100 * scale, 100 * scale * gradient), new Point3D(0, 100 * scale, 0)));

        /// <summary>
        /// A flat counter-clockwise rectangle platform at height z; its slopes rise or fall 3000 between 1000-wide berms.
        /// </summary>
        public static Platform Pad(double x0, double y0, double x1, double y1, double z, AutoSlope autoSlope = AutoSlope.No, double cutRatio = 1, double fillRatio = 2)
        {
            var pts = new List<Point3D> { new Point3D(x0, y0, z), new Point3D(x1, y0, z), new Point3D(x1, y1, z), new Point3D(x0, y1, z) };
            var ratios = Enumerable.Range(0, 4).Select(i => new CutFillRatio(cutRatio, fillRatio, 1, autoSlope, Direction.Out)).ToList();
            var slopes = Enumerable.Repeat(new AutoSlopeLimitingInfo(3000, 3000, 3000, 1000), 4).ToList();
            var walls = Enumerable.Range(0, 4).Select(i => new StartEndWallHeight()).ToList();
            return new Platform(pts, ratios, slopes, walls) { Name = "P" + x0 };
        }
    }
}
