/*
 * Holds three numeric block-iteration parameters as observable properties, and writes and reads
 * them in a fixed binary order through IMESSerializable.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.DraNet.Data.Parameters
{
    public class BlockIteration : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// A new instance starts at H1Ratio 2, W1Ratio 2 and R 75.
        /// </summary>
        public BlockIteration()
        {
            H1Ratio = 2;
            W1Ratio = 2;
            R = 75;
        }

        public double H1Ratio
        {
            get => Get<double>();
            set => Set(value);
        }

        public double W1Ratio
        {
            get => Get<double>();
            set => Set(value);
        }

        public double R
        {
            get => Get<double>();
            set => Set(value);
        }

        uint IMESSerializable.Version => 1;
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(H1Ratio);
            writer.Write(W1Ratio);
            writer.Write(R);
        }

        /// <summary>
        /// The version is not consulted, and values are read in the order Serialize writes them, so
        /// the two methods must change together.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            H1Ratio = reader.ReadDouble();
            W1Ratio = reader.ReadDouble();
            R = reader.ReadDouble();
        }
    }
}
