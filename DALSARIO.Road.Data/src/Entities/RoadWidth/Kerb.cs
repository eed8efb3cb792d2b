/*
 * Road offset item for a kerb described by an IKerbDimension, whose height sets the element's
 * elevation adjustment. Only that dimension is serialized, and version 1 streams are read as a
 * whole Kerbs set whose selected kerb is kept.
 */
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Road.Data.Entities.RoadWidth.Parameters;

namespace DALSARIO.Road.Data.Entities.RoadWidth
{
    public class Kerb : RoadOffsetItem, IMESSerializable
    {
        public IKerbDimension Dimensions
        {
            get { return Get<IKerbDimension>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Defaults to the selected kerb of a new Kerbs set, with zero width.
        /// </summary>
        public Kerb() : this(new Kerbs(), 0) { }

        public Kerb(Kerbs dimensions, double initWidth) : base(initWidth)
        {
            Dimensions = dimensions.SelectedKerb;
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
        }

        private static double ConvertDimension(double param) => param / 1000.0;

        /// <summary>
        /// Height is divided by 1000, so a height of 150 gives an adjustment of 0.15. The attribute
        /// ties this value to Dimensions.Height.
        /// </summary>
        [Delegator(nameof(Dimensions), nameof(IKerbDimension.Height))]
        public override double ElevationAdjustment
        {
            get { return ConvertDimension(Dimensions.Height); }
        }

        #region Serialization

        uint IMESSerializable.Version { get { return 2; } }

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Dimensions);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            if (version == 1)
            {
                Dimensions = reader.ReadObject<Kerbs>().SelectedKerb;
            }
            else
            {
                Dimensions = reader.ReadObject<IKerbDimension>();
            }
        }

        #endregion Serialization
    }
}
