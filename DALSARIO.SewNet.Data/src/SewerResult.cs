/*
 * Calculation result for one sewer: the input sewer entity, the engine's computed sewer, drop
 * heights at both ends and pressure-related values. The node depths are read straight from the
 * engine sewer. Serialization writes the version 4 layout, with the engine sewer going through
 * LegacySerialization, and loading accepts versions 1 to 4.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;

namespace DALSARIO.SewNet.Data
{
    public class SewerResult : IMESSerializable
    {
        public Entities.Sewer Input { get; private set; }
        public SewNetEngine.Sewer Sewer { get; private set; }
        public double StartNodeDepth => Sewer.StartNodeDepth;
        public double EndNodeDepth => Sewer.EndNodeDepth;
        public double DropBegining { get; private set; }
        public double DropEnding { get; private set; }

        /// <summary>
        /// These values stay NaN until assigned, so a value that was never set reads as NaN rather
        /// than 0.
        /// </summary>
        public double RemainingPressure { get; set; } = double.NaN;
        public double RetentionTime { get; set; } = double.NaN;

        public double PumpingCycle { get; set; } = double.NaN;
        public double MaxPressure { get; set; } = double.NaN;

        public double PressureWaveVelocity { get; set; } = double.NaN;
        public double SurgePressure { get; set; } = double.NaN;
        public double HeadLoss { get; set; } = double.NaN;

        public double RemainingPressureBeforeValve { get; set; } = double.NaN;

        /// <summary>
        /// Leaves Input and Sewer null until Deserialize or the assigning constructor fills them.
        /// </summary>
        public SewerResult()
        { }

        public SewerResult(SewNetEngine.Sewer sewer, Entities.Sewer input, double dropBeginning, double dropEnding)
        {
            Sewer = sewer;
            Input = input;
            DropBegining = dropBeginning;
            DropEnding = dropEnding;
        }

        uint IMESSerializable.Version { get; } = 4;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Input);
            LegacySerialization.Write(writer, Sewer);
            writer.Write(RemainingPressure);
            writer.Write(RetentionTime);
            writer.Write(PumpingCycle);
            writer.Write(MaxPressure);
            writer.Write(PressureWaveVelocity);
            writer.Write(SurgePressure);
            writer.Write(HeadLoss);
            writer.Write(RemainingPressureBeforeValve);
            // The drops come last, so older versions can stop reading before them.
            writer.Write(DropBegining);
            writer.Write(DropEnding);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Input = reader.ReadObject<Entities.Sewer>();
            Sewer = LegacySerialization.Read<SewNetEngine.Sewer>(reader);
            RemainingPressure = reader.ReadDouble();
            RetentionTime = reader.ReadDouble();
            PumpingCycle = reader.ReadDouble();
            MaxPressure = reader.ReadDouble();
            PressureWaveVelocity = reader.ReadDouble();
            SurgePressure = reader.ReadDouble();
            HeadLoss = reader.ReadDouble();
            RemainingPressureBeforeValve = reader.ReadDouble();
            // Version 1 ends here and leaves both drops at 0. Version 2 holds one extra double
            // before DropBegining, which is read and discarded. Version 3 ends after DropBegining.
            if (version is 1)
                return;
            if (version is 2)
                reader.ReadDouble();
            DropBegining = reader.ReadDouble();
            if (version is 3)
                return;
            DropEnding = reader.ReadDouble();
        }
    }
}
