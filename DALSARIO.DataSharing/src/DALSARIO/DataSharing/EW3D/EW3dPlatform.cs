/*
 * Holds a platform outline as a list of 3D points with a mark text, a height text and two display
 * flags, and reads and writes it in a versioned binary form. Label always joins mark and height,
 * while LabelEx omits whichever part is hidden.
 */
using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DALSARIO.DataSharing.EW3D
{
    public class EW3DPlatform : IMESSerialize
    {
        public EW3DPlatform()
        {
            Mark = string.Empty;
            Height = string.Empty;
            Points = new List<Point3D>();
            ShowMark = true;
            ShowHeight = true;
        }

        public EW3DPlatform(string mark, string height, List<Point3D> pts, bool showMark, bool showHeight)
        {
            Mark = mark;
            Height = height;
            Points = pts;
            ShowMark = showMark;
            ShowHeight = showHeight;
        }

        public string Label
        {
            get
            {
                return Mark + ":" + Height + "m";
            }
        }

        /// <summary>
        /// With mark P1 and height 12.5 this gives P1:12.5m when both are shown, 12.5m when only
        /// height is shown, and an empty string when neither is.
        /// </summary>
        public string LabelEx
        {
            get
            {
                var sb = new StringBuilder();
                if (ShowMark)
                    sb.Append(Mark);
                if (ShowMark && ShowHeight)
                    sb.Append(":");
                if (ShowHeight)
                    sb.Append(Height + "m");

                return sb.ToString();
            }
        }

        public string Mark { get; private set; }
        public bool ShowMark { get; private set; }
        public string Height { get; private set; }
        public bool ShowHeight { get; private set; }
        public List<Point3D> Points { get; private set; }

        public void Serialize(BinaryWriter writer)
        {
            // Fields are written in the order version, mark, height, point count, points, then the
            // two flags; Deserialize2 reads them back in the same order.
            var version = 2;

            writer.Write(version);

            writer.Write(Mark);
            writer.Write(Height);

            writer.Write(Points.Count);

            for (int i = 0; i < Points.Count; i++)
            {
                Points[i].Serialize(writer);
            }

            writer.Write(ShowMark);
            writer.Write(ShowHeight);
        }

        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            // Version 1 data has no flags, so they keep their current values, which are true after
            // the default constructor. Any other version reads nothing and leaves the object
            // unchanged.
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    break;
                case 2:
                    Deserialize2(reader);
                    break;
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            Mark = reader.ReadString();
            Height = reader.ReadString();

            Points = new List<Point3D>();

            var count = reader.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                var pt = new Point3D();
                pt.Deserialize(reader);
                Points.Add(pt);
            }
        }

        private void Deserialize2(BinaryReader reader)
        {
            Deserialize1(reader);

            ShowMark = reader.ReadBoolean();
            ShowHeight = reader.ReadBoolean();
        }
    }
}
