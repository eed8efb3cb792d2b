/*
 * Holds display colour settings: a background colour and one ColorTextLayer per ColorLayerEnum
 * key, kept in a dictionary, with binary save and load. The constructor creates the dictionary
 * before LoadDefaults fills it with 19 default layers, and loading depends on that filled
 * dictionary. A stored layer replaces a default only when its key exists and its stored name
 * matches the current default's name. So layers missing from the stream keep their defaults, and
 * stored layers that no longer match are read and dropped.
 */
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

namespace DALSARIO.Parameters.LoopWin
{
    public class ColorLayers : IMESSerialize, IMESCopy<ColorLayers>
    {
        #region constructor(s)
        public ColorLayers()
        {
            // Must exist before LoadDefaults runs, because LoadDefaults clears it.
            LayersDictionary = new Dictionary<ColorLayerEnum, ColorTextLayer>();
            LoadDefaults();
        }
        #endregion

        #region public properties        
        /// <summary>
        /// Reading a key that was never set throws KeyNotFoundException; setting a key adds or
        /// replaces its layer.
        /// </summary>
        public ColorTextLayer this[ColorLayerEnum i]
        {
            get { return LayersDictionary[i]; }
            set { LayersDictionary[i] = value; }
        }

        public Int32 Count
        {
            get { return LayersDictionary.Count; }
        }

        public Dictionary<ColorLayerEnum, ColorTextLayer> LayersDictionary { get; private set; }
        public Color BackColour { get; set; }
        #endregion

        #region public methods
        /// <summary>
        /// Clears first so that a reset leaves exactly the default layers. Each Name set here is
        /// also what DeserializeVer1 compares stored layers against, so renaming a layer causes its
        /// previously saved settings to be ignored.
        /// </summary>
        public void LoadDefaults()
        {
            LayersDictionary.Clear();

            BackColour = Color.Black;

            this[ColorLayerEnum.Node] = new ColorTextLayer() { Name = "Node", IsVisible = true, Colour = Color.Yellow, DXFColour = 2, TextHeight = 2000 };
            this[ColorLayerEnum.NodeMark] = new ColorTextLayer() { Name = "Node Mark", IsVisible = true, Colour = Color.Yellow, DXFColour = 2, TextHeight = 1000 };
            this[ColorLayerEnum.Pipe] = new ColorTextLayer() { Name = "Pipe", IsVisible = true, Colour = Color.Red, DXFColour = 1, TextHeight = 1000 };
            this[ColorLayerEnum.PipeMark] = new ColorTextLayer() { Name = "Pipe Mark", IsVisible = true, Colour = Color.Red, DXFColour = 1, TextHeight = 1000 };
            this[ColorLayerEnum.PipeDiameter] = new ColorTextLayer() { Name = "Pipe Diameter", IsVisible = true, Colour = Color.Red, DXFColour = 1, TextHeight = 1000 };
            this[ColorLayerEnum.PipeType] = new ColorTextLayer() { Name = "Pipe Type", IsVisible = true, Colour = Color.Red, DXFColour = 1, TextHeight = 1000 };
            this[ColorLayerEnum.PipeLength] = new ColorTextLayer() { Name = "Pipe Length", IsVisible = true, Colour = Color.Red, DXFColour = 1, TextHeight = 1000 };
            this[ColorLayerEnum.PipeVelocity] = new ColorTextLayer() { Name = "Pipe Velocity", IsVisible = true, Colour = Color.Red, DXFColour = 1, TextHeight = 1000 };
            this[ColorLayerEnum.PipeCapacity] = new ColorTextLayer() { Name = "Pipe Flow", IsVisible = true, Colour = Color.Red, DXFColour = 1, TextHeight = 1000 };
            this[ColorLayerEnum.PipeHeadLoss] = new ColorTextLayer() { Name = "Pipe HeadLoss", IsVisible = true, Colour = Color.Red, DXFColour = 1, TextHeight = 1000 };
            this[ColorLayerEnum.FixHead] = new ColorTextLayer() { Name = "FixHead", IsVisible = true, Colour = Color.Cyan, DXFColour = 130, TextHeight = 2000 };
            this[ColorLayerEnum.FixHeadMark] = new ColorTextLayer() { Name = "FixHead Mark", IsVisible = true, Colour = Color.Cyan, DXFColour = 130, TextHeight = 1000 };
            this[ColorLayerEnum.AdditionalFixHead] = new ColorTextLayer() { Name = "Additional FixHead", IsVisible = true, Colour =  Color.Orange, DXFColour = 130, TextHeight = 2000 };
            this[ColorLayerEnum.AdditionalFixHeadMark] = new ColorTextLayer() { Name = "Additional FixHead Mark", IsVisible = true, Colour = Color.Orange, DXFColour = 130, TextHeight = 2000 };
            this[ColorLayerEnum.Hydrant] = new ColorTextLayer() { Name = "Hydrant", IsVisible = true, Colour = Color.LimeGreen, DXFColour = 102, TextHeight = 2000 };
            this[ColorLayerEnum.HydrantMark] = new ColorTextLayer() { Name = "Hydrant Mark", IsVisible = true, Colour = Color.LimeGreen, DXFColour = 102, TextHeight = 1000 };
            this[ColorLayerEnum.Accessoties] = new ColorTextLayer() { Name = "Accessories", IsVisible = true, Colour = Color.Magenta, DXFColour = 6, TextHeight = 2000 };
            this[ColorLayerEnum.Selection] = new ColorTextLayer() { Name = "Selection", IsVisible = true, Colour = Color.Gray, DXFColour = 252, TextHeight = 2000 };
            this[ColorLayerEnum.Origin] = new ColorTextLayer() { Name = "Origin", IsVisible = true, Colour = Color.BlueViolet, DXFColour = 190, TextHeight = 2000 };
        }

        /// <summary>
        /// Writes version 1, the background as ColorConverter text, the layer count, and then each
        /// key's integer followed by that layer's own data. Because every layer carries its key,
        /// dictionary enumeration order does not matter.
        /// </summary>
        public void Serialize(BinaryWriter bw)
        {
            //Version 1
            Int32 version = 1;
            bw.Write(version);

            var cvt = new ColorConverter();
            bw.Write(cvt.ConvertToString(BackColour));
            bw.Write(LayersDictionary.Count);
            foreach (ColorLayerEnum k in LayersDictionary.Keys)
            {
                bw.Write((Int32)k);
                this[k].Serialize(bw);
            }
        }

        /// <summary>
        /// Only version 1 exists; any other value throws before the background is read.
        /// </summary>
        public void Deserialize(BinaryReader br)
        {
            var version = br.ReadInt32();
            switch (version)
            {
                case 1:
                    DeserializeVer1(br);
                    break;
                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.LoopWin.ColourLayers.Deserialize");
            }
        }

        /// <summary>
        /// Does not clear the dictionary, so it expects the layers to be set already, as they are
        /// after construction.
        /// </summary>
        void DeserializeVer1(BinaryReader br)
        {
            var cvt = new ColorConverter();
            // Parses the text that Serialize produced with the same converter type.
            BackColour = (System.Drawing.Color)cvt.ConvertFromString(br.ReadString());

            Int32 count = br.ReadInt32();
            for (Int32 i = 0; i < count; i++)
            {
                ColorLayerEnum key = (ColorLayerEnum)br.ReadInt32();
                // Each stored layer is read in full even if it is later dropped, so the reader
                // stays aligned with the next key.
                ColorTextLayer ctl = new ColorTextLayer();
                ctl.Deserialize(br);

                //Check whether key exists - it is possible 
                //that at any point a new colour layer could be
                //added to the programme.
                if (LayersDictionary.ContainsKey(key))
                {
                    //Check whether the layer name has 
                    //been changed.
                    if (this[key].Name == ctl.Name)
                    {
                        // Example: a stored PipeCapacity layer named "Pipe Flow" replaces the
                        // default; had the default carried another name, the stored settings for
                        // that key would be discarded.
                        this[key] = ctl;
                    }
                }
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Both directions go through Copy.CopyObject, with the source and target arguments
        /// swapped.
        /// </summary>
        public void CopyTo(ColorLayers target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(ColorLayers source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
        #endregion
    }
}
