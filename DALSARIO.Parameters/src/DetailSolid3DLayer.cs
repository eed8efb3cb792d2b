/*
 * A DetailLayer with an edge style, saved with a version number and readable from two layouts.
 * Version 1 holds name, visibility, DXFColour and pen colour as ARGB. Version 2, which Serialize
 * always writes, appends EdgeStyle as an Int32. With no constructor of its own, it gets defaults
 * from the DetailLayer constructor's call to the overridden LoadDefaults.
 */
using System.Drawing;
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters
{
    public class DetailSolid3DLayer : DetailLayer, IMESCopy<DetailSolid3DLayer>
    {
        internal int VersionCurr { get { return 2; } }

        public EdgeStyleType EdgeStyle { get; set; }

        /// <summary>
        /// Unlike the line and table layers, the version 1 record here already includes the pen
        /// colour.
        /// </summary>
        private void Serialize1(BinaryWriter bw)
        {
            bw.Write(Name);
            bw.Write(IsVisible);
            bw.Write(DXFColour);
            bw.Write(PenSystemColor.ToArgb());
        }

        private void Serialize2(BinaryWriter writer)
        {
            Serialize1(writer);
            writer.Write((int)EdgeStyle);
        }

        private void DeserializeVer1(BinaryReader br)
        {
            Name = br.ReadString();
            IsVisible = br.ReadBoolean();
            DXFColour = br.ReadInt32();
            PenSystemColor = Color.FromArgb(br.ReadInt32());
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            DeserializeVer1(reader);
            // Cast from the stored integer with no range check.
            EdgeStyle = (EdgeStyleType)reader.ReadInt32();
        }

        public override void LoadDefaults()
        {
            // Neither LoadDefaults sets PenSystemColor, so a new instance keeps default(Color) for
            // it.
            base.LoadDefaults();
            EdgeStyle = EdgeStyleType.None;
        }

        public override void Serialize(BinaryWriter writer)
        {
            writer.Write(VersionCurr);
            switch (VersionCurr)
            {
                case 1:
                    Serialize1(writer);
                    break;
                case 2:
                    Serialize2(writer);
                    break;
                default:
                    throw new SerializeVersionNotFound(VersionCurr);
            }
        }

        public override void Deserialize(BinaryReader reader)
        {
            switch (reader.ReadInt32())
            {
                case 1:
                    // A version 1 record leaves EdgeStyle untouched, which is None on a fresh
                    // object.
                    DeserializeVer1(reader);
                    break;
                case 2:
                    DeserializeVer2(reader);
                    break;
                default:
                    throw new SerializeVersionNotFound(VersionCurr);
            }
        }

        #region IMESCopy Members

        /// <summary>
        /// Copy to target
        /// </summary>
        /// <param name="target">Target object</param>
        public void CopyTo(DetailSolid3DLayer target)
        {
            Copy.CopyObject<DetailSolid3DLayer>(this, target);
        }

        /// <summary>
        /// Copy from source
        /// </summary>
        /// <param name="source">Source object to copy from</param>
        public void CopyFrom(DetailSolid3DLayer source)
        {
            Copy.CopyObject<DetailSolid3DLayer>(source, this);
        }
        #endregion
    }
}
