/*
 * Holds the same pen style, line weight, line type scale and pen colour as DetailLineLayer, in the
 * same binary layouts. Serialize writes version 2: the version 1 block of name, visibility,
 * DXFColour and pen style, then the pen style again and the other three fields. Deserialize
 * switches on the leading number. It still reads version 1 records, and the newer properties then
 * keep their current values.
 */
using System;
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System.Drawing;
namespace DALSARIO.Parameters
{
    public class DetailTableLayer : DetailLayer, DALSARIO.Utilities.Interface.IMESCopy<DetailTableLayer>
    {
        /// <summary>
        /// Sets both the written version and the case Serialize takes; a new value needs a
        /// SerializeN method and a DeserializeVerN case.
        /// </summary>
        public int VersionCurr { get { return 2; } }


        /// <summary>
        /// Constructor
        /// </summary>
        public DetailTableLayer()
        {
            // Repeats the defaults the DetailLayer constructor already applied through its virtual
            // LoadDefaults call.
            LoadDefaults();

        }

        public override void LoadDefaults()
        {
            base.LoadDefaults();

            this.PenStyleType = LineEnum.PenStyleConstant.Solid;
            this.PenSystemColor = Color.DarkBlue;
            // Defaults are a solid dark blue pen, line type scale 2500.0 and line weight LW_0.
            this.LineTypeScale = 2500.0;
            LineWeight = LineEnum.ConstLineWeight.LW_0;
        }



        public LineEnum.PenStyleConstant PenStyleType { get; set; }

        public LineEnum.ConstLineWeight LineWeight { get; set; }

        public Double LineTypeScale { get; set; }

        public string LineTypeStr
        {
            // Returns the enum member name, such as "Solid"; an undefined numeric value comes out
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
            Serialize1(bw);
            // Writes the pen style already written by Serialize1 a second time; DeserializeVer2
            // reads it at the same position, so the two must stay in step.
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
            // Replaces the style read in DeserializeVer1 with the same stored value; these enum
            // casts do not check ranges.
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
        public void CopyTo(DetailTableLayer target)
        {
            Copy.CopyObject<DetailTableLayer>(this, target);
        }

        /// <summary>
        /// Copy from source
        /// </summary>
        /// <param name="source">Source object to copy from</param>
        public void CopyFrom(DetailTableLayer source)
        {
            Copy.CopyObject<DetailTableLayer>(source, this);
        }

        #endregion
    }
}
