/*
 * Holds the inputs of one detention basin volume estimate, computes Vs from them on each read, and
 * stores only the five inputs as a versioned binary record.
 */
using System;
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Engine.DetPond
{
    public class DetentionBasinVolumeItem : IMESSerialize, IMESCopy<DetentionBasinVolumeItem>
    {
        public double Vi { get; set; }
        public double Qi { get; set; }
        public double Qo { get; set; }
        public double ti { get; set; }
        public double tp { get; set; }

        /// <summary>
        /// Last computed value. It is recomputed on every read, so it follows the current inputs.
        /// </summary>
        private double _vs = Double.NaN;
        public double Vs 
        { 
            get
            {
                // Example: Qo = 0 and ti = tp make both power terms 1, so Vs = 1.291 × Vi. Qo
                // above Qi gives a negative base, and Math.Pow then returns NaN.
                _vs = 1.291 * Math.Pow(1 - Qo / Qi, 0.753) * Math.Pow(ti / tp, -0.411) * Vi;
                return _vs;
            }
        }

        public void Serialize(BinaryWriter writer)
        {
            var version = 1;
            // The Int32 version goes ahead of the five doubles so Deserialize can check it before
            // reading any field.
            writer.Write(version);
            writer.Write(Vi);
            writer.Write(Qi);
            writer.Write(Qo);
            writer.Write(ti);
            writer.Write(tp);
        }

        /// <summary>
        /// Only version 1 is read. Any other version leaves the fields unchanged.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            if (version == 1)
            {
                // Fields are read in exactly the order Serialize wrote them: Vi, Qi, Qo, ti, tp.
                Vi = reader.ReadDouble();
                Qi = reader.ReadDouble();
                Qo = reader.ReadDouble();
                ti = reader.ReadDouble();
                tp = reader.ReadDouble();
            }
        }

        public void CopyTo(DetentionBasinVolumeItem target)
        {
            // CopyFrom uses the same helper with the arguments swapped.
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(DetentionBasinVolumeItem source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }
    }
}
