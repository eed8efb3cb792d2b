/*
 * Road offset item for a drain reserve whose shape comes from an IDrainDimension. A change of
 * Dimensions also raises change notices for both cosmetic monitor properties, and the dimension is
 * the only state it serializes.
 */
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Road.Data.Entities.RoadWidth.Parameters;

namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    public class DrainReserve : RoadOffsetItem, IMESSerializable
    {
        public IDrainDimension Dimensions
        {
            get { return Get<IDrainDimension>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Defaults to the selected drain of a new Drains set, with zero width.
        /// </summary>
        public DrainReserve() : this(new Drains(), 0) { }

        public DrainReserve(Drains dimensions, double initWidth) : base(initWidth)
        {
            Dimensions = dimensions.SelectedDrain;
            RaisePropertyChanged(nameof(Dimensions));
        }

        /// <summary>
        /// Cosmetic monitor notices follow only a Dimensions change; every other property goes to
        /// the base handler alone.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(Dimensions))
            {
                RaisePropertyChanged(nameof(CutSectionCosmeticMonitor));
                RaisePropertyChanged(nameof(FillSectionCosmeticMonitor));
            }
        }

        private static double ConvertWidth(double param) => param / 1000.0;

        #region Serialization

        uint IMESSerializable.Version { get { return 2; } }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Dimensions);
        }

        /// <summary>
        /// Version 1 streams hold a whole Drains set, and only its selected drain is kept. Later
        /// versions hold the IDrainDimension directly, matching Serialize.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            if (version == 1)
            {
                Dimensions = reader.ReadObject<Drains>().SelectedDrain;
            }
            else
            {
                Dimensions = reader.ReadObject<IDrainDimension>();
            }
        }

        #endregion Serialization
    }
}
