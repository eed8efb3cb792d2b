/*
 * Builds a fixed set of thirteen named drawing layers for a long section, each with a colour and
 * preset text, line or hatch properties, plus one layout settings object. It exposes them both
 * individually and as one Layers sequence. Every member is get-only and created in the
 * constructor, so stored data is loaded into these existing instances rather than replacing them.
 * The stream format has grown over five versions: later fields are appended at the end, and older
 * streams stop early, leaving the constructor defaults in place for anything they lack.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters;
using System.Collections.Generic;
using System.Windows.Media;
using Layers = DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.DraNet.Data.Parameters.Detailing
{
    public class LongSectionLayers : IMESSerializable, DALSARIO.MiTS.Common.Data.Layers.ILayers
    {
        public LongSectionLayers()
        {
            // Each layer's name comes from nameof, so it is the member name as written, for
            // example "Label".
            Label = new Layers.Layer(nameof(App.Layers.Label), Colors.Green)
            {
                TextProperties = new Layers.TextProperties()
                {
                    Height = 600,
                    VerticalJustification = TextEnum.ConstVerJust.VdTextVerCen
                }
            };
            // Title is the only layer with centred horizontal justification and an underline, and
            // it has the largest text height, 2000.
            Title = new Layers.Layer(nameof(App.Layers.Title), Colors.Purple)
            {
                TextProperties = new Layers.TextProperties()
                {
                    Height = 2000,
                    VerticalJustification = TextEnum.ConstVerJust.VdTextVerCen,
                    HorizontalJustification = TextEnum.ConstHorJust.VdTextHorCenter,
                    LineFlags = TextEnum.TextLineFlags.UnderLine
                }
            };
            Distance = new Layers.Layer(nameof(App.Layers.Distance), Colors.Blue)
            {
                TextProperties = new Layers.TextProperties()
                {
                    Height = 600
                }
            };
            GroundLevel = new Layers.Layer(nameof(App.Layers.GroundLevel), Colors.Gray)
            {
                TextProperties = new Layers.TextProperties()
                {
                    Height = 600
                },
                LineProperties = new Layers.LineProperties()
                {
                    PenStyle = LineEnum.PenStyleConstant.DASHEDX2
                }
            };
            // WaterLevel is the only layer with hatch properties.
            WaterLevel = new Layers.Layer(nameof(App.Layers.WaterLevel), Colors.Pink)
            {
                TextProperties = new Layers.TextProperties()
                {
                    Height = 600
                },
                HatchProperties = new Layers.HatchProperties()
                {
                    Pattern = SolidEnum.HatchPattern.U10_45
                }
            };
            // A default LineProperties object is attached with no settings, unlike GroundLevel,
            // which gets a dashed pen style.
            InvertLevel = new Layers.Layer(nameof(App.Layers.InvertLevel), Colors.Yellow)
            {
                TextProperties = new Layers.TextProperties()
                {
                    Height = 600
                },
                LineProperties = new Layers.LineProperties()
            };
            // Table and Others use baseline vertical justification, while Sump, Drain and Gradient
            // use bottom justification.
            Table = new Layers.Layer(nameof(App.Layers.Table), Colors.Green)
            {
                TextProperties = new Layers.TextProperties()
                {
                    Height = 1000,
                    VerticalJustification = TextEnum.ConstVerJust.VdTextVerBaseLine
                },
                LineProperties = new Layers.LineProperties()
            };
            Sump = new Layers.Layer(nameof(App.Layers.Sump), Colors.Green)
            {
                TextProperties = new Layers.TextProperties()
                {
                    Height = 1000,
                    VerticalJustification = TextEnum.ConstVerJust.VdTextVerBottom
                },
                LineProperties = new Layers.LineProperties()
            };
            Drain = new Layers.Layer(nameof(App.Layers.Drain), Colors.Green)
            {
                TextProperties = new Layers.TextProperties()
                {
                    Height = 500,
                    VerticalJustification = TextEnum.ConstVerJust.VdTextVerBottom
                },
                LineProperties = new Layers.LineProperties()
            };
            SumpDepth = new Layers.Layer(nameof(App.Layers.SumpDepth), Colors.Aqua)
            {
                TextProperties = new Layers.TextProperties()
                {
                    Height = 700
                }
            };
            // Named with a literal string rather than nameof, so its name does not follow the
            // property name Others.
            Others = new Layers.Layer("Miscellaneous", Colors.Green)
            {
                TextProperties = new Layers.TextProperties()
                {
                    Height = 600,
                    VerticalJustification = TextEnum.ConstVerJust.VdTextVerBaseLine
                },
                LineProperties = new Layers.LineProperties()
            };
            // LeadLine has line properties but no text properties.
            LeadLine = new Layers.Layer(nameof(App.Layers.LeadLine), Colors.Gray)
            {
                LineProperties = new Layers.LineProperties()
            };
            // LayoutSettings is not a layer, so it is absent from Layers, but it is still streamed
            // between Drain and Gradient.
            LayoutSettings = new DALSARIO.MiTS.Common.Data.Parameters.LayoutSettings();
            Gradient = new Layers.Layer(nameof(App.Layers.Gradient), Colors.Silver)
            {
                TextProperties = new Layers.TextProperties()
                {
                    Height = 600d,
                    VerticalJustification = TextEnum.ConstVerJust.VdTextVerBottom
                }
            };
        }

        public DALSARIO.MiTS.Common.Data.Parameters.LayoutSettings LayoutSettings { get; }

        /// <summary>
        /// Enumerates all thirteen layers in a drawing order that differs from the stream order;
        /// LayoutSettings is not included.
        /// </summary>
        public IEnumerable<Layers.Layer> Layers
        {
            get
            {
                yield return Title;
                yield return Label;
                yield return GroundLevel;
                yield return WaterLevel;
                yield return InvertLevel;
                yield return Distance;
                yield return Sump;
                yield return Drain;
                yield return SumpDepth;
                yield return Table;
                yield return LeadLine;
                yield return Others;
                yield return Gradient;
            }
        }

        public Layers.Layer Label { get; }

        public Layers.Layer Title { get; }

        public Layers.Layer Distance { get; }

        public Layers.Layer GroundLevel { get; }

        public Layers.Layer WaterLevel { get; }

        public Layers.Layer InvertLevel { get; }

        public Layers.Layer Table { get; }

        public Layers.Layer Sump { get; }

        public Layers.Layer Drain { get; }

        public Layers.Layer SumpDepth { get; }

        public Layers.Layer LeadLine { get; }

        public Layers.Layer Others { get; }

        public Layers.Layer Gradient { get; }

        #region IMESSerializable Interface Implementation

        /// <summary>
        /// Explicit interface member, reachable only through an IMESSerializable reference. It
        /// moves together with each new field appended at the end of both methods below.
        /// </summary>
        uint IMESSerializable.Version => 5;

        /// <summary>
        /// Writes the ten version-1 layers first, then Drain, LayoutSettings, Gradient and
        /// WaterLevel in the order versions 2 to 5 added them, so Deserialize can stop at any point
        /// for older streams.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Label);
            writer.Write(Title);
            writer.Write(Distance);
            writer.Write(GroundLevel);
            writer.Write(InvertLevel);
            writer.Write(Table);
            writer.Write(Sump);
            writer.Write(SumpDepth);
            writer.Write(LeadLine);
            writer.Write(Others);
            writer.Write(Drain);

            writer.Write(LayoutSettings);

            writer.Write(Gradient);

            writer.Write(WaterLevel);
        }

        /// <summary>
        /// Reads into the existing layer objects in the same order Serialize writes them.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(Label);
            reader.ReadObject(Title);
            reader.ReadObject(Distance);
            reader.ReadObject(GroundLevel);
            reader.ReadObject(InvertLevel);
            reader.ReadObject(Table);
            reader.ReadObject(Sump);
            reader.ReadObject(SumpDepth);
            reader.ReadObject(LeadLine);
            reader.ReadObject(Others);
            // Version 1 streams end after Others, so Drain, LayoutSettings, Gradient and
            // WaterLevel keep their constructor values.
            if (version == 1) return;

            reader.ReadObject(Drain);
            // Version 2 adds only Drain.
            if (version == 2) return;

            reader.ReadObject(LayoutSettings);
            // Version 3 adds LayoutSettings, version 4 adds Gradient, and version 5 adds
            // WaterLevel last.
            if (version <= 3) return;

            reader.ReadObject(Gradient);
            if (version == 4) return;

            reader.ReadObject(WaterLevel);
        }
        #endregion
    }
}
