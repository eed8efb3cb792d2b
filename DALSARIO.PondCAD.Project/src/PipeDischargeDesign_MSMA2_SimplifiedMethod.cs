/*
 * Holds the pipe and weir inputs for a pond's discharge design and derives the values that depend
 * on them. Orifice areas come from each pipe's diameter and count. Minimum pipe counts and the
 * required weir area come from the parent's pond sizing. The effective head comes from the
 * parent's pond depth. CalcQPrimaryOutlet and CalcQPrimaryOutlet_CustomCd pass the discharge
 * coefficient, primary orifice area and effective head to QPrimaryOutletCalculator and store the
 * scaled result. Of these inputs, only QprimaryOutlet and PriOutlet_Cd are written to or read from
 * the binary stream.
 */
using System;
using System.IO;
using DALSARIO.Utilities.Interface;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.OSD;

namespace DALSARIO.PondCAD.Project
{
    public sealed class PipeDischargeDesign_MSMA2_SimplifiedMethod : IMESSerialize, IMESCopy<PipeDischargeDesign_MSMA2_SimplifiedMethod>
    {
        /// <summary>
        /// Supplies PondSizing and PondDetailing to the derived properties, so it must be set
        /// before any of them is read.
        /// </summary>
        private BaseOSDProject_MSMA2_SimplifiedMethod _parent;

        #region public properties

        public int InletPipeDia { get; set; } = 100;

        public int InletPipeNo { get; set; } = 1;

        public int OutletPipeDia { get; set; } = 100;

        public int OutletPipeNo { get; set; } = 1;

        /// <summary>
        /// Discharge coefficient used by CalcQPrimaryOutlet_CustomCd; CalcQPrimaryOutlet overwrites
        /// it with DefaultCd().
        /// </summary>
        public double PriOutlet_Cd { get; set; } = 0.62;
        #endregion

        public int SecondaryOutletPipeDia { get; set; } = 100;

        public int SecondaryOutletPipeNo { get; set; } = 1;

        public PipeDischargeDesign_MSMA2_SimplifiedMethod(BaseOSDProject_MSMA2_SimplifiedMethod parent)
        {
            _parent = parent;
        }

        #region "properties"

        public bool InputEnabled { get; set; }

        /// <summary>
        /// Circle area from half the diameter divided by 1000, times the pipe count; for 100 and 1
        /// pipe: (0.05)² × π ≈ 0.007854.
        /// </summary>
        public double PriInlet_OrificeArea
        {
            get
            {
                return (Math.Pow((InletPipeDia / 1000.0 / 2.0), 2)) * Math.PI * InletPipeNo;
            }
        }

        public int MinimumInletPipeNo
        {
            get
            {
                // With no second inlet diameter (NaN), the count is based on InletDia alone, or is
                // 1 if that is NaN too. Otherwise the smaller of the two diameters is divided by
                // the pipe diameter and rounded up, e.g. 250 / 100 → 3. If InletDia is NaN but
                // InletDia2 is not, the comparison is false and InletDia2 is used.
                if (double.IsNaN(_parent.PondSizing.InletDia2))
                {
                    if (!double.IsNaN(_parent.PondSizing.InletDia))
                    {
                        return (int)Math.Ceiling(_parent.PondSizing.InletDia / InletPipeDia);
                    }
                    return 1;
                }
                else
                {
                    if (_parent.PondSizing.InletDia2 > _parent.PondSizing.InletDia)
                    {
                        return (int)Math.Ceiling(_parent.PondSizing.InletDia / InletPipeDia);
                    }
                    else
                    {
                        return (int)Math.Ceiling(_parent.PondSizing.InletDia2 / InletPipeDia);
                    }
                }
            }
        }

        public double H { get; set; }

        public double EffectiveHead
        {
            get
            {
                // Pond depth less H less half the outlet diameter (divided by 1000), rounded to 4
                // places; depth 0.6, H 0.1, diameter 100 gives 0.6 − 0.1 − 0.05 = 0.45.
                return Math.Round(_parent.PondDetailing.PondDepth - this.H - (this.OutletPipeDia / 2.0 / 1000.0), 4);
            }
        }

        public double QprimaryOutlet
        {
            get;
            set;
        }

        public double PriOutlet_OrificeArea
        {
            get
            {
                return (Math.Pow((OutletPipeDia / 1000.0 / 2), 2)) * Math.PI * OutletPipeNo;
            }
        }

        /// <summary>
        /// Resets the coefficient from the outlet diameter first, so any custom Cd is lost; call
        /// CalcQPrimaryOutlet_CustomCd to keep a user-set Cd.
        /// </summary>
        public void CalcQPrimaryOutlet()
        {
            this.PriOutlet_Cd = this.DefaultCd();
            this.CalcQPrimaryOutlet_CustomCd();
        }

        public void CalcQPrimaryOutlet_CustomCd()
        {
            var _QPrimaryOutletCalculator = new QPrimaryOutletCalculator();
            double result = _QPrimaryOutletCalculator.getQPrimaryOutlet(
                this.PriOutlet_Cd,
            this.PriOutlet_OrificeArea,
            this.EffectiveHead
                 );
            // The calculator's result is scaled by 1000 before it is stored.
            QprimaryOutlet = result * 1000;
        }

        public double DefaultCd()
        {
            // Diameters of 50 and above get 0.62; smaller ones get 0.6.
            if (this.OutletPipeDia >= 50)
            {
                return 0.62;
            }

            return 0.6;
        }


        public OutletType outletType { get; set; }

        public double SecOutlet_OrificeArea
        {
            get
            {
                return (Math.Pow((SecondaryOutletPipeDia / 1000.0 / 2), 2)) * Math.PI * SecondaryOutletPipeNo;
            }

        }


        /// <summary>
        /// Same rule as MinimumInletPipeNo, but divides by the secondary outlet diameter.
        /// </summary>
        public int MinimumSecondaryOutletPipeNo
        {
            get
            {
                if (double.IsNaN(_parent.PondSizing.InletDia2))
                {
                    if (!double.IsNaN(_parent.PondSizing.InletDia))
                    {
                        return (int)Math.Ceiling(_parent.PondSizing.InletDia / this.SecondaryOutletPipeDia);
                    }
                    return 1;
                }
                else
                {
                    if (_parent.PondSizing.InletDia2 > _parent.PondSizing.InletDia)
                    {
                        return (int)Math.Ceiling(_parent.PondSizing.InletDia / this.SecondaryOutletPipeDia);
                    }
                    else
                    {
                        return (int)Math.Ceiling(_parent.PondSizing.InletDia2 / this.SecondaryOutletPipeDia);
                    }
                }
            }
        }

        #region secondary discharge parameters

        public double SecondaryH { get; set; }

        public double WeirWidth { get; set; }

        public double SecondaryRequiredArea
        {
            get
            {
                // Takes the smaller of the two weir areas, or WeirArea alone when WeirArea2 is
                // NaN; if only WeirArea is NaN, the comparison fails and WeirArea2 is returned.
                if (double.IsNaN(_parent.PondSizing.WeirArea2))
                {
                    return _parent.PondSizing.WeirArea;
                }
                else
                {
                    if (_parent.PondSizing.WeirArea < _parent.PondSizing.WeirArea2)
                    {
                        return _parent.PondSizing.WeirArea;
                    }
                    else
                    {
                        return _parent.PondSizing.WeirArea2;
                    }
                }
            }
        }

        public double SecondaryProvidedArea
        {
            get
            {
                // Compared against SecondaryRequiredArea: the head times the weir width.
                return SecondaryH * WeirWidth;
            }
        }

        #endregion

        #endregion


        #region IMESSerialize

        public void Serialize(BinaryWriter writer)
        {
            int _version = 2;
            // Fields must be written in the same order Deserialize reads them.
            writer.Write(_version); //version 2

            writer.Write(QprimaryOutlet);

            writer.Write(PriOutlet_Cd);
        }

        public void Deserialize(BinaryReader reader)
        {
            int _version = reader.ReadInt32();
            switch (_version)
            {
                // Version 1 streams hold no coefficient, so PriOutlet_Cd keeps its current value
                // (0.62 on a new instance). Unknown versions read nothing further.
                case 1:
                    QprimaryOutlet = reader.ReadDouble();
                    break;
                case 2:
                    QprimaryOutlet = reader.ReadDouble();
                    PriOutlet_Cd = reader.ReadDouble();
                    break;

            }


        }
        #endregion


        #region IMESCopy members
        public void CopyTo(PipeDischargeDesign_MSMA2_SimplifiedMethod target)
        {
            // The member-by-member transfer is left to Copy.CopyObject; CopyFrom runs the same
            // call with the roles swapped.
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(PipeDischargeDesign_MSMA2_SimplifiedMethod source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
