/*
 * Keeps the pond drawing's colour set, one ColorTextLayer for each ColorLayerEnum value plus a
 * background colour, and round-trips it through a binary stream. LoadDefaults, which the
 * constructor runs, defines which keys exist. Deserialize can only swap in stored layers whose key
 * and Name match an existing entry, so the set of layers after a load is always the default set.
 * The stream holds the version 2, the colour as text, a count, and then alternating int keys and
 * layer data.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.PondCAD
{
    public class ColorLayers : IMESSerialize, IMESCopy<ColorLayers>
    {
        #region Properties
        /// <summary>
        /// Read-only reference; LoadDefaults empties and repopulates this same instance.
        /// </summary>
        public Dictionary<ColorLayerEnum, ColorTextLayer> LayersDictionary { get; }

        /// <summary>
        /// The getter throws KeyNotFoundException for a missing key; the setter inserts or
        /// overwrites.
        /// </summary>
        public ColorTextLayer this[ColorLayerEnum i]
        {
            get => LayersDictionary[i];
            set => LayersDictionary[i] = value;
        }

        public int Count => LayersDictionary.Count;

        public Color BackColour { get; set; }
        #endregion
        #region Constructor
        public ColorLayers()
        {
            LayersDictionary = new Dictionary<ColorLayerEnum, ColorTextLayer>();
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            // Existing entries are removed first, so after this call exactly the eleven layers
            // below are present, whatever was loaded before.
            LayersDictionary.Clear();

            BackColour = System.Drawing.Color.Black;

            // DeserializeVer1 checks these Name values, so a stored layer whose Name differs from
            // the one set here will not load under that key.
            this[ColorLayerEnum.BRC] = new ColorTextLayer()
            { Name = "BRC", IsVisible = true, Colour = System.Drawing.Color.Yellow, DXFColour = 49, TextHeight = 100 };

            this[ColorLayerEnum.PondOutline] = new ColorTextLayer()
            { Name = "PondOutline", IsVisible = true, Colour = System.Drawing.Color.Yellow, DXFColour = 49, TextHeight = 100 };

            this[ColorLayerEnum.Inlet] = new ColorTextLayer()
            { Name = "Inlet", IsVisible = true, Colour = System.Drawing.Color.LimeGreen, DXFColour = 2, TextHeight = 100 };

            this[ColorLayerEnum.Outlet] = new ColorTextLayer()
            { Name = "Outlet", IsVisible = true, Colour = System.Drawing.Color.LimeGreen, DXFColour = 2, TextHeight = 100 };

            this[ColorLayerEnum.InletBound] = new ColorTextLayer()
            { Name = "InletBound", IsVisible = true, Colour = System.Drawing.Color.Magenta, DXFColour = 5, TextHeight = 100 };

            this[ColorLayerEnum.OutletBound] = new ColorTextLayer()
            { Name = "OutletBound", IsVisible = true, Colour = System.Drawing.Color.Magenta, DXFColour = 5, TextHeight = 100 };
            

            this[ColorLayerEnum.GroundLevel] = new ColorTextLayer()
            { Name = "GroundLevel", IsVisible = true, Colour = System.Drawing.Color.LimeGreen, DXFColour = 81, TextHeight = 200 };

            this[ColorLayerEnum.Grass] = new ColorTextLayer()
            { Name = "Grass", IsVisible = true, Colour = System.Drawing.Color.Green, DXFColour = 81, TextHeight = 100 };

            this[ColorLayerEnum.Title] = new ColorTextLayer()
            { Name = "Title", IsVisible = true, Colour = System.Drawing.Color.Magenta, DXFColour = 5, TextHeight = 160 };

            this[ColorLayerEnum.MiscText] = new ColorTextLayer()
            { Name = "MiscText", IsVisible = true, Colour = System.Drawing.Color.Magenta, DXFColour = 5, TextHeight = 100 };

            this[ColorLayerEnum.Dimensions] = new ColorTextLayer()
            { Name = "Dimensions", IsVisible = true, Colour = System.Drawing.Color.Red, DXFColour = 2, TextHeight = 400 };
                                    
        }
        #endregion

        #region Methods
        public void Serialize(BinaryWriter bw)
        {
            int verNum;

            verNum = 2;
            bw.Write(verNum);

            ColorConverter converter = new ColorConverter();
            // The colour is stored as its ColorConverter string form and parsed back with
            // ConvertFromString.
            bw.Write(converter.ConvertToString(BackColour));
            bw.Write(LayersDictionary.Count);
            // The reader matches layers by key, so the order these keys are written in does not
            // matter.
            foreach (var colorLayerInfo in LayersDictionary.Keys)
            {
                bw.Write((int)colorLayerInfo);
                this[colorLayerInfo].Serialize(bw);
            }
        }

        public void Deserialize(BinaryReader br)
        {
            int verNum;

            verNum = br.ReadInt32();

            // Version 2 uses the same layout as version 1, so both go to DeserializeVer1; an
            // unknown version throws before anything is read beyond it.
            switch (verNum)
            {
                case 1:
                    DeserializeVer1(br); 
                    break;
                case 2:
                    DeserializeVer1(br);
                    break;
                default:
                    throw new System.Exception("Invalid Version : DALSARIO.Parameters.PondCAD.ColourLayers.Deserialize");
            }
        }
       
        private void DeserializeVer1(BinaryReader br)
        {
            ColorConverter converter = new ColorConverter();
            // The colour is set before the layers are read, so it stays changed even if reading a
            // later layer throws.
            BackColour = (Color)converter.ConvertFromString(br.ReadString());
            int count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var colorLayerInfo = (ColorLayerEnum)br.ReadInt32();
                // The layer's bytes are consumed even when the layer is rejected below, which
                // keeps the next int read aligned on a key.
                var para = new ColorTextLayer();
                para.Deserialize(br);
                // Replacement needs both an existing key and an equal Name; otherwise the current
                // layer stays. Keys the stream leaves out also keep their current layers. For
                // example, a stored Title named Title replaces the default, while a stored key
                // with no entry here is skipped.
                if (LayersDictionary.ContainsKey(colorLayerInfo))
                {
                    if (this[colorLayerInfo].Name == para.Name)
                    {
                        this[colorLayerInfo] = para;
                    }
                }
            }
        }
        #endregion

        #region DALSARIO Utilities Interface Members
        /// <summary>
        /// Copying is delegated to Copy.CopyObject, with this object as the source here and as the
        /// target in CopyFrom.
        /// </summary>
        public void CopyTo(ColorLayers target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(ColorLayers source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
