/*
 * Writes a list of 3D polygons to a binary file with type information and reads it back in the
 * same form. Serialize creates the file or overwrites it. Deserialize expects a file written by
 * Serialize and throws if the path does not exist.
 */
using DALSARIO.Geometry;
using DALSARIO.Utilities;
using System.Collections.Generic;
using System.IO;

namespace DALSARIO.EW3D.EWEngine
{
    public static class SimplePolygonListSerializer
    {
        public static void Serialize(string filePath, List<Polygon3D> poly3D)
        {
            using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
            {
                poly3D.SerializeWithTypes(new BinaryWriter(fileStream));
            }
        }

        public static List<Polygon3D> Deserialize(string filePath)
        {
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open))
            {
                return new BinaryReader(fileStream).DeserializeListWithTypes<Polygon3D>();
            }
        }
    }
}
