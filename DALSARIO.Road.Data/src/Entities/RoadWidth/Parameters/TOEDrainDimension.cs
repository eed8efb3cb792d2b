/*
 * Holds the dimensions of a toe drain as observable doubles, filled with defaults by LoadDefault
 * from the constructor. TotalLength adds up the flat length and the three X lengths. CreateClone
 * copies all seven values into a new instance. Version 2 records also carry R0.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.RoadWidth.Parameters
{
    public class TOEDrainDimension : ObservableObject, IMESSerializable
    {
        public TOEDrainDimension()
        {
            LoadDefault();
        }

        public void LoadDefault()
        {
            FlatLength = 1;
            X1 = .75;
            X2 = .5;
            X3 = .75;

            R0 = 0.2;
            R1 = 1.5;
            R3 = 1.5;
        }

        /// <summary>
        /// With the defaults, 1 + 0.75 + 0.5 + 0.75 = 3.
        /// </summary>
        public double TotalLength => FlatLength + X1 + X2 + X3;

        public uint Version => 2;

        public double FlatLength { get => Get<double>(); set => Set(value); }
        /// <summary>
        /// R0
        /// </summary>
        public double R0 { get => Get<double>(); set => Set(value); }
        /// <summary>
        /// R1
        /// </summary>
        public double R1 { get => Get<double>(); set => Set(value); }
        
        public double X1 { get => Get<double>(); set => Set(value); }
        
        public double X2 { get => Get<double>(); set => Set(value); }
        /// <summary>
        /// R3
        /// </summary>
        public double R3 { get => Get<double>(); set => Set(value); }
        
        public double X3 { get => Get<double>(); set => Set(value); }

        public TOEDrainDimension CreateClone()
        {
            // The new instance first takes the defaults from its constructor, and then every field
            // is overwritten with this instance's values.
            var clone = new TOEDrainDimension();
            clone.FlatLength = FlatLength;
            clone.X1 = X1;
            clone.X2 = X2;
            clone.X3 = X3;
            clone.R0 = R0;
            clone.R1 = R1;
            clone.R3 = R3;

            return clone;
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            if (version >= 1)
            {
                X1 = reader.ReadDouble();
                X2 = reader.ReadDouble();
                X3 = reader.ReadDouble();
                R1 = reader.ReadDouble();
                R3 = reader.ReadDouble();
                FlatLength = reader.ReadDouble();
            }
            // R0 is only read from version 2 data; for version 1 it keeps its current value, which
            // is 0.2 on a freshly constructed instance.
            if (version >= 2)
            {
                R0 = reader.ReadDouble();
            }
        }

        /// <summary>
        /// R0 is written last so that the order in Deserialize can read a version 1 prefix
        /// unchanged.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(X1);
            writer.Write(X2);
            writer.Write(X3);
            writer.Write(R1);
            writer.Write(R3);
            writer.Write(FlatLength);
            writer.Write(R0);
        }
    }
}
