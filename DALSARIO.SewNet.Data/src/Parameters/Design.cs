/*
 * Holds the limits and switches used for gravity sewer design, alongside force main and sewage
 * settings, and saves and loads them through IMESSerializable. The constructor stores the
 * PipeTypes object it is given and seeds every limit. That object's Equation later decides what
 * PartFullCircularPipeFlow reports. Each value property reads and writes through the base class
 * Get and Set, so constructor defaults, edits and loaded values all take the same route. Serialize
 * writes the two nested objects and then each value in a fixed sequence that Deserialize replays;
 * the pipe types themselves are not written here.
 */
using DALSARIO.Parameters.SewNet;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.SewNet.Data.Parameters
{
    /// <summary>
    /// Gravity sewer design limits plus force main and sewage settings; the pipe types are supplied
    /// by the owner and shared, not created here.
    /// </summary>
    public class Design : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Kept by reference and never reassigned. Design neither saves nor loads it, so its
        /// contents persist only through whatever owns it.
        /// </summary>
        private readonly PipeTypes _pipeTypes;

        public PipeTypes PipeTypes => _pipeTypes;

        /// <summary>
        /// Get-only and created with the Design, so Deserialize reads saved values into this same
        /// object rather than replacing it; Sewage works the same way.
        /// </summary>
        public ForceMain ForceMain { get; } = new ForceMain();

        public SewageProperties Sewage { get; } = new SewageProperties();

        /// <summary>
        /// A null pipeTypes is accepted here, but then every read of PartFullCircularPipeFlow
        /// throws NullReferenceException, including the one inside Serialize.
        /// </summary>
        public Design(PipeTypes pipeTypes)
        {
            _pipeTypes = pipeTypes;
            // Inverse gradients are 1 in N, so the minimum gradient (200) is larger than the
            // maximum (50): 1/200 = 0.005 is flatter than 1/50 = 0.02.
            MinInverseGradient = 200;
            MaxInverseGradient = 50;
            // MinDepth matches MinSewerDepth, and MaxDepth matches MaxSewerDepth, only at start;
            // they are separate values, edited and saved independently.
            MinDepth = 1.2;
            MaxDepth = 4;
            MinSewerDepth = 1.2;
            MaxSewerDepth = 4;
            MinVelocity = 0.8;
            MaxVelocity = 4;
            MinCover = 0.3;
            PartFullCircularPipeFlow = false;
            ProportionalDepth = 0.75;
            AverageFlowDensity = 225;
            MinimumBackdrop = 0.75;
        }

        public double MinInverseGradient
        {
            get => Get<double>();
            set => Set(value);
        }

        public double MaxInverseGradient
        {
            get => Get<double>();
            set => Set(value);
        }

        public double MinDepth
        {
            get => Get<double>();
            set => Set(value);
        }

        public double MaxDepth
        {
            get => Get<double>();
            set => Set(value);
        }

        public double MinSewerDepth
        {
            get => Get<double>();
            set => Set(value);
        }

        public double MaxSewerDepth
        {
            get => Get<double>();
            set => Set(value);
        }

        public double MinVelocity
        {
            get => Get<double>();
            set => Set(value);
        }

        public double MaxVelocity
        {
            get => Get<double>();
            set => Set(value);
        }

        public double MinCover
        {
            get => Get<double>();
            set => Set(value);
        }

        public double AverageFlowDensity
        {
            get => Get<double>();
            set => Set(value);
        }

        public double MinimumBackdrop
        {
            get => Get<double>();
            set => Set(value);
        }

        public bool PartFullCircularPipeFlow
        {
            // Part-full flow is always reported false while Colebrook-White is the selected
            // equation, whatever value was stored.
            get => _pipeTypes.Equation != VelocityEquation.ColebrookWhite && Get<bool>();
            // The setter stores whatever it gets. Set true under Manning and it reads true; switch
            // Equation to Colebrook-White and it reads false; switch back and true returns,
            // because the stored value never changed.
            set => Set(value);
        }

        public double ProportionalDepth
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// Deserialize does not consult the version it receives, so every file is read with the
        /// single layout below.
        /// </summary>
        uint IMESSerializable.Version => 1;

        /// <summary>
        /// ForceMain and Sewage are written first, then the limits; Deserialize mirrors this order
        /// exactly.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(ForceMain);
            writer.Write(Sewage);
            writer.Write(MinInverseGradient);
            writer.Write(MaxInverseGradient);
            writer.Write(MinDepth);
            writer.Write(MaxDepth);
            writer.Write(MinSewerDepth);
            writer.Write(MaxSewerDepth);
            writer.Write(MinVelocity);
            writer.Write(MaxVelocity);
            writer.Write(MinCover);
            writer.Write(ProportionalDepth);
            writer.Write(AverageFlowDensity);
            writer.Write(MinimumBackdrop);
            // This writes the getter's result, so under Colebrook-White false is saved even if
            // true was set.
            writer.Write(PartFullCircularPipeFlow);
        }

        /// <summary>
        /// Values come back in Serialize's order, not the constructor's: ProportionalDepth precedes
        /// AverageFlowDensity and the part-full flag is last, so reordering either method alone
        /// shifts later values into the wrong properties.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(ForceMain);
            reader.ReadObject(Sewage);
            MinInverseGradient = reader.ReadDouble();
            MaxInverseGradient = reader.ReadDouble();
            MinDepth = reader.ReadDouble();
            MaxDepth = reader.ReadDouble();
            MinSewerDepth = reader.ReadDouble();
            MaxSewerDepth = reader.ReadDouble();
            MinVelocity = reader.ReadDouble();
            MaxVelocity = reader.ReadDouble();
            MinCover = reader.ReadDouble();
            ProportionalDepth = reader.ReadDouble();
            AverageFlowDensity = reader.ReadDouble();
            MinimumBackdrop = reader.ReadDouble();
            // A file saved under Colebrook-White holds false here, so a true set before that save
            // is not restored even if Equation is later changed.
            PartFullCircularPipeFlow = reader.ReadBoolean();
        }
    }
}
