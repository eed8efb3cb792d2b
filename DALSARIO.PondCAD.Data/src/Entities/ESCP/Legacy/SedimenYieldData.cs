using System;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Entities.ESCP.Legacy
{
    /// <summary>
    /// Legacy per-zone sediment yield record; its fields are read by the converter.
    /// </summary>
    [Obsolete("Maintain only for deserialization purpose")]
    public class SedimenYieldData : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Leaves SoilLoss null and every number at 0, so K, LS, CFactor, PFactor and Y throw until
        /// SoilLoss is assigned, for example by Deserialize.
        /// </summary>
        public SedimenYieldData()
        {

        }

        public SedimenYieldData(SoilLosses soilLosses) : this(string.Empty, soilLosses)
        {

        }

        public SedimenYieldData(string zoneName, SoilLosses soilLosses)
        {
            this.ZoneName = zoneName;
            // The new soil loss record gets the same zone name and the given SoilLosses as its
            // parent.
            this.SoilLoss = new SoilLossData(zoneName, soilLosses);
            // Defaults of 50 and 60 give I = 50 / (60 / 60) = 50.
            this.RainfallDepth = 50;
            this.StormDuration = 60;
        }

        public string ZoneName
        {
            get { return base.Get<string>(); }
            set { base.Set(value); }
        }

        public SoilLossData SoilLoss
        {
            get { return base.Get<SoilLossData>(); }
            set { base.Set(value); }
        }

        /// <summary>
        /// The attributes list the properties Q reads, so a change to RainfallDepth or
        /// StormDuration reaches Q only through I.
        /// </summary>
        [Delegator(nameof(C))]
        [Delegator(nameof(I))]
        [Delegator(nameof(A))]
        public double Q
        {
            get
            {
                // For example C 0.5, I 50 and A 10 give 250 / 360 ≈ 0.694.
                return (this.C * this.I * this.A / 360.0);
            }
        }

        [Delegator(nameof(SoilLoss), nameof(Entities.ESCP.Legacy.SoilLossData.K))]
        public double K
        {
            get
            {
                return this.SoilLoss.K;
            }
        }

        [Delegator(nameof(SoilLoss), nameof(Entities.ESCP.Legacy.SoilLossData.LS))]
        public double LS
        {
            get
            {
                return this.SoilLoss.LS;
            }
        }

        /// <summary>
        /// Q is not listed directly, but Volume lists Q, so a change to Q still reaches Y through
        /// Volume.
        /// </summary>
        [Delegator(nameof(Volume))]
        [Delegator(nameof(SoilLoss), nameof(Entities.ESCP.Legacy.SoilLossData.K))]
        [Delegator(nameof(SoilLoss), nameof(Entities.ESCP.Legacy.SoilLossData.LS))]
        [Delegator(nameof(SoilLoss), nameof(Entities.ESCP.Legacy.SoilLossData.CFactor))]
        [Delegator(nameof(SoilLoss), nameof(Entities.ESCP.Legacy.SoilLossData.PFactor))]
        public double Y
        {
            get
            {
                // Exponent 0.56 applied to Volume times Q; a zero Volume or Q makes Y zero
                // whatever the soil factors are.
                return 89.6 * Math.Pow(this.Volume * this.Q, 56.0 / 100.0) * (this.SoilLoss.K * this.SoilLoss.LS * this.SoilLoss.CFactor * this.SoilLoss.PFactor);
            }
        }

        [Delegator(nameof(SoilLoss), nameof(Entities.ESCP.Legacy.SoilLossData.CFactor))]
        public double CFactor
        {
            get
            {
                return this.SoilLoss.CFactor;
            }
        }

        [Delegator(nameof(SoilLoss), nameof(Entities.ESCP.Legacy.SoilLossData.PFactor))]
        public double PFactor
        {
            get
            {
                return this.SoilLoss.PFactor;
            }
        }

        /// <summary>
        /// Volume depends on Q, and Y depends on both Volume and Q, so Y scales with Q to the power
        /// 1.12.
        /// </summary>
        [Delegator(nameof(Tc))]
        [Delegator(nameof(Q))]
        public double Volume
        {
            get
            {
                // 0.5 times a base of 2 * Tc * 60 times Q; for example Tc 10 and Q 1 gives 600.
                return 0.5 * (2 * Tc * 60) * Q;
            }
        }

        public double Tc
        {
            get { return base.Get<double>(); }
            set { base.Set(value); }
        }

        /// <summary>
        /// C, A, Tc and the rainfall inputs are plain stored values with no range checks, so
        /// negative inputs pass straight into Q, Volume and Y.
        /// </summary>
        public double C
        {
            get { return base.Get<double>(); }
            set { base.Set(value); }
        }

        public double RainfallDepth
        {
            get { return base.Get<double>(); }
            set { base.Set(value); }
        }

        public double StormDuration
        {
            get { return base.Get<double>(); }
            set { base.Set(value); }
        }

        [Delegator(nameof(RainfallDepth))]
        [Delegator(nameof(StormDuration))]
        public double I
        {
            get
            {
                // A StormDuration of zero divides by zero and yields Infinity or NaN, not an
                // exception.
                return this.RainfallDepth / (this.StormDuration / 60);
            }
        }

        public double A
        {
            get { return base.Get<double>(); }
            set { base.Set(value); }
        }

        public uint Version
        {
            get { return 1; }
        }

        /// <summary>
        /// Write order must match Deserialize exactly, since fields are read by position.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.ZoneName);
            writer.Write(this.SoilLoss);
            writer.Write(this.Tc);
            writer.Write(this.C);
            writer.Write(this.RainfallDepth);
            writer.Write(this.StormDuration);
            writer.Write(this.A);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            this.ZoneName = reader.ReadString();
            // This replaces the SoilLoss object that a constructor built with the one read from
            // the stream.
            this.SoilLoss = reader.ReadObject<SoilLossData>();
            this.Tc = reader.ReadDouble();
            this.C = reader.ReadDouble();
            this.RainfallDepth = reader.ReadDouble();
            this.StormDuration = reader.ReadDouble();
            this.A = reader.ReadDouble();
        }
    }
}
