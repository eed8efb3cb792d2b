/*
 * Holds the display settings for a fixed set of drawing layers, keyed by ColorLayerEnum, plus one
 * background colour. The constructor creates the dictionary and fills it from LoadDefaults. Later
 * reads and writes go through the indexer or LayersDictionary. Serialize writes a version number,
 * the background colour and every layer. Deserialize overwrites only the layers that already exist
 * with the same name, so the default set from LoadDefaults decides which stored layers are
 * accepted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.DraNet
{
    public class ColorLayers :IMESSerialize, IMESCopy<ColorLayers>
    {
        public ColorLayers()
        {
            // The dictionary is created before LoadDefaults because LoadDefaults clears it and
            // then fills it through the indexer.
            LayersDictionary = new Dictionary<ColorLayerEnum, ColorTextLayer>();
            LoadDefaults();
        }

        /// <summary>
        /// The getter throws KeyNotFoundException for a key that has no entry. The setter adds the
        /// key or replaces its layer.
        /// </summary>
        public ColorTextLayer this[ColorLayerEnum i] {get{return LayersDictionary[i];} set{LayersDictionary[i] = value;}}
        public int Count { get { return LayersDictionary.Count; } }
        /// <summary>
        /// The property is get-only, so the dictionary instance never changes. Its contents can
        /// still be cleared, added to or replaced.
        /// </summary>
        public Dictionary<ColorLayerEnum, ColorTextLayer> LayersDictionary { get; }
        public Color BackColour { get; set; }

        /// <summary>
        /// Clears every layer and rebuilds the 20 default entries, so any layer that was added or
        /// changed is lost. The Name strings matter for loading: DeserializeVer1 keeps a stored
        /// layer only when its name equals the name set here. Renaming a default therefore makes
        /// files saved earlier fall back to the default for that layer.
        /// </summary>
        public void LoadDefaults()
        {
            LayersDictionary.Clear();
            BackColour = Color.Black;

            this[ColorLayerEnum.Node] = new ColorTextLayer() { Name = "Node", IsVisible = true, Colour = Color.Yellow, DXFColour = 2, TextHeight = 1000 };
            this[ColorLayerEnum.NodeMark] = new ColorTextLayer() { Name = "Node Mark", IsVisible = true, Colour = Color.Yellow, DXFColour = 2, TextHeight = 2000};
            this[ColorLayerEnum.NodeMarking] = new ColorTextLayer() { Name = "Node Marking", IsVisible = true, Colour = Color.Yellow, DXFColour = 2, TextHeight = 1000 };
            this[ColorLayerEnum.NodeDetails] = new ColorTextLayer() { Name = "Node GL", IsVisible = true, Colour = Color.Yellow, DXFColour = 2, TextHeight = 1000 };
            this[ColorLayerEnum.NodeIL] = new ColorTextLayer() { Name = "Node IL", IsVisible = true, Colour = Color.Yellow, DXFColour = 2, TextHeight = 1000 };
            this[ColorLayerEnum.NodeDepth] = new ColorTextLayer() { Name = "Node Depth", IsVisible = true, Colour = Color.Yellow, DXFColour = 2, TextHeight = 1000 };

            this[ColorLayerEnum.Drain] = new ColorTextLayer() { Name = "Drain", IsVisible = true, Colour = Color.Red, DXFColour = 1, TextHeight = 1000 };
            this[ColorLayerEnum.DrainMark] = new ColorTextLayer() { Name = "Drain Mark", IsVisible = true, Colour = Color.Red, DXFColour = 1, TextHeight = 1000 };
            this[ColorLayerEnum.DrainType] = new ColorTextLayer() { Name = "Drain Type", IsVisible = true, Colour = Color.Red, DXFColour = 1, TextHeight = 1000 };
            this[ColorLayerEnum.DrainSize] = new ColorTextLayer() { Name = "Drain Size", IsVisible = true, Colour = Color.Red, DXFColour = 1, TextHeight = 1000 };
            this[ColorLayerEnum.DrainFreeboard] = new ColorTextLayer() { Name = "Drain Freeboard", IsVisible = true, Colour = Color.Red, DXFColour = 1, TextHeight = 1000 };
            this[ColorLayerEnum.DrainDimensions] = new ColorTextLayer() { Name = "Drain Dimensions", IsVisible = true, Colour = Color.Red, DXFColour = 1, TextHeight = 1000 };
            this[ColorLayerEnum.DrainSlope] = new ColorTextLayer() { Name = "Drain Slope", IsVisible = true, Colour = Color.Red, DXFColour = 1, TextHeight = 1000 };
            this[ColorLayerEnum.DrainLength] = new ColorTextLayer() { Name = "Drain Length", IsVisible = true, Colour = Color.Red, DXFColour = 1, TextHeight = 1000 };

            this[ColorLayerEnum.Catchment] = new ColorTextLayer() { Name = "Catchment", IsVisible = true, Colour = Color.Magenta, DXFColour = 1, TextHeight = 2000 };

            this[ColorLayerEnum.Selection] = new ColorTextLayer() { Name = "Selection", IsVisible = true, Colour = Color.Gray, DXFColour = 252, TextHeight = 2000 };
            this[ColorLayerEnum.Origin] = new ColorTextLayer() { Name = "Origin", IsVisible = true, Colour = Color.BlueViolet, DXFColour = 190, TextHeight = 2000 };
            this[ColorLayerEnum.Table] = new ColorTextLayer() { Name = "Table", IsVisible = true, Colour = Color.White, DXFColour = 255, TextHeight = 500 };
            this[ColorLayerEnum.KeyPlanTable] = new ColorTextLayer() { Name = "KeyPlan Table", IsVisible = true, Colour = Color.Gray, DXFColour = 252, TextHeight = 500 };
            this[ColorLayerEnum.LineConnect] = new ColorTextLayer() { Name = "LineConnect", IsVisible = true, Colour = Color.Gray, DXFColour = 252, TextHeight = 500 };
        }
        /// <summary>
        /// Writes the int version 1, then the colour as a ColorConverter string, then the entry
        /// count. After that, each entry is written as an int key followed by the layer's own
        /// serialized data. Entries follow the dictionary's enumeration order, and the reader does
        /// not depend on that order.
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
        /// Only version 1 is accepted. Any other leading int throws before anything else is read,
        /// so a failed load leaves the current layers and colour unchanged.
        /// </summary>
        public void Deserialize(BinaryReader br)
        {
            switch (br.ReadInt32())
            {
                case 1:
                    DeserializeVer1(br);
                    break;
                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.DraNet.ColourLayers.Deserialize");
            }
        }
        /// <summary>
        /// LoadDefaults is not called here, so layers missing from the stream keep whatever values
        /// they had before.
        /// </summary>
        private void DeserializeVer1(BinaryReader br)
        {
            // back colour
            ColorConverter colorConverter = new ColorConverter();
            // The string written by ConvertToString is parsed back into a Color. A string the
            // converter cannot parse throws at this point.
            BackColour = (Color)colorConverter.ConvertFromString(br.ReadString()); ;

            // layers
            int count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                ColorLayerEnum key = (ColorLayerEnum)br.ReadInt32();
                ColorTextLayer layer = new ColorTextLayer();
                // Each layer is read in full even when it is later thrown away, so the reader
                // stays positioned at the next key.
                layer.Deserialize(br);

                // A stored layer is dropped in two cases. One is a key that is not in the
                // dictionary, for example an enum value read as an int that has no entry. The
                // other is a name that differs from the current entry's name. In both cases the
                // existing entry stays as it was.
                if (LayersDictionary.ContainsKey(key) && this[key].Name == layer.Name)
                {
                    this[key] = layer;
                }
            }
        }

        /// <summary>
        /// Both directions use the same helper, with the arguments swapped: CopyTo copies this
        /// object into target, and CopyFrom copies source into this object.
        /// </summary>
        public void CopyTo(ColorLayers target) { Utilities.Interface.Copy.CopyObject(this, target); }
        public void CopyFrom(ColorLayers source) { Utilities.Interface.Copy.CopyObject(source, this); }
    }
}
