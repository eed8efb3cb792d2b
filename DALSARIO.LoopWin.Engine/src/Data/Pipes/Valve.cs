/*
 * Describes a valve element and its computed result, each with a versioned binary form. Valve
 * holds the setting for every valve type in separate fields and shows only the one that fits its
 * type, as a display name and a setting text. ValveOutput pairs a type with a state. Serialize
 * writes an int version and then fields in a fixed order that Deserialize reads back in the same
 * order.
 */
using System;
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using DALSARIO.Geometry;

namespace DALSARIO.LoopWin.Data.Pipes
{
    /// <summary>
    /// Saved as its integer value, so members must keep their order.
    /// </summary>
    public enum ValveType
    {
        PressureReducing,
        PressureSustaining,
        Sluice,
        NonReturn,
        PressureBreaker,
        FlowControl,
        ThrottleControl,
        GeneralPurpose
    }

    /// <summary>
    /// Also saved as an int in ValveOutput, so the member order is part of the stored format.
    /// </summary>
    public enum ValveState
    {
        Open,
        Closed,
        Active
    }

    public class Valve : PipeCategory, IMESSerialize
    {
        public Valve()
        {
            // A new valve defaults to pressure reducing, the enum's first member.
            Type = ValveType.PressureReducing;
        }

        public ValveType Type { get; set; }
        public double Pressure { get; set; }
        public bool IsClosed { get; set; }
        public double Flow { get; set; }
        public double LossCoefficient { get; set; }
        /// <summary>
        /// Created up front so a version 1 read, which never touches it, still leaves a curve in
        /// place.
        /// </summary>
        public HeadLossCurve HeadLossCurve { get; set; } = new HeadLossCurve();

        public string TypeString
        {
            get
            {
                switch (Type)
                {
                    case ValveType.NonReturn:
                        return "Non-return Valve";
                    case ValveType.Sluice:
                        return "Sluice Valve";
                    case ValveType.PressureReducing:
                        return "Pressure Reducing Valve";
                    case ValveType.PressureSustaining:
                        return "Pressure Sustaining Valve";
                    case ValveType.FlowControl:
                        return "Flow Control Valve";
                    case ValveType.GeneralPurpose:
                        return "General Purpose Valve";
                    case ValveType.PressureBreaker:
                        return "Pressure Breaker Valve";
                    case ValveType.ThrottleControl:
                        return "Throttle Control Valve";
                    default:
                        throw new ArgumentException("Unknown valve type");
                }
            }
        }
        
        public string SettingString
        {
            get
            {
                // Picks the field that matches the type: e.g. Pressure 12.5 on a sustaining valve
                // gives "12.5 m", Flow 3 on a flow control valve gives "3l/s", and LossCoefficient
                // 0.5 gives "0.50"; non-return and general purpose valves show nothing.
                switch (Type)
                {
                    case ValveType.NonReturn:
                    case ValveType.GeneralPurpose:
                        return string.Empty;
                    case ValveType.Sluice:
                        return IsClosed ? "Closed" : "Open";
                    case ValveType.PressureReducing:
                    case ValveType.PressureSustaining:
                    case ValveType.PressureBreaker:
                        return Pressure + " m";
                    case ValveType.FlowControl:
                        return Flow + "l/s";
                    case ValveType.ThrottleControl:
                        return LossCoefficient.ToString("n2");
                    default:
                        throw new ArgumentException("Unknown valve type");
                }
            }
        }

        public void Serialize(BinaryWriter writer)
        {
            // Version 2 layout: type, pressure, closed flag, flow, loss coefficient, then the
            // head-loss curve's own data.
            writer.Write(2); // Version
            writer.Write((int)Type);
            writer.Write(Pressure);
            writer.Write(IsClosed);
            writer.Write(Flow);
            writer.Write(LossCoefficient);
            HeadLossCurve.Serialize(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32(); //Version
            switch (version)
            {
                // Version 1 carries only type, pressure and closed flag; Flow, LossCoefficient and
                // HeadLossCurve keep the values they had before the call.
                case 1:
                    Deserialize1(reader);
                    return;
                case 2:
                    Deserialize2(reader);
                    return;
                default:
                    throw new FormatException("Unable to detect serialized version");
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            Type = (ValveType)reader.ReadInt32();
            Pressure = reader.ReadDouble();
            IsClosed = reader.ReadBoolean();
        }

        private void Deserialize2(BinaryReader reader)
        {
            // Version 2 starts with the same three fields as version 1, so it reuses that reader
            // and then continues.
            Deserialize1(reader);
            Flow = reader.ReadDouble();
            LossCoefficient = reader.ReadDouble();
            // Replaces the curve before filling it so the read data lands in a new object.
            HeadLossCurve = new HeadLossCurve();
            HeadLossCurve.Deserialize(reader);
        }
    }

    public class ValveOutput : PipeCategoryOutput, IMESSerialize
    {
        public ValveType Type { get; private set; }
        public ValveState State { get; private set; }

        public ValveOutput()
        {
        }

        public ValveOutput(ValveType type, ValveState state)
        {
            Type = type;
            State = state;
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write(1); // Version
            // ReSharper disable once PossibleInvalidOperationException
            writer.Write((int)Type);
            writer.Write((int)State);
        }

        public void Deserialize(BinaryReader reader)
        {
            // Only version 1 exists for results; any other marker throws SerializeVersionNotFound.
            var version = reader.ReadInt32(); //Version
            if (version == 1)
            {
                Deserialize1(reader);
                return;
            }
            throw new SerializeVersionNotFound(version);
        }

        private void Deserialize1(BinaryReader reader)
        {
            Type = (ValveType)reader.ReadInt32();
            State = (ValveState)reader.ReadInt32();
        }
    }
}
