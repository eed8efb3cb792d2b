/*
 * Wraps one FCDetail.CoefficientItem, exposes its λ, K, θ, ƞ and CCF values read-only, and gives
 * it a versioned binary form.
 */
using System;
using DALSARIO.Utilities.Interface;
using System.IO;

namespace DALSARIO.PondCAD.Engine.IDF_MSMA2 {
    public class IDFCoefficient : IMESSerialize {

        #region Prop
        public FCDetail.CoefficientItem Coefficients { get; set; }


        #endregion

        #region ctor
        public IDFCoefficient() : this(new FCDetail.CoefficientItem()) {

        }

        public IDFCoefficient(FCDetail.CoefficientItem coeff) {
            Coefficients = coeff;
        }
        #endregion

        /// <summary>
        /// An overload taking a CoefficientItem, not an override of object.Equals, so it compares
        /// against the wrapped item only when called with that static type.
        /// </summary>
        public bool Equals(FCDetail.CoefficientItem other) {
            return Coefficients.Equals(other);
        }

        public double λ { get { return Coefficients.λ; } }

        public double K { get { return Coefficients.K; } }

        public double θ { get { return Coefficients.θ; } }

        public double ƞ { get { return Coefficients.ƞ; } }

        public double CCF { get { return Coefficients.CCF; } }

        public void Serialize(BinaryWriter writer) {
            int i = 2;
            writer.Write(i);
            Coefficients.Serialize(writer);
        }

        /// <summary>
        /// Version 1 data has an extra bool before the item, which is read and discarded. Any other
        /// version goes straight to the item, which then replaces Coefficients.
        /// </summary>
        public void Deserialize(BinaryReader reader) {
            int i = reader.ReadInt32();
            if (i == 1) {
                bool unknown = reader.ReadBoolean();
            }

            FCDetail.CoefficientItem item = new FCDetail.CoefficientItem();
            item.Deserialize(reader);
            Coefficients = item;
        }
    }


}
