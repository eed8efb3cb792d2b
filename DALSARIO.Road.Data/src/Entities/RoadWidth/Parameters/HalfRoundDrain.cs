/*
 * Holds a half-round drain's free board, height and two widths as observable integers. H2 is
 * derived as half of W2, and Width comes from W1. Only the four stored integers are serialized, in
 * a fixed order.
 */
using DALSARIO.Library.Mvvm;
using System;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.RoadWidth.Parameters
{
    public class HalfRoundDrain : ObservableObject, IDrainDimension
    {
        public HalfRoundDrain()
        {
            FreeBoard = 300;
            H1 = 450;
            W1 = 450;
            W2 = 225;
        }
        public int FreeBoard { get { return Get<int>(); } set { Set(value); } }
        public int H1 { get { return Get<int>(); } set { Set(value); } }
        /// <summary>
        /// H2 has no stored value. It is always W2 / 2.0, and the division by 2.0 keeps halves: the
        /// default W2 of 225 gives 112.5 rather than 112.
        /// </summary>
        [Delegator(nameof(W2))]
        public double H2 { get { return W2 / 2.0; } }
        public int W1 { get { return Get<int>(); } set { Set(value); } }
        public int W2 { get { return Get<int>(); } set { Set(value); } }
        [Delegator(nameof(W1))]
        public double Width => W1;

        uint IMESSerializable.Version => 1;

        /// <summary>
        /// H2 is left out because it is rebuilt from W2. Deserialize must read FreeBoard, H1, W1,
        /// W2 in this order.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(FreeBoard);
            writer.Write(H1);
            writer.Write(W1);
            writer.Write(W2);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            FreeBoard = reader.ReadInt32();
            H1 = reader.ReadInt32();
            W1 = reader.ReadInt32();
            W2 = reader.ReadInt32();
        }
    }
}
