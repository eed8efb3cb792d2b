/*
 * Holds the free board, height and width of a rectangular drain section as observable integers. It
 * writes and reads them as three Int32 values in a fixed order, and exposes W as its Width.
 */
using DALSARIO.Library.Mvvm;
using System;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.RoadWidth.Parameters
{
    public class BoxDrain : ObservableObject, IDrainDimension
    {
        public BoxDrain()
        {
            FreeBoard = 50;
            H = 600;
            W = 300;
        }
        public int FreeBoard { get { return Get<int>(); } set { Set(value); } }
        public int H { get { return Get<int>(); } set { Set(value); } }
        public int W { get { return Get<int>(); } set { Set(value); } }

        /// <summary>
        /// W is returned as a double, so the defaults give 300.0.
        /// </summary>
        public double Width => W;

        uint IMESSerializable.Version => 1;

        /// <summary>
        /// The order FreeBoard, H, W must stay the same in Deserialize.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(FreeBoard);
            writer.Write(H);
            writer.Write(W);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            FreeBoard = reader.ReadInt32();
            H = reader.ReadInt32();
            W = reader.ReadInt32();
        }
    }
}
