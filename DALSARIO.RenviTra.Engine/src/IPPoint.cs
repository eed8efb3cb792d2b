using System.IO;

namespace DALSARIO.RenviTra.Engine
{
    using DALSARIO.Geometry;
    using DALSARIO.Library.Mvvm;
    using DALSARIO.Utilities.Interface;

    /// <summary>
    /// Represents an IP(inter point) in the road string.
    /// </summary>
    public class IPPoint : ObservableObject, INamedEntity, IGeoOrdinate, IMESCopy<IPPoint>, IMESSerialize
    {
        /// <summary>
        /// The name of <see cref="E"/> property.
        /// </summary>
        public const string EProperty = "E";

        /// <summary>
        /// The name of <see cref="N"/> property.
        /// </summary>
        public const string NProperty = "N";

        /// <summary>
        /// Returns a new <see cref="IPPoint"/> instance using the given parameters.
        /// </summary>
        /// <param name="mark">The mark.</param>
        /// <param name="pt">The point.</param>
        /// <returns> an instance of <see cref="IPPoint"/> </returns>
        public static IPPoint FromPointD(string mark, PointD pt)
        {
            // E takes X and N takes Y of the given point.
            return new IPPoint { Mark = mark, E = pt.X, N = pt.Y };
        }

        #region Implementatioin of INamedEntity

        public string Mark { get; set; }

        #endregion

        #region The X&Y of an IPPoint.

        /// <summary>
        /// Gets or sets E.
        /// </summary>
        public double E
        {
            get { return this.Get<double>(EProperty); }
            set { this.Set(value, EProperty); }
        }

        /// <summary>
        /// Gets or sets N.
        /// </summary>
        public double N
        {
            get { return this.Get<double>(NProperty); }
            set { this.Set(value, NProperty); }
        }
        #endregion

        #region Implementation of IGeoOrdinate

        public PointD ToPointD()
        {
            return new PointD(this.E, this.N);
        }
        #endregion

        #region Implementation of IMESSerialize
        /// <summary>
        /// Layout is the mark string then the point with no version number, unlike VerticalPoint;
        /// Deserialize must read fields in this same order.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            // A point without a mark, such as those of a new ConstructionLine, is written with an
            // empty mark.
            writer.Write(this.Mark ?? string.Empty);

            this.ToPointD().Serialize(writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            this.Mark = reader.ReadString();

            PointD pt = new PointD();
            pt.Deserialize(reader);
            // E and N are set through their setters, which go through this object's Set method
            // rather than holding the point directly.
            this.E = pt.X;
            this.N = pt.Y;
        }
        #endregion

        #region Implementation of IMESCopy
        public void CopyTo(IPPoint target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(IPPoint source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
        #endregion
    }
}
