using System;
using System.Drawing;
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.LoopWin
{
    /// <summary>
    /// A water pipe material: its Hazen-Williams coefficient, its Darcy-Weisbach roughness (mm) and
    /// the colour it is drawn in when it is not drawn by layer.
    /// </summary>
    public class PipeType : IMESSerialize, IMESCopy<PipeType>
    {
        public PipeType()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            Type = String.Empty;
            HWC = 0.0;
            DWC = 0.0;
            ColourByLayer = true;
            Colour = Color.White;
        }

        public string Type { get; set; }

        public double HWC { get; set; }

        public double DWC { get; set; }

        public bool ColourByLayer { get; set; }

        public Color Colour { get; set; }

        /// <summary>
        /// Writes version 1. BinaryWriter throws on a null string, so Type must not be null.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(1);
            writer.Write(Type);
            writer.Write(HWC);
            writer.Write(DWC);
            writer.Write(ColourByLayer);
            writer.Write(Colour.ToArgb());
        }

        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            if (version != 1)
            {
                throw new Exception("Invalid Version : DALSARIO.Parameters.LoopWin.PipeType.Deserialize");
            }
            Type = reader.ReadString();
            HWC = reader.ReadDouble();
            DWC = reader.ReadDouble();
            ColourByLayer = reader.ReadBoolean();
            Colour = Color.FromArgb(reader.ReadInt32());
        }

        public void CopyTo(PipeType target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(PipeType source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
