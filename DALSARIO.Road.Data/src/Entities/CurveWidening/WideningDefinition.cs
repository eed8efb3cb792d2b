using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System;


namespace DALSARIO.Road.Data.Entities.CurveWidening
{
    public class WideningDefinition : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// When false, no widening is applied in this section, whatever the other settings say.
        /// </summary>
        public bool DoApply  // Do we want to apply widening in this section?
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// When false, the standard table supplies the amount and WideningAmount is not used for
        /// widening.
        /// </summary>
        public bool IsUserDefined // Do we want to use user widening (true) or area standard widening (false)?
        {
            get => Get<bool>();
            set => Set(value);
        }

        public double WideningAmount // widening amount in meters
        {
            get => Get<double>();
            set => Set(value);
        }

        #region Serialization
        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(DoApply);
            writer.Write(IsUserDefined);
            writer.Write(WideningAmount);
        }

        /// <summary>
        /// The three fields are read in the order Serialize writes them, and version 1 is the only
        /// layout.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            DoApply = reader.ReadBoolean();
            IsUserDefined = reader.ReadBoolean();
            WideningAmount = reader.ReadDouble();
        }
        #endregion Serialization
    }
}
