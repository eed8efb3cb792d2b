/*
 * Holds a kerb profile's offset X, two heights and two widths as observable integers. Width and
 * Height are derived from them. The five values are serialized in an order that differs from their
 * declaration order.
 */
using DALSARIO.Library.Mvvm;
using System;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.RoadWidth.Parameters
{
    public class KerbA : ObservableObject, IKerbDimension
    {
        public KerbA()
        {
            X = 600;
            H1 = 125;
            H2 = 175;
            W1 = 200;
            W2 = 50;
        }
        public int X { get { return Get<int>(); } set { Set(value); } }
        public int H1 { get { return Get<int>(); } set { Set(value); } }
        public int H2 { get { return Get<int>(); } set { Set(value); } }
        public int W1 { get { return Get<int>(); } set { Set(value); } }
        public int W2 { get { return Get<int>(); } set { Set(value); } }

        /// <summary>
        /// Width is the sum of the three horizontal parts. With the defaults this is 600 + 200 + 50
        /// = 850.
        /// </summary>
        [Delegator(nameof(X))]
        [Delegator(nameof(W1))]
        [Delegator(nameof(W2))]
        public double Width => X + W1 + W2;
        /// <summary>
        /// Only H1 counts as the height, so the default is 125. H2 is not included.
        /// </summary>
        [Delegator(nameof(H1))]
        public double Height => H1;

        uint IMESSerializable.Version => 1;

        /// <summary>
        /// The stored order is X, W1, W2, H1, H2. Deserialize must keep this order even though the
        /// properties are declared in a different sequence.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(X);
            writer.Write(W1);
            writer.Write(W2);
            writer.Write(H1);
            writer.Write(H2);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            X = reader.ReadInt32();
            W1 = reader.ReadInt32();
            W2 = reader.ReadInt32();
            H1 = reader.ReadInt32();
            H2 = reader.ReadInt32();
        }
    }

}
