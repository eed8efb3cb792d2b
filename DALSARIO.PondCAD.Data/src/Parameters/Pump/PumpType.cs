/*
 * Describes one pump: its shape, its performance curve, and the pipe that adds head loss.
 * Diameter, Capacity, Length and FrictionFactor are settable with change notification. Area,
 * velocity and the two head-loss terms are recalculated from them on every read. ComputeDischarge
 * adds that loss to a given head, looks the total up on the curve, and scales the result.
 */
using DALSARIO.DataSharing.InfraDesign.Pump;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.PondCAD.Data.Entities.Pump;
using System;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Data.Parameters.Pump
{
    public class PumpType : ObservableObject, IMESSerializable
    {
        #region Properties

        public PumpShape PumpShape
        {
            get { return Get<PumpShape>(); }
            set { Set(value); }
        }

        public PumpCurve PerfCurve
        {
            get { return Get<PumpCurve>(); }
            set { Set(value); }
        }

        public double Diameter
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        private static double g => 9.81;

        /// <summary>
        /// Diameter is in the same length unit that the head terms use. A Diameter of zero makes
        /// the area zero.
        /// </summary>
        public double CrossSectionArea => DALSARIO.Geometry.XMath.AreaOfDiameter(Diameter);
        public double FrictionFactor
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Capacity divided by the area. With a zero Diameter this double division gives infinity
        /// or NaN and does not throw.
        /// </summary>
        public double Velocity => this.Capacity / this.CrossSectionArea;

        /// <summary>
        /// Friction head. It grows with Velocity to the 1.85 power and in proportion to Length. It
        /// falls as FrictionFactor rises to the 1.85 power and as Diameter rises to the 1.165
        /// power.
        /// </summary>
        public double HeadF => 6.83 * Math.Pow(Velocity, 1.85) * this.Length / (Math.Pow(this.FrictionFactor, 1.85) * Math.Pow(this.Diameter, 1.165));

        /// <summary>
        /// Velocity head, v squared over 2g. For example, a velocity of 2 gives 4 / 19.62, which is
        /// about 0.204.
        /// </summary>
        public double HeadV => Math.Pow(Velocity, 2) / (2 * g);
        public double HeadLoss => HeadF + HeadV;

        public double Length
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        #endregion
        #region Constructors

        public PumpType()
        {
            PerfCurve = new PumpCurve();
        }

        #endregion

        #region Properties

        public double Capacity
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        #endregion
        #region Methods

        /// <summary>
        /// The head passed to the curve is potentialHead plus HeadLoss. HeadLoss depends on
        /// Capacity, not on the discharge being computed. The curve result is multiplied by 0.001.
        /// </summary>
        public double ComputeDischarge(double potentialHead)
        {
            return this.PerfCurve.ComputeDischarge(potentialHead + this.HeadLoss) * 0.001;   //l/s to m3/s
        }

        #endregion


        #region  Serialization

        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.PumpShape);
            // A boolean flag comes before the optional curve so that Deserialize knows whether
            // curve data follows.
            writer.Write(this.PerfCurve!=null);
            if(PerfCurve != null)
                LegacySerialization.Write(writer, this.PerfCurve);
            writer.Write(this.Diameter);
            writer.Write(this.FrictionFactor);
            writer.Write(this.Length);
            writer.Write(this.Capacity);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            this.PumpShape = reader.ReadEnum<PumpShape>();
            // When the flag is false, the curve is not read and PerfCurve keeps the instance
            // created by the constructor.
            if (reader.ReadBoolean())
                this.PerfCurve = LegacySerialization.Read<PumpCurve>(reader);
            this.Diameter = reader.ReadDouble();
            this.FrictionFactor = reader.ReadDouble();
            this.Length = reader.ReadDouble();
            this.Capacity = reader.ReadDouble();
        }

        #endregion
    }
}
