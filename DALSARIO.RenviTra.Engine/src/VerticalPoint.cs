/*
 * A named point of a road's vertical profile that stores chainage and elevation as the X and Y of
 * one PointD. It can be copied, or written to and read from a binary stream behind a version
 * number.
 */
namespace DALSARIO.RenviTra.Engine
{
    using DALSARIO.Geometry;
    using DALSARIO.Utilities.Interface;
    using System.IO;

    /// <summary>
    /// Represents a vertical IP(inter point) in the road string.
    /// </summary>
    public class VerticalPoint : INamedEntity, IGeoOrdinate, IMESCopy<VerticalPoint>, IMESSerialize
    {
        /// <summary>
        /// X holds the chainage and Y the elevation; both properties read and write this field.
        /// </summary>
        private PointD pt = PointD.Empty;

        /// <summary>
        /// Returns a new <see cref="VerticalPoint"/> instance using the given parameters.
        /// </summary>
        /// <param name="mark">The mark.</param>
        /// <param name="pt">The point.</param>
        /// <returns> an instance of <see cref="VerticalPoint"/> </returns>
        public static VerticalPoint FromPointD(string mark, PointD pt)
        {
            // pt.X becomes Chainage and pt.Y becomes Elevation.
            return new VerticalPoint { Mark = mark, Chainage = pt.X, Elevation = pt.Y };
        }
        #region Implementation of INamedEntity

        public string Mark { get; set; }

        #endregion

        #region The Chainage&Elevation of a VerticalPoint.
        public double Chainage { get => pt.X; set { this.pt.X = value; } }

        public double Elevation { get => pt.Y; set { this.pt.Y = value; } }

        #endregion

        #region Implementation of IGeoOrdinate

        public PointD ToPointD()
        {
            return this.pt;
        }
        #endregion

        #region Implementation of IMESSerialize
        public void Serialize(BinaryWriter writer)
        {
            // The version number is written first so Deserialize can choose the matching reader.
            int version = 1;
            writer.Write(version);

            // A null mark is written as an empty string, so it reads back as empty rather than
            // null.
            writer.Write(this.Mark ?? string.Empty);

            this.pt.Serialize(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            // Only version 1 is read. For any other number nothing more is read, and Mark and the
            // point keep their earlier values.
            if (version == 1)
                Deserialize1(reader);
        }
        private void Deserialize1(BinaryReader reader)
        {
            // Reads the fields in the same order Serialize writes them.
            this.Mark = reader.ReadString();
            this.pt.Deserialize(reader);
        }
        #endregion

        #region Implementation of IMESCopy
        public void CopyTo(VerticalPoint target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(VerticalPoint source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
        #endregion
    }
}
