/*
 * Holds one catchment's pervious and impervious areas, time of concentration, ARI, runoff
 * coefficients and IDF coefficients, and turns them into a rainfall intensity and a peak
 * discharge. Changing an area, the time of concentration or the ARI clears the cached intensity
 * and discharge back to NaN through ResetOutput. Changing the ARI also reloads the location's
 * table coefficients for that ARI. CalcDischarge first runs an IDF analysis with the parent's
 * state, location and CCF setting plus this object's duration, ARI and coefficients. It then
 * passes the intensity, where a user value wins over the computed one, together with both areas
 * and coefficients to a discharge calculator. Derived classes supply RawTC.
 */
using System;
using System.Linq;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using DALSARIO.PondCAD.Engine.OSD;
using DALSARIO.Parameters.PondCAD;

namespace DALSARIO.PondCAD.Project
{
    public abstract class BaseOSDDevelopment_MSMA2 : IOutputResettable
    {
        /// <summary>
        /// Supplies state, location, location index and IDF parameters; the constructor reads
        /// CCFApplicability from it straight away, so it must be non-null.
        /// </summary>
        protected IOSDProject_MSMA2 _parent;
        private double impervious;
        protected bool runoffCImpvCustom;
        protected bool runoffCPervCustom;

        public abstract double RawTC { get; }

        public ARIValues ari = ARIValues.TenYears;
        private double pervious = 10;

        public double tc = 5; // default 5 min

        public double? userIntensity;

        /// <summary>
        /// Stays NaN until assigned, and GetSummationCA and CalcDischarge use it as is, so an unset
        /// coefficient turns their results into NaN.
        /// </summary>
        protected double runoffCImpv = double.NaN;
        protected double runoffCPerv = double.NaN;

        protected string runoffPervStatusText = string.Empty;
        protected string runoffImpervStatusText = string.Empty;
        /// <summary>
        /// NaN means not computed; it stays NaN when no location is chosen or the IDF analysis
        /// fails.
        /// </summary>
        protected double calcIntensity = double.NaN;
        protected double discharge = double.NaN;

        protected BaseOSDDevelopment_MSMA2(IOSDProject_MSMA2 parent)
        {
            _parent = parent;
            IDFCoefficient = new IDFCoefficient();
            // CCF is used only when the project applies it to both pre and post development;
            // CalcRunoffCoefficient forces it off otherwise.
            IncludeCCF = parent.CCFApplicability == CCFApplicabilityEnum.ApplyToPrePost;
        }

        /// <summary>
        /// Pervious catchment area (sq. m) 
        /// </summary>
        public double PerviousCatchmentArea
        {
            get { return pervious; }
            set
            {
                pervious = value;
                ResetOutput();
            }
        }

        /// <summary>
        /// Impervious catchment area (sq. m) 
        /// </summary>
        public double ImperviousCatchmentArea
        {
            get { return impervious; }
            set
            {
                impervious = value;
                ResetOutput();
            }
        }

        public double TimeOfConcentration
        {
            get { return tc; }
            set
            {
                // Zero is treated as a request to fall back to RawTC rather than as a real
                // duration, which also makes IsTcEdited false again.
                if (value == 0)
                {
                    tc = RawTC; // default RawTC
                }
                else
                {
                    tc = value;
                }
                ResetOutput();
            }
        }

        public bool IsTcEdited => tc != RawTC;

        public ARIValues ARI
        {
            get { return ari; }
            set
            {
                ari = value;
                // Reloading the coefficients already resets output through UpdateCoefficients; the
                // second reset covers the case where no location is set and nothing was reloaded.
                ResetCoefficients();
                ResetOutput();
            }
        }

        public double Discharge
        {
            get
            {
                return discharge;
            }
            internal set
            {
                discharge = value;
            }
        }

        public double RainfallIntensity
        {
            get
            {
                // A user value overrides the computed one; the setter does not clear Discharge, so
                // the discharge stays stale until CalcDischarge runs again.
                return userIntensity ?? calcIntensity;
            }
            set
            {
                userIntensity = value;
            }
        }

        public double RainfallIntensityCalculated
        {
            get { return calcIntensity; }
        }

        public bool IsCustomRainfallIntensity => userIntensity != null;

        public bool IsCustomRunoffCoeff_Impv
        {
            get { return runoffCImpvCustom; }
            set { runoffCImpvCustom = value; }
        }
        public bool IsCustomRunoffCoeff_Pre
        {
            get { return runoffCPervCustom; }
            set { runoffCPervCustom = value; }
        }
        public double RunoffCoeff_Impv
        {
            get { return runoffCImpv; }
            set { runoffCImpv = value; }
        }
        public string RunoffPervStatusText
        {
            get { return runoffPervStatusText; }
            set { runoffPervStatusText = value; }
        }
        public string RunoffImpervStatusText
        {
            get { return runoffImpervStatusText; }
            set { runoffImpervStatusText = value; }
        }
        public double RunoffCoeff_Perv
        {
            get { return runoffCPerv; }
            set { runoffCPerv = value; }
        }
        //This public flag is used for prev and post areas, Which may vary depending on encountered filter 
        public bool IncludeCCF { get; set; }

        public IDFCoefficient IDFCoefficient { get; protected set; }
        FCDetail.CoefficientItem DefaultCoefficient
        {
            get
            {
                // LINQ First throws when no table entry matches the parent's location.
                FCDetail.CoefficientItem coeff =
                    FC4UrbanCentre.Instance.List.First((FCDetail fc) => fc.Location == _parent.Location).coef[ARI];
                return coeff;
            }
        }

        public bool CustomCoefficient
        {
            get
            {
                // An index of -1 means no location is selected, so there is no default to compare
                // against.
                if (_parent.LocationIndex == -1)
                {
                    return false;
                }

                return !IDFCoefficient.Equals(DefaultCoefficient);
            }
        }



        public void GetTimeConcentration()
        {
            tc = RawTC;
        }

        public void ResetOutput()
        {
            calcIntensity = double.NaN;
            discharge = double.NaN;
        }

        public void UpdateCoefficients(FCDetail.CoefficientItem coeff)
        {
            IDFCoefficient.Coefficients = coeff;
            ResetOutput();
        }

        public void ResetCoefficients()
        {
            // With no location chosen the current coefficients are kept; otherwise the index is
            // used directly into the table list.
            if (_parent != null && _parent.LocationIndex > -1)
            {
                FCDetail.CoefficientItem coeff =
                    FC4UrbanCentre.Instance.List[_parent.LocationIndex].coef[ARI];
                UpdateCoefficients(coeff);
            }
        }

        public void ResetRainfallIntensity()
        {
            userIntensity = null;
        }

        public double GetSummationCA()
        {
            // Sum of area times coefficient; for example 100 m² at 0.9 plus 50 m² at 0.3 gives 90
            // + 15 = 105.
            return impervious * runoffCImpv + pervious * runoffCPerv;
        }

        private void CalcRunoffCoefficient()
        {
            if (_parent.LocationIndex < 0)
            {
                return;
            }

            var includeCCF = _parent.ParaIDF.IncludeCCF;
            // The local flag can only switch CCF off; when it is true, the project's IDF setting
            // is used unchanged.
            if (!IncludeCCF)
            {
                // explicitly define if this child use CCF or not
                includeCCF = CCFEnum.NotInclude;
            }

            IDFCalculator idfCalc = new IDFCalculator(BaseOSDProject_MSMA2.IncludeArealReductor, includeCCF);
            idfCalc.SetLocation(_parent.State, _parent.Location);
            idfCalc.StormDurationMinutes = TimeOfConcentration;
            idfCalc.ARI = ARI;
            idfCalc.PrecalcFactors();

            // Copy Coefficient
            idfCalc.Output.CopyFrom(IDFCoefficient);

            // Analysis uses the copied coefficients; on failure calcIntensity keeps its previous
            // value, which is NaN after any reset.
            if (!idfCalc.Analyze())
            {
                return;
            }

            calcIntensity = idfCalc.Output.AvgRainfallIntensity;
        }

        public double CalcDischarge()
        {
            // Refreshes calcIntensity, and does not touch the runoff coefficients, which must
            // already be set.
            CalcRunoffCoefficient();

            IDischargeCalculator qCalc = new DischargeCalculator();
            // A user intensity is used even when the IDF step failed; without one, a failed step
            // feeds NaN into the discharge.
            discharge = qCalc.GetDischarge(RainfallIntensity, runoffCImpv, impervious,
                runoffCPerv, pervious);
            return discharge;
        }


    }

}
