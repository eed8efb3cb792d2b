/*
 * Holds the dimensions of a kerb profile as integer observable properties, with default values set
 * in the constructor. Width and Height are computed from those properties. Serialize and
 * Deserialize use the same fixed field order.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System;

namespace DALSARIO.Road.Data.Entities.RoadWidth.Parameters
{
    public class KerbB : ObservableObject, IKerbDimension, IMESSerializable
    {
        public KerbB()
        {
            X = 600;
            H1 = 125;
            H2 = 175;
            H3 = 115;

            W1 = 200;
            W2 = 50;
            W3 = 250;
        }

        public int X { get => Get<int>("X"); set => Set(value, "X"); }

        public int H1 { get => Get<int>("H1"); set => Set(value, "H1"); }

        public int H2 { get => Get<int>("H2"); set => Set(value, "H2"); }

        public int H3 { get => Get<int>("H3"); set => Set(value, "H3"); }

        public int W1 { get => Get<int>("W1"); set => Set(value, "W1"); }

        public int W2 { get => Get<int>("W2"); set => Set(value, "W2"); }

        public int W3 { get => Get<int>("W3"); set => Set(value, "W3"); }

        /// <summary>
        /// Sum of the horizontal parts; with the defaults that is 600 + 200 + 50 + 250 = 1100.
        /// </summary>
        [Delegator(nameof(X))]
        [Delegator(nameof(W1))]
        [Delegator(nameof(W2))]
        [Delegator(nameof(W3))]
        public double Width { get { return X + W1 + W2 + W3; } }

        /// <summary>
        /// H3 is subtracted rather than added; with the defaults, 125 + 175 - 115 = 185.
        /// </summary>
        [Delegator(nameof(H1))]
        [Delegator(nameof(H2))]
        [Delegator(nameof(H3))]
        public double Height { get { return H1 + H2 - H3; } }

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(X);
            writer.Write(W1);
            writer.Write(W2);
            writer.Write(W3);

            writer.Write(H1);
            writer.Write(H2);
            writer.Write(H3);
        }

        /// <summary>
        /// Reads in the serialized order (X, then W1 to W3, then H1 to H3), which differs from the
        /// property declaration order.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            X = reader.ReadInt32();

            W1 = reader.ReadInt32();
            W2 = reader.ReadInt32();
            W3 = reader.ReadInt32();
            
            H1 = reader.ReadInt32();
            H2 = reader.ReadInt32();
            H3 = reader.ReadInt32();
        }
    }


}
