/*
 * Keeps a background colour and a set of coloured text layers keyed by ColorLayerMiTSEnum, which
 * LoadDefaults fills with Drainage and Sewerage entries. Serialize writes a version number, the
 * background colour as converter text, then each layer as its enum value followed by the layer's
 * own data. Deserialize reads that layout back, but only replaces layers that are already present
 * and whose Name matches the stored one. It therefore depends on the constructor having loaded the
 * defaults first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

namespace DALSARIO.Parameters.LoopWin
{
    public class ColorLayersMiTS : IParameter<ColorLayersMiTS>
    {
        public ColorLayersMiTS()
        {
            // Created before LoadDefaults runs, since LoadDefaults clears and refills it.
            LayersDictionary = new Dictionary<ColorLayerMiTSEnum, ColorTextLayer>();

            LoadDefaults();
        }

        /// <summary>
        /// Reading a key that is not in the dictionary throws KeyNotFoundException; writing adds or
        /// replaces the entry.
        /// </summary>
        public ColorTextLayer this[ColorLayerMiTSEnum i]
        {
            get { return LayersDictionary[i]; }
            set { LayersDictionary[i] = value; }
        }

        public int Count
        {
            get { return LayersDictionary.Count; }
        }

        public Dictionary<ColorLayerMiTSEnum, ColorTextLayer> LayersDictionary { get; }

        public Color BackColour { get; set; }

        public void LoadDefaults()
        {
            // Clearing first means repeated calls end with exactly the two default layers,
            // whatever was loaded before.
            LayersDictionary.Clear();
            BackColour = Color.Black;
            this[ColorLayerMiTSEnum.Drainage] = new ColorTextLayer() { Name = "Drainage", IsVisible = true, Colour = Color.White };
            this[ColorLayerMiTSEnum.Sewerage] = new ColorTextLayer() { Name = "Sewerage", IsVisible = true, Colour = Color.DarkGray };
        }

        public void Serialize(BinaryWriter bw)
        {
            // Layout version; Deserialize accepts only 1, so a changed layout needs a new number
            // and a matching reader.
            int iCompulsoryValue = 1;
            bw.Write(iCompulsoryValue);

            ColorConverter colorConverter = new ColorConverter();
            // The colour is stored as its ColorConverter string and parsed back with
            // ConvertFromString in DeserializeVer1.
            bw.Write(colorConverter.ConvertToString(this.BackColour));

            bw.Write(this.LayersDictionary.Count);
            foreach (ColorLayerMiTSEnum layerName in LayersDictionary.Keys)
            {
                bw.Write((int)layerName);
                this[layerName].Serialize(bw);
            }
        }

        public void Deserialize(BinaryReader br)
        {
            int iVer = br.ReadInt32();

            if (iVer == 1)
            {
                DeserializeVer1(br);
            }
            else
            {
                throw new Exception("Invalid Version : DALSARIO.Parameters.LoopWin.ColourLayersMiTS.Deserialize");
            }
        }

        private void DeserializeVer1(BinaryReader br)
        {
            ColorConverter colorConverter = new ColorConverter();
            this.BackColour = (Color)colorConverter.ConvertFromString(br.ReadString());

            int iCount = br.ReadInt32();
            for (int i = 0; i < iCount; i++)
            {
                // The cast does not check the range, so an unknown value simply fails the
                // ContainsKey test below.
                ColorLayerMiTSEnum layerName = (ColorLayerMiTSEnum)br.ReadInt32();
                
                ColorTextLayer layer = new ColorTextLayer();
                // The layer is read even when it will be discarded, keeping the stream positioned
                // at the next entry.
                layer.Deserialize(br);

                // For example, a stored Drainage entry named "Drainage" replaces the default, but
                // one stored under another name leaves the default in place.
                if (LayersDictionary.ContainsKey(layerName) && this[layerName].Name == layer.Name)
                {
                    this[layerName] = layer;
                }
            }
        }

        public void CopyTo(ColorLayersMiTS target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(ColorLayersMiTS source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
