/*
 * Keeps the display settings of twelve utility layers (drainage, sewerage and water reticulation,
 * each with node and pipe layers plus a mark variant of each) in a dictionary keyed by
 * ColorLayerEnum, along with a background colour. LoadDefaults rebuilds the full set. The
 * constructor runs it so the dictionary is already populated before Deserialize, which only
 * overwrites entries that exist. The binary format is a version, the background colour as text, an
 * entry count and then key and layer pairs.
 */
namespace DALSARIO.Parameters.MiTS
{
    using DALSARIO.Parameters.Road.Drain;
    using DALSARIO.Utilities;
    using DALSARIO.Utilities.Interface;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Design;
    using System.IO;
    using System.Linq;

    public class ColorLayers : IParameter<ColorLayers>, IMESSerialize, IMESCopy<ColorLayers>
    {
        /// <summary>
        /// Reading a key that is not in the dictionary throws KeyNotFoundException; setting adds
        /// the key or replaces its layer.
        /// </summary>
        public ColorTextLayer this[ColorLayerEnum i]
        {
            get
            {
                return LayersDictionary[i];
            }
            set
            {
             
                LayersDictionary[i] = value;
            }
        }

        /// <summary>
        /// Same value as LayersDictionary.Count, which is twelve right after LoadDefaults.
        /// </summary>
        public int Count
        {
            get
            {
                return LayersDictionary.Count;
            }
        }

        /// <summary>
        /// Only the reference is read-only; callers can still add, remove or clear entries through
        /// it.
        /// </summary>
        public Dictionary<ColorLayerEnum, ColorTextLayer> LayersDictionary { get; }

        #region Default drawcolour

        public Color BackColour { get; set; }

        #endregion

        public ColorLayers()
        {
            LayersDictionary = new Dictionary<ColorLayerEnum, ColorTextLayer>();
            LoadDefaults();
        }

        /// <summary>
        /// Clearing first drops any entries outside the default set. Node layers use DXFColour 2
        /// and pipe layers use 1, each Mark layer is hidden, and every text height is 1 * 1000.0 =
        /// 1000.
        /// </summary>
        public void LoadDefaults()
        {
            this.LayersDictionary.Clear();
            this.BackColour = Color.Black;
            this[ColorLayerEnum.DrainageNode] = new ColorTextLayer()
            { 
                Name = "Drainage (Node)",
                IsVisible = true,
                Colour = Color.Magenta,
                DXFColour = 2,
                TextHeight = 1 * 1000.0
            };
            this[ColorLayerEnum.DrainageNodeMark] = new ColorTextLayer()
            {
                Name = "Drainage (Node) Mark",
                IsVisible = false,
                Colour = Color.Magenta,
                DXFColour = 2,
                TextHeight = 1 * 1000.0,
            };

            this[ColorLayerEnum.DrainagePipe] = new ColorTextLayer()
            {
                Name = "Drainage (Pipe)",
                IsVisible = true,
                Colour = Color.Magenta,
                DXFColour = 1,
                TextHeight = 1 * 1000.0
            };
            this[ColorLayerEnum.DrainagePipeMark] = new ColorTextLayer()
            {
                Name = "Drainage (Pipe) Mark",
                IsVisible = false,
                Colour = Color.Magenta,
                DXFColour = 1,
                TextHeight = 1 * 1000.0,
            };

            this[ColorLayerEnum.SewerageNode] = new ColorTextLayer()
            {
                Name = "Sewerage (Node)",
                IsVisible = true,
                Colour = Color.Red,
                DXFColour = 2,
                TextHeight = 1 * 1000.0
            };
            this[ColorLayerEnum.SewerageNodeMark] = new ColorTextLayer()
            {
                Name = "Sewerage (Node) Mark",
                IsVisible = false,
                Colour = Color.Red,
                DXFColour = 2,
                TextHeight = 1 * 1000.0,
            };

            this[ColorLayerEnum.SeweragePipe] = new ColorTextLayer()
            {
                Name = "Sewerage (Pipe)",
                IsVisible = true,
                Colour = Color.Red,
                DXFColour = 1,
                TextHeight = 1 * 1000.0
            };
            this[ColorLayerEnum.SeweragePipeMark] = new ColorTextLayer()
            {
                Name = "Sewerage (Pipe) Mark",
                IsVisible = false,
                Colour = Color.Red,
                DXFColour = 1,
                TextHeight = 1 * 1000.0,
            };

            this[ColorLayerEnum.WaterReticulationNode] = new ColorTextLayer()
            {
                Name = "Water Reticulation (Node)",
                IsVisible = true,
                Colour = Color.Orange,
                DXFColour = 2,
                TextHeight = 1 * 1000.0
            };
            this[ColorLayerEnum.WaterReticulationNodeMark] = new ColorTextLayer()
            {
                Name = "Water Reticulation (Node) Mark",
                IsVisible = false,
                Colour = Color.Orange,
                DXFColour = 2,
                TextHeight = 1 * 1000.0,
            };

            this[ColorLayerEnum.WaterReticulationPipe] = new ColorTextLayer()
            {
                Name = "Water Reticulation (Pipe)",
                IsVisible = true,
                Colour = Color.Orange,
                DXFColour = 1,
                TextHeight = 1 * 1000.0
            };
            this[ColorLayerEnum.WaterReticulationPipeMark] = new ColorTextLayer()
            {
                Name = "Water Reticulation (Pipe) Mark",
                IsVisible = false,
                Colour = Color.Orange,
                DXFColour = 1,
                TextHeight = 1 * 1000.0,
            };
        }


        #region IParameter<ColorLayers> Members

        public void Serialize(BinaryWriter bw)
        {
            int version = 1;
            bw.Write(version);

            // ColorConverter stores the colour as text, so the default Black is written as its
            // name and read back through ConvertFromString.
            ColorConverter cc = new ColorConverter();

            bw.Write(cc.ConvertToString(BackColour));

            // Entries follow the count in dictionary enumeration order; the reader looks each key
            // up, so order does not matter when reading.
            bw.Write(LayersDictionary.Count);
            foreach (var layerEnum in LayersDictionary.Keys)
            {
                bw.Write((int)layerEnum);
                this[layerEnum].Serialize(bw);
            }
        }

        /// <summary>
        /// Any version other than 1 throws a plain Exception after the version int has been
        /// consumed.
        /// </summary>
        public void Deserialize(BinaryReader br)
        {
            int version = br.ReadInt32();
            if (version == 1)
            {
                this.DeserializeVer1(br);
            }
            else
                throw new Exception("Invalid Version : DALSARIO.Parameters.MiTS.ColourLayers.Deserialize");
        }

        private void DeserializeVer1(BinaryReader br)
        {
            ColorConverter cc = new ColorConverter();
            this.BackColour = (Color)cc.ConvertFromString(br.ReadString());
            // A count of zero or less reads no entries and leaves every layer as it was.
            int Count = br.ReadInt32();
            for (int i = 0; i < Count; i++)
            {
                var key = (ColorLayerEnum)br.ReadInt32();
                // Each stored layer is read in full even when it is discarded, so the reader stays
                // aligned for the next key.
                var TempObject = new ColorTextLayer();
                TempObject.Deserialize(br);
                // An entry is taken only when its key already exists and the stored name equals
                // the current one; for example, an entry whose name differs from the current
                // "Drainage (Node)" leaves the current layer in place.
                if (this.LayersDictionary.ContainsKey(key))
                {
                    if (this[key].Name == TempObject.Name)
                    {
                        this[key] = TempObject;
                    }
                }
            }
        }
        #endregion//method

        #region Copy
        public void CopyTo(ColorLayers target)
        {
            // Copy.CopyObject copies from this instance into target; CopyFrom runs it the other
            // way.
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(ColorLayers source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
