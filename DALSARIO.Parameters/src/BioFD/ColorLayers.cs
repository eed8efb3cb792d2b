/*
 * Holds the drawing colour scheme, made of one ColorTextLayer for each ColorLayerEnum key plus a
 * background colour, and saves it to a versioned binary stream. The constructor fills the
 * dictionary through LoadDefaults. Deserialize then overwrites a default only where both the key
 * and the layer Name match, so loading never adds or removes layers. Serialize writes version 2,
 * then the background colour as a ColorConverter string, the layer count, and for each layer its
 * key as an int followed by the layer's own bytes.
 */
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace DALSARIO.Parameters.BioFD
{
    public class ColorLayers : IMESSerialize, IMESCopy<ColorLayers>
    {
        #region Properties
        /// <summary>
        /// Getter-only, so the same dictionary instance lasts for the object's life; LoadDefaults
        /// clears and refills it instead of replacing it.
        /// </summary>
        public Dictionary<ColorLayerEnum, ColorTextLayer> LayersDictionary { get; }

        /// <summary>
        /// Reading a key that is not present throws KeyNotFoundException; assigning adds the key or
        /// replaces the layer already under it.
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
            this.LayersDictionary = new Dictionary<ColorLayerEnum, ColorTextLayer>();
            this.LoadDefaults();
        }

        public void LoadDefaults()
        {
            // Clearing first means a call on a loaded object discards every layer and leaves
            // exactly the eleven entries set below.
            this.LayersDictionary.Clear();

            this.BackColour = System.Drawing.Color.Black;


            // Each default's Name is the value DeserializeVer1 compares against, so changing a
            // Name here causes stored settings for that key to be ignored on load.
            this[ColorLayerEnum.Brick] = new ColorTextLayer()
            { Name = "Brick", IsVisible = true, Colour = System.Drawing.Color.Brown, DXFColour = 49, TextHeight = 100}; 
            
            this[ColorLayerEnum.Field] = new ColorTextLayer()
            { Name = "Field", IsVisible = true, Colour = System.Drawing.Color.Green, DXFColour = 49, TextHeight = 100};

            this[ColorLayerEnum.PrimaryDrain] = new ColorTextLayer()
            { Name = "PrimaryDrain", IsVisible = true, Colour = System.Drawing.Color.LightBlue, DXFColour = 2, TextHeight = 100};

            this[ColorLayerEnum.Outlet] = new ColorTextLayer()
            { Name = "Outlet", IsVisible = true, Colour = System.Drawing.Color.Blue, DXFColour = 2, TextHeight = 100 };

            this[ColorLayerEnum.SecondaryDrain] = new ColorTextLayer()
            { Name = "SecondaryDrain", IsVisible = true, Colour = System.Drawing.Color.Blue, DXFColour = 5, TextHeight = 100 };

            this[ColorLayerEnum.Arrow] = new ColorTextLayer()
            { Name = "Arrow", IsVisible = true, Colour = System.Drawing.Color.Red, DXFColour = 5, TextHeight = 100 };

            this[ColorLayerEnum.DrainageCell] = new ColorTextLayer()
            { Name = "DrainageCell", IsVisible = true, Colour = System.Drawing.Color.Black, DXFColour = 81, TextHeight = 200 };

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
            // The colour goes out as text through ColorConverter, and DeserializeVer1 turns it
            // back with ConvertFromString instead of reading ARGB bytes.
            bw.Write(converter.ConvertToString(BackColour));
            bw.Write(LayersDictionary.Count);
            // Keys follow dictionary enumeration order; the reader looks each layer up by key, so
            // the order has no meaning in the stream.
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

            // Versions 1 and 2 share one reader because Serialize writes the same layout for both;
            // any other number throws before any state is changed.
            switch (verNum)
            {
                case 1:
                    DeserializeVer1(br); 
                    break;
                case 2:
                    DeserializeVer1(br);
                    break;
                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.PondCAD.ColourLayers.Deserialize");
            }
        }
       
        private void DeserializeVer1(BinaryReader br)
        {
            ColorConverter converter = new ColorConverter();
            // The background colour is assigned before any layer is read, so a failure later in
            // the stream still leaves the new colour in place.
            BackColour = (Color)converter.ConvertFromString(br.ReadString());
            int count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var colorLayerInfo = (ColorLayerEnum)br.ReadInt32();
                // Every stored layer is read in full into a temporary object, even one that will
                // be dropped, so the reader stays positioned at the next key.
                var para = new ColorTextLayer();
                para.Deserialize(br);
                // A stored layer replaces the current one only if its key exists and its Name
                // equals the current Name; otherwise it is discarded. Keys missing from the stream
                // keep their current layers. For example, a stored Grass entry named Grass
                // replaces the default, while one named Lawn under that key is ignored.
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
        /// Both directions go through Copy.CopyObject, with this object as the source in CopyTo and
        /// as the target in CopyFrom.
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
