/*
 * Describes a circular culvert by its diameter in millimetres. Width and height both report the
 * diameter in metres, and the diameter itself serves as the equivalent diameter. Its own
 * serialization stores only the diameter.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Serialization;
using System;

namespace DALSARIO.PondCAD.Data.Entities.Culvert
{
    public class PipeCulvert : CulvertType, IMESSerializable
    {
        public PipeCulvert()
        {
        }

        public PipeCulvert(double diameter, double manning = 0.013) : base(manning)
        {
            Diameter = diameter;
        }
        #region override CulvertType
        /// <summary>
        /// Equal to four times the hydraulic radius for a full circle: 4 × D/4 = D.
        /// </summary>
        public override double ColeBrookeWhiteEquivalentD => DiameterM;

        public override string CulvertTypeName => "Pipe Culvert";

        public override string ToString() => $"Diameter={DiameterM} m";

        public override double Width => DiameterM;

        public override double Height => DiameterM;

        /// <summary>
        /// Circumference π·D. For 600 mm, 2π × 0.3 = 1.885 m.
        /// </summary>
        public override double PerimeterM => 2 * Math.PI * (DiameterM / 2);
        #endregion

        /// <summary>
        /// mm
        /// </summary>
        public double Diameter { get => Get<double>(); set => Set(value); }
        public double DiameterM => Diameter / 1000;
        /// <summary>
        /// Works from the diameter in metres, so the area is in square metres.
        /// </summary>
        public override double CrossSectionAreaM => XMath.AreaOfDiameter(DiameterM);

        public override CulvertType CreateClone() => new PipeCulvert(this.Diameter, this.MannningCoefficient);

        #region IMESSerializable
        uint IMESSerializable.Version => 1;

        /// <summary>
        /// Only the diameter is written. The read order must match this single value.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Diameter);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Diameter = reader.ReadDouble();
        }
        #endregion
    }
}
