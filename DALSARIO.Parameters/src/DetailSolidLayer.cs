/*
 * A DetailLayer with a hatch pattern and scale, saved in a single version 1 layout. Serialize
 * writes Int32 1, Name, IsVisible, pen colour as ARGB, the pattern as an Int32 and HatchScale as a
 * double. Deserialize reads the same order and rejects any other version. DXFColour is not in the
 * record, so reading keeps its current value.
 */
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.Drawing;
using System.IO;
namespace DALSARIO.Parameters
{
    public class DetailSolidLayer : DetailLayer, DALSARIO.Utilities.Interface.IMESCopy<DetailSolidLayer>
    {
        #region EditorStrings
        /// <summary>
        /// This value is both the written version and the only accepted one; a new layout needs a
        /// branch in both Serialize and Deserialize.
        /// </summary>
        internal int VersionCurr { get { return 1; } }
        #endregion
        #region interface
        public override void LoadDefaults()
        {
            base.LoadDefaults();
            // Defaults are the CROSS pattern and scale 1000.0. PenSystemColor is not set, so a new
            // instance keeps default(Color).
            this.HatchPattern = SolidEnum.HatchPattern.CROSS;
            this.HatchScale = 1000.0;
            // base.LoadDefaults already set IsVisible to true, so this changes nothing.
            this.IsVisible = true;
        }
        #endregion
        #region properties  
        public SolidEnum.HatchPattern HatchPattern { get; set; }

        public Double HatchScale { get; set; }

        #endregion
        #region IMESSerialize Members

        private void Serialize1(BinaryWriter binaryWriter)
        {
            binaryWriter.Write(Name);
            binaryWriter.Write(IsVisible);
            binaryWriter.Write(PenSystemColor.ToArgb());
            binaryWriter.Write((int)HatchPattern);
            binaryWriter.Write(HatchScale);
        }

        public override void Serialize(BinaryWriter writer)
        {
            writer.Write(VersionCurr);
            if (VersionCurr == 1)
            {
                Serialize1(writer);
            }
            else
            {
                throw new SerializeVersionNotFound(VersionCurr);
            }
        }

        private void DeserializeVer1(BinaryReader binaryReader)
        {
            Name = binaryReader.ReadString();
            IsVisible = binaryReader.ReadBoolean();
            PenSystemColor = Color.FromArgb(binaryReader.ReadInt32());
            // The pattern is cast from the stored integer with no range check.
            HatchPattern = (SolidEnum.HatchPattern)binaryReader.ReadInt32();
            HatchScale = binaryReader.ReadDouble();
        }
        public override void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            if (version != 1)
            {
                throw new SerializeVersionNotFound(VersionCurr);
            }
            DeserializeVer1(reader);
        }

        #endregion
        #region IMESCopy Members

        /// <summary>
        /// Copy to target
        /// </summary>
        /// <param name="target">Target object</param>
        public void CopyTo(DetailSolidLayer target)
        {
            Copy.CopyObject<DetailSolidLayer>(this, target);
        }

        /// <summary>
        /// Copy from source
        /// </summary>
        /// <param name="source">Source object to copy from</param>
        public void CopyFrom(DetailSolidLayer source)
        {
            Copy.CopyObject<DetailSolidLayer>(source, this);
        }

        #endregion
    }
}
