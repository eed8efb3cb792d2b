using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Parameters.Output
{
    using System;
    /// <summary>
    /// Plan-view output settings, with the decimal places exposed through IDecimalPlacesProvider.
    /// </summary>
    public class HorizontalOutputParams : ObservableObject, IMESSerializable, IDecimalPlacesProvider
    {
        public HorizontalOutputParams()
        {
            // The defaults are a value of 10, 3 decimal places, superelevation annotation drawn
            // and a tolerance of 1.
            ChainageDistance = 10;
            DecimalPlaces = 3;
            SuperelevationAnnotation = true;
            ChainageTolerance = 1;
        }

        /// <summary>
        /// A positive integer that details the precision in decimal
        /// places of chainage markings.
        /// </summary>
        public int ChainageDistance
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        /// <summary>
        /// The distance from a crossection station at which
        /// the crossection is drawn relative to the plan
        /// view on that chainage.  The crossection is drawn on
        /// the end of this outline.
        /// </summary>
        public double ChainageTolerance
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Determines the precision of digits output as decimal places. (dp)
        /// </summary>
        public uint DecimalPlaces
        {
            get { return Get<uint>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Determines if the superelevation annotation is drawn.
        /// </summary>
        public bool SuperelevationAnnotation
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Version 2 appended ChainageTolerance, so any new field must go after it and come with a
        /// new version.
        /// </summary>
        uint IMESSerializable.Version { get { return 2; } }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(ChainageDistance);
            writer.Write(DecimalPlaces);
            writer.Write(SuperelevationAnnotation);
            writer.Write(ChainageTolerance);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            ChainageDistance = reader.ReadInt32();
            DecimalPlaces = reader.ReadUInt32();
            SuperelevationAnnotation = reader.ReadBoolean();
            // Version 1 saves end after the annotation flag, so the tolerance keeps its default of
            // 1.
            if (version == 1) { return; }
            ChainageTolerance = reader.ReadDouble();
        }
    }
}
