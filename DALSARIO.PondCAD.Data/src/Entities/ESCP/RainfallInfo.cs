using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Entities.ESCP
{
    public class RainfallInfo : ObservableObject, IMESSerializable
    {
        public RainfallInfo()
        {
            // R starts at 20000; depth and duration are not set here.
            R = 20000;
        }

        public double RainfallDepth
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double R
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double StormDuration
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        [Delegator("RainfallDepth")]
        [Delegator("StormDuration")]
        public double I
        {
            get
            {
                // Depth divided by duration / 60. Example: depth 30 and duration 30 give 30 / 0.5
                // = 60. A duration of 0 gives infinity in double division, or NaN when depth is
                // also 0.
                return RainfallDepth / (StormDuration / 60);
            }
        }

        #region Implementation of IMESSerializable

        public uint Version
        {
            get
            {
                return 1;
            }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(R);
            writer.Write(RainfallDepth);
            writer.Write(StormDuration);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            R = reader.ReadDouble();
            RainfallDepth = reader.ReadDouble();
            StormDuration = reader.ReadDouble();
        }

        #endregion
    }
}
