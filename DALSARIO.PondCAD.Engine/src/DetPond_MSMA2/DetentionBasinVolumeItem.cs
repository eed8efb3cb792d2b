/*
 * Holds the inputs of one detention storage estimate and recomputes the required storage Vs each
 * time it is read. The inputs are inflow volume Vi, peak inflow Qi, peak outflow Qo, inflow
 * duration ti and peak time tp. RationalMethod chooses between an empirical power formula and a
 * rational-hydrograph formula with two branches. Serialize writes format 2 including the flag, and
 * Deserialize also accepts format 1, which has no flag and sets it to false.
 */
using DALSARIO.Utilities.Interface;
using System;
using System.IO;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2
{
    /// <summary>
    /// the detention pond volumetric table
    /// </summary>
    public class DetentionBasinVolumeItem : IMESSerialize, IMESCopy<DetentionBasinVolumeItem>
    {
        /// <summary>
        /// 是否采用有理公式法，默认采用修正法
        /// </summary>
        public bool RationalMethod
        {
            get;
            set;
        }


        /// <summary>
        /// Overwritten on every read of Vs and never serialized, so it only carries the last
        /// computed result.
        /// </summary>
        private Double _vs=Double.NaN;
        /// <summary>
        /// 调洪计算
        /// </summary>
        public double Vs
        {
            get
            {
                // Empirical branch. For example, Qo/Qi = 0.5 and ti = tp give 1.291 × 0.5^0.753 ×
                // 1 × Vi, or about 0.766 Vi. Qi of zero divides by zero, and Qo greater than Qi
                // raises a negative base to a fractional power, which yields NaN.
                if (!RationalMethod)
                {
                    //Vs=1.291*[1-(Qo/Qi)]^0.753*(ti/tp)^-0.411*Vi
                    this._vs = 1.291 * Math.Pow(1 - Qo / Qi, 0.753) * Math.Pow(ti / tp, -0.411) * Vi;
                }
                else if (ti == tp)
                {
                    //Vs=ti×(Qi-Qo)
                    _vs = ti * 60 * (Qi - Qo);
                }
                else
                {
                    //f=tp/ti
                    //Vs=f*Qi*ti-0.5*Qo*(ti+tp)
                    _vs = tp * 60 * Qi - 0.5 * Qo * ((ti + tp) * 60);
                }
                return _vs;
            }
        }

        /// <summary>
        /// Writes format tag 2 followed by the five inputs and the flag, in the order case 2 of
        /// Deserialize reads them.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            Int32 serializeType = 2;
            writer.Write(serializeType);
            writer.Write(this.Vi);
            writer.Write(this.Qi);
            writer.Write(this.Qo);
            writer.Write(this.ti);
            writer.Write(this.tp);
            writer.Write(this.RationalMethod);
        }

        public void Deserialize(BinaryReader reader)
        {
            Int32 serializeType = reader.ReadInt32();
            // Format 0 and unknown tags read nothing. Format 1 predates the flag and falls back to
            // the empirical formula.
            switch (serializeType)
            {
                case 0:
                    break;
                case 1:
                    {
                        this.Vi = reader.ReadDouble();
                        this.Qi = reader.ReadDouble();
                        this.Qo = reader.ReadDouble();
                        this.ti = reader.ReadDouble();
                        this.tp = reader.ReadDouble();
                        this.RationalMethod = false;
                        break;
                    }
                case 2:
                    {
                        this.Vi = reader.ReadDouble();
                        this.Qi = reader.ReadDouble();
                        this.Qo = reader.ReadDouble();
                        this.ti = reader.ReadDouble();
                        this.tp = reader.ReadDouble();
                        this.RationalMethod = reader.ReadBoolean();
                        break;
                    }
            }
        }

        public void CopyTo(DetentionBasinVolumeItem target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(DetentionBasinVolumeItem source)
        {
            Copy.CopyObject(source, this);
        }

        /// <summary>
        /// 入流历时 ti
        /// </summary>
        public double ti
        {
            get;
            set;
        }
        /// <summary>
        /// 入流历时内的峰值时间 tp
        /// </summary>
        public double tp
        {
            get;
            set;
        }
        /// <summary>
        /// 入流体积 Vi
        /// </summary>
        public double Vi
        {
            get;
            set;
        }
        /// <summary>
        /// 峰值出流 Qo
        /// </summary>
        public double Qo
        {
            get;
            set;
        }
        /// <summary>
        /// 峰值入流 Qi
        /// </summary>
        public double Qi
        {
            get;
            set;
        }
    }
}
