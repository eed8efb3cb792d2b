/*
 * Computes the pre-development side of an OSD design. It keeps the flow path length and slope,
 * Manning roughness, and drain length and velocity, and derives a time of concentration from them.
 * The parent's PreDevTc choice selects either NaturalCatchmentFTC on the parent's catchment area,
 * or the sum of overland sheet flow time and drain time. Changes to the flow path clear the
 * outputs and the CustomFD flag. The object starts with rural runoff classes and the given areas;
 * Deserialize accepts three stored layouts and Serialize writes the third.
 */
using System.IO;
using System.Linq.Expressions;

using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.PondCAD.Engine.OSD;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Project
{
    using DALSARIO.PondCAD.Engine;

    public sealed class OSDPreDevelopment : BaseOSDDevelopment, IMESSerialize, IMESCopy<OSDPreDevelopment>
    {
        /// <summary>
        /// Flow path length in metres (it is converted with FromMToKm) and slope, starting at 400
        /// and 2.
        /// </summary>
        private double L = 400;
        private double S = 2;

        public bool InHectare { get; set; } = true;

        public double FlowPathLength
        {
            get { return L; }
            set { L = value; ResetOutput(); CustomFD = false; }
        }

        public double FlowPathSlope
        {
            get { return S; }
            set
            {
                S = value;
                // Zero or negative slopes are replaced by 0.01; for example, setting 0 or -3
                // stores 0.01. This also applies to slopes read from a file.
                if (S <= 0.0) S = .01;
                ResetOutput();
                CustomFD = false;
            }
        }

        public double ManningRoughness { get; set; } = .015;

        public double Tc { get; set; } = 25.585;

        /// <summary>
        /// Copies the computed value into Tc, which otherwise keeps its default of 25.585 or a
        /// value assigned to it, and marks the parent Incomplete.
        /// </summary>
        public void ComputeTc()
        {
            Tc = TcComputed;
            _parent.ProjectProgress = ProjectStateEnum.Incomplete;
        }

        public double TcComputed
        {
            get
            {
                if (_parent.PreDevTc == TcCalculationMethod.BransbyWilliamEquation)
                {
                    var ftc = new NaturalCatchmentFTC();
                    // Uses the parent's CatchmentArea, not this stage's pervious and impervious
                    // areas, read as km² when InHectare is false and as hectares otherwise. The
                    // length goes in as km.
                    ftc.AreaInKM2 = !InHectare;
                    ftc.Area = _parent.CatchmentArea;
                    ftc.L = UnitConverter.FromMToKm(FlowPathLength);
                    ftc.S = S;

                    ftc.Calculate();
                    return ftc.Value;
                }
                else
                {
                    // For any method other than Bransby-Williams, the result is overland sheet
                    // flow time plus the time in the drain.
                    return OverlandSheetFlowTravelTime + DrainTime;
                }
            }
        }
        public double OverlandSheetFlowTravelTime
        {
            get
            {
                OverlandFTC ftc = new OverlandFTC();
                ftc.L = L;
                ftc.S = S;
                ftc.n = ManningRoughness;

                ftc.Calculate();
                return ftc.Value;
            }
        }

        public double DrainTime
        {
            get
            {
                var ftc = new PipeFTC();
                ftc.L = DrainageLength;
                ftc.V = DrainVelocity;
                ftc.Calculate();

                // A NaN drain time counts as 0, so the sum in TcComputed stays a number.
                if (double.IsNaN(ftc.Value))
                {
                    return 0;
                }

                return ftc.Value;
            }
        }


        public double DrainageLength { get; set; }


        public double DrainVelocity { get; set; }

        /// <summary>
        /// Pre-Development
        /// </summary>
        public OSDPreDevelopment(IOSDProject parent, IDFCalculator idfCalc, double defaultImpArea, double defaultPervArea)
            : base(parent, idfCalc)
        {
            ImperviousCatchmentArea = defaultImpArea;
            PerviousCatchmentArea = defaultPervArea;
            // Both runoff classes start as Rural, and GetTimeConcentration runs only after the
            // areas and classes are set.
            RCCPerv = RCCImpv = RCCValues.Rural;
            CustomFD = false;
            GetTimeConcentration();
        }
        /// <summary>
        /// Gives the same value as TcComputed, using the same branch on the parent's PreDevTc.
        /// </summary>
        public override double RawTC
        {
            get  {
                    if (_parent.PreDevTc == TcCalculationMethod.BransbyWilliamEquation)
                    {
                        var ftc = new NaturalCatchmentFTC()
                        {
                            AreaInKM2 = !InHectare,
                            Area = _parent.CatchmentArea,
                            L = UnitConverter.FromMToKm(FlowPathLength),
                            S = S
                        };
                        ftc.Calculate();

                        return ftc.Value;
                    }
                    else
                    {
                        return OverlandSheetFlowTravelTime + DrainTime;
                    }
            }
        }
        #region --- Serialize / Deserialize ---

        public void Serialize(BinaryWriter writer)
        {
            int version = 3;
            writer.Write(version); 


            SerializeVer3(writer);
        }

        /// <summary>
        /// The field order must match DeserializeVer3 field for field.
        /// </summary>
        private void SerializeVer3(BinaryWriter writer)
        {
            writer.Write(FlowPathLength);
            writer.Write(FlowPathSlope);
            writer.Write(tc);
            writer.Write(TimeOfConcentration);
            writer.Write((int)ARI);
            writer.Write(RainfallDepth);
            writer.Write(OriginalRainfallDepth);
            writer.Write(CustomRainfallDepth);
            writer.Write((int)RCCImpv);
            writer.Write(RCCGraphTypeImp);
            writer.Write((int)RCCPerv);
            writer.Write(RCCGraphTypePerv);
            writer.Write(PerviousCatchmentArea);
            writer.Write(RunoffCoeff_Perv);
            writer.Write(IsCustomRunoffCoeff_Pre);
            writer.Write(ImperviousCatchmentArea);
            writer.Write(RunoffCoeff_Impv);
            writer.Write(IsCustomRunoffCoeff_Impv);
            writer.Write(Coeff_a);
            writer.Write(Coeff_b);
            writer.Write(Coeff_c);
            writer.Write(Coeff_d);
            writer.Write(CustomCoefficient);
            writer.Write(Fd);
            writer.Write(CustomFD);
            SerializeHelper.Serialize(writer, userIntensity);
        }

        void DeserializeVer3(BinaryReader reader)
        {
            // These setters reset outputs and clear CustomFD, which is why CustomFD is restored
            // from the stream later rather than here.
            FlowPathLength = reader.ReadDouble();
            FlowPathSlope = reader.ReadDouble();
            tc = reader.ReadDouble();
            TimeOfConcentration = reader.ReadDouble();
            ARI = (ARIValues)reader.ReadInt32();
            RainfallDepth = reader.ReadDouble();
            OriginalRainfallDepth = reader.ReadDouble();
            CustomRainfallDepth = reader.ReadBoolean();
            RCCImpv = (RCCValues)reader.ReadInt32();
            RCCGraphTypeImp = reader.ReadInt32();
            RCCPerv = (RCCValues)reader.ReadInt32();
            RCCGraphTypePerv = reader.ReadInt32();
            PerviousCatchmentArea = reader.ReadDouble();
            RunoffCoeff_Perv = reader.ReadDouble();
            IsCustomRunoffCoeff_Pre = reader.ReadBoolean();
            ImperviousCatchmentArea = reader.ReadDouble();
            RunoffCoeff_Impv = reader.ReadDouble();
            IsCustomRunoffCoeff_Impv = reader.ReadBoolean();
            Coeff_a = reader.ReadDouble();
            Coeff_b = reader.ReadDouble();
            Coeff_c = reader.ReadDouble();
            Coeff_d = reader.ReadDouble();
            CustomCoefficient = reader.ReadBoolean();
            // Fd is assigned before CustomFD, so the flag read next is the one that stands.
            Fd = reader.ReadDouble();
            CustomFD = reader.ReadBoolean();
            userIntensity = SerializeHelper.DeserializeNullableDouble(reader);
        }

        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            // Unknown versions read nothing beyond the version number.
            switch (version)
            {
                case 1:
                    dv1(reader);
                    break;
                case 2:
                    dv2(reader);
                    break;
                case 3:
                    DeserializeVer3(reader);
                    break;
            }
        }

        void dv1(BinaryReader reader)
        {
            // Older layouts carry only the runoff coefficients, discharge and intensity, and these
            // are assigned to fields directly, not through setters.
            runoffCImpv = reader.ReadDouble();
            runoffCPerv = reader.ReadDouble();
            discharge = reader.ReadDouble();
            intensity = reader.ReadDouble();
        }

        void dv2(BinaryReader reader)
        {
            runoffCImpv = reader.ReadDouble();
            runoffCPerv = reader.ReadDouble();
            discharge = reader.ReadDouble();
            intensity = reader.ReadDouble();
            // Version 2 adds only OriginalFd after the version 1 fields.
            OriginalFd = reader.ReadDouble();   
        }
        #endregion

        #region ------------    Copy     ----------------
        public void CopyTo(OSDPreDevelopment target)
        {
            // CopyObject takes the source first and the target second.
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(OSDPreDevelopment source)
        {
            Copy.CopyObject(source, this);
        }
        #endregion
    }
}
