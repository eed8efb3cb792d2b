/*
 * Describes a rectangular culvert by its width and height in millimetres, and gives the shared
 * culvert calculations metres, area, perimeter and an equivalent diameter. Its own serialization
 * writes width, then height, and reads them back in that order.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Entities.Culvert
{
    public class BoxCulvert : CulvertType, IMESSerializable
    {
        /// <summary>
        /// The height comes before the width here, and CreateClone passes its arguments in that
        /// same order.
        /// </summary>
        public BoxCulvert(double height, double width, double manning = 0.013) : base(manning)
        {
            WidthMM = width;
            HeightMM = height;
        }
        #region IMESSerializable
        uint IMESSerializable.Version => 1;
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(WidthMM);
            writer.Write(HeightMM);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            WidthMM = reader.ReadDouble();
            HeightMM = reader.ReadDouble();
        }
        #endregion

        public BoxCulvert()
        {
        }

        public override CulvertType CreateClone() => new BoxCulvert(this.HeightMM, this.WidthMM, this.MannningCoefficient);

        /// <summary>
        /// This is four times the hydraulic radius. For a 1200 × 600 mm box, area 0.72 m² over
        /// perimeter 3.6 m gives R = 0.2 m, so D = 0.8 m.
        /// </summary>
        public override double ColeBrookeWhiteEquivalentD => 4 * HydraulicRadius;
        /// <summary>
        /// Width and Height are already in metres, so the product is in square metres.
        /// </summary>
        public override double CrossSectionAreaM => Width * Height;
        public override string CulvertTypeName => "Box Culvert";

        public override string ToString() => $"B={Width}, H={Height}m";

        public double HeightMM { get => Get<double>(); set => Set(value); }
        public override double Height => HeightMM / 1000;
        public override double PerimeterM => 2 * (Width + Height);
        public double WidthMM { get => Get<double>(); set => Set(value); }
        public override double Width => WidthMM / 1000.0d;
    }
}
