/*
 * A DetailLayer with a text height (default 1000.0) and an empty pen colour. It is saved as Int32
 * version 1, IsVisible, Name, pen colour as an ARGB Int32, and TextHeight as a double.
 */
using DALSARIO.Utilities.Interface;
using System.Drawing;
using System.IO;

namespace DALSARIO.Parameters
{
    public class DetailCutFillContour : DetailLayer, IMESCopy<DetailCutFillContour>
    {
        public double TextHeight { get; set; }

        public override void LoadDefaults()
        {
            base.LoadDefaults();
            PenSystemColor = Color.Empty;
            TextHeight = 1000.0;
        }

        public override void Serialize(BinaryWriter writer)
        {
            writer.Write(1);
            writer.Write(this.IsVisible);
            writer.Write(this.Name);
            // ToArgb keeps only the channel values, so FromArgb gives back a colour without its
            // name.
            writer.Write(this.PenSystemColor.ToArgb());
            writer.Write(this.TextHeight);
        }

        public override void Deserialize(BinaryReader reader)
        {
            // The version number is read and ignored. DXFColour is not in this record, so reading
            // leaves it unchanged.
            reader.ReadInt32();
            this.IsVisible = reader.ReadBoolean();
            this.Name = reader.ReadString();
            this.PenSystemColor = Color.FromArgb(reader.ReadInt32());
            this.TextHeight = reader.ReadDouble();
        }

        public void CopyTo(DetailCutFillContour target)
        {
            Copy.CopyObject<DetailCutFillContour>(this, target);
        }

        public void CopyFrom(DetailCutFillContour source)
        {
            Copy.CopyObject<DetailCutFillContour>(source, this);
        }
    }
}
