/*
 * Adds a text height to ColorLayer and wraps its own version number around the base record.
 * Serialize writes this class's version, then the complete ColorLayer record with its own version,
 * then TextHeight. Deserialize reads them in the same order, so the two version numbers can change
 * independently.
 */
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.IO;

namespace DALSARIO.Parameters
{
    public class ColorTextLayer : ColorLayer, IMESSerialize, IMESCopy<ColorTextLayer>
    {
        #region construction
        public ColorTextLayer()
        {
            // The ColorLayer constructor has already run this override through the virtual call;
            // this call sets the same values again.
            LoadDefaults();
        }
        #endregion
        #region interface
        public override void LoadDefaults()
        {
            base.LoadDefaults();
            TextHeight = 100.0;
        }
        #endregion
        #region properties
        public double TextHeight { get; set; }
        #endregion
        #region serialize


        /// <summary>
        /// Resulting stream: Int32 1 for this class, Int32 1 for ColorLayer, Name, IsVisible,
        /// DXFColour, colour string, then TextHeight as a double.
        /// </summary>
        public override void Serialize(BinaryWriter bw)
        {
            Int32 ver = 1;
            bw.Write(ver);
            base.Serialize(bw);
            bw.Write(this.TextHeight);
        }

        public override void Deserialize(BinaryReader br)
        {
            int version = br.ReadInt32();
            switch (version)
            {
                case 1:
                    DeserializeVer1(br);
                    break;
                default:
                    throw new Exception("Invalid Version : DALSARIO.Parameters.ColorTextLayer.Deserialize");
            }
        }

        private void DeserializeVer1(BinaryReader br)
        {
            base.Deserialize(br);
            this.TextHeight = br.ReadDouble();
        }
        #endregion
        #region IMESCopy Members

        /// <summary>
        /// Copy to target
        /// </summary>
        /// <param name="target">Target object</param>
        public void CopyTo(ColorTextLayer target)
        {
            Copy.CopyObject<ColorTextLayer>(this, target);
        }

        /// <summary>
        /// Copy from source
        /// </summary>
        /// <param name="source">Source object to copy from</param>
        public void CopyFrom(ColorTextLayer source)
        {
            Copy.CopyObject<ColorTextLayer>(source, this);
        }

        #endregion
    }
}
