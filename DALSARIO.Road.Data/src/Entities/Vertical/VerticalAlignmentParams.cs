/*
 * Holds gradient limits and the UpdateVCL flag for a vertical alignment. Defaults are a minimum
 * gradient of 0.5, a NaN maximum and UpdateVCL on. Serialization writes all three at version 2.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.Vertical
{
    public class VerticalAlignmentParams : ObservableObject, IMESSerializable
    {
        public VerticalAlignmentParams()
        {
            this.MinGradient = 0.5;
            this.MaxGradient = double.NaN;
            this.UpdateVCL = true;
        }

        public double MinGradient { get { return Get<double>(); } set { Set(value); } }
        public double MaxGradient { get { return Get<double>(); } set { Set(value); } }
        public bool UpdateVCL { get { return Get<bool>(); } set { Set(value); } }

        #region IMESSerializable

        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(MinGradient);
            writer.Write(MaxGradient);
            writer.Write(UpdateVCL);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            MinGradient = reader.ReadDouble();
            MaxGradient = reader.ReadDouble();

            // Version 1 data has no UpdateVCL, so the flag keeps its current value, which is true
            // on a freshly constructed object.
            if (version == 1)
                return;

            UpdateVCL = reader.ReadBoolean();
        }

        #endregion
    }
}
