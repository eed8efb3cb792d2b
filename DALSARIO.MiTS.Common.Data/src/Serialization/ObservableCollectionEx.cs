/*
 * Copies observable collections by calling CreateClone on each item, optionally mapping each clone
 * into another item type. It also writes and reads a color as four bytes in A, R, G, B order.
 * SerializedColor wraps a color in its own versioned serializable with the same byte layout.
 */
using System;
using System.Windows.Media;
using System.Xml.Serialization;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;

namespace DALSARIO.MiTS.Common.Data.Serialization
{
    public static class SerializableExtensions
    {
        public static ObservableCollectionEx<VM> CreateClone<T, VM>(this ObservableCollectionEx<T> list, Func<T, VM> constructor) where T:IMESSerializable
        {
            var result = new ObservableCollectionEx<VM>();
            foreach(var item in list)
                result.Add(constructor(item.CreateClone()));

            return result;
        }

        public static ObservableCollectionEx<T> CreateClone<T>(this ObservableCollectionEx<T> list) where T:IMESSerializable
        {
            // The identity mapping returns each clone unchanged, so the result has the same item
            // type as the source.
            return list.CreateClone(t => t);
        }

        public static void Write(this IMESSerializer writer, Color color)
        {
            writer.Write(color.A);
            writer.Write(color.R);
            writer.Write(color.G);
            writer.Write(color.B);
        }

        public static Color ReadColor(this IMESDeserializer reader)
        {
            // C# evaluates arguments left to right, so the four ReadByte calls consume A, R, G and
            // B in the order Write produced them.
            return Color.FromArgb(reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
        }
    }

    public class SerializedColor : IMESSerializable
    {
        public Color Color { get; private set; }

        public SerializedColor()
        {
        }

        public SerializedColor(Color color)
        {
            Color = color;
        }

        uint IMESSerializable.Version { get { return 1; } }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Color.A);
            writer.Write(Color.R);
            writer.Write(Color.G);
            writer.Write(Color.B);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Color = Color.FromArgb(reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
        }
    }
}
