/*
 * Writes a double array as its Int32 length followed by each element, and reads it back in that
 * order.
 */
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.EntitiesSerialization
{
    public static class SerializerExtension
    {
        public static void Serialize(double[] array, IMESSerializer writer)
        {
            writer.Write(array.Length);
            for(int cnt=0;cnt< array.Length;cnt++)
            {
                writer.Write(array[cnt]);
            }
        }
        /// <summary>
        /// An empty array round-trips as a length of 0. A negative stored length makes the array
        /// allocation throw.
        /// </summary>
        public static double[] Deserialize(IMESDeserializer reader)
        {
            int iLen = reader.ReadInt32();
            double[] areaArray = new double[iLen];
            for (int cnt = 0; cnt < iLen; cnt++)
            {
                areaArray[cnt] = reader.ReadDouble();
            }
            return areaArray;
        }
    }
}
