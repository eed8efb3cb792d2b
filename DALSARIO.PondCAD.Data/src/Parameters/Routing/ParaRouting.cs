/*
 * Holds five numeric settings with change notification: increments, a trial count and time-step
 * limits. The constructor applies the defaults through LoadDefault. Serialization writes the five
 * values in a fixed order, four doubles and one Int32, and Deserialize must read them back in
 * exactly that order.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System;

namespace DALSARIO.PondCAD.Data.Parameters.Routing
{
    public class ParaRouting : ObservableObject, IMESSerializable
    {
        public ParaRouting()
        {
            LoadDefault();
        }

        /// <summary>
        /// Calling this again overwrites every setting with its default. Each assignment goes
        /// through Set.
        /// </summary>
        public void LoadDefault()
        {
            this.TcIncrement = 0.5;
            this.TrialNumber = 4;
            this.IncrementalIL = 0.25;
            this.DeltaT = 5;
            this.MaximumT = 500;
        }


        #region  Serialization

        /// <summary>
        /// TrialNumber is the only Int32 and is written second. Moving it would shift every value
        /// after it when the data is read back.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.TcIncrement);
            writer.Write(this.TrialNumber);
            writer.Write(this.IncrementalIL);
            writer.Write(this.DeltaT);
            writer.Write(this.MaximumT);
        }

        /// <summary>
        /// Each read must use the same type as the matching write, such as ReadInt32 for
        /// TrialNumber. The version is not checked.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            this.TcIncrement = reader.ReadDouble();
            this.TrialNumber = reader.ReadInt32();
            this.IncrementalIL = reader.ReadDouble();
            this.DeltaT = reader.ReadDouble();
            this.MaximumT = reader.ReadDouble();
        }


        public double IncrementalIL
        {
            get { return Get<double>(); }
            set { Set(value); }
        }
        public double DeltaT
        {
            get { return Get<double>(); }
            set { Set(value); }
        }
        public double MaximumT
        {
            get { return Get<double>(); }
            set { Set(value); }
        }
        public double TcIncrement
        {
            get { return Get<double>(); }
            set { Set(value); }
        }
        public int TrialNumber
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public uint Version => 1;

        #endregion
    }
}
