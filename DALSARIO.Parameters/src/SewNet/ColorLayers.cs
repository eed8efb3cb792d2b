/*
 * Holds the display colour, visibility, text height and DXF colour for each kind of sewer-network
 * drawing element, keyed by ColorLayerEnum, plus one background colour. The constructor fills the
 * dictionary with built-in layers through LoadDefaults, and the indexer reads and replaces single
 * layers. Serialize writes a versioned binary record (version, background colour as text, count,
 * then key and layer pairs). Deserialize reads that record back, but only over layers whose key
 * and name already match the defaults. Because of this, LoadDefaults must have run before
 * Deserialize, which the constructor guarantees.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DALSARIO.Utilities.Interface;
using DALSARIO.Parameters.Converter;
using System.IO;

namespace DALSARIO.Parameters.SewNet
{
    /// <summary>
    /// All individual colours for Mapable Objects
    /// </summary>
    public class ColorLayers : IParameter<ColorLayers>, IMESSerialize, IMESCopy<ColorLayers>
    {
        /// <summary>
        /// colour layers dictionary
        /// </summary>
        public Dictionary < ColorLayerEnum , ColorTextLayer> LayersDictionary { get; }

        /// <summary>
        /// constructor
        /// </summary>
        public ColorLayers()
        {
            // The dictionary must exist before LoadDefaults runs, because LoadDefaults clears it
            // and then fills it through the indexer.
            LayersDictionary = new Dictionary<ColorLayerEnum, ColorTextLayer>();
            LoadDefaults();
        }

        /// <summary>
        /// Get or sets the specified layer
        /// </summary>
        public ColorTextLayer this[ColorLayerEnum i]
        {
            // Reading a key that has no entry throws KeyNotFoundException; after LoadDefaults
            // every key assigned there is present.
            get { return LayersDictionary[i]; }
            // Adds the key if it is absent and replaces the layer if it exists, so the same syntax
            // both seeds defaults and overwrites loaded layers.
            set { LayersDictionary[i] = value; }
        }

        /// <summary>
        /// Gets the count
        /// </summary>
        public int Count
        {
            // Counts the current entries, which is the value Serialize writes ahead of the key and
            // layer pairs.
            get { return LayersDictionary.Count; }
        }
        /// <summary>
        /// background colour
        /// </summary>
        public Color BackColour { get; set; }

        /// <summary>
        /// restore the default layers and back colour
        /// </summary>
        public void LoadDefaults()
        {
            // Clearing first drops any layers added or replaced earlier, so the result depends
            // only on the assignments below.
            LayersDictionary.Clear();

            // BackColour is reset here too, so a reset restores the whole appearance and not just
            // the layers.
            BackColour = Color.Black;
           
            // The Name given here serves as the match key in DeserializeVer1: a stored layer
            // replaces this default only if its name is identical to this text.
            this[ColorLayerEnum.Node] = new ColorTextLayer()
            {
                Name = "Node",
                IsVisible = true,
                Colour = Color.Yellow,
                DXFColour = 2,
                TextHeight = 1000,
            };

            this[ColorLayerEnum.NodeMark] = new ColorTextLayer()
            {
                Name = "Node Mark",
                IsVisible = true,
                Colour = Color.Yellow,
                DXFColour = 2,
                TextHeight = 2000,
            };
            
            this[ColorLayerEnum.NodeMarking] = new ColorTextLayer()
            {
                Name = "Node Marking",
                IsVisible = true,
                Colour = Color.Yellow,
                DXFColour = 2,
                TextHeight = 1000,
            };

            this[ColorLayerEnum.NodePE] = new ColorTextLayer()
            {
                Name = "Node PE",
                IsVisible = true,
                Colour = Color.Yellow,
                DXFColour = 2,
                TextHeight = 1000,
            };

            this[ColorLayerEnum.NodeGL] = new ColorTextLayer()
            {
                Name = "Node GL",
                IsVisible = true,
                Colour = Color.Yellow,
                DXFColour = 2,
                TextHeight = 1000,
            };

            this[ColorLayerEnum.NodeIL] = new ColorTextLayer()
            {
                Name = "Node IL",
                IsVisible = true,
                Colour = Color.Yellow,
                DXFColour = 2,
                TextHeight = 1000,
            };

            this[ColorLayerEnum.NodeDepth] = new ColorTextLayer()
            {
                Name = "Node Depth",
                IsVisible = true,
                Colour = Color.Yellow,
                DXFColour = 2,
                TextHeight = 1000,
            };

            this[ColorLayerEnum.Sewer] = new ColorTextLayer()
            {
                Name = "Sewer (Normal)",
                IsVisible = true,
                Colour = Color.Red,
                DXFColour = 1,
                TextHeight = 1000,
            };

            this[ColorLayerEnum.ForceMain] = new ColorTextLayer()
            {
                Name = "Sewer (Force Main)",
                IsVisible = true,
                Colour = Color.BlueViolet,
                DXFColour = 1,
                TextHeight = 1000,
            };

            this[ColorLayerEnum.SewerMark] = new ColorTextLayer()
            {
                Name = "Sewer Mark",
                IsVisible = true,
                Colour = Color.Red,
                DXFColour = 1,
                TextHeight = 1000,
            };

            this[ColorLayerEnum.SewerDiameter] = new ColorTextLayer()
            {
                Name = "Sewer Diameter",
                IsVisible = true,
                Colour = Color.Red,
                DXFColour = 1,
                TextHeight = 1000,
            };

            this[ColorLayerEnum.SewerType] = new ColorTextLayer()
            {
                Name = "Sewer Type",
                IsVisible = true,
                Colour = Color.Red,
                DXFColour = 1,
                TextHeight = 1000,
            };

            this[ColorLayerEnum.SewerSlope] = new ColorTextLayer()
            {
                Name = "Sewer Slope",
                IsVisible = true,
                Colour = Color.Red,
                DXFColour = 1,
                TextHeight = 1000,
            };

            this[ColorLayerEnum.SewerLength] = new ColorTextLayer()
            {
                Name = "Sewer Length",
                IsVisible = true,
                Colour = Color.Red,
                DXFColour = 1,
                TextHeight = 1000,
            };



            // Selection, Origin and the table layers use a larger or smaller TextHeight than the
            // node and sewer layers (2000 or 500 against 1000).
            this[ColorLayerEnum.Selection] = new ColorTextLayer()
            {
                Name = "Selection",
                IsVisible = true,
                Colour = Color.Gray,
                DXFColour = 252,
                TextHeight = 2000,
            };

            this[ColorLayerEnum.Origin] = new ColorTextLayer()
            {
                Name = "Origin",
                IsVisible = true,
                Colour = Color.BlueViolet,
                DXFColour = 190,
                TextHeight = 2000,
            };

            this[ColorLayerEnum.Table] = new ColorTextLayer()
            {
                Name = "Table",
                IsVisible = true,
                Colour = Color.White,
                DXFColour = 255,
                TextHeight = 500,
            };

            this[ColorLayerEnum.KeyPlanTable] = new ColorTextLayer()
            {
                Name = "KeyPlan Table",
                IsVisible = true,
                Colour = Color.Gray,
                DXFColour = 252,
                TextHeight = 500,
            };

            this[ColorLayerEnum.LineConnect] = new ColorTextLayer()
            {
                Name = "LineConnect",
                IsVisible = true,
                Colour = Color.Gray,
                DXFColour = 252,
                TextHeight = 500,
            };
        }

        #region IMESSerialize Members
        /// <summary>
        /// Saves the property entries
        /// </summary>
        /// <param name="bw">DALSARIOBinaryWriter</param>
        public void Serialize(BinaryWriter bw)
        {
            // This number must stay equal to the value Deserialize accepts; any other value makes
            // Deserialize throw.
            const Int32 version = 1;  // Stream Version number
            bw.Write(version);  // Save Stream Version
            
            // ColorConverter turns a Color into a string such as a named colour, and
            // DeserializeVer1 parses that string back with the same converter.
            ColorConverter cc = new ColorConverter();
			
            bw.Write( cc.ConvertToString(BackColour ) );
			
            // The count comes first so the reader knows how many key and layer pairs follow.
            bw.Write(LayersDictionary.Count);
            // Pairs are written in dictionary enumeration order; the reader looks each layer up by
            // key, so it does not depend on this order.
            foreach (ColorLayerEnum type in LayersDictionary.Keys)
            {
                // The enum key is stored as its Int32 value, so renumbering ColorLayerEnum members
                // would attach stored layers to different keys.
                bw.Write((Int32)type);
				this[type].Serialize(bw);
            }
        }

        /// <summary>
        /// Loads the property entries
        /// </summary>
        /// <param name="br">DALSARIOBinaryReader</param>
        public void Deserialize(BinaryReader br)
        {
            // The version is read before anything else, in the same position where Serialize wrote
            // it.
            int version = br.ReadInt32();

            if (version == 1)
            {
                DeserializeVer1(br);
            }
            else
            {
                throw new Exception("Invalid Version : DALSARIO.Parameters.SewNet.ColourLayers.Deserialize");
            }

        }


        /// <summary>
        /// Deserialize version 1
        /// </summary>
        private void DeserializeVer1(BinaryReader br)
        {
            ColorConverter cc = new ColorConverter();

            // The background colour is applied unconditionally, before any layer is checked.
            this.BackColour = (Color)cc.ConvertFromString(br.ReadString());
            
            int count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // The integer is cast without a range check; a value with no entry in the
                // dictionary is simply skipped below.
                ColorLayerEnum e = (ColorLayerEnum)br.ReadInt32();
                ColorTextLayer c = new ColorTextLayer();
                // The layer is read in full before the key check so the stream stays aligned even
                // when the entry is then discarded.
                c.Deserialize(br);
                // A stored layer is accepted only if its key exists and its Name equals the
                // current entry's Name. For example, a stored key NodeMark with name "Node Mark"
                // replaces the default, while the same key with another name is dropped and the
                // default stays. Keys missing from the stream keep their current layers.
                if (LayersDictionary.ContainsKey(e) == true && this[e].Name == c.Name)
                {
                    this[e] = c;
                }
            }
        }
        #endregion

        #region IMESCopy ColorLayers Members

        /// <summary>
        /// Copies this instance to the target
        /// </summary>
        /// <param name="target">targetted ColorLayers</param>
        public void CopyTo(ColorLayers target)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject<ColorLayers>(this, target);            
        }

        /// <summary>
        /// Copies the source to this instance
        /// </summary>
        /// <param name="source">ColorLayers source</param>
        public void CopyFrom(ColorLayers source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject<ColorLayers>(source, this);
        }

        #endregion

    }
}
