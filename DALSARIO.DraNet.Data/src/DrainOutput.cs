/*
 * Wraps one drain's computed engine result together with its input drain, its two end nodes, a
 * constraint status and a starting drop, so that views can read results from one object. Most
 * properties read straight through to EngineOutput. The M-suffixed ones divide engine lengths and
 * levels by 1000, while width and dimension text come from the input drain. Serialization writes
 * the engine result's concrete type name ahead of its legacy payload, so reading can create an
 * instance of that type before filling it. Files with older versions stop reading early and leave
 * the later fields at their defaults.
 */
using DALSARIO.DraNet.Data.DrainDimensions;
using DALSARIO.DraNet.Data.Parameters;
using DALSARIO.Dranet.DranetEngine;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.NodeBranchCompute;
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace DALSARIO.DraNet.Data
{
    public class DrainOutput : IMESSerializable
    {
        /// <summary>
        /// Stays null for version 1 files until LinkInput is called, so DrainWidth, Dimensions and
        /// PreviousConcentrationTime must not be read before then.
        /// </summary>
        private Drain _input;

        public CascadingDrain CascadingDrain => EngineOutput?.CascadeDrainInfo;

        public Drain GetInput()
        {
            return _input;
        }

        /// <summary>
        /// Version 1 files hold no input drain; the project links it after loading.
        /// </summary>
        internal void LinkInput(Drain input)
        {
            _input = input;
        }

        private DrainOutput()
        {
        }

        /// <summary>
        /// The input drain supplies the dimensions and concentration-time data, and output supplies
        /// every computed value.
        /// </summary>
        public DrainOutput(Drain input, Dranet.DranetEngine.DrainInfo.Drain output, NodeOutput from, NodeOutput to, double dropBeginning, ConstraintCheckEnum status)
        {
            FromNode = from;
            ToNode = to;
            EngineOutput = output;
            Status = status;
            _input = input;
            DropBeginning = dropBeginning;
        }

        public NodeOutput FromNode { get; private set; }
        public NodeOutput ToNode { get; private set; }

        public Dranet.DranetEngine.DrainInfo.Drain EngineOutput { get; private set; }

        #region network attributes

        public string Mark => EngineOutput.Mark;
        /// <summary>
        /// Divides the engine's length by 1000, so an engine length of 12500 reads as 12.5.
        /// </summary>
        public double LengthM => EngineOutput.Length / 1000.0;
        public double Length3DM => EngineOutput.Length3D / 1000.0;
        public double StartIL => EngineOutput.StartNodeIL.InvertLevel;
        public double EndIL => EngineOutput.EndNodeIL.InvertLevel;
        public double StartILM => EngineOutput.StartNodeIL.InvertLevel / 1000.0;
        public double EndILM => EngineOutput.EndNodeIL.InvertLevel / 1000.0;
        /// <summary>
        /// Uses the first Description attribute declared on the engine result's own runtime type,
        /// or an empty string when it has none.
        /// </summary>
        public string DrainType => GetDescription(EngineOutput.GetType());

        /// <summary>
        /// The width is formatted with no decimals, so a total width of 449.6 shows as "450".
        /// </summary>
        public string DrainWidth => _input.Dimension.TotalWidth.ToString("0");

        public string Dimensions => new DimensionStringVisitor().Process(_input.Dimension);

        public double Catchment => EngineOutput.CA;
        public string CatchmentMark => EngineOutput.CAMark;
        public double CumulativeCatchment => EngineOutput.CulmulativeCA;
        public double RainfallIntensity => EngineOutput.Intensity;
        public double PeakFlow => EngineOutput.PeakFlowM3s;
        public double MaxWaterDepth => EngineOutput.MaxWaterDepth();

        public double Gradient => EngineOutput.GradientReal;

        /// <summary>
        /// Same value as VelocityReal, which the engine computes from the real gradient.
        /// </summary>
        public double Velocity => VelocityReal;

        public double VelocityReal => EngineOutput.Velocity(Gradient);

        public double Capacity => EngineOutput.DrainCapacity;

        public double RawTc => EngineOutput.RawTc;
        public double Tc => EngineOutput.Tc;
        public double DropBeginning { get; private set; }

        public double StartDepth => EngineOutput.StartNodeDepth;

        public double EndDepth => EngineOutput.EndNodeDepth;

        public string CascadingDrainInfo
        {
            get
            {
                CascadingDrain cascadingDrain = CascadingDrain;
                // Gives "-" when the engine result has no cascade information. Otherwise it gives
                // the step number and the drop, for example " step = 2 ,  drop=150mm".
                return cascadingDrain != null
                    ? " step = " + cascadingDrain.StepNumber + " ,  drop=" + cascadingDrain.Drop + "mm"
                    : "-";
            }
        }

        public ConstraintCheckEnum Status { get; private set; }

        private static string GetDescription(Type type)
        {
            // Inherited attributes are not searched, because the second argument is false.
            DescriptionAttribute[] attributes = (DescriptionAttribute[]) type.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length == 0)
            {
                return "";
            }
            return attributes[0].Description;
        }

        #endregion

        /// <summary>
        /// Version 4 writes every field. Deserialize also accepts versions 1 to 3, which stored
        /// fewer fields or one extra field.
        /// </summary>
        uint IMESSerializable.Version => 4;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // The type name must come first, because Deserialize needs it to create the right
            // engine subclass before it can read the legacy payload. The order of the later writes
            // must match the reads.
            writer.Write(EngineOutput.GetType().ToString());
            LegacySerialization.Write(writer, EngineOutput);
            writer.Write(Status);
            writer.Write(FromNode);
            writer.Write(ToNode);
            writer.Write(_input);
            writer.Write(DropBeginning);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            string innerType = reader.ReadString();
            // Looks up the type by name in the assembly of the engine Drain class, ignoring case
            // and returning null rather than throwing when the type is not found. It then creates
            // an empty instance that LegacySerialization.Read fills.
            Dranet.DranetEngine.DrainInfo.Drain dummyObj = (Dranet.DranetEngine.DrainInfo.Drain) Activator.CreateInstance(typeof(Dranet.DranetEngine.DrainInfo.Drain).Assembly.GetType(innerType, false, true));
            EngineOutput = LegacySerialization.Read(reader, dummyObj);
            Status = reader.ReadEnum<ConstraintCheckEnum>();
            FromNode = reader.ReadObject<NodeOutput>();
            ToNode = reader.ReadObject<NodeOutput>();
            // Version 1 files end after the nodes, so the input drain stays null until the
            // project links it (Project.DataCorrection).
            if (version == 1)
            {
                return;
            }
            _input = reader.ReadObject<Drain>();
            // Version 2 files end after the input drain, so DropBeginning stays 0.
            if (version == 2)
            {
                return;
            }
            DropBeginning = reader.ReadDouble();
            if (version == 3)
            {
                // Version 3 files hold one more double after DropBeginning, which is read and
                // discarded to keep the reader in step.
                reader.ReadDouble();
            }
        }

        /// <summary>
        /// Reads through GetInput, so it depends on the input drain having been loaded or linked.
        /// </summary>
        public double PreviousConcentrationTime => GetInput().ConcentrationTime.PreviousConcentrationTime;
    }
}
