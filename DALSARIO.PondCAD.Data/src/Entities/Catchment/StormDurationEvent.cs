/*
 * Records one trial storm as its duration, rainfall intensity and peak flow, serialized as three
 * doubles, with the runoff volume derived on demand rather than stored.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Entities.Catchment
{
    public class StormDurationEvent : ObservableObject, IMESSerializable
    {
        public double StormDuration { get { return Get<double>(); } set { Set(value); } }

        public double RainfallIntensity { get { return Get<double>(); } set { Set(value); } }

        public double PeakFlow { get { return Get<double>(); } set { Set(value); } }

        /// <summary>
        /// Not serialized but recomputed on each read: a peak flow of 3 over a duration of 20 gives
        /// 3 × 20 × 60 = 3600.
        /// </summary>
        public double RunoffVolume { get { return PeakFlow * StormDuration * 60; } }

        public uint Version { get { return 1; } }

        /// <summary>
        /// Starts with all three values at zero, which Deserialize then overwrites.
        /// </summary>
        public StormDurationEvent()
            : this(0, 0, 0)
        {

        }

        public StormDurationEvent(double stormDuration, double ranfallIntensity, double peakFlow)
        {
            StormDuration = stormDuration;
            RainfallIntensity = ranfallIntensity;
            PeakFlow = peakFlow;
        }

        #region IMESSerializable
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(StormDuration);
            writer.Write(RainfallIntensity);
            writer.Write(PeakFlow);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            StormDuration = reader.ReadDouble();
            RainfallIntensity = reader.ReadDouble();
            PeakFlow = reader.ReadDouble();
        }

        #endregion IMESSerializable
    }
}
