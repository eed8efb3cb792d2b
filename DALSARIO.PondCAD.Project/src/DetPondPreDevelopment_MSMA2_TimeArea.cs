/*
 * Computes the pre-development time of concentration (Tc) for a catchment and exposes the rainfall
 * intensities, inflow hydrographs and effective-rainfall results at that Tc. The TcComputed getter
 * picks a formula from the parent project's method setting. ComputeTc rounds the result to a
 * standard storm duration for the parent's state, stores it and passes it to the sub-area
 * provider. Most result accessors then look up the minor, major or secondary hydrograph at that
 * stored duration, which keeps its last value until ComputeTc runs again. Binary persistence
 * writes a version tag, then the base data, then five flow-path values.
 */
using DALSARIO.PondCAD.Engine.DetPond_MSMA2;
using DALSARIO.Parameters.PondCAD;
using System;
using System.Collections.Generic;
using DALSARIO.PondCAD.Engine;
using System.IO;
using DALSARIO.Utilities.Interface;
using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.PondCAD.Engine.IDF;

namespace DALSARIO.PondCAD.Project
{
    public sealed class DetPondPreDevelopment_MSMA2_TimeArea : BaseDetPondDevelopment_MSMA2_TimeArea, IMESCopy<DetPondPreDevelopment_MSMA2_TimeArea>
    {
        /// <summary>
        /// Set only as a side effect of reading TcComputed when the overland-plus-drain method is
        /// used; the other method leaves the previous value in place.
        /// </summary>
        public double DrainTime { get; set; }

        public double OverlandSheetFlowTravelTime { get; set; }


        public void ResetSubCatchments()
        {
            SubAreaProvider.Reset();

        }

        public double ManningRoughness { get; set; }

        public double FlowPathLength { get; set; } = 400;

        /// <summary>
        /// Backing field for FlowPathSlope, starting at 2.
        /// </summary>
        double S = 2;

        public double FlowPathSlope
        {
            get { return S; }
            // Values of zero or below become 0.01, so setting -3 stores 0.01. NaN passes through
            // unchanged, because NaN <= 0 is false.
            set
            {
                S = value;
                if (S <= 0)
                {
                    S = 0.01;
                }
            }
        }

        public double DrainageLength { get;  set; } = 350;

        public double DrainVelocity { get; set; } = 1;

        /// <summary>
        /// ComputeTc runs here, so the parent's method, state and catchment area must already be
        /// readable. The parent's ProjectProgress is also set to ParameterSet during construction.
        /// </summary>
        public DetPondPreDevelopment_MSMA2_TimeArea(IDetPondProject_MSMA2_TimeArea parent):base(parent,false)
        {
            this.ComputeTc();
        }

        /// <summary>
        /// Returns null when the minor hydrograph has not been built. Otherwise the hydrograph is
        /// indexed by the stored rounded Tc and the pervious flag.
        /// </summary>
        public IList<InflowResult> GetInflowResultsMinor( bool pervious)
        {
            return this._graphMinor?[RoundedTc,pervious];
        }




        public InflowHydrograph.TcInflowsMap? GetInflowResultsMinor()
        {
            return this._graphMinor?[RoundedTc];
        }

        public IList<InflowResult> GetInflowResultsMajor(bool pervious)
        {
            return this._graphMajor?[RoundedTc, pervious];
        }

        public InflowHydrograph.TcInflowsMap? GetInflowResultsMajor()
        {
            return this._graphMajor?[RoundedTc];
        }

        public IList<EffectiveRainfallResult> GetERResultMinor(bool pervious)
        {
            return this.GetERResultMinor(pervious, RoundedTc);


        }
        public IList<EffectiveRainfallResult> GetERResultMajor(bool pervious)
        {
            return this.GetERResultMajor(pervious, RoundedTc);


        }

        public IList<EffectiveRainfallResult> GetERResultSecondary(bool pervious)
        {
            return this.GetERResultSecondary(pervious, RoundedTc);



        }


        public IList<EffectiveRainfallResult> GetERResultMinor(bool pervious, double duration)
        {
            return GetERResult(this._graphMinor, pervious, duration);


        }
        public IList<EffectiveRainfallResult> GetERResultMajor(bool pervious, double duration)
        {
            return GetERResult(this._graphMajor, pervious, duration);
        }

        public IList<EffectiveRainfallResult> GetERResultSecondary(bool pervious, double duration)
        {
            return GetERResult(this._graphSecondary, pervious, duration);
        }

        /// <summary>
        /// Returns null for a missing hydrograph. A pervious value of false selects the impervious
        /// series.
        /// </summary>
        private static IList<EffectiveRainfallResult> GetERResult(InflowHydrograph hydrograph, bool pervious, double duration)
        {
            if (hydrograph == null)
            {
                return null;
            }
            if (!pervious)
            {
                return hydrograph.GetERImpervious(duration);
            }
            else
            {
                return hydrograph.GetERPervious(duration);
            }
        }


        /// <summary>
        /// Recomputed on every read. The first branch passes the area in hectares, because
        /// InHectare is always true and so AreaInKM2 is false, and it converts the flow length from
        /// metres to km. The second branch adds overland sheet-flow time to drain travel time and
        /// stores both parts in their properties.
        /// </summary>
        public override double TcComputed
        {
            get
            {
                if (_parent.PreDevTc == TcCalculationMethod.BransbyWilliamEquation)
                {
                    NaturalCatchmentFTC cal = new NaturalCatchmentFTC();
                    cal.AreaInKM2 = !InHectare;
                    cal.Area = _parent.CatchmentArea;
                    cal.L = UnitConverter.FromMToKm(FlowPathLength);
                    cal.S=FlowPathSlope;
                    cal.Calculate();
                    return cal.Value;

                }
                else
                {
                    OverlandFTC overIndep = new OverlandFTC();
                    overIndep.L = FlowPathLength;
                    overIndep.S = FlowPathSlope;
                    overIndep.n = ManningRoughness;
                    overIndep.Calculate();
                    OverlandSheetFlowTravelTime = overIndep.Value;
                    PipeFTC pipe = new PipeFTC();
                    pipe.L = this.DrainageLength;
                    pipe.V = this.DrainVelocity;
                    pipe.Calculate();
                    DrainTime = pipe.Value;
                    return OverlandSheetFlowTravelTime + DrainTime;
                }
            }
        }

        public override void ComputeTc()
        {
            StdDuration std = StdDuration.StdDurationComputer(_parent.State);
            // Maps the raw Tc onto a duration from the state's standard set; that rounded value is
            // what all RoundedTc-based lookups use.
            _roundedTc = InflowHydrograph.ApproxDuration(std, TcComputed, false);
            this.SubAreaProvider.Update(std, _roundedTc);
            _parent.ProjectProgress = DALSARIO.Parameters.ProjectStateEnum.ParameterSet;
        }


        /// <summary>
        /// False when the state or location is empty or the catchment area is NaN; the intensity
        /// properties below then return NaN instead of calling the lookup.
        /// </summary>
        private bool InputPassed
        {
            get
            {
                if (String.IsNullOrEmpty(_parent.State) || String.IsNullOrEmpty(_parent.Location) || double.IsNaN(_parent.CatchmentArea))
                {
                    return false;
                }

                return true;
            }
        }

        #region Input before design storm's output

        
        public double minorRainfallIntensity
        {
            get
            {
                if (!this.InputPassed)
                {
                    return double.NaN;
                }
                return this.MinorRainfallItensity(this.RoundedTc);
            }
        }

        public double majorRainfallIntensity
        {
            get
            {
                if (!this.InputPassed)
                {
                    return double.NaN;
                }
                return this.MajorRainfallItensity(RoundedTc);
            }
        }

        public double secondaryRainfallIntensity
        {
            get
            {
                if (!this.InputPassed)
                {
                    return double.NaN;
                }
                return this.SecondaryRainfallItensity(RoundedTc);
            }
        }

        #endregion


        /// <summary>
        /// The write order must match DesrializeVer100 exactly, because reading is purely
        /// positional after the version number.
        /// </summary>
        public override void Serialize(BinaryWriter writer)
        {
            const int ver = 100;
            writer.Write(ver);
            base.Serialize(writer);
            writer.Write(this.FlowPathLength);
            writer.Write(this.FlowPathSlope);
            writer.Write(this.ManningRoughness);
            writer.Write(this.DrainageLength);
            writer.Write(this.DrainVelocity);
        }
        private void DesrializeVer100(BinaryReader reader)
        {
            base.Deserialize(reader);
            this.FlowPathLength = reader.ReadDouble();
            // Goes through the setter, so a stored slope of zero or below is read back as 0.01.
            this.FlowPathSlope = reader.ReadDouble();
            this.ManningRoughness = reader.ReadDouble();
            this.DrainageLength = reader.ReadDouble();
            this.DrainVelocity = reader.ReadDouble();
        }

        /// <summary>
        /// For any version other than 100, only the version number is consumed and the outputs are
        /// reset; the flow-path fields keep their current values.
        /// </summary>
        public override void Deserialize(BinaryReader reader)
        {
            Int32 ver = reader.ReadInt32();
            if (ver == 100)
            {
                this.DesrializeVer100(reader);
            }
            else
            {
                ResetOutput();
            }
        }



        /// <summary>
        /// Always true, which makes the Bransby-Williams branch treat the parent's catchment area
        /// as hectares.
        /// </summary>
        public bool InHectare { get { return true; } }





        #region IMESCopy<DetPondPreDevelopment_MSMA2_TimeArea> Member

        /// <summary>
        /// Both copy directions go through the same CopyObject helper, with only the source and
        /// target swapped.
        /// </summary>
        public void CopyTo(DetPondPreDevelopment_MSMA2_TimeArea target)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject<DetPondPreDevelopment_MSMA2_TimeArea>(this, target);
        }

        #endregion

        #region IMESCopy<DetPondPreDevelopment_MSMA2_TimeArea> Member

        public void CopyFrom(DetPondPreDevelopment_MSMA2_TimeArea source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject<DetPondPreDevelopment_MSMA2_TimeArea>(source, this);
        }

        #endregion





    }
}
