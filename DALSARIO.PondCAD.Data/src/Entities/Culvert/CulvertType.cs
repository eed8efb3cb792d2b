/*
 * Abstract base for culvert cross-sections. Subclasses give width, height, perimeter and area in
 * metres. From these, the base derives the hydraulic radius and defines value equality on the
 * Manning coefficient, width and height.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Entities.Culvert
{
    public abstract class CulvertType : ObservableObject, IMESSerializable
    {
        public double MannningCoefficient { get => Get<double>(); set => Set(value); }
        public abstract double ColeBrookeWhiteEquivalentD { get; }
        public abstract double Height { get; }
        public abstract double Width { get; }
        public abstract double PerimeterM { get; }
        public abstract double CrossSectionAreaM { get; }
        /// <summary>
        /// Area divided by wetted perimeter. For a 600 mm pipe this is 0.2827 / 1.885 = 0.15 m. A
        /// shape whose dimensions are still zero gives 0/0, which is NaN.
        /// </summary>
        public double HydraulicRadius => CrossSectionAreaM / PerimeterM;
        public abstract CulvertType CreateClone();
        public abstract string CulvertTypeName { get; }
        public uint Version => 1;
        /// <summary>
        /// Writes only the Manning coefficient and none of the shape dimensions.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(MannningCoefficient);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            MannningCoefficient = reader.ReadDouble();
        }

        public CulvertType(double manning)
        {
            MannningCoefficient = manning;
        }

        public CulvertType()
        {
        }

        /// <summary>
        /// The shape type is not compared, so a 600 mm pipe and a 600 × 600 mm box with the same
        /// Manning value count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var myItem = obj as CulvertType;
            if (myItem == null)
            {
                return false;
            }
            return this.MannningCoefficient == myItem.MannningCoefficient
                && this.Width == myItem.Width
                && this.Height == myItem.Height;
        }

        /// <summary>
        /// object.Equals returns true when both are null and false when only one is. Otherwise it
        /// calls the overridden Equals.
        /// </summary>
        public static bool operator ==(CulvertType myItem1, CulvertType myItem2)
        {
            return object.Equals(myItem1, myItem2);
        }

        public static bool operator !=(CulvertType myItem1, CulvertType myItem2)
        {
            return !(myItem1 == myItem2);
        }

        /// <summary>
        /// Uses the same three values as Equals, so equal items hash the same. XOR makes swapped
        /// width and height hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return MannningCoefficient.GetHashCode()
                ^ this.Width.GetHashCode()
                ^ this.Height.GetHashCode();
        }
    }
}
