/*
 * Holds display settings for a group of survey points: point size, color, and whether the
 * elevation follows text. The color is stored as three byte channels with no alpha. Version 2 adds
 * the FollowText4Elevation flag at the end.
 */
using System.Windows.Media;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Parameters
{
    public class SurveyPointGroup : ObservableObject, IMESSerializable
    {
        public SurveyPointGroup()
        {
            this.FollowText4Elevation = true;
            this.PointSize = 8;
            // The default is a fully opaque color with red 0x80 and green and blue 0xFF.
            this.Color = (Color) ColorConverter.ConvertFromString("#FF80FFFF");
        }

        public bool FollowText4Elevation
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public int PointSize
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public Color Color
        {
            get { return Get<Color>(); }
            set { Set(value); }
        }

        #region Serialization

        public uint Version
        {
            get { return 2; }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.PointSize);
            // Only R, G and B are written, so alpha is lost, and a reloaded color is always opaque
            // because FromRgb sets alpha to 255.
            writer.Write(this.Color.R);
            writer.Write(this.Color.G);
            writer.Write(this.Color.B);
            writer.Write(this.FollowText4Elevation);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            this.PointSize = reader.ReadInt32();
            // C# evaluates arguments left to right, so the three bytes are read as R, G and B, in
            // the order Serialize wrote them.
            this.Color = Color.FromRgb(reader.ReadByte(), reader.ReadByte(),
                reader.ReadByte());
            // Version 1 streams lack the flag, so it keeps its current value, which is true for a
            // freshly constructed group.
            if (version == 1) return;
            this.FollowText4Elevation = reader.ReadBoolean();
        }

        #endregion
    }
}
