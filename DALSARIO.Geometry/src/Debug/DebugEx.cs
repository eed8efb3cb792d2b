/*
 * Debug helpers: an assert that compares two points axis by axis within a tolerance, and binary
 * save and load of polygon lists. The file holds an Int32 count followed by each polygon's own
 * serialized form, so FromFilePolygon reads back the layout that ToFile writes.
 */
using System.Collections.Generic;
using System.IO;

namespace DALSARIO.Geometry.Debug
{
    public static class DebugEx
    {
        public static void Assert(PointD pt1, PointD pt2, double tolerance, string message = "")
        {
            // Each axis is checked on its own, so the tolerance bounds X and Y separately rather
            // than the distance between the points.
            DALSARIO.Utilities.DebugEx.Assert(pt1.X, pt2.X, tolerance, message);
            DALSARIO.Utilities.DebugEx.Assert(pt1.Y, pt2.Y, tolerance, message);
        }
    }

    public static class Serialization
    {
        public static void ToFile(string fileName, List<PolygonD> polies)
        {
            using (var writer = new FileStream(fileName, FileMode.OpenOrCreate))
            {
                using (var stream = new BinaryWriter(writer))
                {
                    stream.Write(polies.Count);
                    foreach (var poly in polies)
                    {
                        poly.Serialize(stream);
                    }
                }
            }
        }

        public static List<PolygonD> FromFilePolygon(string fileName)
        {
            using (var writer = new FileStream(fileName, FileMode.Open))
            {
                using (var stream = new BinaryReader(writer))
                {
                    var list = new List<PolygonD>();
                    var count = stream.ReadInt32();
                    for (var i = 0; i < count; i++)
                    {
                        var poly = new PolygonD();
                        // The polygons share one reader, so Deserialize must consume exactly the
                        // bytes Serialize wrote, or every later polygon is read from the wrong
                        // offset.
                        poly.Deserialize(stream);

                        list.Add(poly);
                    }

                    return list;
                }
            }
        }
    }
}
