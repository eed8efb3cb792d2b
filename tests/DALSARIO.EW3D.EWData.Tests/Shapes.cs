using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.EW3D.EWData.Tests
{
    internal static class Shapes
    {
        /// <summary>
        /// A 10 x 10 square at height z, counter-clockwise from the origin; edge i gets cut ratio i + 1.
        /// </summary>
        public static Platform Square(double z = 10, bool clockwise = false)
        {
            var pts = new List<Point3D> { new Point3D(0, 0, z), new Point3D(10, 0, z), new Point3D(10, 10, z), new Point3D(0, 10, z) };
            if (clockwise)
            {
                pts.Reverse();
            }
            var ratios = Enumerable.Range(1, 4).Select(i => new CutFillRatio(i, 2, 1, AutoSlope.No, Direction.Out)).ToList();
            var slopes = Enumerable.Repeat(new AutoSlopeLimitingInfo(3, 4, 5, 2), 4).ToList();
            var walls = Enumerable.Range(0, 4).Select(i => new StartEndWallHeight()).ToList();
            return new Platform(pts, ratios, slopes, walls) { Name = "P1" };
        }

        public static T RoundTrip<T>(T source, T target) where T : IMESSerialize
        {
            using (var ms = new MemoryStream())
            {
                var writer = new BinaryWriter(ms);
                source.Serialize(writer);
                ms.Position = 0;
                target.Deserialize(new BinaryReader(ms));
                return target;
            }
        }

        /// <summary>
        /// Reads an object back from hand-written bytes, as an older version of the program wrote them.
        /// </summary>
        public static T Read<T>(T target, System.Action<BinaryWriter> write) where T : IMESSerialize
        {
            using (var ms = new MemoryStream())
            {
                write(new BinaryWriter(ms));
                ms.Position = 0;
                target.Deserialize(new BinaryReader(ms));
                return target;
            }
        }
    }
}
