/*
 * Holds one named colour layer with visibility, an integer DXFColour and a display Color, and
 * writes it to a versioned binary stream. The constructor resets all four through the virtual
 * LoadDefaults. Serialize writes a version number and then the fields. Deserialize switches on
 * that number, so a new layout becomes one more case. Copying goes through Copy.CopyObject.
 */
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.Drawing;
using System.IO;

namespace DALSARIO.Parameters
{
    public class ColorLayer : IMESSerialize, IMESCopy<ColorLayer>
    {
        #region construction
        public ColorLayer()
        {
            LoadDefaults();
        }
        #endregion
        #region interface
        /// <summary>
        /// Virtual so that ColorTextLayer can add defaults; the constructor calls it, so an
        /// override runs before the subclass's constructor body.
        /// </summary>
        public virtual void LoadDefaults()
        {
            Name = string.Empty;
            IsVisible = true;
            DXFColour = 0;
            Colour = Color.Empty;
        }
        #endregion
        #region properties

        public string Name { get; set; }

        public bool IsVisible { get; set; }

        public int DXFColour { get; set; }

        public Color Colour { get; set; }
        #endregion
        #region serialize
        public virtual void Serialize(BinaryWriter bw)
        {
            Int32 ver = 1;
            bw.Write(ver);
            bw.Write(this.Name);
            bw.Write(this.IsVisible);
            bw.Write(this.DXFColour);
            var colConv = new ColorConverter();
            // The colour is stored as ColorConverter text, not ARGB, so a named colour such as
            // Color.Red goes out as its name.
            bw.Write(colConv.ConvertToString(this.Colour));
        }

        public virtual void Deserialize(BinaryReader br)
        {
            // Version 1 layout: Int32 version, Name, IsVisible, DXFColour Int32, colour string;
            // any other version throws before anything else is read.
            int version = br.ReadInt32();
            switch (version)
            {
                case 1:
                    DeserializeVer1(br);
                    break;
                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.ColorLayer.Deserialize");
            }
        }

        private void DeserializeVer1(BinaryReader br)
        {
            this.Name = br.ReadString();
            this.IsVisible = br.ReadBoolean();
            this.DXFColour = br.ReadInt32();
            var colConv = new ColorConverter();
            var colourStr = br.ReadString();
            // An empty string, or text the converter rejects with FormatException, gives
            // Color.Empty instead of failing the read.
            if (colourStr == string.Empty)
            {
                this.Colour = Color.Empty;
                return;
            }
            try
            {
                this.Colour = (Color)colConv.ConvertFromString(colourStr);
            }
            catch (System.FormatException)
            {
                this.Colour = Color.Empty;
            }
        }
        #endregion
        #region IMESCopy Members

        /// <summary>
        /// Copy to target
        /// </summary>
        /// <param name="target">Target object</param>
        public void CopyTo(ColorLayer target)
        {
            Copy.CopyObject<ColorLayer>(this, target);
        }

        /// <summary>
        /// Copy from source
        /// </summary>
        /// <param name="source">Source object to copy from</param>
        public void CopyFrom(ColorLayer source)
        {
            Copy.CopyObject<ColorLayer>(source, this);
        }

        #endregion
    }
}
