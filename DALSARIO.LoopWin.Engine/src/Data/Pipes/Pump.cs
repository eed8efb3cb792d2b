/*
 * Describes a pump element and its computed result, and gives both a versioned binary form. Pump
 * holds the input setting, either a fixed power or a head–flow curve, and formats it as text for
 * display. PumpOutput is built from a Pump and a state, and it derives the largest flow the pump
 * is taken to handle. Each Serialize writes an int version first and Deserialize dispatches on it,
 * so fields must be read back in the order they were written.
 */
using System;
using System.IO;
using System.Linq;
using DALSARIO.DataSharing.InfraDesign.Pump;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

// ReSharper disable once CheckNamespace

namespace DALSARIO.LoopWin.Data.Pipes
{
    /// <summary>
    /// Stored as its integer value, so reordering members changes the meaning of saved data.
    /// </summary>
    public enum PumpType
    {
        ConstantPower,
        Curve
    }

    public enum PumpState
    {
        Closed,
        Working
    }

    public class Pump : PipeCategory, IMESSerialize
    {
        public Pump()
        {
            // Starts with an empty curve so Curve is not null on a newly built pump.
            Curve = new PumpCurve();
        }

        public double Power { get; set; }
        public PumpCurve Curve { get; set; }
        public PumpType Type { get; set; }


        public string TypeString
        {
            get
            {
                switch (Type)
                {
                    case PumpType.ConstantPower:
                        return "Constant Power Pump";
                    case PumpType.Curve:
                        return "Pump-Curve";
                    default:
                        throw new ArgumentException("Unknown pump type");
                }
            }
        }

        public string SettingString
        {
            get
            {
                switch (Type)
                {
                    case PumpType.ConstantPower:
                        return Power + " kW";
                    case PumpType.Curve:
                        // Checks run in order: an invalid curve wins over an empty one, and an
                        // interpolated curve is shown without a formula.
                        if (!Curve.IsValid)
                            return "Invalid curve";
                        if (Curve.IsEmpty)
                            return "";
                        if (Curve.IsInterpolated)
                            return "User-defined interpolation";
                        // Pulls the sign of B out so it reads as an operator; e.g. A=50, B=-0.002,
                        // C=2 gives "H = 50 - 0.002 * Q^(2)".
                        var isNegative = Curve.B < 0;
                        return "H = " + Curve.A.ToString("0.##") + " " + (isNegative ? "-" : "+") +
                               " " + Math.Abs(Curve.B).ToString("0.####") + " * Q^(" + Curve.C.ToString("0.##") + ")";
                    default:
                        throw new ArgumentException("Unknown pump type");
                }
            }
        }

        public void Serialize(BinaryWriter writer)
        {
            // Layout: int version 1, int pump type, double power, then the curve's own data.
            writer.Write(1); // Version
            writer.Write((int) Type);
            writer.Write(Power);
            Curve.Serialize(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32(); //Version

            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    return;
                default:
                    throw new FormatException("Unable to detect serialized version");
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            Type = (PumpType) reader.ReadInt32();
            Power = reader.ReadDouble();
            // A fresh curve is created before reading so the read data fills a new object rather
            // than the current one.
            Curve = new PumpCurve();
            Curve.Deserialize(reader);
        }
    }

    public class PumpOutput : PipeCategoryOutput, IMESSerialize
    {
        public PumpType Type { get; private set; }
        public PumpState State { get; private set; }
        public double MaxFlow { get; private set; }

        public PumpOutput()
        {
        }

        public PumpOutput(Pump pump, PumpState state)
        {
            Type = pump.Type;
            State = state;
            // For a curve pump MaxFlow is the X of the last point, e.g. points at 0, 20 and 40
            // give 40; a one-point curve at X=10 is doubled to 20. An empty curve makes Last
            // throw. Any other pump type is unbounded.
            if (pump.Type == PumpType.Curve)
            {
                if (pump.Curve.Count() == 1)
                {
                    MaxFlow = pump.Curve.Single().X * 2;
                }
                else
                {
                    MaxFlow = pump.Curve.Last().X;
                }
            }
            else
            {
                MaxFlow = double.PositiveInfinity;
            }
        }

        public void Serialize(BinaryWriter writer)
        {
            // Version 2 layout: type, state, then MaxFlow; version 1 data has no MaxFlow.
            writer.Write(2); // Version
            // ReSharper disable once PossibleInvalidOperationException
            writer.Write((int) Type);
            writer.Write((int) State);
            writer.Write(MaxFlow);
        }

        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32(); //Version
            switch (version)
            {
                // Version 1 data leaves MaxFlow at its default of 0 on an object made by the
                // parameterless constructor.
                case 1:
                    Deserialize1(reader);
                    return;
                case 2:
                    Deserialize2(reader);
                    return;
                default:
                    throw new SerializeVersionNotFound(version);
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            Type = (PumpType) reader.ReadInt32();
            State = (PumpState) reader.ReadInt32();
        }

        private void Deserialize2(BinaryReader reader)
        {
            Deserialize1(reader);
            MaxFlow = reader.ReadDouble();
        }
    }
}
