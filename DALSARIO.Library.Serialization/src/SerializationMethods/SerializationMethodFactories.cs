/*
 * Reader and writer pairs for tuples of doubles and for lists of such tuples. Each tuple class
 * writes its items in order as doubles and reads them back in the same order. Each list class
 * casts the object to its list type and leaves element encoding to the matching tuple class,
 * through the writer's list Write and the reader's ReadList. Writing and reading must keep the
 * same item order, or values come back swapped.
 */
using System;
using System.Collections.Generic;

namespace DALSARIO.Library.Serialization.SerializationMethods
{
    public static class SerializationMethodFactories
    {
        public class TupleThreeList : ISerializationMethod, IDeserializationMethod
        {
            public void Serialize(IMESSerializer writer, object obj)
            {
                // The cast throws InvalidCastException if obj is any other type; a null obj casts
                // to null and is passed on unchanged.
                var tupleList = (List<(double, double, double)>)obj;

                writer.Write(tupleList, new TupleThree());
            }

            public object Deserialize(IMESDeserializer reader)
            {
                // Element decoding goes to TupleThree, the same class that encoded the elements in
                // Serialize.
                return reader.ReadList<(double, double, double)>(new TupleThree());
            }
        }

        public class TupleFourList : ISerializationMethod, IDeserializationMethod
        {
            public void Serialize(IMESSerializer writer, object obj)
            {
                var tupleList = (List<(double, double, double, double)>)obj;

                // Elements are encoded by TupleFour, four doubles each.
                writer.Write(tupleList, new TupleFour());
            }

            public object Deserialize(IMESDeserializer reader)
            {
                return reader.ReadList<(double, double, double, double)>(new TupleFour());
            }
        }

        public class TupleFour : ISerializationMethod, IDeserializationMethod
        {
            public void Serialize(IMESSerializer writer, object obj)
            {
                // Nothing at all is written when obj is not a ValueTuple of four doubles.
                if (obj is ValueTuple<double, double, double, double>)
                {
                    var t = ((double, double, double, double))obj;
                    writer.Write(t.Item1);
                    writer.Write(t.Item2);
                    writer.Write(t.Item3);
                    writer.Write(t.Item4);
                }
            }

            public object Deserialize(IMESDeserializer reader)
            {
                // C# evaluates tuple elements left to right, so Item1 gets the first double read,
                // which matches the write order. Example: (1, 2, 3, 4) is written as 1, 2, 3, 4
                // and read back unchanged.
                return (reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble());
            }
        }

        public class TupleThree : ISerializationMethod, IDeserializationMethod
        {
            public void Serialize(IMESSerializer writer, object obj)
            {
                // Writes only when obj is a ValueTuple of exactly three doubles; for anything else
                // nothing is written.
                if (obj is ValueTuple<double, double, double>)
                {
                    var t = ((double, double, double))obj;
                    writer.Write(t.Item1);
                    writer.Write(t.Item2);
                    writer.Write(t.Item3);
                }
            }

            public object Deserialize(IMESDeserializer reader)
            {
                // Left-to-right evaluation fills Item1 to Item3 in the order Serialize wrote them.
                return (reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble());
            }
        }

        public class TupleDoubleList : ISerializationMethod, IDeserializationMethod
        {
            public void Serialize(IMESSerializer writer, object obj)
            {
                var tupleList = (List<(double, double)>)obj;

                writer.Write(tupleList, new TupleDouble());
            }

            public object Deserialize(IMESDeserializer reader)
            {
                // Element decoding goes to TupleDouble, the same class that encoded the elements
                // in Serialize.
                return reader.ReadList<(double, double)>(new TupleDouble());
            }
        }

        public class TupleDouble : ISerializationMethod, IDeserializationMethod
        {
            public void Serialize(IMESSerializer writer, object obj)
            {
                // Item1 is written before Item2; any other type writes nothing.
                if (obj is ValueTuple<double, double>)
                {
                    var t = ((double, double))obj;
                    writer.Write(t.Item1);
                    writer.Write(t.Item2);
                }
            }

            public object Deserialize(IMESDeserializer reader)
            {
                // Returns a boxed (double, double), read in the same order Serialize wrote it.
                return (reader.ReadDouble(), reader.ReadDouble());
            }
        }
    }
}
