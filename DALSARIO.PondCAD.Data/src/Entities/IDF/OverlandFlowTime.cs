/*
 * Two flow-time models compute a time from their inputs: an overland formula from length, slope
 * and roughness, and a drain formula from length and velocity. Each input property stores its
 * value through the observable base, and the computed Time property has no setter. Delegator
 * attributes on Time name the inputs it depends on. Each class writes and reads its inputs in one
 * fixed order.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System;

namespace DALSARIO.PondCAD.Data.Entities.IDF
{
    /// <summary>
    /// Overland flow time from length, slope and roughness n.
    /// </summary>
    public class OverlandFlowTime : ObservableObject, IFlowTime, IMESSerializable
    {
        #region Constructor

        public OverlandFlowTime()
        {
            LoadDefault();
        }

        /// <summary>
        /// This overwrites every input, so calling it after Deserialize discards the values that
        /// were read.
        /// </summary>
        public void LoadDefault()
        {
            Length = 400;
            S = 2;
            n = 0.013;
        }

        #endregion Constructor

        #region IMESSerializable

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Length);
            writer.Write(S);
            writer.Write(n);
        }

        /// <summary>
        /// The version argument is not checked, so the fields must keep the same order and count as
        /// Serialize writes them.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Length = reader.ReadDouble();
            S = reader.ReadDouble();
            n = reader.ReadDouble();
        }

        #endregion IMESSerializable

        #region Properties

        public double Length { get { return Get<double>(); } set { Set(value); } }

        public double S { get { return Get<double>(); } set { Set(value); } }

        public double n { get { return Get<double>(); } set { Set(value); } }

        #endregion Properties

        #region IFlowTime

        /// <summary>
        /// The Delegator list must name every input that the formula reads.
        /// </summary>
        [Delegator(nameof(n))]
        [Delegator(nameof(Length))]
        [Delegator(nameof(S))]
        public double Time
        {
            get
            {
                // Time = 107·n·L^(1/3)/S^0.2. With the defaults, 107·0.013·7.37/1.149 ≈ 8.9. A
                // zero S gives infinity.
                return 107 * n * Math.Pow(Length, 1.0 / 3) / Math.Pow(S, 0.2);
            }
        }

        /// <summary>
        /// This reports format 1, and Deserialize has no branch for other versions.
        /// </summary>
        public uint Version { get { return 1; } }

        #endregion IFlowTime
    }

    /// <summary>
    /// Drain flow time is length divided by velocity, converted to minutes.
    /// </summary>
    public class DrainFlowTime : ObservableObject, IFlowTime, IMESSerializable
    {
        #region Constructor

        public DrainFlowTime()
        {
            LoadDefault();
        }

        /// <summary>
        /// Both inputs are reset together, so the default Time uses a 1000 length and a velocity of
        /// 3.
        /// </summary>
        public void LoadDefault()
        {
            Length = 1000;
            V = 3;
        }

        #endregion Constructor

        #region IMESSerializable

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Length);
            writer.Write(V);
        }

        /// <summary>
        /// The two doubles are read in the order Serialize writes them, Length before V.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Length = reader.ReadDouble();
            V = reader.ReadDouble();
        }

        #endregion IMESSerializable

        #region Properties

        public double Length { get { return Get<double>(); } set { Set(value); } }

        public double V { get { return Get<double>(); } set { Set(value); } }

        #endregion Properties

        #region IFlowTime

        [Delegator(nameof(V))]
        [Delegator(nameof(Length))]
        public double Time
        {
            get
            {
                // For example, 1000/3/60 ≈ 5.56. A zero V gives infinity.
                return Length / V / 60;
            }
        }

        public uint Version { get { return 1; } }

        #endregion IFlowTime
    }
}
