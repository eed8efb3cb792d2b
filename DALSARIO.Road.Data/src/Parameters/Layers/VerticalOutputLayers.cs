/*
 * Defines the sixteen drawing layers used for vertical profile output, each with a name, colour, a
 * boolean flag and, for text layers, a text height, together with layout settings. Layers
 * enumerates them for generic consumers. Serialization writes each layer and then the layout
 * settings in a fixed order. Deserialization handles three stored shapes: version 1 holds legacy
 * layer objects that are applied to the current layers, version 2 holds the layers without layout
 * settings, and later versions hold everything. After any read, even a failed one, the layers are
 * checked against a freshly built default instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.Data.Parameters;
namespace DALSARIO.Road.Data.Parameters.Layers
{
    public class VerticalOutputLayers : IMESSerializable, ILayers
    {
        /// <summary>
        /// Left carriageway is listed before right here, while the serialized order puts right
        /// first; the two orders are independent.
        /// </summary>
        public IEnumerable<Layer> Layers
        {
            get
            {
                yield return Alignments;
                yield return Table;
                yield return Grid;
                yield return Ground;
                yield return SuperElevation;
                yield return ShoulderSE;
                yield return Centreline;
                yield return CarriagewayLHS;
                yield return CarriagewayRHS;
                yield return Label;
                yield return Chainage;
                yield return TableText;
                yield return TableLabel;
                yield return ScaleText;
                yield return GridText;
                yield return VIPLabel;
            }
        }

        public LayoutSettings LayoutSettings { get; }

        /// <summary>
        /// Each layer and the layout settings are created here, and deserialization fills these
        /// existing instances.
        /// </summary>
        public VerticalOutputLayers()
        {
            LayoutSettings = new LayoutSettings();

            Alignments = new Layer("Alignments", Colors.Yellow, true);
            Table = new Layer("Table", Colors.Gray, true);
            Grid = new Layer("Grid", Color.FromRgb(51, 51, 51), true);
            
            Ground = new Layer("OGL", Colors.Green, true);
            SuperElevation = new Layer("SE", Colors.White, true);
            ShoulderSE = new Layer("Shoulder SE", Colors.Aqua, true);
            Centreline = new Layer("Centreline", Colors.Yellow, true);
            // The two carriageway layers are the only ones constructed with false as the third
            // argument.
            CarriagewayLHS = new Layer("Cway LHS", Color.FromRgb(255, 0, 125), false);
            CarriagewayRHS = new Layer("Cway RHS", Colors.Aqua, false);

            // Text layers get text heights of 1200, 1500 or 2000 depending on the layer.
            Label = new Layer("Label", Colors.Green, true)
            {
                TextProperties = new TextProperties {Height = 1200}
            };
            Chainage = new Layer("Chainage", Colors.Cyan, true)
            {
                TextProperties = new TextProperties { Height = 1200 }
            };
            TableText = new Layer("TableTxt", Colors.LightGray, true)
            {
                TextProperties = new TextProperties {Height = 1200}
            };
            TableLabel = new Layer("TableLabel", Colors.LightGray, true)
            {
                TextProperties = new TextProperties {Height = 2000}
            };
            ScaleText = new Layer("ScaleTxt", Colors.Red, true)
            {
                TextProperties = new TextProperties {Height = 2000}
            };
            GridText = new Layer("GridTxt", Colors.Red, true)
            {
                TextProperties = new TextProperties {Height = 1500}
            };
            
            VIPLabel = new Layer("VIPLabel", Colors.LightGray, true)
            {
                TextProperties = new TextProperties {Height = 1500}
            };
        }
        

        public Layer Alignments { get; }
        public Layer Table { get; }
        public Layer Grid { get; }

        public Layer Ground { get; }
        public Layer SuperElevation { get; }
        public Layer ShoulderSE { get; }
        public Layer Centreline { get; }
        public Layer CarriagewayLHS { get; }
        public Layer CarriagewayRHS { get; }

        public Layer Label { get; }
        public Layer Chainage { get; }
        public Layer TableText { get; }
        public Layer TableLabel { get; }
        
        public Layer ScaleText { get; }
        public Layer GridText { get; }
        
        public Layer VIPLabel { get; }

        uint IMESSerializable.Version => 3;
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Alignments);
            writer.Write(Table);
            writer.Write(Grid);
            writer.Write(Ground);
            writer.Write(SuperElevation);
            writer.Write(ShoulderSE);
            writer.Write(Centreline);
            // Right carriageway is written before left, and Deserialize reads in this same order,
            // so the two must change together.
            writer.Write(CarriagewayRHS);
            writer.Write(CarriagewayLHS);
            writer.Write(Label);
            writer.Write(Chainage);
            writer.Write(TableText);
            writer.Write(TableLabel);
            writer.Write(ScaleText);
            writer.Write(GridText);
            writer.Write(VIPLabel);
            writer.Write(LayoutSettings);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            try
            {
                // Version 1 stored legacy objects: nine plain layers and then seven text layers,
                // each read and passed the matching current layer through Update; it holds no
                // layout settings.
                if (version == 1)
                {
                    reader.ReadObject<global::DALSARIO.MiTS.Common.Data.Legacy.Layer>().Update(Alignments);
                    reader.ReadObject<global::DALSARIO.MiTS.Common.Data.Legacy.Layer>().Update(Table);
                    reader.ReadObject<global::DALSARIO.MiTS.Common.Data.Legacy.Layer>().Update(Grid);
                    reader.ReadObject<global::DALSARIO.MiTS.Common.Data.Legacy.Layer>().Update(Ground);
                    reader.ReadObject<global::DALSARIO.MiTS.Common.Data.Legacy.Layer>().Update(SuperElevation);
                    reader.ReadObject<global::DALSARIO.MiTS.Common.Data.Legacy.Layer>().Update(ShoulderSE);
                    reader.ReadObject<global::DALSARIO.MiTS.Common.Data.Legacy.Layer>().Update(Centreline);
                    reader.ReadObject<global::DALSARIO.MiTS.Common.Data.Legacy.Layer>().Update(CarriagewayRHS);
                    reader.ReadObject<global::DALSARIO.MiTS.Common.Data.Legacy.Layer>().Update(CarriagewayLHS);
                    reader.ReadObject<global::DALSARIO.MiTS.Common.Data.Legacy.TextLayer>().Update(Label);
                    reader.ReadObject<global::DALSARIO.MiTS.Common.Data.Legacy.TextLayer>().Update(Chainage);
                    reader.ReadObject<global::DALSARIO.MiTS.Common.Data.Legacy.TextLayer>().Update(TableText);
                    reader.ReadObject<global::DALSARIO.MiTS.Common.Data.Legacy.TextLayer>().Update(TableLabel);
                    reader.ReadObject<global::DALSARIO.MiTS.Common.Data.Legacy.TextLayer>().Update(ScaleText);
                    reader.ReadObject<global::DALSARIO.MiTS.Common.Data.Legacy.TextLayer>().Update(GridText);
                    reader.ReadObject<global::DALSARIO.MiTS.Common.Data.Legacy.TextLayer>().Update(VIPLabel);
                    return;
                }

                // Any version other than 1 reads the layers directly into the existing instances.
                reader.ReadObject(Alignments);
                reader.ReadObject(Table);
                reader.ReadObject(Grid);
                reader.ReadObject(Ground);
                reader.ReadObject(SuperElevation);
                reader.ReadObject(ShoulderSE);
                reader.ReadObject(Centreline);
                reader.ReadObject(CarriagewayRHS);
                reader.ReadObject(CarriagewayLHS);
                reader.ReadObject(Label);
                reader.ReadObject(Chainage);
                reader.ReadObject(TableText);
                reader.ReadObject(TableLabel);
                reader.ReadObject(ScaleText);
                reader.ReadObject(GridText);
                reader.ReadObject(VIPLabel);

                // Version 2 files end after the layers, so LayoutSettings keeps its constructor
                // default.
                if (version == 2) return;
                reader.ReadObject(LayoutSettings);
            }
            finally
            {
                // Runs on the early returns and on exceptions alike, passing the layers of a new
                // default instance as the reference set.
                SerializationHelper.EnsureProperties(Layers, new VerticalOutputLayers().Layers);
            }
        }


    }
}
