/*
 * Pairs writer and reader helpers for the binary project format, covering collections, nullable
 * doubles, detailing data and pond area providers. Collections are written as an int count
 * followed by their items. Each reader must consume exactly the sequence of values its writer
 * produced, because nothing in the stream marks field boundaries. Pond providers carry their
 * assembly-qualified type name and a uint version so DeserializePondArea can pick the right
 * reader.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.DetPond;
using DALSARIO.PondCAD.Engine.Misc;
using DALSARIO.PondCAD.Project;
using DALSARIO.PondCAD.Project.OSD;
using System;
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Data.EntitiesSerialization
{
    public static class PCSerializerHelper
    {
        /// <summary>
        /// Writes the count, then each appliance's four fields as Serialize(water) lays them out.
        /// </summary>
        public static void Serialize(this IList<WaterUsagePerAppliance> waterList,
            IMESSerializer writer)
        {
            writer.Write(waterList.Count);
            foreach (WaterUsagePerAppliance water in waterList)
                Serialize(water, writer);
        }

        public static void Serialize(WaterUsagePerAppliance water,
            IMESSerializer writer)
        {
            writer.Write(water.Appliance);
            writer.Write(water.AvgWaterUsed);
            writer.Write(water.Frequency);
            writer.Write(water.Unit);
        }

        /// <summary>
        /// Clears the list first, so reading replaces rather than appends; fields are read as
        /// Appliance, AvgWaterUsed, Frequency, Unit, matching the writer.
        /// </summary>
        public static void Deserialize(this IList<WaterUsagePerAppliance> waterList,
            IMESDeserializer reader)
        {
            waterList.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
                waterList.Add(Deserialize(reader));
        }

        public static WaterUsagePerAppliance Deserialize(IMESDeserializer reader)
        {
            return new WaterUsagePerAppliance()
            {
                Appliance = reader.ReadString(),
                AvgWaterUsed = reader.ReadDouble(),
                Frequency = reader.ReadDouble(),
                Unit = reader.ReadString()
            };
        }

        /// <summary>
        /// The array is length-prefixed, and DeserializeIntList reads it back by allocating an
        /// array of the stored length; an empty array writes only the count 0.
        /// </summary>
        public static void Serialize(int[] list, IMESSerializer writer)
        {
            writer.Write(list.Length);
            for (int i = 0; i < list.Length; i++)
                writer.Write(list[i]);
        }

        public static int[] DeserializeIntList(this IMESDeserializer reader)
        {
            int[] iL = new int[reader.ReadInt32()];
            for (int i = 0; i < iL.Length; i++)
                iL[i] = reader.ReadInt32();

            return iL;
        }

        /// <summary>
        /// Entries are written in the dictionary's enumeration order; DeserializeDict2 reads them
        /// back into a new dictionary, whose Add throws on a repeated key.
        /// </summary>
        public static void Serialize(IDictionary<double, bool> dictionary, IMESSerializer writer)
        {
            writer.Write(dictionary.Count);
            foreach (var item in dictionary)
            {
                writer.Write(item.Key);
                writer.Write(item.Value);
            }
        }

        public static Dictionary<double, bool> DeserializeDict2(IMESDeserializer reader)
        {
            var dict = new Dictionary<double, bool>();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                double key = reader.ReadDouble();
                bool value = reader.ReadBoolean();
                dict.Add(key, value);
            }
            return dict;
        }

        /// <summary>
        /// Each value is a nested length-prefixed double array, so an entry with key 1.5 and value
        /// {2, 3} writes 1.5, 2, 2, 3.
        /// </summary>
        public static void Serialize(IDictionary<double, double[]> dictionary, IMESSerializer writer)
        {
            writer.Write(dictionary.Count);
            foreach (var item in dictionary)
            {
                writer.Write(item.Key);
                Serialize(item.Value, writer);
            }
        }

        public static Dictionary<double, double[]> DeserializeDict(IMESDeserializer reader)
        {
            var dict = new Dictionary<double, double[]>();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                double key = reader.ReadDouble();
                double[] value = DeserializeDoubleArray(reader);
                dict.Add(key, value);
            }
            return dict;
        }

        /// <summary>
        /// Used by the dictionary writer above; DeserializeDoubleArray is its reader.
        /// </summary>
        public static void Serialize(this double[] fcs, IMESSerializer writer)
        {
            writer.Write(fcs.Length);
            for (int i = 0; i < fcs.Length; i++)
                writer.Write(fcs[i]);
        }

        public static void Serialize(bool[] pts, IMESSerializer writer)
        {
            writer.Write(pts.Length);
            for (int i = 0; i < pts.Length; i++)
                writer.Write(pts[i]);
        }

        public static bool[] DeserializeBoolArray(this IMESDeserializer reader)
        {
            bool[] list = new bool[reader.ReadInt32()];
            for (int i = 0; i < list.Length; i++)
                list[i] = reader.ReadBoolean();

            return list;
        }

        public static double[] DeserializeDoubleArray(this IMESDeserializer reader)
        {
            double[] list = new double[reader.ReadInt32()];
            for (int i = 0; i < list.Length; i++)
                list[i] = reader.ReadDouble();

            return list;
        }

        /// <summary>
        /// Writes a presence flag, and the value only when present: null writes false, and 2.5
        /// writes true then 2.5. DeserializeNullDouble reads the flag first and reads a double only
        /// when it is true.
        /// </summary>
        public static void Serialize(this double? nullableDouble, IMESSerializer writer)
        {
            writer.Write(nullableDouble.HasValue);
            if (nullableDouble.HasValue)
                writer.Write(nullableDouble.Value);
        }

        public static double? DeserializeNullDouble(this IMESDeserializer reader)
        {
            return reader.ReadBoolean() ? reader.ReadDouble() : default(double?);
        }

        /// <summary>
        /// Writes Diameter then Length; the Deserialize below fills an existing object in the same
        /// order.
        /// </summary>
        public static void Serialize(this CircularPipeDetailingData prj, IMESSerializer writer)
        {
            writer.Write(prj.Diameter);
            writer.Write(prj.Length);
        }

        public static void Deserialize(this CircularPipeDetailingData prj, IMESDeserializer reader)
        {
            prj.Diameter = reader.ReadDouble();
            prj.Length = reader.ReadDouble();
        }

        /// <summary>
        /// Six values in fixed order; the reader takes Gradient back with ReadInt32, so the Write
        /// overload Gradient selects here must produce a 32-bit integer.
        /// </summary>
        public static void Serialize(this DrainDetailingData prj, IMESSerializer writer)
        {
            writer.Write(prj.TDLStart);
            writer.Write(prj.TDLEnd);
            writer.Write(prj.ILStart);
            writer.Write(prj.Gradient);
            writer.Write(prj.DrainLength);
            writer.Write(prj.DrainWidth);
        }

        public static void Deserialize(this DrainDetailingData prj, IMESDeserializer reader)
        {
            prj.TDLStart = reader.ReadDouble();
            prj.TDLEnd = reader.ReadDouble();
            prj.ILStart = reader.ReadDouble();
            prj.Gradient = reader.ReadInt32();
            prj.DrainLength = reader.ReadDouble();
            prj.DrainWidth = reader.ReadDouble();
        }

        /// <summary>
        /// Writes int keys and double values in enumeration order; the Deserialize extension clears
        /// the target dictionary before refilling it.
        /// </summary>
        public static void Serialize(Dictionary<int, double> ssrai, IMESSerializer writer)
        {
            writer.Write(ssrai.Count);
            foreach (KeyValuePair<int, double> kvp in ssrai)
            {
                writer.Write(kvp.Key);
                writer.Write(kvp.Value);
            }
        }

        public static void Deserialize(this Dictionary<int, double> ssari, IMESDeserializer reader)
        {
            ssari.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                int key = reader.ReadInt32();
                double value = reader.ReadDouble();
                ssari.Add(key, value);
            }
        }

        #region Pond

        /// <summary>
        /// Each entry is the enum key, followed by a pond block that starts with the pond's
        /// assembly-qualified type name, which DeserializePondArea uses to choose a reader.
        /// </summary>
        internal static void Serialize(Dictionary<PondDetailingType, IPondAreaProvider> detailType,
            IMESSerializer writer)
        {
            writer.Write(detailType.Count);
            foreach (KeyValuePair<PondDetailingType, IPondAreaProvider> kvp in detailType)
            {
                writer.Write(kvp.Key);
                Serialize(kvp.Value, writer);
            }
        }

        /// <summary>
        /// Clears the dictionary so its contents are replaced; ReadEnum must match how writer.Write
        /// encoded the enum key.
        /// </summary>
        internal static void Deserialize(this Dictionary<PondDetailingType, IPondAreaProvider> detailType,
            IMESDeserializer reader)
        {
            detailType.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                PondDetailingType key = reader.ReadEnum<PondDetailingType>();
                IPondAreaProvider value = DeserializePondArea(reader);
                detailType.Add(key, value);
            }
        }

        /// <summary>
        /// The type name is written before the body so the reader can pick a format. The is checks
        /// are independent, so a pond that matches none of the three writes only its name.
        /// </summary>
        static void Serialize(this IPondAreaProvider pond, IMESSerializer writer)
        {
            writer.Write(pond.GetType().AssemblyQualifiedName.ToString());

            if (pond is IrregularPond)
            {
                Serialize((IrregularPond)pond, writer);
            }

            if (pond is DetDrainPond)
            {
                Serialize((DetDrainPond)pond, writer);
            }

            if (pond is RectangularPond)
            {
                Serialize((RectangularPond)pond, writer);
            }
        }

        /// <summary>
        /// A branch is taken when the stored type is the listed class or one of its bases, checked
        /// in the order irregular, drain, rectangular; any other type throws
        /// NotImplementedException.
        /// </summary>
        internal static IPondAreaProvider DeserializePondArea(IMESDeserializer reader)
        {
            Type type = Type.GetType(reader.ReadString());
            if (type.IsAssignableFrom(typeof(IrregularPond)))
            {
                return DeserializeIrregular(reader);
            }
            if (type.IsAssignableFrom(typeof(DetDrainPond)))
            {
                return DeserializeDetPond(reader);
            }
            if (type.IsAssignableFrom(typeof(RectangularPond)))
            {
                return DeserializeRect(reader);
            }
            throw new NotImplementedException();
        }

        /// <summary>
        /// Layout is version 1, PondDepth, PondInvertLevel, Count, then Count interleaved depth and
        /// area pairs; two levels write 1, depth, invert, 2, d0, a0, d1, a1.
        /// </summary>
        static void Serialize(IrregularPond pond, IMESSerializer writer)
        {
            uint version = 1;
            writer.Write(version);

            writer.Write(pond.PondDepth);
            writer.Write(pond.PondInvertLevel);
            writer.Write(pond.Count);
            for (int i = 0; i < pond.Count; i++)
            {
                writer.Write(pond.Depths[i]);
                writer.Write(pond.Areas[i]);
            }
        }

        /// <summary>
        /// Reads past the version, rebuilds the parallel depth and area arrays from the interleaved
        /// pairs, and passes both to SetValues together.
        /// </summary>
        static IrregularPond DeserializeIrregular(IMESDeserializer reader)
        {
            var pond = new IrregularPond();

            reader.ReadUInt32();
            pond.PondDepth = reader.ReadDouble();
            pond.PondInvertLevel = reader.ReadDouble();
            int cnt = reader.ReadInt32();
            double[] depth = new double[cnt];
            double[] areas = new double[cnt];
            for (int i = 0; i < cnt; i++)
            {
                depth[i] = reader.ReadDouble();
                areas[i] = reader.ReadDouble();
            }
            pond.SetValues(depth, areas);
            return pond;
        }

        /// <summary>
        /// Uses the same pair layout as the irregular pond, preceded by the drain geometry; the
        /// reader below must follow this exact field order.
        /// </summary>
        static void Serialize(DetDrainPond pond, IMESSerializer writer)
        {
            uint version = 1;
            writer.Write(version);

            writer.Write(pond.PondDepth);
            writer.Write(pond.DrainLength);
            writer.Write(pond.DrainWidth);
            writer.Write(pond.StartGL);
            writer.Write(pond.EndGL);
            writer.Write(pond.StartIL);
            writer.Write(pond.Gradient);
            writer.Write(pond.PondInvertLevel);
            writer.Write(pond.Count);
            for (int i = 0; i < pond.Count; i++)
            {
                writer.Write(pond.Depths[i]);
                writer.Write(pond.Areas[i]);
            }
        }

        static DetDrainPond DeserializeDetPond(IMESDeserializer reader)
        {
            var pond = new DetDrainPond();

            reader.ReadUInt32();
            pond.PondDepth = reader.ReadDouble();
            pond.DrainLength = reader.ReadDouble();
            pond.DrainWidth = reader.ReadDouble();
            pond.StartGL = reader.ReadDouble();
            pond.EndGL = reader.ReadDouble();
            pond.StartIL = reader.ReadDouble();
            // Gradient is read as a 32-bit integer, as in DrainDetailingData's reader.
            pond.Gradient = reader.ReadInt32();
            pond.PondInvertLevel = reader.ReadDouble();
            int cnt = reader.ReadInt32();
            var depth = new List<double>();
            var areas = new List<double>();
            for (int i = 0; i < cnt; i++)
            {
                depth.Add(reader.ReadDouble());
                areas.Add(reader.ReadDouble());
            }
            pond.SetValues(depth.ToArray(), areas.ToArray());

            return pond;
        }

        /// <summary>
        /// The side slope follows as its own versioned block, so the stream holds two version
        /// numbers for this pond.
        /// </summary>
        static void Serialize(RectangularPond pond, IMESSerializer writer)
        {
            uint version = 1;
            writer.Write(version);

            writer.Write(pond.Length);
            writer.Write(pond.Width);
            writer.Write(pond.PondDepth);
            writer.Write(pond.PondInvertLevel);
            Serialize(pond.PondSideSlope, writer);
        }

        static RectangularPond DeserializeRect(IMESDeserializer reader)
        {
            var pond = new RectangularPond();
            reader.ReadUInt32();
            pond.Length = reader.ReadDouble();
            pond.Width = reader.ReadDouble();
            pond.PondDepth = reader.ReadDouble();
            pond.PondInvertLevel = reader.ReadDouble();
            // Fills the ratio object the new pond already holds instead of assigning one, so
            // RectangularPond must create PondSideSlope in its constructor.
            Deserialize(pond.PondSideSlope, reader);
            return pond;
        }

        /// <summary>
        /// Writes version 1, then Numerator and Denominator as doubles; the reader skips the
        /// version and sets both on the existing instance.
        /// </summary>
        internal static void Serialize(this SideSlopeRatio sideSlope, IMESSerializer writer)
        {
            uint version = 1;
            writer.Write(version);

            writer.Write(sideSlope.Numerator);
            writer.Write(sideSlope.Denominator);
        }

        internal static void Deserialize(this SideSlopeRatio ratio, IMESDeserializer reader)
        {
            reader.ReadUInt32();
            ratio.Numerator = reader.ReadDouble();
            ratio.Denominator = reader.ReadDouble();
        }

        #endregion Pond
    }
}
