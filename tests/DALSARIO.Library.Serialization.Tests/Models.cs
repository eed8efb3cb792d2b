using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Serialization.SerializationMethods;

namespace DALSARIO.Library.Serialization.Tests
{
    /// <summary>
    /// This byte-backed enum goes through WriteEnum/ReadEnumValue, while Day uses Write/ReadEnum;
    /// each pair must match on both sides.
    /// </summary>
    public enum Shape : byte { Round, Square, Oval }

    /// <summary>A savable object that uses every kind of value the writer and reader offer.</summary>
    public class Node : IMESSerializable
    {
        public string Name;
        /// <summary>
        /// Starts as "" rather than null, so the empty string and the null Name are each checked to
        /// survive.
        /// </summary>
        public string Empty = "";
        public double Value;
        public decimal Price;
        public long Big;
        public Shape Shape;
        public System.DayOfWeek Day;
        public double? Optional;
        public byte[] Blob;
        public char Mark;
        public Node Next;
        public List<Node> Children = new List<Node>();
        public IList<int> Numbers;
        public IDictionary<string, double> Table = new Dictionary<string, double>();
        public List<(double, double, double)> Points = new List<(double, double, double)>();

        uint IMESSerializable.Version => 1;

        /// <summary>
        /// The calls carry no field names, so Deserialize must read the same fields in the same
        /// order with matching methods.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Name);
            writer.Write(Empty);
            writer.Write(Value);
            writer.Write(Price);
            writer.Write(Big);
            writer.WriteEnum(Shape);
            writer.Write(Day);
            writer.Write(Optional);
            writer.Write(Blob);
            writer.Write(Mark);
            writer.Write(Next);
            writer.Write(Children);
            writer.Write(Numbers);
            writer.Write(Table);
            // The tuples need the TupleThree factory, and Deserialize has to pass the same one to
            // ReadList.
            writer.Write(Points, new SerializationMethodFactories.TupleThree());
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Name = reader.ReadString();
            Empty = reader.ReadString();
            Value = reader.ReadDouble();
            Price = reader.ReadDecimal();
            Big = reader.ReadInt64();
            Shape = reader.ReadEnumValue<Shape>();
            Day = reader.ReadEnum<System.DayOfWeek>();
            Optional = reader.ReadDoubleNullable();
            Blob = reader.ReadByteArray();
            Mark = reader.ReadChar();
            Next = reader.ReadObject<Node>();
            // Children and Table are filled in place, into the instances created by the
            // initializers; Numbers is replaced by a new list.
            reader.ReadListIntoCollection(Children);
            Numbers = reader.ReadList<int>();
            reader.ReadDictionary(Table, null);
            Points = reader.ReadList<(double, double, double)>(new SerializationMethodFactories.TupleThree()).ToList();
        }
    }

    /// <summary>Base level whose version can be changed between writing and reading.</summary>
    public class Base : IMESSerializable
    {
        /// <summary>
        /// Static and writable so a test can write at one version and read at another; tests must
        /// put it back to 2.
        /// </summary>
        public static uint CurrentVersion = 2;
        public int A;
        public string AddedInVersion2;
        public uint ReadBaseVersion;

        uint IMESSerializable.Version => CurrentVersion;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(A);
            // The field exists only from version 2 on, so version 1 data never contains it.
            if (CurrentVersion >= 2) writer.Write(AddedInVersion2);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            ReadBaseVersion = version;
            A = reader.ReadInt32();
            // The guard uses the version stored with the data, not CurrentVersion, so older data
            // still reads.
            if (version >= 2) AddedInVersion2 = reader.ReadString();
        }
    }

    /// <summary>
    /// Re-implementing the interface gives this level its own version and methods. The serializer
    /// runs both levels, so A comes from Base's Serialize and B from this one.
    /// </summary>
    public class Derived : Base, IMESSerializable
    {
        public string B;
        public uint ReadDerivedVersion;

        uint IMESSerializable.Version => 3;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(B);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            ReadDerivedVersion = version;
            B = reader.ReadString();
        }
    }

    /// <summary>The name a type had in older files, and the one it has now.</summary>
    public class OldPoint : IMESSerializable
    {
        public double X;
        uint IMESSerializable.Version => 1;
        void IMESSerializable.Serialize(IMESSerializer writer) => writer.Write(X);
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version) => X = reader.ReadDouble();
    }

    public class NewPoint : IMESSerializable
    {
        public double X;
        uint IMESSerializable.Version => 1;
        void IMESSerializable.Serialize(IMESSerializer writer) => writer.Write(X);
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version) => X = reader.ReadDouble();
    }

    /// <summary>Implements the contract with overridable methods, which the serializer refuses.</summary>
    public class VirtualNode : IMESSerializable
    {
        /// <summary>
        /// Public virtual members implement the interface implicitly; the serializer refuses this
        /// with NotSupportedException.
        /// </summary>
        public virtual uint Version => 1;
        public virtual void Serialize(IMESSerializer writer) { }
        public virtual void Deserialize(IMESDeserializer reader, uint version) { }
    }

    /// <summary>Plain settings object for the property-by-property copy.</summary>
    public class Settings
    {
        public int Count { get; set; }
        public string Label { get; set; }
        public Settings Child { get; set; }
        /// <summary>
        /// Pre-created so ShallowCopyFrom can update the existing list and its items in place.
        /// </summary>
        public List<Settings> Items { get; set; } = new List<Settings>();
    }
}
