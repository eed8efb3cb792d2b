/*
 * Holds pen style, line weight, line type scale and pen colour on top of the DetailLayer fields,
 * saved with a leading version number. Serialize always writes version 2, which is the version 1
 * record followed by the newer fields. Deserialize still accepts version 1, which has only name,
 * visibility, DXFColour and pen style. The newer properties then keep their current values, which
 * are the defaults on a fresh instance.
 */
using System;
using System.Drawing;
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters
{
    public class DetailLineLayer : DetailLayer, DALSARIO.Utilities.Interface.IMESCopy<DetailLineLayer>
    {
        /// <summary>
        /// Serialize's switch follows this value; raising it needs a matching SerializeN method and
        /// DeserializeVerN case.
        /// </summary>
        public int VersionCurr { get { return 2; } }

        /// <summary>
        /// Constructor
        /// </summary>
        public DetailLineLayer()
        {
            // The DetailLayer constructor has already applied these defaults through the virtual
            // call; this repeats them.
            LoadDefaults();
        }

        public override void LoadDefaults()
        {
            base.LoadDefaults();
            this.PenStyleType = LineEnum.PenStyleConstant.Solid;
            PenSystemColor = Color.DarkBlue;
            this.LineTypeScale = 2500.0;
            LineWeight = LineEnum.ConstLineWeight.LW_0;
        }

        public LineEnum.PenStyleConstant PenStyleType { get; set; }

        public LineEnum.ConstLineWeight LineWeight { get; set; }

        public Double LineTypeScale { get; set; }

        public string LineTypeStr
        {
            // Enum member name, e.g. "Solid" for the default; a value outside the enum comes out
            // as digits.
            get { return PenStyleType.ToString(); }
        }

        #region IMESSerialize Members

        public override void Serialize(BinaryWriter bw)
        {
            bw.Write(VersionCurr);
            switch (VersionCurr)
            {
                case 1:
                    Serialize1(bw);
                    break;
                case 2:
                    Serialize2(bw);
                    break;
                default:
                    throw new DALSARIO.Utilities.SerializeVersionNotFound(VersionCurr);
            }
        }
        private void Serialize2(BinaryWriter bw)
        {
            // Version 2 stream: Int32 2, Name, IsVisible, DXFColour, PenStyleType, PenStyleType
            // again, LineWeight, LineTypeScale double, pen colour ARGB. The reader takes the style
            // twice at the same positions, so writer and reader must keep this order.
            Serialize1(bw);
            bw.Write((int)PenStyleType);
            bw.Write((int)LineWeight);
            bw.Write(LineTypeScale);
            bw.Write(PenSystemColor.ToArgb());
        }

        private void Serialize1(BinaryWriter bw)
        {
            bw.Write(Name);
            bw.Write(IsVisible);
            bw.Write(DXFColour);
            bw.Write((int)PenStyleType);
        }

        public override void Deserialize(BinaryReader br)
        {
            switch (br.ReadInt32())
            {
                case 1:
                    DeserializeVer1(br);
                    break;
                case 2:
                    DeserializeVer2(br);
                    break;
                default:
                    throw new DALSARIO.Utilities.SerializeVersionNotFound(VersionCurr);
            }
        }

        private void DeserializeVer2(BinaryReader br)
        {
            DeserializeVer1(br);
            // Stored integers are cast to the enums without range checks. This second style read
            // overwrites the one from DeserializeVer1 with the same value.
            PenStyleType = ((LineEnum.PenStyleConstant)br.ReadInt32());
            LineWeight = ((LineEnum.ConstLineWeight)br.ReadInt32());
            LineTypeScale = br.ReadDouble();
            PenSystemColor = Color.FromArgb(br.ReadInt32());
        }

        private void DeserializeVer1(BinaryReader br)
        {
            Name = br.ReadString();
            IsVisible = br.ReadBoolean();
            DXFColour = br.ReadInt32();
            PenStyleType = ((LineEnum.PenStyleConstant)br.ReadInt32());
        }


        #endregion

        #region IMESCopy Members

        /// <summary>
        /// Copy to target
        /// </summary>
        /// <param name="target">Target object</param>
        public void CopyTo(DetailLineLayer target)
        {
            Copy.CopyObject<DetailLineLayer>(this, target);
        }

        /// <summary>
        /// Copy from source
        /// </summary>
        /// <param name="source">Source object to copy from</param>
        public void CopyFrom(DetailLineLayer source)
        {
            Copy.CopyObject<DetailLineLayer>(source, this);
        }

        #endregion
    }
}
