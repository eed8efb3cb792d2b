/*
 * Holds hydraulic analysis settings: three FlowParams groups for peak, fire and average flow, plus
 * pressure, velocity, headloss and balance limits, each given a default in the constructor.
 * Serialize writes the values in one fixed sequence. Deserialize reads the same sequence back and
 * stops at the point reached by the version the file was written with, so later fields keep their
 * defaults. Each FlowParams is written as a nested object with its own version and is read into
 * the existing instance rather than replaced. Scalar values are held through the base class's Get
 * and Set.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters.LoopWin;
using System.Xml.Serialization;
using static DALSARIO.Parameters.LoopWin.Analysis;

namespace DALSARIO.LoopWin.Data.Parameters
{
    /// <summary>
    /// Analysis settings. The constructor values stay in place for any field an older file does not
    /// contain.
    /// </summary>
    public class Analysis : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Get-only, so each group lives as long as its Analysis; Deserialize and anything bound to
        /// these groups work on these same instances.
        /// </summary>
        public FlowParams PeakFlow { get; } = new FlowParams();
        public FlowParams FireFlow { get; } = new FlowParams();
        public FlowParams AverageFlow { get; } = new FlowParams();

        public Analysis()
        {
            // AverageFlow gets the same defaults as PeakFlow except the factor, 1.0 instead of
            // 2.5. These values stay in effect for files older than version 5, which hold no
            // AverageFlow data.
            MaxUnbalance = 2E-4;
            AverageFlow.MinResidualPressure = 7.5;
            PeakFlow.MinResidualPressure = 7.5;
            FireFlow.MinResidualPressure = 7.5;
            MaximumResidualPressure = 30;
            PeakFlow.Factor = 2.5;
            FireFlow.Factor = 1.0;
            AverageFlow.Factor = 1.0;
            FireFlowWaterDemand = 22.7;
            FireFlowSupplyLevel = SupplyLevel.GL;
            PeakFlow.MaxHeadlossPerKM = 2.0;
            FireFlow.MaxHeadlossPerKM = 15.0;
            AverageFlow.MaxHeadlossPerKM = 2.0;
            CheckVelocity = true;
            LowVelocityLimit = 0.3;
            HighVelocityLimit = 2.0;
            NodeSourceVerifcationTolerance = 0.01;
            CriticalNodeIdentification = false;
            TankSupplyLevel = TankHSL.None;
            HeadlossFormula = HeadlossFormula.HazenWilliams;
            Perturbation = 2;
        }

        public double Perturbation { get => Get<double>(); set => Set(value); }
        public HeadlossFormula HeadlossFormula { get => Get<HeadlossFormula>(); set => Set(value); }
        /// <summary>
        /// Not set in the constructor and read only from version 5 files, so a freshly built or
        /// older-file instance holds whatever the base Get returns for an unset bool.
        /// </summary>
        public bool IncludeAverageFlow { get => Get<bool>(); set => Set(value); }
        public double FireFlowWaterDemand
        {
            get => Get<double>();
            set => Set(value);
        }
        public SupplyLevel FireFlowSupplyLevel
        {
            get => Get<SupplyLevel>();
            set => Set(value);
        }

        public TankHSL TankSupplyLevel
        {
            get => Get<TankHSL>();
            set => Set(value);
        }

        public double MaximumResidualPressure
        {
            get => Get<double>();
            set => Set(value);
        }

        public bool CheckVelocity
        {
            get => Get<bool>();
            set => Set(value);
        }

        public double LowVelocityLimit
        {
            get => Get<double>();
            set => Set(value);
        }

        public double HighVelocityLimit
        {
            get => Get<double>();
            set => Set(value);
        }

        public double MaxUnbalance
        {
            get => Get<double>();
            set => Set(value);
        }

        public double NodeSourceVerifcationTolerance
        {
            get => Get<double>();
            set => Set(value);
        }

        public bool CriticalNodeIdentification
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// The write order below fixes the file layout. A new field must be appended at the end,
        /// behind a new version check in Deserialize.
        /// </summary>
        uint IMESSerializable.Version => 5;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // PeakFlow and FireFlow lead the stream while AverageFlow sits near the end, so the
            // stream order does not follow the property declarations and must not be regrouped.
            writer.Write(PeakFlow);
            writer.Write(FireFlow);
            writer.Write(FireFlowWaterDemand);
            writer.Write(FireFlowSupplyLevel);
            writer.Write(TankSupplyLevel);
            writer.Write(MaximumResidualPressure);
            writer.Write(CheckVelocity);
            writer.Write(LowVelocityLimit);
            writer.Write(HighVelocityLimit);
            writer.Write(MaxUnbalance);
            writer.Write(NodeSourceVerifcationTolerance);
            writer.Write(CriticalNodeIdentification);
            // Version 3
            writer.Write(HeadlossFormula);

            // Version 4
            writer.Write(Perturbation);

            // AverageFlow and IncludeAverageFlow make up version 5.
            writer.Write(AverageFlow);
            writer.Write(IncludeAverageFlow);
        }

        /// <summary>
        /// The checks compare with ==, so a file version above 5 passes every check and is read
        /// with the version 5 layout. Example: a version 3 file reads the twelve base values and
        /// HeadlossFormula, then returns, leaving Perturbation at 2 and AverageFlow at its
        /// constructor values.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Version 1 stored no fields, so the constructor defaults are kept.
            if (version == 1) return;

            // The existing FlowParams instances are filled in place because the properties are
            // get-only.
            reader.ReadObject(PeakFlow);
            reader.ReadObject(FireFlow);
            FireFlowWaterDemand = reader.ReadDouble();
            FireFlowSupplyLevel = reader.ReadEnum<SupplyLevel>();
            TankSupplyLevel = reader.ReadEnum<TankHSL>();
            MaximumResidualPressure = reader.ReadDouble();
            CheckVelocity = reader.ReadBoolean();
            LowVelocityLimit = reader.ReadDouble();
            HighVelocityLimit = reader.ReadDouble();
            MaxUnbalance = reader.ReadDouble();
            NodeSourceVerifcationTolerance = reader.ReadDouble();
            CriticalNodeIdentification = reader.ReadBoolean();

            // Each early return matches the version in which the next fields were first written.
            if (version == 2) return;
            HeadlossFormula = reader.ReadEnum<HeadlossFormula>();

            if (version == 3) return;
            Perturbation = reader.ReadDouble();

            if (version == 4) return;
            reader.ReadObject(AverageFlow);
            IncludeAverageFlow = reader.ReadBoolean();
        }
    }

    /// <summary>
    /// Per-scenario limits held as three doubles, Factor, MinResidualPressure and MaxHeadlossPerKM,
    /// written and read in that order.
    /// </summary>
    public class FlowParams : ObservableObject, IMESSerializable
    {
        public double Factor
        {
            get => Get<double>();
            set => Set(value);
        }

        public double MinResidualPressure
        {
            get => Get<double>();
            set => Set(value);
        }

        public double MaxHeadlossPerKM
        {
            get => Get<double>();
            set => Set(value);
        }

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Factor);
            writer.Write(MinResidualPressure);
            writer.Write(MaxHeadlossPerKM);
        }

        /// <summary>
        /// The version argument is not consulted: all three doubles are read for every version,
        /// matching the single layout Serialize writes.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Factor = reader.ReadDouble();
            MinResidualPressure = reader.ReadDouble();
            MaxHeadlossPerKM = reader.ReadDouble();
        }
    }
}
