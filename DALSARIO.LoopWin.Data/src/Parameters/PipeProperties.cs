/*
 * Defines the pipe labels that can be drawn and saves their visibility. The input properties are
 * DrawingProperty objects that format values straight from a Pipe. Velocity, Flow and Headloss are
 * PipeProperty definitions that format a PipeResult from an analysis instead. GetOutputProperties
 * bridges the two kinds by wrapping each result definition in a PipePropertyInstance bound to an
 * AnalysisResult; that instance looks up the matching PipeResult for each Pipe and shares its
 * Visible flag with the definition. Serialization stores only the nine Visible flags, in a fixed
 * order, with early returns for versions 1 and 2.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.LoopWin.Data.Parameters
{
    public class PipeProperties : IMESSerializable, IDrawingProperties
    {
        public PipeProperties()
        {
            // Mark has no label and its text ends with " : ", so a mark P1 is drawn as P1 followed
            // by " : ".
            Mark = new DrawingProperty<Pipe, PipePropertyEnum>(
                key: PipePropertyEnum.Mark,
                label: null,
                getter: d => d.Mark + " : ");

            PipeType = new DrawingProperty<Pipe, PipePropertyEnum>(
                key: PipePropertyEnum.PipeType,
                label: null,
                getter: d => d.PipeType.Type);

            // The n0 format drops decimals, so an outer diameter of 110 draws as 110mm. This
            // property starts hidden, as do StartIL and EndIL.
            Diameter = new DrawingProperty<Pipe, PipePropertyEnum>(
                key: PipePropertyEnum.Diameter,
                label: null,
                getter: d => d.Diameter.OuterDiameter.ToString("n0") + "mm")
            {
                Visible = false,
            };

            Length = new DrawingProperty<Pipe, PipePropertyEnum>(
                key: PipePropertyEnum.Length,
                label: "L",
                getter: d => d.LengthM.ToString("n1") + "m");

            // Result properties take a PipeResult rather than a Pipe, so they can only be drawn
            // from a Pipe once GetOutputProperties wraps them; they start visible.
            Velocity = new PipeProperty(
                key: PipePropertyEnum.Velocity,
                label: "V",
                getter: d => d.Output.Velocity.ToString("N2") + " m/s ")
                {
                };

            Flow = new PipeProperty(
                key: PipePropertyEnum.Flow,
                label: "Q",
                getter: d => d.Output.FLOWls.ToString("N2") + " L/s ")
                {
                };

            Headloss = new PipeProperty(
                key: PipePropertyEnum.Headloss,
                label: "hf",
                getter: d => d.Output.HeadLoss.HeadLossPerKM.ToString("N2") + " m/km")
                {
                };

            StartIL = new DrawingProperty<Pipe, PipePropertyEnum>(
                key: PipePropertyEnum.StartIL,
                label: "SIL",
                getter: d => d.StartInvertLevel.ToString("N2") + "m")
            {
                Visible = false,
            };

            EndIL = new DrawingProperty<Pipe, PipePropertyEnum>(
                key: PipePropertyEnum.EndIL,
                label: "EIL",
                getter: d => d.EndInvertLevel.ToString("N2") + "m")
            {
                Visible = false,
            };
        }

        public string PropertyType => "WaterEdge";

        public DrawingProperty<Pipe, PipePropertyEnum> Mark { get; }

        public DrawingProperty<Pipe, PipePropertyEnum> PipeType { get; }

        public DrawingProperty<Pipe, PipePropertyEnum> Diameter { get; }

        public DrawingProperty<Pipe, PipePropertyEnum> Length { get; }

        public DrawingProperty<Pipe, PipePropertyEnum> StartIL { get; }

        public DrawingProperty<Pipe, PipePropertyEnum> EndIL { get; }

        public PipeProperty Velocity { get; }

        public PipeProperty Flow { get; }

        public PipeProperty Headloss { get; }

        /// <summary>
        /// This yields the input properties and then the three result definitions, whose getters
        /// take a PipeResult rather than a Pipe.
        /// </summary>
        public IEnumerable<IDrawingProperty> All
        {
            get
            {
                foreach (var p in Input)
                    yield return p;

                yield return Velocity;
                yield return Flow;
                yield return Headloss;
            }
        }

        /// <summary>
        /// This yield order, with Diameter before PipeType, differs from the serialization order,
        /// which is fixed separately in Serialize and Deserialize.
        /// </summary>
        public IEnumerable<DrawingProperty<Pipe, PipePropertyEnum>> Input
        {
            get
            {
                yield return Mark;
                yield return Diameter;
                yield return PipeType;
                yield return Length;
                yield return StartIL;
                yield return EndIL;
            }
        }

        /// <summary>
        /// Input properties pass through unchanged, and each result definition is wrapped with the
        /// given AnalysisResult so that its text comes from that analysis. The sequence is lazy, so
        /// instances are created only as it is enumerated.
        /// </summary>
        public IEnumerable<IDrawingProperty<Pipe>> GetOutputProperties(AnalysisResult result)
        {
            foreach (var p in Input)
                yield return p;

            foreach (var p in new[]
            {
                Velocity, Flow, Headloss
            })
            {
                yield return new PipePropertyInstance(p, result);
            }
        }

        #region Serialization

        uint IMESSerializable.Version => 3;

        /// <summary>
        /// This order is the file format and must match Deserialize flag for flag. New flags go at
        /// the end.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Mark.Visible);
            writer.Write(PipeType.Visible);
            writer.Write(Diameter.Visible);
            writer.Write(Length.Visible);
            writer.Write(StartIL.Visible);
            writer.Write(EndIL.Visible);
            writer.Write(Velocity.Visible);
            writer.Write(Flow.Visible);
            writer.Write(Headloss.Visible);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Mark.Visible = reader.ReadBoolean();
            PipeType.Visible = reader.ReadBoolean();
            Diameter.Visible = reader.ReadBoolean();
            Length.Visible = reader.ReadBoolean();

            // Version 1 stored only the first four flags, and version 2 added the invert levels.
            // Missing flags keep their constructor defaults, so a version 2 file leaves all three
            // result labels visible.
            if (version == 1)
                return;

            StartIL.Visible = reader.ReadBoolean();
            EndIL.Visible = reader.ReadBoolean();

            if (version == 2)
                return;

            Velocity.Visible = reader.ReadBoolean();
            Flow.Visible = reader.ReadBoolean();
            Headloss.Visible = reader.ReadBoolean();
        }

        #endregion Serialization
    }

    public class PipeProperty : ObservableObject, IDrawingProperty
    {
        /// <summary>
        /// Visible starts true for every definition built through this constructor.
        /// </summary>
        public PipeProperty(PipePropertyEnum key, string label, System.Func<PipeResult, string> getter)
        {
            this.Key = key;
            this.Label = label;
            this.Getter = getter;
            this.Visible = true;
        }

        public System.Func<PipeResult, string> Getter { get; }

        public PipePropertyEnum Key { get; }
        System.Enum IDrawingProperty.Key => Key;
        
        public string Label { get; }
        public bool Visible
        {
            get => Get<bool>(nameof(Visible));
            set => Set(value, nameof(Visible));
        }
    }

    /// <summary>
    /// Binds one shared PipeProperty definition to one AnalysisResult so that it can be drawn from
    /// a Pipe.
    /// </summary>
    public class PipePropertyInstance : ObservableObject, IDrawingProperty<Pipe>
    {
        private readonly AnalysisResult _result;

        private PipeProperty Definition { get; }

        [Delegator(nameof(Definition), nameof(Visible))]
        public bool Visible
        {
            // Visibility is forwarded to the definition, so toggling it here changes the shared
            // flag that PipeProperties saves and that every other instance over the same
            // definition sees.
            get => Definition.Visible;
            set => Definition.Visible = value;
        }

        [Delegator(nameof(Definition), nameof(Key))]
        public System.Enum Key => Definition.Key;

        public PipePropertyInstance(PipeProperty definition, AnalysisResult data)
        {
            Definition = definition;
            RaisePropertyChanged(nameof(Definition));
            _result = data;
        }

        /// <summary>
        /// Each call searches the result's pipes for the one whose Input is p. Single throws unless
        /// exactly one result pipe matches, so p must be the Input of exactly one PipeResult.
        /// </summary>
        public System.Func<Pipe, string> Getter => p => Definition.Getter.Invoke(_result.Pipes.Single(x => x.Input == p));

        public string Label => Definition.Label;
    }
}
