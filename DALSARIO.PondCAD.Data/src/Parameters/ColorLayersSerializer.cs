/*
 * Extension methods that save and load ColorLayers: the background colour first, then the
 * dictionary of text layers. Each record starts with a version number, and Deserialize reads that
 * number and discards it. Colours are stored as strings made by ColorConverter and are parsed back
 * with the same converter. The read order must match the write order exactly.
 */
using System.Collections.Generic;
using System.Drawing;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;

namespace DALSARIO.PondCAD.Data.Parameters
{
    public static class ColorLayersSerializer
    {
        public static void Serialize(this ColorLayers layers, IMESSerializer writer)
        {
            const uint version = 1;

            writer.Write(version);
            var converter = new ColorConverter();
            writer.Write(converter.ConvertToString(layers.BackColour));
            // The count is written first so Deserialize knows how many key and layer pairs follow.
            Serialize(layers.LayersDictionary, writer);
        }

        public static void Deserialize(this ColorLayers layers, IMESDeserializer reader)
        {
            // Reads the version header and discards it; the layout below is assumed for every
            // version.
            reader.ReadUInt32();

            var converter = new ColorConverter();
            layers.BackColour = (Color)converter.ConvertFromString(reader.ReadString());
            Deserialize(layers.LayersDictionary, reader);
        }

        private static void Serialize(Dictionary<ColorLayerEnum, ColorTextLayer> layerDict, IMESSerializer writer)
        {
            writer.Write(layerDict.Count);
            foreach (var kv in layerDict)
            {
                writer.Write(kv.Key);
                Serialize(kv.Value, writer);
            }
        }

        private static void Deserialize(Dictionary<ColorLayerEnum, ColorTextLayer> layerDict, IMESDeserializer reader)
        {
            // The dictionary is cleared and refilled in place. A key that appears twice in the
            // stream makes Add throw.
            layerDict.Clear();
            var count = reader.ReadInt32();
            for (var i = 0; i < count; ++i)
            {
                var key = reader.ReadEnum<ColorLayerEnum>();
                var val = new ColorTextLayer();
                Deserialize(val, reader);
                layerDict.Add(key, val);
            }
        }

        /// <summary>
        /// Each layer has its own version header, written ahead of its height, name, visibility,
        /// DXF colour index and colour string.
        /// </summary>
        private static void Serialize(this ColorTextLayer layer, IMESSerializer writer)
        {
            const uint version = 1;

            writer.Write(version);
            writer.Write(layer.TextHeight);
            writer.Write(layer.Name);
            writer.Write(layer.IsVisible);
            writer.Write(layer.DXFColour);

            var converter = new ColorConverter();
            writer.Write(converter.ConvertToString(layer.Colour));
        }

        private static void Deserialize(this ColorTextLayer layer, IMESDeserializer reader)
        {
            reader.ReadUInt32();
            layer.TextHeight = reader.ReadDouble();
            layer.Name = reader.ReadString();
            layer.IsVisible = reader.ReadBoolean();
            layer.DXFColour = reader.ReadInt32();

            var converter = new ColorConverter();
            layer.Colour = (Color)converter.ConvertFromString(reader.ReadString());
        }


    }
}
