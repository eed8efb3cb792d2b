/*
 * Holds the drawing layers for a road horizontal plan, each built with its own name, colour and
 * text or line settings, together with the nested road width layers and the layout settings.
 * Layers flattens the single layers and the RoadWidth layers into one sequence. Serialize writes
 * everything in a fixed order, and Deserialize reads it back in that same order. Deserialize
 * branches on the stored version, so older data fills only the fields it holds and the rest keep
 * their constructor defaults. After any load the layers are checked against a freshly built
 * default instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Road.Data.Parameters;
using DALSARIO.Road.Data.Parameters.Layers;
using ConstHorJust = DALSARIO.Parameters.TextEnum.ConstHorJust;
using ConstVerJust = DALSARIO.Parameters.TextEnum.ConstVerJust;
using Legacy = DALSARIO.MiTS.Common.Data.Legacy;

namespace DALSARIO.Road.Data.Parameters.Layers
{
    public class HorizontalPlanLayers : ObservableObject, IMESSerializable, ILayers
    {
        /// <summary>
        /// Slope and LayoutSettings are not yielded here, so the EnsureProperties call at the end
        /// of Deserialize does not cover them.
        /// </summary>
        public IEnumerable<Layer> Layers
        {
            get
            {
                yield return Chainage;
                yield return CentreLine;
                yield return Curve;
                // RoadWidth adds its seven layers inline, in its own Layers order, so the total
                // sequence has eighteen entries.
                foreach (var l in RoadWidth.Layers) yield return l;
                yield return Junction;
                yield return SuperEAnnotation;
                yield return Label;
                yield return Width;
                yield return Elevation;
                yield return ViewportBox;
                yield return ScaleText;
            }
        }

        public Layer Chainage { get => Get<Layer>(); private set => Set(value); }

        public Layer ScaleText { get => Get<Layer>(); private set => Set(value); }
        public Layer ViewportBox { get => Get<Layer>(); private set => Set(value); }

        public Layer Curve { get => Get<Layer>(); private set => Set(value); }

        public Layer Slope { get => Get<Layer>(); private set => Set(value); }

        public Layer Junction { get => Get<Layer>(); private set => Set(value); }

        public Layer SuperEAnnotation { get => Get<Layer>(); private set => Set(value); }

        public Layer CentreLine { get => Get<Layer>(); private set => Set(value); }

        public Layer Label { get => Get<Layer>(); private set => Set(value); }

        public Layer Width { get => Get<Layer>(); private set => Set(value); }

        public Layer Elevation { get => Get<Layer>(); set => Set(value); }

        /// <summary>
        /// Has no setter, so Deserialize fills this same instance through
        /// ReadObject(LayoutSettings) instead of replacing it.
        /// </summary>
        public LayoutSettings LayoutSettings { get; }

        /// <summary>
        /// Also get-only, so both Deserialize branches read into this existing instance, and
        /// RoadWidth handles its own version.
        /// </summary>
        public RoadWidthLayers RoadWidth { get; } = new RoadWidthLayers();

        /// <summary>
        /// These defaults are the values kept for any field an older stored version lacks. A second
        /// instance built here also serves as the reference set for EnsureProperties.
        /// </summary>
        public HorizontalPlanLayers()
        {
            LayoutSettings = new LayoutSettings();
            Chainage = new Layer("Chainage", Colors.Cyan, true)
            {
                TextProperties = new TextProperties
                {
                    Height = 3000,
                    HorizontalJustification = ConstHorJust.VdTextHorLeft,
                    VerticalJustification = ConstVerJust.VdTextVerCen
                }
            };
            ViewportBox = new Layer("Viewport Box", Colors.White, true);
            Curve = new Layer("Marked Centreline", Colors.Green, true)
            {
                LineProperties = new LineProperties()
            };
            CentreLine = new Layer("Original Centreline", Colors.Aqua, true)
            {
                LineProperties = new LineProperties()
            };
            Slope = new Layer("Slope", Colors.Blue, true);
            Junction = new Layer("Junction", Colors.White, true)
            {
                LineProperties = new LineProperties(),
                TextProperties = new TextProperties
                {
                    Height = 1000,
                    HorizontalJustification = ConstHorJust.VdTextHorCenter,
                    VerticalJustification = ConstVerJust.VdTextVerCen
                }
            };
            // Fully opaque colour with red 255, green 191 and blue 127.
            SuperEAnnotation = new Layer("Superelevation Annotation", Color.FromArgb(255, 255, 191, 127), true)
            {
                LineProperties = new LineProperties(),
            };
            Label = new Layer("Label", Colors.Green, true)
            {
                TextProperties = new TextProperties
                {
                    Height = 3000,
                    HorizontalJustification = ConstHorJust.VdTextHorLeft,
                    VerticalJustification = ConstVerJust.VdTextVerTop
                }
            };
            Width = new Layer("Width", Colors.Cyan, true)
            {
                TextProperties = new TextProperties
                {
                    Height = 1000,
                    HorizontalJustification = ConstHorJust.VdTextHorCenter,
                    VerticalJustification = ConstVerJust.VdTextVerCen
                }
            };
            Elevation = new Layer("Elevation", Colors.Red, true)
            {
                TextProperties = new TextProperties
                {
                    Height = 500,
                }
            };
            ScaleText = new Layer("ScaleText", Colors.Yellow, true)
            {
                TextProperties = new TextProperties
                {
                    Height = 10,
                    HorizontalJustification = ConstHorJust.VdTextHorCenter,
                    VerticalJustification = ConstVerJust.VdTextVerBaseLine
                }
            };
        }

        /// <summary>
        /// Current format version. Deserialize returns early at 2, 3 and 4, so each later version
        /// appends its items after the earlier ones.
        /// </summary>
        uint IMESSerializable.Version => 5;

        /// <summary>
        /// This write order differs from the Layers order. Deserialize reads items in exactly this
        /// sequence, so the two must change together.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Chainage);
            writer.Write(Curve);
            writer.Write(Slope);
            writer.Write(Junction);
            writer.Write(RoadWidth);
            writer.Write(SuperEAnnotation);
            writer.Write(CentreLine);
            writer.Write(Label);
            writer.Write(Width);
            writer.Write(Elevation);
            writer.Write(LayoutSettings);
            writer.Write(ViewportBox);
            writer.Write(ScaleText);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // The finally block makes EnsureProperties run after the version 1 early return, after
            // the early returns for versions 2 to 4, and also when a read throws.
            try
            {
                // Version 1 stored legacy layer types. Each one is copied onto the layer the
                // constructor built, so those instances are kept. Elevation and every later item
                // keep their defaults.
                if (version == 1)
                {
                    reader.ReadObject<Legacy.TextLayer>().Update(Chainage);
                    reader.ReadObject<Legacy.Layer>().Update(Curve);
                    reader.ReadObject<Legacy.Layer>().Update(Slope);
                    reader.ReadObject<Legacy.TextLayer>().Update(Junction);
                    reader.ReadObject(RoadWidth);
                    reader.ReadObject<Legacy.Layer>().Update(SuperEAnnotation);
                    reader.ReadObject<Legacy.Layer>().Update(CentreLine);
                    reader.ReadObject<Legacy.TextLayer>().Update(Label);
                    reader.ReadObject<Legacy.TextLayer>().Update(Width);
                    return;
                }
                else
                {
                    // From version 2 on, whole Layer objects are read and replace the defaults,
                    // with the same item order as version 1.
                    Chainage = reader.ReadObject<Layer>();
                    Curve = reader.ReadObject<Layer>();
                    Slope = reader.ReadObject<Layer>();
                    Junction = reader.ReadObject<Layer>();
                    reader.ReadObject(RoadWidth);
                    SuperEAnnotation = reader.ReadObject<Layer>();
                    CentreLine = reader.ReadObject<Layer>();
                    Label = reader.ReadObject<Layer>();
                    Width = reader.ReadObject<Layer>();
                }

                // For example, a version 3 stream reads the nine items above plus Elevation, then
                // returns at the next check. LayoutSettings, ViewportBox and ScaleText then stay
                // at their constructor values.
                if (version == 2) return;

                Elevation = reader.ReadObject<Layer>();

                if (version == 3) return;
                reader.ReadObject(LayoutSettings);

                if (version == 4) return;
                // The version 5 items are read into the existing ViewportBox and ScaleText
                // instances rather than assigned like the earlier layers.
                reader.ReadObject(ViewportBox);
                reader.ReadObject(ScaleText);
            }
            finally
            {
                // The reference layers come from a new default instance. Both sequences come from
                // the same getter, so they match in order and count.
                SerializationHelper.EnsureProperties(Layers, new HorizontalPlanLayers().Layers);
            }
        }
    }
}
