using System;
using System.Collections.Generic;
using System.Drawing;
using DALSARIO.Utilities.Interface;
using DALSARIO.Parameters.Converter;
using System.IO;

namespace DALSARIO.Parameters.SewNet
{
    /// <summary>
    /// All individual colours for Mapable Objects in WaterMapper
    /// </summary>
    public class ColorLayersMiTS : IParameter<ColorLayersMiTS>, IMESSerialize, IMESCopy<ColorLayersMiTS>
    {
        /// <summary>
        /// colour layers dictionary
        /// </summary>
        public Dictionary < ColorLayerMiTSEnum , ColorTextLayer> LayersDictionary { get; }

        /// <summary>
        /// constructor
        /// </summary>
        public ColorLayersMiTS()
        {
            // The dictionary is created once and only cleared and refilled after that, because the
            // property has no setter.
            LayersDictionary = new Dictionary<ColorLayerMiTSEnum, ColorTextLayer>();
            LoadDefaults();
        }

        /// <summary>
        /// Get or sets the specified layer
        /// </summary>
        public ColorTextLayer this[ColorLayerMiTSEnum i]
        {
            // This throws KeyNotFoundException for any ColorLayerMiTSEnum value that LoadDefaults
            // did not add. By default only Drainage and WaterRet exist.
            get { return LayersDictionary[i]; }
            set { LayersDictionary[i] = value; }
        }

        /// <summary>
        /// Gets the count
        /// </summary>
        public int Count
        {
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
            LayersDictionary.Clear();
            BackColour = Color.Black;
            // These two layers set no DXFColour or TextHeight, so those members keep whatever
            // ColorTextLayer gives a new instance. The names must match stored names for a load to
            // keep the stored layers.
            this[ColorLayerMiTSEnum.Drainage] = new ColorTextLayer() { Name = "Drainage", IsVisible = true, Colour = Color.White, };
            this[ColorLayerMiTSEnum.WaterRet] = new ColorTextLayer() { Name = "Water Ret", IsVisible = true, Colour = Color.DarkGray, };
        }

        #region IMESSerialize Members
        /// <summary>
        /// Saves the property entries
        /// </summary>
        /// <param name="bw">DALSARIOBinaryWriter</param>
        public void Serialize(BinaryWriter bw)
        {
            const Int32 version = 1;  // Stream Version number
            // The layout is the same as ColorLayers: version, back colour as a string, count, then
            // key and layer pairs. Raise the version if the layout changes.
            bw.Write(version);  // Save Stream Version
            
            ColorConverter cc = new ColorConverter();
			
            bw.Write( cc.ConvertToString(BackColour ) );
			
            bw.Write(LayersDictionary.Count);
            foreach (ColorLayerMiTSEnum type in LayersDictionary.Keys)
            {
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
            // Only version 1 is accepted. Other values throw without reading further.
            int version = br.ReadInt32();

            if (version == 1)
            {
                DeserializeVer1(br);
            }
            else
            {
                throw new Exception("Invalid Version : DALSARIO.Parameters.SewNet.ColourLayersMiTS.Deserialize");
            }

        }


        /// <summary>
        /// Deserialize version 1
        /// </summary>
        private void DeserializeVer1(BinaryReader br)
        {
            ColorConverter cc = new ColorConverter();

            this.BackColour = (Color)cc.ConvertFromString( br.ReadString() );

            int count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                ColorLayerMiTSEnum e = (ColorLayerMiTSEnum)br.ReadInt32();
                ColorTextLayer c = new ColorTextLayer();
                // The layer is read even if it is discarded, to keep the stream aligned for the
                // next entry.
                c.Deserialize(br);
                // A stored layer is kept only for a known key whose name matches the default's
                // name. Otherwise the default stays.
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
        public void CopyTo(ColorLayersMiTS target)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject<ColorLayersMiTS>(this, target);            
        }

        /// <summary>
        /// Copies the source to this instance
        /// </summary>
        /// <param name="source">ColorLayers source</param>
        public void CopyFrom(ColorLayersMiTS source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject<ColorLayersMiTS>(source, this);
        }

        #endregion

    }
}
