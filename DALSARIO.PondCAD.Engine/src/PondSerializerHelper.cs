/*
 * Reads and writes pond-design data to binary streams: dictionaries keyed by enums, doubles or
 * ints, arrays, pond area providers and subcatchment area providers. Values that implement
 * IMESSerialize write and read their own bodies, while these helpers add counts, keys and, for
 * ponds, a type name that picks the class to create on load. Collection framing is left to
 * IMESSerializeHelper.Write and its Read/ReadList counterparts, so each writer here has a reader
 * that must consume the same fields in the same order and with the same types. Array lengths read
 * back are checked by ReadArrayLength before any array is allocated.
 */
using DALSARIO.PondCAD.Engine.DetPond;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.PondCAD.Engine
{
    public static class PondSerializerHelper
    {
        #region Methods

        /// <summary>
        /// Each entry is written as its enum key converted to a 32-bit integer, followed by the
        /// value's own serialized body; DeserializeDict&lt;TKey, T&gt; reads this layout back.
        /// </summary>
        public static void Serialize<T>(IDictionary<Enum, T> data, BinaryWriter writer)
        where T : IMESSerialize
        {
            IMESSerializeHelper.Write(writer, data, keyVal =>
            {
                writer.Write(Convert.ToInt32(keyVal.Key));
                keyVal.Value.Serialize(writer);
            });
        }

        /// <summary>
        /// T is created with Activator.CreateInstance, so it needs a public parameterless
        /// constructor. ToDictionary throws if two entries carry the same integer key, and the
        /// result is null when ReadList yields null.
        /// </summary>
        public static Dictionary<Enum, T> DeserializeDict<TKey, T>(BinaryReader reader)
        where TKey : Enum
        where T : IMESSerialize
        {
            var list = IMESSerializeHelper.ReadList<(Enum, T)>(reader, () =>
            {
                int type = reader.ReadInt32();
                T val = Activator.CreateInstance<T>();
                val.Deserialize(reader);
                // Only the integer is stored, so the key is rebuilt as the enum type TKey that the
                // caller names.
                return (Enum.ToObject(typeof(TKey), type) as Enum, val);
            });
            return list?.ToDictionary(keyVal => keyVal.Item1, keyVal => keyVal.Item2);
        }

        #endregion Methods

        /// <summary>
        /// The layout is a count, then for each entry the key as an int and the pond written with
        /// its type name in front (see the extension Serialize below).
        /// </summary>
        public static void Serialize(Dictionary<PondDetailingType, IPondAreaProvider> detailType, BinaryWriter writer)
        {
            writer.Write(detailType.Count);
            foreach (KeyValuePair<PondDetailingType, IPondAreaProvider> keyVal in detailType)
            {
                writer.Write((int)keyVal.Key);
                Serialize(keyVal.Value, writer);
            }
        }

        /// <summary>
        /// The target is cleared first, so after loading it holds only the stream's entries; a
        /// repeated key makes Add throw.
        /// </summary>
        public static void Deserialize(Dictionary<PondDetailingType, IPondAreaProvider> detailType, BinaryReader reader)
        {
            detailType.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                PondDetailingType detailType1 = (PondDetailingType)reader.ReadInt32();
                var pondAreaProvider = DeserializePondArea(reader);
                detailType.Add(detailType1, pondAreaProvider);
            }
        }

        /// <summary>
        /// The assembly-qualified type name goes first so that DeserializePondArea can tell which
        /// concrete class to build. The call on the next line resolves to the instance method, not
        /// back to this extension, because instance methods take precedence.
        /// </summary>
        public static void Serialize(this IPondAreaProvider pond, BinaryWriter writer)
        {
            writer.Write(pond.GetType().AssemblyQualifiedName);
            pond.Serialize(writer);
        }

        private static DetDrainPond DeserializeDetPond(BinaryReader reader)
        {
            DetDrainPond pond = new();
            // A leading uint is read and discarded before the fields, which must follow in exactly
            // this order.
            reader.ReadUInt32();

            pond.PondDepth = reader.ReadDouble();
            pond.DrainLength = reader.ReadDouble();
            pond.DrainWidth = reader.ReadDouble();
            pond.StartGL = reader.ReadDouble();
            pond.EndGL = reader.ReadDouble();
            pond.StartIL = reader.ReadDouble();
            pond.Gradient = reader.ReadInt32();
            pond.PondInvertLevel = reader.ReadDouble();

            // Each point is an (x, y) pair of doubles, hence an element size of 16 bytes for the
            // length check. For example, 10 points need 160 bytes of remaining stream.
            int pcount = ReadArrayLength(reader, 2 * sizeof(double));
            List<double> chX = new List<double>(),
                         chY = new List<double>();
            for (int i = 0; i < pcount; i++)
            {
                chX.Add(reader.ReadDouble());
                chY.Add(reader.ReadDouble());
            }
            pond.SetValues(chX.ToArray(), chY.ToArray());

            return pond;
        }

        /// <summary>
        /// Like DeserializeDetPond, this skips a leading uint and then reads the fields in a fixed
        /// order, ending with the side slope's own body.
        /// </summary>
        private static RectangularPond DeserializeRect(BinaryReader reader)
        {
            RectangularPond pond = new RectangularPond();
            reader.ReadUInt32();
            pond.Length = reader.ReadDouble();
            pond.Width = reader.ReadDouble();
            pond.PondDepth = reader.ReadDouble();
            pond.PondInvertLevel = reader.ReadDouble();
            pond.PondSideSlope.Deserialize(reader);
            return pond;
        }

        /// <summary>
        /// Each entry is a double key followed by its list, with the list's framing also handled by
        /// IMESSerializeHelper.Write; ReadDictList reads it back.
        /// </summary>
        public static void Write<T>(this BinaryWriter writer, IDictionary<double, List<T>> items) where T : IMESSerialize
        {
            IMESSerializeHelper.Write(writer, items, keyVal =>
            {
                writer.Write(keyVal.Key);
                IMESSerializeHelper.Write(writer, keyVal.Value);
            });
        }

        /// <summary>
        /// Two levels of ReadList mirror the two levels of Write: the outer one yields (key, list)
        /// pairs and the inner one builds each T via its parameterless constructor.
        /// </summary>
        public static Dictionary<double, List<T>> ReadDictList<T>(this BinaryReader reader) where T : IMESSerialize
        {
            var list = IMESSerializeHelper.ReadList<(double, List<T>)>(reader, () =>
            {
                double x = reader.ReadDouble();
                return (x, IMESSerializeHelper.ReadList<T>(reader, () =>
                {
                    T val = Activator.CreateInstance<T>();
                    val.Deserialize(reader);
                    return val;
                }));
            });
            return list?.ToDictionary(keyVal => keyVal.Item1, keyVal => keyVal.Item2);
        }

        public static void Write<T>(this BinaryWriter writer, IDictionary<double, T> items) where T : IMESSerialize
        {
            IMESSerializeHelper.Write(writer, items.ToList(), keyVal =>
            {
                writer.Write(keyVal.Key);
                keyVal.Value.Serialize(writer);
            });
        }

        public static Dictionary<double, T> ReadDict<T>(this BinaryReader reader) where T : IMESSerialize
        {
            var list = IMESSerializeHelper.ReadList<(double, T)>(reader, () =>
            {
                var x = reader.ReadDouble();
                T val = Activator.CreateInstance<T>();
                val.Deserialize(reader);
                return (x, val);
            });
            return list?.ToDictionary(keyVal => keyVal.Item1, keyVal => keyVal.Item2);
        }

        /// <summary>
        /// Only IrregularPond, DetDrainPond and RectangularPond can be rebuilt here; any other
        /// stored type name raises InvalidDataException before any of the pond's body is read.
        /// </summary>
        internal static IPondAreaProvider DeserializePondArea(BinaryReader reader)
        {
            string typeName = reader.ReadString();
            // Only the part before the first comma is compared, so assembly name and version do
            // not matter. For example, "Ns.RectangularPond, Asm, Version=..." becomes
            // "Ns.RectangularPond".
            string fullName = typeName.Split(',')[0].Trim();
            IPondAreaProvider detailDrainage = null;
            if (fullName == typeof(IrregularPond).FullName)
            {
                detailDrainage = new IrregularPond();
            }
            if (fullName == typeof(DetDrainPond).FullName)
            {
                detailDrainage = new DetDrainPond();
            }
            if (fullName == typeof(RectangularPond).FullName)
            {
                detailDrainage = new RectangularPond();
            }
            if (detailDrainage == null)
            {
                throw new InvalidDataException("Unknown pond type: " + typeName);
            }
            detailDrainage.Deserialize(reader);
            return detailDrainage;
        }

        /// <summary>
        /// Count and pairs are written inside the callback passed to IMESSerializeHelper.Write;
        /// DeserializeDictionary reads the count and the int/double pairs back.
        /// </summary>
        public static void Serialize(BinaryWriter writer, Dictionary<int, double> map)
        {
            IMESSerializeHelper.Write(writer, map, () =>
            {
                writer.Write(map.Count);
                foreach (var item in map)
                {
                    writer.Write(item.Key);
                    writer.Write(item.Value);
                }
            });
        }

        /// <summary>
        /// Writes a uint 1, then Tc, TotalArea and the pervious, impervious and custom maps.
        /// DeserializeSubCatchmentAreaProvider2 reads these back in this same order.
        /// </summary>
        public static void Serialize(BinaryWriter writer, DetPond_MSMA2.SubcatchmentAreaProvider sio)
        {
            uint Flow_Calculations_ID2 = 1;
            writer.Write(Flow_Calculations_ID2);
            writer.Write(sio.Tc);
            writer.Write(sio.TotalArea);
            Serialize(writer, sio.GetPerviousAll());
            Serialize(writer, sio.GetImperviousAll());
            Serialize(writer, sio.GetCustomAll());
        }

        public static void Serialize(BinaryWriter writer, DetPond.SubcatchmentAreaProvider sio)
        {
            uint Flow_Calculations_ID1 = 1;
            writer.Write(Flow_Calculations_ID1);
            writer.Write(sio.Tc);
            writer.Write(sio.TotalArea);
            Serialize(writer, sio.GetPerviousAll());
            Serialize(writer, sio.GetImperviousAll());
            Serialize(writer, sio.GetCustomAll());
        }

        /// <summary>
        /// A presence flag comes first, so null reads back as null while an empty array reads back
        /// as an empty array.
        /// </summary>
        public static void SerializeInt(BinaryWriter writer, int[] array)
        {
            writer.Write(array != null);
            if (array != null)
            {
                writer.Write(array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    writer.Write(array[i]);
                }
            }
        }

        /// <summary>
        /// The length is checked against the remaining bytes at 4 bytes per int before the array is
        /// allocated.
        /// </summary>
        public static int[] DeserializeInt(BinaryReader reader)
        {
            bool hasVal = reader.ReadBoolean();
            if (!hasVal)
            {
                return null;
            }
            int[] intArray = new int[ReadArrayLength(reader, sizeof(int))];
            for (int i = 0; i < intArray.Length; i++)
            {
                intArray[i] = reader.ReadInt32();
            }
            return intArray;
        }

        /// <summary>
        /// The leading uint is read without being checked, and state is not used here. The two
        /// double-array maps and the bool map must be read in the order they were written.
        /// </summary>
        public static DetPond.SubcatchmentAreaProvider DeserializeSubCatchmentAreaProvider1(BinaryReader reader, string state)
        {
            uint Flow_Calculations_ID2 = reader.ReadUInt32();
            double Tc = reader.ReadDouble();
            double TotalArea = reader.ReadDouble();
            var d = DeserializeDict(reader);
            var imp = DeserializeDict(reader);
            var cust = DeserializeDictBool(reader);
            return DetPond.SubcatchmentAreaProvider.Create(Tc, TotalArea, d, imp, cust);
        }

        public static DetPond_MSMA2.SubcatchmentAreaProvider DeserializeSubCatchmentAreaProvider2(BinaryReader reader, string state)
        {
            uint Flow_Calculations_ID1 = reader.ReadUInt32();
            double Tc = reader.ReadDouble();
            double TotalArea = reader.ReadDouble();
            var d = DeserializeDict(reader);
            var imp = DeserializeDict(reader);
            var cust = DeserializeDictBool(reader);
            // Unlike the DetPond variant, this one uses state to build the standard-duration
            // computer that the created provider receives.
            return DetPond_MSMA2.SubcatchmentAreaProvider.Create(DetPond_MSMA2.StdDuration.StdDurationComputer(state), Tc, TotalArea, d, imp, cust);
        }

        /// <summary>
        /// Writes the count, then each key with its flag; DeserializeDictBool reads the same layout
        /// inside IMESSerializeHelper.Read.
        /// </summary>
        public static void Serialize(BinaryWriter writer, IDictionary<double, bool> dictionary)
        {
            IMESSerializeHelper.Write(writer, dictionary, () =>
            {
                writer.Write(dictionary.Count);
                foreach (KeyValuePair<double, bool> kvp in dictionary)
                {
                    writer.Write(kvp.Key);
                    writer.Write(kvp.Value);
                }
            });
        }

        public static Dictionary<double, bool> DeserializeDictBool(BinaryReader reader)
        {
            var v = IMESSerializeHelper.Read(reader, () =>
            {
                Dictionary<double, bool> dict = new Dictionary<double, bool>();
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    double key = reader.ReadDouble();
                    bool val = reader.ReadBoolean();
                    dict.Add(key, val);
                }
                return dict;
            });
            return v;
        }

        /// <summary>
        /// Each value array is written as its length followed by its elements, matching
        /// DeserializeDoubleArray.
        /// </summary>
        public static void Serialize(BinaryWriter writer, IDictionary<double, double[]> dictionary)
        {
            IMESSerializeHelper.Write(writer, dictionary, () =>
            {
                writer.Write(dictionary.Count);
                foreach (KeyValuePair<double, double[]> kvp in dictionary)
                {
                    writer.Write(kvp.Key);
                    Serialize(kvp.Value, writer);
                }
            });
        }

        public static Dictionary<double, double[]> DeserializeDict(BinaryReader reader)
        {
            var v = IMESSerializeHelper.Read(reader, () =>
            {
                Dictionary<double, double[]> dict = new Dictionary<double, double[]>();
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    double key = reader.ReadDouble();
                    double[] val = DeserializeDoubleArray(reader);
                    dict.Add(key, val);
                }
                return dict;
            });
            return v;
        }

        /// <summary>
        /// The length prefix is an int, and a null array throws on fcs.Length.
        /// </summary>
        public static void Serialize(double[] fcs, BinaryWriter writer)
        {
            writer.Write(fcs.Length);
            for (int i = 0; i < fcs.Length; i++)
            {
                writer.Write(fcs[i]);
            }
        }

        public static double[] DeserializeDoubleArray(BinaryReader reader)
        {
            double[] val = new double[ReadArrayLength(reader, sizeof(double))];
            for (int i = 0; i < val.Length; i++)
            {
                val[i] = reader.ReadDouble();
            }
            return val;
        }

        /// <summary>
        /// Rejects negative lengths and, on seekable streams, lengths whose bytes exceed what
        /// remains. The product is taken as long so that it cannot overflow: 200,000,000 pairs at
        /// 16 bytes is 3.2e9, which is above int.MaxValue.
        /// </summary>
        private static int ReadArrayLength(BinaryReader reader, int elementSize)
        {
            int length = reader.ReadInt32();
            Stream stream = reader.BaseStream;
            if (length < 0 || (stream.CanSeek && (long)length * elementSize > stream.Length - stream.Position))
            {
                throw new InvalidDataException("Invalid array length: " + length);
            }
            return length;
        }

        /// <summary>
        /// Reads the count and int/double pairs that Serialize(BinaryWriter, Dictionary&lt;int,
        /// double&gt;) writes; a repeated key makes Add throw.
        /// </summary>
        public static Dictionary<int, double> DeserializeDictionary(BinaryReader reader)
        {
            var v = IMESSerializeHelper.Read(reader, () =>
            {
                Dictionary<int, double> dict = new Dictionary<int, double>();
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    int key = reader.ReadInt32();
                    double val = reader.ReadDouble();
                    dict.Add(key, val);
                }
                return dict;
            });
            return v;
        }
    }
}
