/*
 * Keeps the five coefficients λ, K, θ, ƞ and CCF of the MSMA2 IDF format as observable properties,
 * and converts them to and from the engine's CoefficientItem. Serialization uses its own order, K,
 * ƞ, θ, λ, CCF, which differs from the property order. Deserialize must read in exactly that
 * order.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System;

namespace DALSARIO.DraNet.Data.IDF
{
    public class Coeffs2 : ObservableObject, IMESSerializable
    {
        public Coeffs2()
        {
            // Default to 1
            CCF = 1;
        }

        public double λ { get => Get<double>(); set => Set(value); }
        public double K { get => Get<double>(); set => Set(value); }
        public double θ { get => Get<double>(); set => Set(value); }
        public double ƞ { get => Get<double>(); set => Set(value); }
        public double CCF { get => Get<double>(); set => Set(value); }

        public bool Equals(Coeffs2 coeffs2) => CCF == coeffs2.CCF && K == coeffs2.K && ƞ == coeffs2.ƞ && θ == coeffs2.θ && λ == coeffs2.λ;
        public override bool Equals(object obj) => obj is Coeffs2 c && Equals(c);
        /// <summary>
        /// XOR of the five hashes, so swapping two values, say K=2, θ=3 against K=3, θ=2, gives the
        /// same hash even though Equals sees them as different.
        /// </summary>
        public override int GetHashCode() => CCF.GetHashCode() ^ K.GetHashCode() ^ ƞ.GetHashCode() ^ θ.GetHashCode() ^ λ.GetHashCode();

        public PondCAD.Engine.IDF_MSMA2.FCDetail.CoefficientItem ToCoefficient() => new PondCAD.Engine.IDF_MSMA2.FCDetail.CoefficientItem(λ, K, θ, ƞ, CCF);

        /// <summary>
        /// Builds an engine item first, so the result depends on that type's own Equals.
        /// </summary>
        public bool Equals(PondCAD.Engine.IDF_MSMA2.FCDetail.CoefficientItem other) => ToCoefficient().Equals(other);        

        public void CopyFrom(Coeffs2 coeffs2)
        {
            CCF = coeffs2.CCF;
            λ = coeffs2.λ;
            K = coeffs2.K;
            θ = coeffs2.θ;
            ƞ = coeffs2.ƞ;
        }

        public void CopyFrom(PondCAD.Engine.IDF_MSMA2.FCDetail.CoefficientItem coefficientItem)
        {
            CCF = coefficientItem.CCF;
            λ = coefficientItem.λ;
            K = coefficientItem.K;
            θ = coefficientItem.θ;
            ƞ = coefficientItem.ƞ;
        }

        public uint Version => 2;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(K);
            writer.Write(ƞ);

            writer.Write(θ);
            writer.Write(λ);

            writer.Write(CCF);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            K = reader.ReadDouble();
            ƞ = reader.ReadDouble();

            θ = reader.ReadDouble();
            λ = reader.ReadDouble();
            // Version-1 streams end after λ. CCF then keeps its current value, which is 1 on a
            // fresh object.
            if (version == 1) { return; }
            CCF = reader.ReadDouble();
        }
    }
}
