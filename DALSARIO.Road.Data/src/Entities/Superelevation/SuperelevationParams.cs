/*
 * Holds the design settings for superelevation. They cover maximum rates for rural and urban
 * roads, relative gradient limits, adjustment factors, shoulder behaviour on the high and low
 * sides, a rollover limit, the median gradient option and the superelevation table standard. The
 * constructor fills in defaults, and serialization writes every setting in a fixed order at
 * version 3. Reading accepts versions 1 to 3, and each later version appends one more field to the
 * end of the stream.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters.Road;
using DALSARIO.Road.Data.Parameters.Design;

namespace DALSARIO.Road.Data.Entities.Superelevation
{

    public class SuperelevationParams : ObservableObject, IMESSerializable
    {
        public SuperelevationParams()
        {
            // Defaults are 0.10 for rural and 0.06 for urban, alongside the SixPercent table set
            // below.
            MaxSupereRural = 0.10;
            MaxSupereUrban = 0.06;

            // The gradient and factor objects are created once here and have private setters.
            // Since these auto-properties do not notify, the change is raised by hand.
            // Deserialization fills these objects in place and does not replace them.
            this.MaxRelativeGradients = new MaxRelativeGradients();
            RaisePropertyChanged("MaxRelativeGradients");

            this.AdjustmentFactors = new AdjustmentFactors();
            RaisePropertyChanged("AdjustmentFactors");

            this.HighSideSupereType = ShoulderSuperelevationType.Fixed;
            this.LowSideSupereType = ShoulderSuperelevationType.FollowCarriageway;
            this.MaxRollover = 8.0;
            MedianGradient = MedianGradientOption.FollowSuperElevation;
            SuperETable = SuperETableStandards.SixPercent;
        }

        /// <summary>
        /// Super Elevation Fixed or Matching Pavement Slope
        /// </summary>
        public MedianGradientOption MedianGradient
        {
            get => Get<MedianGradientOption>();
            set { Set(value); }
        }

        public SuperETableStandards SuperETable
        {
            get => Get<SuperETableStandards>();
            set { Set(value); }
        }

        public double MaxSupereRural { get { return Get<double>(); } set { Set(value); } }
        public double MaxSupereUrban { get { return Get<double>(); } set { Set(value); } }

        public MaxRelativeGradients MaxRelativeGradients { get; private set; }
        public AdjustmentFactors AdjustmentFactors { get; private set; }
        public ShoulderSuperelevationType HighSideSupereType { get { return Get<ShoulderSuperelevationType>(); } set { Set(value); } }
        public ShoulderSuperelevationType LowSideSupereType { get { return Get<ShoulderSuperelevationType>(); } set { Set(value); } }
        public double MaxRollover { get { return Get<double>(); } set { Set(value); } }

        #region IMESSerializable

        uint IMESSerializable.Version => 3;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(AdjustmentFactors);
            writer.Write(MaxRelativeGradients);

            writer.Write(HighSideSupereType);
            writer.Write(LowSideSupereType);

            writer.Write(MaxRollover);
            writer.Write(MaxSupereRural);
            writer.Write(MaxSupereUrban);

            writer.Write(MedianGradient);
            writer.Write(SuperETable);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Reads into the existing instances, in the same order Serialize writes them.
            reader.ReadObject(AdjustmentFactors);
            reader.ReadObject(MaxRelativeGradients);

            HighSideSupereType = reader.ReadEnum<ShoulderSuperelevationType>();
            LowSideSupereType = reader.ReadEnum<ShoulderSuperelevationType>();

            MaxRollover = reader.ReadDouble();
            MaxSupereRural = reader.ReadDouble();
            MaxSupereUrban = reader.ReadDouble();
            // Version 1 data ends after the urban maximum, and the median gradient is set to Flat,
            // not to the constructor's FollowSuperElevation.
            if (version == 1)
            {
                MedianGradient = MedianGradientOption.Flat;
                return;
            }
            MedianGradient = reader.ReadEnum<MedianGradientOption>();
            
            // Version 2 data has no table standard, so SuperETable keeps its current value.
            if (version <= 2)
                return;
            
            SuperETable = reader.ReadEnum<SuperETableStandards>();
        }

        #endregion
    }
}
