using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Param = DALSARIO.Parameters;

namespace DALSARIO.PondCAD.Project
{
    /// <summary>
    /// Base Detention Pond Development for MSMA Rational. 
    /// There are 3 rational method computed
    /// 1. Minor Rational
    /// 2. Major Rational
    /// 3. Secondary Rational
    /// </summary>
    public abstract class BaseDetPondDevelopment_MSMA2_Rational : IOutputResettable, IMESSerialize
    {
        #region =============Fields & Properties===============

        protected IDetPondProject_MSMA2_Rational _parent;
        /// <summary>
        /// Modification factor for catchment CA (Impervious and Pervious)
        /// </summary>
        public double ModificationFactor { get; set; } = 1d;
        
        /// <summary>
        /// Time of concentration
        /// </summary>
        public double Tc { get; set; } = 25.585;

        protected BaseDetPondDevelopment_MSMA2_Rational(IDetPondProject_MSMA2_Rational parent, CatchmentRunoffCoefficient defaultCatchment, bool setPerviousAllZero)
        {
            _parent = parent;

            Catchments = new ObservableCollection<CatchmentRunoffCoefficient>();

            // The collection always starts with the given default catchment, so
            // updateRationalCatchmentsArea has a first entry to receive the area.
            Catchments.Add(defaultCatchment);

            // The provider receives the duration getter, so it is reevaluated from the parent's
            // current State each time it is used.
            SubAreaProvider = new SubcatchmentAreaProvider(StdDurationGet, setPerviousAllZero);

            // Initialised from the project's CCF setting but can be changed afterwards; all
            // rainfall intensities and hydrographs read the current value.
            IncludeCCF = parent.CCFApplicability == Param.PondCAD.CCFApplicabilityEnum.ApplyToPrePost;
        }

        /// <summary>
        /// The time of concentration computed.
        /// </summary>
        public abstract double TcComputed { get; }

        protected abstract double CriticalStormDuration { get; }
        /// <summary>
        /// This will compute the Tc from the CatchmentArea
        /// </summary>
        public abstract void ComputeTc();

        /// <summary>
        /// Computed inflow for Minor,Major And Secondary
        /// </summary>
        public abstract void CalcInflowHydrograph();

        /// <summary>
        /// Peak flow for each of the stormDesign Type
        /// </summary>
        /// <param name="stormDesignType"></param>
        /// <returns></returns>
        public double PeakFlow(StormDesignType stormDesignType)
        {
            switch (stormDesignType)
            {
                case StormDesignType.Minor:
                    return EffectiveMinorRationalPeakFlow;
                case StormDesignType.Major:
                    return EffectiveMajorRationalPeakFlow;
                case StormDesignType.Secondary:
                    return EffectiveSecondaryRationalPeakFlow;
                default:
                    // Any storm type other than Minor, Major or Secondary has no peak flow.
                    throw new ArgumentException();
            }
        }

        double RainfallIntensity(ARIValues ariValues, IDFCoefficient coeff, double duration)
        {
            return InflowHydrograph.CalcRainfallIntensity(
                ariValues,
                coeff,
                _parent.CatchmentAreaKm2,
                _parent.State,
                _parent.Location,
                duration, _parent.IDFParam, IncludeCCF).EffectiveRainfallIntensity;
        }

        public bool IncludeCCF { get; set; }

        protected double MinorRainfallItensity(double duration)
        {
            return RainfallIntensity(_parent.ARIMinor, _parent.MinorIDFCoeff, duration);
        }

        protected double MAjorRainfallItensity(double duration)
        {
            return RainfallIntensity(_parent.ARIMajor, _parent.MajorIDFCoeff, duration);
        }

        protected double SecondaryRainfallItensity(double duration)
        {
            return RainfallIntensity(_parent.ARISecondary, _parent.SecondaryIDFCoeff, duration);
        }

        double CASumFunc(Func<CatchmentRunoffCoefficient, double> areaFunc, Func<CatchmentRunoffCoefficient, double> cFunc)
        {
            return Catchments.CASumFunc(areaFunc, cFunc);
        }

        double AreaSumFunc(Func<CatchmentRunoffCoefficient, double> areaFunc)
        {
            return Catchments.AreaSumFunc(areaFunc);
        }
        public ObservableCollection<CatchmentRunoffCoefficient> Catchments { get; }





        /// <summary>
        /// Sum of Imperviuous Areas with Less ≤ 10 years runoff
        /// </summary>
        public double sumImperviousLess10years => CASumFunc(c => c.ImperviousArea, c => c.ImperviousRunoffLess10years);

        /// <summary>
        /// Sum of Impervious Areas with More > 10 years runoff
        /// </summary>
        public double sumImperviousMore10years => CASumFunc(c => c.ImperviousArea, c => c.ImperviousRunoffMore10years);

        /// <summary>
        /// Sum of Pervious Areas with Less ≤ 10 years runoff
        /// </summary>
        public double sumPerviousLess10years => CASumFunc(c => c.PerviousArea, c => c.PerviousRunoffLess10years);

        /// <summary>
        /// Sum of Pervious  Areas with More >  10 years runoff
        /// </summary>
        public double sumPerviousMore10years => CASumFunc(c => c.PerviousArea, c => c.PerviousRunoffMore10years);

        /// <summary>
        /// Sum of all input Catchement Impervious area
        /// </summary>
        public double totalImperviousArea => AreaSumFunc(c => c.ImperviousArea);

        /// <summary>
        /// Sum of all input Catchement Pervious area
        /// </summary>
        public double totalPerviousArea => AreaSumFunc(c => c.PerviousArea);

        /// <summary>
        /// Use Less or More 10 years of Impervious based on MinorStorm
        /// </summary>
        public double minorCImpervious
        {
            get
            {
                // The enum is compared by its integer value: an ARI above 10 uses the "More 10
                // years" coefficients, and 10 or below uses the "Less" ones.
                if ((int)_parent.ARIMinor > 10)
                {
                    // Area-weighted coefficient, sum(area × C) / sum(area); for example areas 2
                    // and 3 with C 0.9 and 0.5 give (1.8 + 1.5) / 5 = 0.66.
                    if (totalImperviousArea != 0d)
                        return sumImperviousMore10years / totalImperviousArea;
                }
                else
                {
                    if (totalImperviousArea != 0d)
                        return sumImperviousLess10years / totalImperviousArea;
                }
                // No impervious area means no weighting is possible, so the coefficient is 0
                // instead of dividing by zero.
                return 0d;
            }
        }

        public double minorCPervious
        {
            get
            {
                if ((int)_parent.ARIMinor > 10)
                {
                    if (totalPerviousArea != 0d)
                        return sumPerviousMore10years / totalPerviousArea;
                }
                else
                {
                    if (totalPerviousArea != 0d)
                        return sumPerviousLess10years / totalPerviousArea;
                }
                return 0d;
            }
        }

        public double majorCpreImpervious
        {
            get
            {
                // Same rule as the minor storm written the other way round: 10 years or less uses
                // the "Less" coefficients.
                if (!((int)_parent.ARIMajor > 10))
                {
                    if (totalImperviousArea != 0d)
                        return sumImperviousLess10years / totalImperviousArea;
                }
                else
                {
                    if (totalImperviousArea != 0d)
                        return sumImperviousMore10years / totalImperviousArea;
                }
                return 0d;
            }
        }

        public double majorCprePervious
        {
            get
            {
                if ((int)_parent.ARIMajor > 10)
                {
                    if (totalPerviousArea != 0d)
                        return sumPerviousMore10years / totalPerviousArea;
                }
                else
                {
                    if (totalPerviousArea != 0d)
                        return sumPerviousLess10years / totalPerviousArea;
                }
                return 0d;
            }
        }

        public double secondaryCpreImpervious
        {
            get
            {
                // The secondary storm follows the same ARI threshold of 10 as the minor and major
                // storms.
                if (!((int)_parent.ARISecondary > 10))
                {
                    if (totalImperviousArea != 0d)
                        return sumImperviousLess10years / totalImperviousArea;
                }
                else
                {
                    if (totalImperviousArea != 0d)
                        return sumImperviousMore10years / totalImperviousArea;
                }
                return 0d;
            }
        }

        public double secondaryCprePervious
        {
            get
            {
                if ((int)_parent.ARISecondary > 10)
                {
                    if (totalPerviousArea != 0d)
                        return sumPerviousMore10years / totalPerviousArea;
                }
                else
                {
                    if (totalPerviousArea != 0d)
                        return sumPerviousLess10years / totalPerviousArea;
                }
                return 0d;
            }
        }

        protected InflowHydrograph InflowHydrographCreation(StormDesignType stormDesignType)
        {
            ARIValues ariValues = _parent.GetARI(stormDesignType);
            IDFCoefficient idfCoeffcients = _parent.GetIDFCoefficient(stormDesignType);

            // Pervious and impervious areas are passed as the one-element totals, so the
            // hydrograph sees the catchments lumped into one.
            var inflow = new InflowHydrograph(
                Tc,
                ariValues,
                _parent.State,
                _parent.Location,
                new[] { totalPerviousArea },
                new double[] { totalImperviousArea },
                _parent.region,
                _parent.IDFParam,
                IncludeCCF)//pass by user 
            {
                Coefficients = idfCoeffcients
            };

            return inflow;
        }
        public double[] MinorRationalInflow()
        {
            var inflowHydrograph = InflowHydrographCreation(StormDesignType.Minor);

            // The peak flow used is the stored effective value, so it must be set, for example by
            // CalcInflowHydrograph, before this call or the hydrograph is built from 0.
            inflowHydrograph.Calculate_RationalMethod(_parent.LevelPoolRoutingTimeStep,
                (CriticalStormDuration, EffectiveMinorRationalPeakFlow));

            // The inflow series is taken at the critical storm duration, the same duration used to
            // calculate it.
            return inflowHydrograph.RationalInflows(CriticalStormDuration);
        }

        public double[] MajorRationalInflow()
        {
            var inflowHydrograph = InflowHydrographCreation(StormDesignType.Major);
            inflowHydrograph.Calculate_RationalMethod(_parent.LevelPoolRoutingTimeStep,
                (CriticalStormDuration, EffectiveMajorRationalPeakFlow));
            return inflowHydrograph.RationalInflows(CriticalStormDuration);
        }

        public double[] SecondaryRationalInflow()
        {
            var inflowHydrograph = InflowHydrographCreation(StormDesignType.Secondary);
            inflowHydrograph.Calculate_RationalMethod(_parent.LevelPoolRoutingTimeStep, (CriticalStormDuration, EffectiveSecondaryRationalPeakFlow));
            return inflowHydrograph.RationalInflows(CriticalStormDuration);
        }

        private StdDuration StdDurationGet => StdDuration.StdDurationComputer(_parent.State);

        /// <summary>
        /// Computed peak for MinorStorm
        /// </summary>
        public double EffectiveMinorRationalPeakFlow { get; set; }
        /// <summary>
        /// Computed peak for MajorStorm
        /// </summary>
        public double EffectiveMajorRationalPeakFlow { get; set; }
        /// <summary>
        /// Computed peak for SecondaryStorm
        /// </summary>
        public double EffectiveSecondaryRationalPeakFlow { get; set; }
        #endregion

        public void updateRationalCatchmentsArea(bool Pre)
        {
            for (int i = 0; i < Catchments.Count; i++)
            {
                // Post-development treats the whole catchment as impervious; Pre treats it as
                // pervious. Either way only the first catchment carries the parent's full
                // catchment area and every other one is zeroed, so the area totals equal that one
                // area.
                if (!Pre)//WhenPost -We dont use the PerviousArea
                {
                    //If result is in post only the 1st catchment will have the CA but with factor to 1 as this should remain the same
                    //as the user input earlier.
                    Catchments[i].ImperviousArea = i == 0 ? _parent.CatchmentArea : 0;
                    Catchments[i].PerviousArea = 0;
                }
                else// WhenPre - We dont use the ImperviousArea
                {
                    Catchments[i].ImperviousArea = 0;
                    //If result is in Pre only the 1st catchment will have the CA but with factor to 1 as this should remain the same
                    //as the user input earlier.
                    Catchments[i].PerviousArea = i == 0 ? _parent.CatchmentArea : 0;
                }
            }
        }

        public SubcatchmentAreaProvider SubAreaProvider { get; set; }


        #region =========Methods==============

        /// <summary>
        /// Determines if the TC is edited.
        /// </summary>
        public virtual bool IsTcEdited
        {
            get
            {
                // Compares to one decimal, so a Tc of 25.58 against a computed 25.61 both round to
                // 25.6 and count as not edited.
                return !(Math.Round(Tc, 1) == Math.Round(TcComputed, 1));
            }
        }

        public virtual void ResetOutput()
        {
            // Only the computed peak flows are cleared; Tc, catchments and the modification factor
            // are inputs and are kept.
            EffectiveMinorRationalPeakFlow = 0d;
            EffectiveMajorRationalPeakFlow = 0d;
            EffectiveSecondaryRationalPeakFlow = 0d;
        }



        /// <summary>
        /// This is just a simple query extraction for the Get critical inflow result given the TC as key.
        /// The time parameter is added here for extensibility to be performed. As of now, its just a queried from
        /// the InflowResult dictionary.
        /// </summary>
        /// <param name="infgraph"></param>
        /// <param name="tc"></param>
        /// <returns></returns>
        public static KeyValuePair<double, InflowResult> GetCriticalInflowResult(InflowHydrograph infgraph, double tc)
        {
            // Returns the default pair (key 0, null result) when no results exist for this Tc, so
            // callers must check Value for null.
            var inflowResults = infgraph[tc, true];
            if (inflowResults == null) return default(KeyValuePair<double, InflowResult>);
            // Takes the first result holding the maximum inflow, so ties resolve to the earliest
            // entry. The maximum is recomputed for every element checked.
            var r = inflowResults
                .Where(c => c.Inflow == inflowResults.Max(o => o.Inflow)).First<InflowResult>();

            return new KeyValuePair<double, InflowResult>(tc, r);
        }

        public static InflowHydrograph.MaxTcInflowMap GetCriticalInflowResult2(InflowHydrograph infgraph, double tc, Param.PondCAD.DetMethod method)
        {
            var maxInflow = infgraph.GetCriticalInflows2();
            // Returns the default map when no critical inflows exist; indexing by a Tc not present
            // may still throw.
            if (maxInflow == null) return default(InflowHydrograph.MaxTcInflowMap);
            
            return maxInflow[tc];
        }

        public virtual bool IsCatchmentAreaTally()
        {
            return SubAreaProvider.Validate();
        }

        public virtual void Serialize(BinaryWriter writer)
        {
            // Bump this when adding fields, append new fields after ModificationFactor, and add a
            // matching version branch in Deserialize so older files still load.
            int serializeVer = 101;
            writer.Write(serializeVer);
            writer.Write(Tc);
            // SubAreaProvider is written before Catchments; DeserializeVer100 reads them back in
            // this same order.
            SubAreaProvider.Serialize(writer);
            writer.Write(Catchments.ToList());

            writer.Write(EffectiveMinorRationalPeakFlow);
            writer.Write(EffectiveMajorRationalPeakFlow);
            writer.Write(EffectiveSecondaryRationalPeakFlow);
            writer.Write(ModificationFactor);
        }

        protected void FillUpCatchment(List<CatchmentRunoffCoefficient> catchmentList)
        {
            Catchments.Clear();
            foreach (var item in catchmentList)
            {
                Catchments.Add(item);
            }
        }

        private void DeserializeVer100(BinaryReader reader)
        {
            Tc = reader.ReadDouble();
            // Reading the sub-area provider needs the parent's State, so _parent must already be
            // set before deserializing.
            SubAreaProvider = PondSerializerHelper.DeserializeSubCatchmentAreaProvider2(reader, _parent.State);
            // Replaces the current list in place rather than assigning a new collection, because
            // Catchments has no setter and bound observers keep the same instance.
            FillUpCatchment(reader.ReadList<CatchmentRunoffCoefficient>());

            EffectiveMinorRationalPeakFlow = reader.ReadDouble();
            EffectiveMajorRationalPeakFlow = reader.ReadDouble();
            EffectiveSecondaryRationalPeakFlow = reader.ReadDouble();
        }
        public virtual void Deserialize(BinaryReader reader)
        {
            // The version is read first and always handled by the version-100 reader; anything
            // written by Serialize must therefore keep the same field order as DeserializeVer100
            // up to the peak flows.
            int serializeVer = reader.ReadInt32(); //100
            DeserializeVer100(reader);

            // Version 100 files end after the three peak flows, so ModificationFactor keeps its
            // default of 1 for them; reading further would run past the stream.
            if (serializeVer == 100)
                return; // stop here for version 100

            // Only versions other than 100 carry the modification factor, which Serialize writes
            // last after the peak flows.
            ModificationFactor = reader.ReadDouble(); //101
        }
        #endregion
    }
}
