/*
 * Stores the integer dimensions of one drain section shape and raises change notifications through
 * the inherited Get/Set property store. The type takes part in IMESSerializable as a flat run of
 * six Int32 values. Its Width is exposed to code that works only through IDrainDimension.
 */
using DALSARIO.Library.Mvvm;
using System;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.RoadWidth.Parameters
{
    public class BlockDrain : ObservableObject, IDrainDimension
    {
        /// <summary>
        /// Every new instance starts from these values. Deserialize later overwrites all six of
        /// them.
        /// </summary>
        public BlockDrain()
        {
            FreeBoard = 300;
            H1 = 600;
            H2 = 75;
            W1 = 450;
            W2 = 75;
            R = 75;
        }
        public int FreeBoard { get { return Get<int>(); } set { Set(value); } }
        public int H1 { get { return Get<int>(); } set { Set(value); } }
        public int H2 { get { return Get<int>(); } set { Set(value); } }
        public int W1 { get { return Get<int>(); } set { Set(value); } }
        public int W2 { get { return Get<int>(); } set { Set(value); } }
        public int R { get { return Get<int>(); } set { Set(value); } }

        /// <summary>
        /// Only W1 sets the width, so the defaults give 450. FreeBoard, H1, H2, W2 and R do not
        /// affect it.
        /// </summary>
        public double Width => W1;

        uint IMESSerializable.Version => 1;

        /// <summary>
        /// The write order is the stored layout. Deserialize must read the same six Int32 values in
        /// this exact order, or every field after a mismatch picks up its neighbour's value.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(FreeBoard);
            writer.Write(H1);
            writer.Write(H2);
            writer.Write(W1);
            writer.Write(W2);
            writer.Write(R);
        }

        /// <summary>
        /// The version argument is not consulted, so every stream is read as the version 1 layout.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            FreeBoard = reader.ReadInt32();
            H1 = reader.ReadInt32();
            H2 = reader.ReadInt32();
            W1 = reader.ReadInt32();
            W2 = reader.ReadInt32();
            R = reader.ReadInt32();
        }
    }
}
