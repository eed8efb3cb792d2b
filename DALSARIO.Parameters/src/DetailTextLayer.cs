/*
 * Holds the settings of a text layer and stores them in a versioned binary format. Serialize
 * writes an Int32 version number and then the fields of that version, and Deserialize reads the
 * number back and dispatches to the matching reader. Each version's writer and reader first run
 * the previous version's, so a newer layout is the older one with fields appended, and the readers
 * must consume fields in exactly the writers' order. CopyTo and CopyFrom pass the copying to
 * Copy.CopyObject.
 */
using DALSARIO.Parameters;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System.Drawing;
using System.IO;

namespace DALSARIO.Parameters
{
    public class DetailTextLayer : DetailLayer, IMESCopy<DetailTextLayer>
    {
        /// <summary>
        /// Fixed at 3, so Serialize always writes version 3 and takes the Serialize3 branch; a
        /// value with no case in the switch would make Serialize throw SerializeVersionNotFound.
        /// </summary>
        internal int VersionCurr { get { return 3; } }

        public DetailTextLayer()
        {
            LoadDefaults();
        }

        /// <summary>
        /// Runs the base defaults first, then the text ones; TextHeight is assigned twice and the
        /// later assignment wins, so a new layer starts at 300. Deserializing older data into a new
        /// instance leaves the fields that version lacks at these values, for example FontName
        /// stays Arial for version 1 or 2 data.
        /// </summary>
        public override void LoadDefaults()
        {
            base.LoadDefaults();
            TextHeight = 200;
            WidthFactor = 1;
            TextHeight = 300;
            FontName = "Arial";
        }

        public bool Italic { get; set; }

        public bool Bold { get; set; }

        public string FontName { get; set; }

        public double WidthFactor { get; set; }

        public double TextHeight { get; set; }

        public TextEnum.ConstVerJust VerticalJustified { get; set; }

        public TextEnum.ConstHorJust HorizontalJustified { get; set; }

        public TextEnum.ConstTextstyleFlag TextStyle { get; set; }

        public TextEnum.TextLineFlags TextLineFlags { get; set; }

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
                case 3:
                    Serialize3(bw);
                    break;
                default:
                    throw new SerializeVersionNotFound(VersionCurr);
            }
        }

        /// <summary>
        /// Version 1 layout: Name, IsVisible, DXFColour, then TextHeight as a double;
        /// DeserializeVer1 reads DXFColour back as an Int32.
        /// </summary>
        void Serialize1(BinaryWriter bw)
        {
            bw.Write(Name);
            bw.Write(IsVisible);
            bw.Write(DXFColour);

            bw.Write(TextHeight);
        }

        /// <summary>
        /// Appends to the version 1 layout, so TextHeight is written a second time here;
        /// DeserializeVer2 reads both copies in place, and the second read is the value that
        /// remains.
        /// </summary>
        void Serialize2(BinaryWriter binaryWriter)
        {
            Serialize1(binaryWriter);

            binaryWriter.Write(WidthFactor);
            binaryWriter.Write(TextHeight);
            binaryWriter.Write((int)VerticalJustified);
            binaryWriter.Write((int)HorizontalJustified);
            binaryWriter.Write((int)TextStyle);
            binaryWriter.Write((int)TextLineFlags);
            // The pen colour is packed into one ARGB Int32 and rebuilt with Color.FromArgb when
            // read.
            binaryWriter.Write(PenSystemColor.ToArgb());
        }

        void Serialize3(BinaryWriter binaryWriter)
        {
            Serialize2(binaryWriter);

            binaryWriter.Write(FontName);
            binaryWriter.Write(Bold);
            binaryWriter.Write(Italic);
        }

        /// <summary>
        /// Reads the version number written by Serialize and dispatches to the reader for that
        /// layout; any other number throws SerializeVersionNotFound.
        /// </summary>
        public override void Deserialize(BinaryReader br)
        {
            int ver = br.ReadInt32();
            switch (ver)
            {
                case 1: DeserializeVer1(br); break;
                case 2: DeserializeVer2(br); break;
                case 3: DeserializeVer3(br); break;
                default: throw new SerializeVersionNotFound(VersionCurr);
            }
        }

        void DeserializeVer3(BinaryReader br)
        {
            DeserializeVer2(br);
            FontName = br.ReadString();
            Bold = br.ReadBoolean();
            Italic = br.ReadBoolean();
        }

        void DeserializeVer2(BinaryReader br)
        {
            DeserializeVer1(br);
            WidthFactor = br.ReadDouble();
            TextHeight = br.ReadDouble();
            VerticalJustified = (TextEnum.ConstVerJust)br.ReadInt32();
            HorizontalJustified = (TextEnum.ConstHorJust)br.ReadInt32();
            TextStyle = (TextEnum.ConstTextstyleFlag)br.ReadInt32();
            TextLineFlags = (TextEnum.TextLineFlags)br.ReadInt32();
            PenSystemColor = Color.FromArgb(br.ReadInt32());
        }

        void DeserializeVer1(BinaryReader br)
        {
            Name = br.ReadString();
            IsVisible = br.ReadBoolean();
            DXFColour = br.ReadInt32();
            TextHeight = br.ReadDouble();
        }

        public void CopyTo(DetailTextLayer target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(DetailTextLayer source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
    }
}
