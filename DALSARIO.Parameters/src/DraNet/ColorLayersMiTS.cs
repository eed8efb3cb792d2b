/*
 * Holds the colour settings for a separate, smaller layer set keyed by ColorLayerMiTSEnum, plus a
 * background colour. It follows the same lifecycle as ColorLayers: the constructor loads defaults,
 * the indexer and dictionary give access, and a version-1 binary format round-trips through
 * Serialize and Deserialize. Stored layers replace existing entries only when the key and name
 * both match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.DraNet
{
    public class ColorLayersMiTS : IParameter<ColorLayersMiTS>, IMESSerialize, IMESCopy<ColorLayersMiTS>
    {
        public ColorLayersMiTS()
        {
            LayersDictionary = new Dictionary<ColorLayerMiTSEnum, ColorTextLayer>();
            // The dictionary must exist before LoadDefaults runs, because LoadDefaults clears and
            // refills it.
            LoadDefaults();
        }

        public ColorTextLayer this[ColorLayerMiTSEnum i] { get { return LayersDictionary[i]; } set { LayersDictionary[i] = value; } }
        public int Count { get { return LayersDictionary.Count; } }
        public Dictionary<ColorLayerMiTSEnum, ColorTextLayer> LayersDictionary { get; }
        public Color BackColour { get; set; }

        /// <summary>
        /// Resets the colour to black and rebuilds exactly two layers. DXFColour and TextHeight are
        /// not set here, so they keep whatever ColorTextLayer's constructor gives them.
        /// </summary>
        public void LoadDefaults()
        {
            LayersDictionary.Clear();
            BackColour = Color.Black;

            this[ColorLayerMiTSEnum.Sewerage] = new ColorTextLayer() { Name = "Sewerage", IsVisible = true, Colour = Color.White };
            this[ColorLayerMiTSEnum.WaterRet] = new ColorTextLayer() { Name = "Water Ret", IsVisible = true, Colour = Color.DarkGray };
        }
        /// <summary>
        /// The layout is an int version 1, the colour string, an int count, then for each entry an
        /// int key and the layer data.
        /// </summary>
        public void Serialize(BinaryWriter bw)
        {
            const int version = 1;
            bw.Write(version);

            ColorConverter colorConverter = new ColorConverter();
            bw.Write(colorConverter.ConvertToString(BackColour));

            bw.Write(LayersDictionary.Count);
            foreach (var key in LayersDictionary.Keys)
            {
                bw.Write((int)key);
                this[key].Serialize(bw);
            }
        }
        /// <summary>
        /// Any version other than 1 throws before the body is read.
        /// </summary>
        public void Deserialize(BinaryReader br)
        {
            switch (br.ReadInt32())
            {
                case 1:
                    DeserializeVer1(br);
                    break;
                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.ColourLayersMiTS.Deserialize");
            }
        }
        /// <summary>
        /// The existing entries are not reset first. Layers that are absent from the stream keep
        /// their current settings.
        /// </summary>
        private void DeserializeVer1(BinaryReader br)
        {
            // back colour
            ColorConverter colorConverter = new ColorConverter();
            BackColour = (Color)colorConverter.ConvertFromString(br.ReadString()); ;

            // layers
            int count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                ColorLayerMiTSEnum key = (ColorLayerMiTSEnum)br.ReadInt32();
                ColorTextLayer layer = new ColorTextLayer();
                // The layer is read even if it is rejected below, which keeps the reader aligned
                // with the next entry.
                layer.Deserialize(br);

                // For example, a stored layer named "Water Ret" under the Sewerage key would be
                // skipped, because the current Sewerage entry is named "Sewerage".
                if (LayersDictionary.ContainsKey(key) && this[key].Name == layer.Name)
                {
                    this[key] = layer;
                }
            }
        }

        public void CopyTo(ColorLayersMiTS target) { Utilities.Interface.Copy.CopyObject(this, target); }
        public void CopyFrom(ColorLayersMiTS source) { Utilities.Interface.Copy.CopyObject(source, this); }
    }
}
