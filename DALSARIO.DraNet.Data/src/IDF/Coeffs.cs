/*
 * Keeps the four fitting coefficients a, b, c and d of the first IDF format as observable
 * properties. Equality compares exact double values against another Coeffs or against the engine's
 * coefficient item, and CopyFrom pulls the four values from that item. Serialize and Deserialize
 * both use the fixed order a, b, c, d with no count or tag, so the two must change together.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System;

namespace DALSARIO.DraNet.Data.IDF
{
    public class Coeffs : ObservableObject, IMESSerializable
    {
        public Coeffs() : this(0.0, 0.0, 0.0, 0.0) {}

        public Coeffs(double a_temp, double b_temp, double c_temp, double d_temp)
        {
            a = a_temp;
            b = b_temp;
            c = c_temp;
            d = d_temp;
        }

        public double a { get => Get<double>(); set => Set(value); }
        public double b { get => Get<double>(); set => Set(value); }
        public double c { get => Get<double>(); set => Set(value); }
        public double d { get => Get<double>(); set => Set(value); }


        public bool Equals(PondCAD.Engine.IDF.FCDetail.CoefficientItem coefficientItem) => a == coefficientItem.a && b == coefficientItem.b && c == coefficientItem.c && d == coefficientItem.d;
        public bool Equals(Coeffs coeffs) => a == coeffs.a && b == coeffs.b && c == coeffs.c && d == coeffs.d;
        public override bool Equals(object obj) => obj is Coeffs coeffs && Equals(coeffs);
        /// <summary>
        /// XOR of the four hashes ignores order: a=1, b=2 and a=2, b=1 hash alike, though Equals
        /// tells them apart.
        /// </summary>
        public override int GetHashCode() => a.GetHashCode() ^ b.GetHashCode() ^ c.GetHashCode() ^ d.GetHashCode();

        public void CopyFrom(PondCAD.Engine.IDF.FCDetail.CoefficientItem coefficientItem)
        {
            a = coefficientItem.a;
            b = coefficientItem.b;
            c = coefficientItem.c;
            d = coefficientItem.d;
        }

        public uint Version { get => 1; }
        /// <summary>
        /// The version argument is not consulted, and every stream is read as four doubles.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            a = reader.ReadDouble();
            b = reader.ReadDouble();
            c = reader.ReadDouble();
            d = reader.ReadDouble();
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(a);
            writer.Write(b);
            writer.Write(c);
            writer.Write(d);
        }
    }
}
