/*
 * Holds a V-shaped drain's free board, height and two widths as observable integers with defaults,
 * serialized in a fixed order.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System;

namespace DALSARIO.Road.Data.Entities.RoadWidth.Parameters
{
    public class VShapeDrain : ObservableObject, IDrainDimension, IMESSerializable
    {
        public VShapeDrain()
        {
            FreeBoard = 100;
            H = 150;

            W1 = 75;
            W2 = 75;

        }

        public int FreeBoard { get => Get<int>(); set => Set(value); }

        public int H { get => Get<int>(); set => Set(value); }

        public int W1 { get => Get<int>(); set => Set(value); }

        public int W2 { get => Get<int>(); set => Set(value); }

        /// <summary>
        /// Both side widths are added; with the defaults, 75 + 75 = 150.
        /// </summary>
        [Delegator(nameof(W1))]
        [Delegator(nameof(W2))]
        public double Width { get { return W1 + W2; } }

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(FreeBoard);
            writer.Write(H);
            writer.Write(W1);
            writer.Write(W2);
        }

        /// <summary>
        /// Fields are read in the order Serialize writes them, and the version is not checked.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            FreeBoard = reader.ReadInt32();
            H = reader.ReadInt32();

            W1 = reader.ReadInt32();
            W2 = reader.ReadInt32();
        }
    }
}
