using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.PondCAD.Engine.OSD;
using System;


namespace DALSARIO.PondCAD.Project
{
	/// <summary>
	/// the base class of Pre Development and Post Development
	/// </summary>
	public abstract class BaseOSDDevelopment : IOutputResettable
	{
		/// <summary>
		/// May be null; ResetCoefficients then does nothing.
		/// </summary>
		protected IOSDProject _parent;

		/// <summary>
		/// idf calculator, which has been used uniquely in this project type
		/// </summary>
		protected IDFCalculator idfCalc;

		/// <summary>
		/// Pervious area starts at 10 and impervious at 0 until the constructor or a setter changes
		/// them.
		/// </summary>
		private double pervious = 10; //default value for pervious catchment area

		private double impervious;

		/// <summary>
		/// an user input of Average Recurrence Interval
		/// </summary>
		private ARIValues ari = ARIValues.TenYears;

		/// <summary>
		/// an user input for Rainfall Depth 100yr.
		/// </summary>
		private double rainfallDepth = 100;

		/// <summary>
		/// original rainfall depth from DB, in case of Custom Rainfall Depth.
		/// if custom rainfall depth is used, you can recall original value from here
		/// </summary>
		private double oriRainfallDepth = 100;

		/// <summary>
		/// an user input of antecedent soil condition for impervious surface.
		/// this value is to prepare Antecedent Condition Graph in DALSARIO.PondCAD.Engine.OSD.RCCInterpolator.
		/// </summary>
		public RCCValues rcci;

		/// <summary>
		/// an user input of antecedent soil condition for pervious surface.
		/// this value is to prepare Antecedent Condition Graph in DALSARIO.PondCAD.Engine.OSD.RCCInterpolator
		/// </summary>
		public RCCValues rccp;

		/// <summary>
		/// an user input of Antecedent Condition Graph type for impervious surface.
		/// 0:TypeOfLandGraphType, 1:SoilConditionGraphType
		/// </summary>
		public int rccTypei = 1;

        /// <summary>
		/// an user input of Antecedent Condition Graph type for pervious surface.
		/// 0:TypeOfLandGraphType, 1:SoilConditionGraphType
		/// </summary>
        public int rccTypep = 1;

        /// <summary>
        /// Time of concentration
        /// </summary>
        public double tc = 5;

        /// <summary>
        /// Runoff coefficient for impervious catchment. 
        /// This value is to cache result of idfCalc.Output.RunoffCoeff. 
        /// If user doesn't set the value, this value shall be cleared when idfCalc.Output has updated.
        /// As a result, this value shall be prepared idfCalc.Output.RunoffCoeff when the value is queried again,
        /// and idfCalc.Output is asked if above result is invalid.
        /// PRECONDITION:idfCalc works fine with parameters like Time Of Concentration, Rainfall Depth.
        /// </summary>
        protected double runoffCImpv = double.NaN;

        /// <summary>
        /// Runoff coefficient for pervious catchment.
        /// </summary>
        protected double runoffCPerv = double.NaN;

        /// <summary>
        /// Rainfall intensity
        /// </summary>
        protected double intensity = double.NaN;

        protected bool runoffCImpvCustom;

        protected bool runoffCPervCustom;

		protected double discharge = double.NaN;

		/// <summary>
		/// conceptureal coefficient may replaced by user
		/// </summary>
		private double a;

		/// <summary>
		/// conceptureal coefficient may replaced by user
		/// </summary>
		private double b;

		/// <summary>
		/// conceptureal coefficient may replaced by user
		/// </summary>
		private double c;

		/// <summary>
		/// conceptureal coefficient may replaced by user
		/// </summary>
		private double d;

		/// <summary>
		/// conceptureal areal reduction factor may replaced by user
		/// </summary>
		private double fd;

		/// <summary>
		/// intermediate result for idf relevant calculation
		/// </summary>
		IDFOutput intermediate = new IDFOutput(includeArealReductor);
		/// <summary>
		/// Declared after the field initialiser that reads it, but a static constant is already set
		/// by then, so intermediate is built with the areal reductor excluded.
		/// </summary>
		private static readonly bool includeArealReductor = false;

		public abstract double RawTC { get; }

		public BaseOSDDevelopment(IOSDProject parent, Engine.IDF.IDFCalculator idfCalc)
		{
			_parent = parent;
			this.idfCalc = idfCalc;
		}

		public double PerviousCatchmentArea
		{
			get { return pervious; }
			set { pervious = value; ResetOutput(); CustomFD = false; }
		}

		public double ImperviousCatchmentArea
		{
			get { return impervious; }
			set { impervious = value; ResetOutput(); CustomFD = false; }
		}

		/// <summary>
		/// an user input of Time of Concentration.
		/// </summary>
		public double TimeOfConcentration
		{
			get { return tc; }
			// A value of zero means the raw time of concentration, so zero can never be stored as
			// a user value here.
			set
			{
				//zero means that the raw value is used.
				if (value == 0)
				{
					this.tc = RawTC;
					
				}
				else
				{
					this.tc = value;
				}
				ResetOutput();
				CustomFD = false;
				// The IDF calculator is reloaded at once because storm duration follows the time
				// of concentration.
				prepareIDFCalc();
			}
		}

		public bool IsTcEdited
		{
			// Exact double comparison: any difference from RawTC, however small, counts as edited,
			// and changing a length or velocity afterwards also makes this true.
			get { return this.TimeOfConcentration != this.RawTC; }
		}

		/// <summary>
		/// user input
		/// </summary>
		public ARIValues ARI
		{
			get
			{
				return ari;
			}
			set
			{
				ari = value;
				// Coefficients are reloaded before outputs are reset; this also replaces the
				// rainfall depth with the location's value.
				ResetCoefficients();
				ResetOutput();
			}
		}

		/// <summary>
		/// user input.
		/// when it is not custom, the original value from DB is returned.
		/// </summary>
		public double RainfallDepth
		{
			get
			{
				// Without the custom flag the stored user depth is ignored and the location depth
				// is returned.
				if (this.CustomRainfallDepth == true)
				{
					return rainfallDepth;
				}
				else
				{
					return OriginalRainfallDepth;
				}
			}
			set
			{
				this.rainfallDepth = value;
				// Any assignment, even one equal to the original depth, marks the depth as custom.
				this.CustomRainfallDepth = true;
				ResetOutput();
				CustomFD = false;
				prepareIDFCalc();
			}
		}

		/// <summary>
		/// original rainfall depth from DB.
		/// setting this value clears the custom rainfall depth flag.
		/// </summary>
		public double OriginalRainfallDepth
		{
			get{ return this.oriRainfallDepth; }
			set
			{
				this.oriRainfallDepth = value;
				// Setting the original depth drops any custom depth; the user value stays in the
				// field but is no longer returned.
				this.CustomRainfallDepth = false;
				ResetOutput();
				CustomFD = false;
				prepareIDFCalc();
			}
		}

		/// <summary>
		/// to indicate that rainfallDepth is defined by user.
		/// when user set the rainfallDepth, this flag is set true.
		/// </summary>
		public bool CustomRainfallDepth { get; set; }

		/// <summary>
		/// an user input of IS_GROUND index in Antecedent Moisture Condition for impervious ground
		/// </summary>
		public RCCValues RCCImpv
		{
			get { return this.rcci; }
			set { this.rcci = value; ResetOutput(); }
		}

		/// <summary>
		/// an user input of IS_GROUND index in Antecedent Moisture Condition for pervious ground
		/// </summary>
		public RCCValues RCCPerv
		{
			get { return this.rccp; }
			set { this.rccp = value; ResetOutput(); }
		}

		/// <summary>
		/// an user input of Soil Condition Graph type
		/// 0:TypeOfLandGraphType, 1:SoilConditionGraphType
		/// </summary>
		public int RCCGraphTypeImp
		{
			get { return this.rccTypei; }
			set { this.rccTypei = value; ResetOutput();}
		}

		/// <summary>
		/// an user input of Soil Condition Graph type
		/// 0:TypeOfLandGraphType, 1:SoilConditionGraphType
		/// </summary>
		public int RCCGraphTypePerv
		{
			get { return this.rccTypep; }
			set { this.rccTypep = value; ResetOutput();}
		}

		/// <summary>
		/// an output of calculated value for discharge
		/// </summary>
		public double Discharge
		{
			get
			{
				return this.discharge;
			}
			internal set
			{
				this.discharge = value;
			}
		}

        /// <summary>
        /// an user custom input of Overland Rainfall Intensity.
        /// if this value is null, an output shall be returned from intensity.
        /// </summary>
        public double RainfallIntensity
        {
            get
            {
                // A user intensity, once set, takes priority over the calculated one until
                // ResetRainfallIntensity clears it; assigning here does not reset outputs.
                if (this.userIntensity == null)
                {
                    return this.intensity;
                }
                else
                {
                    return this.userIntensity.Value;
                }
            }
            set
            {
                this.userIntensity = value;
            }
        }

		public double RainfallIntensityCalculated
		{
			get
			{
				return this.intensity;
			}
		}

		/// <summary>
		/// flag for the case that an user input is set for Rainfall Intensity.
		/// user can assume a value because this method uses userIntensity value to
		/// decide the flag
		/// </summary>
		public bool IsCustomRainfallIntensity
        {
            get { return this.userIntensity != null; }
        }

		/// <summary>
		/// a flag for the case that a user input is set for Runoff Coefficient for impervious catchment
		/// </summary>
		public bool IsCustomRunoffCoeff_Impv
		{
			get { return this.runoffCImpvCustom; }
			set { this.runoffCImpvCustom = value; }
		}

		/// <summary>
		/// a flag for the case that a user input is set for Runoff Coefficient for pervious catchment
		/// </summary>
		public bool IsCustomRunoffCoeff_Pre
		{
			get { return this.runoffCPervCustom; }
			set { this.runoffCPervCustom = value; }
		}

		/// <summary>
		/// an user input of Runoff Coefficient for impervious catchment.
		/// should be called to getter only when it has ben already calculated 
		/// or user assigned value by setter
		/// </summary>
		public double RunoffCoeff_Impv
		{
			// Holds NaN after ResetOutput unless the custom flag is set, so read it only after a
			// calculation or an assignment.
			get { return this.runoffCImpv; }
			set { this.runoffCImpv = value; }
		}

		/// <summary>
		/// an user input of Runoff Coefficient for pervious catchment
		/// should be called to getter only when it has ben already calculated 
		/// or user assigned value by setter
		/// </summary>
		public double RunoffCoeff_Perv
		{
			get { return this.runoffCPerv; }
			set { this.runoffCPerv = value; }
		}

		/// <summary>
		/// flag to indicate that coefficient is defined by user
		/// </summary>
		public bool CustomCoefficient { get; set; }

		public double Coeff_a
		{
			get { return this.a; }
			// Each coefficient setter marks the coefficients custom; UpdateCoefficients is the
			// only place shown that clears the flag.
			set { this.a = value; CustomCoefficient = true; ResetOutput(); }
		}

		public double Coeff_b
		{
			get { return this.b; }
			set { this.b = value; CustomCoefficient = true; ResetOutput(); }
		}

		public double Coeff_c
		{
			get { return this.c; }
			set { this.c = value; CustomCoefficient = true; ResetOutput(); }
		}

		public double Coeff_d
		{
			get { return this.d; }
			set { this.d = value; CustomCoefficient = true; ResetOutput(); }
		}

		/// <summary>
		/// an user input of Area Reduction Factor
		/// </summary>
		public double Fd
		{
			get
			{
				// When not custom, the factor given by the IDF calculator in prepareIDFCalc is
				// returned.
				if (this.CustomFD == true)
				{
					return fd;
				}
				else
				{
					return this.OriginalFd;
				}

			}
			set { fd = value; ResetOutput(); CustomFD = true; }
		}

        /// <summary>
		/// Area Reduction Factor given by the IDF calculator
		/// </summary>
		public double OriginalFd { get; set; }

        /// <summary>
        /// should be managed to tell that this value is custom.
        /// when custom flag is true, assigned value in Fd is adopted.
        /// otherwise IDFCalculator default value in getter shall be used.
        /// </summary>
        public bool CustomFD { get; set; }

		/// <summary>
		/// the result of IDF calculation for getting coefficients in IDF
		/// </summary>
		public IDFOutput IDFIntermediateResult
		{
			get
			{
				// Built lazily: if the analysis fails, the empty result is returned and a later
				// read tries again.
				if (intermediate.IsEmpty == true)
				{
					this.prepareIDFCalc();
					if (idfCalc.Analyze() == true)
					{
						intermediate = new IDFOutput(idfCalc.Output, includeArealReductor);
					}
				}
				return intermediate;
			}
		}

		/// <summary>
		/// assuming user inputs are all updated, resets the time of concentration to the raw value
		/// </summary>
		public void GetTimeConcentration()
		{
			// Writes the field directly, skipping the setter, so outputs and CustomFD are left as
			// they are.
			tc = RawTC;
			prepareIDFCalc();
		}

		protected virtual void prepareIDFCalc()
		{
			if (idfCalc == null)
			{
				// Thrown for a missing calculator so the failure is reported before any input is
				// pushed to it.
				throw new NullReferenceException("IDF calculator is not created.");
			}
			// Duration, depth and ARI are set before ResetOutput and PrecalcFactors so the
			// precalculation uses the current values.
			idfCalc.StormDurationMinutes = this.TimeOfConcentration;

			idfCalc.TwoP24h = this.RainfallDepth;

			idfCalc.ARI = this.ARI;

			idfCalc.ResetOutput();

			//Location リストに該当なしの場合は、計算の前提が合わないため以降の処理は省略する。
			if (idfCalc.Location < 0)
			{ return; }

			idfCalc.PrecalcFactors();

			//setting values assigned at last (not overwritten when idfCalc.Analyze())

			idfCalc.Output.A = this.a;
			idfCalc.Output.B = this.b;
			idfCalc.Output.C = this.c;
			idfCalc.Output.D = this.d;
			// The calculator's factor is captured as OriginalFd before an optional user Fd
			// replaces it in the output.
			OriginalFd = idfCalc.Output.Fd;
			if (this.CustomFD == true)
			{
				idfCalc.Output.Fd = this.fd;
			}

		}

		/// <summary>
		/// user sets any value.
		/// This reset clears all dependency, but just runoff coefficient is enough to be reset
		/// because all other property value is not related creation of idfCalc.Output.
		/// </summary>
		public void ResetOutput()
		{
			// User-set runoff coefficients survive a reset; calculated ones become NaN so they are
			// recomputed.
			if (this.IsCustomRunoffCoeff_Impv == false) { this.runoffCImpv = double.NaN; }
			if (this.IsCustomRunoffCoeff_Pre == false) { this.runoffCPerv = double.NaN; }
			this.intensity = double.NaN;
			this.discharge = double.NaN;
		}

		/// <summary>
		/// applies the given coefficients and clears the custom coefficient flag.
		/// </summary>
		public void UpdateCoefficients(FCDetail.CoefficientItem coeff)
		{
			this.CustomCoefficient = false;

			a = coeff.a;

			b = coeff.b;

			c = coeff.c;

			d = coeff.d;

			ResetOutput();
		}

		/// <summary>
		/// each ARI occurring event may belong to diffenrent conceptual condition;coefficients(a, b, c, d).
		/// therefore, custom user-input coefficients shall be reset when ARI is changed.
		/// 
		/// also the rainfall depth is overwritten by the original value from DB.
		/// </summary>
		public void ResetCoefficients()
		{
			// Does nothing without a parent or with a location index below zero, so coefficients
			// and depth are left unchanged.
			if (this._parent != null && _parent.LocationIndex > -1)
			{
				FCDetail loc = DALSARIO.PondCAD.Engine.IDF.FC4UrbanCentre.Instance.List[_parent.LocationIndex];
                FCDetail.CoefficientItem appliedCoeff = loc.Coefficients[ARI];
                UpdateCoefficients(appliedCoeff);
                // Assigned last; this clears the custom depth flag and reloads the IDF calculator.
                OriginalRainfallDepth = loc.Value2P24H;
            }
		}

		/// <summary>
		/// user sets custom intensity,
		/// which shall be used instead of idfCalc.Output.AvgRainfallIntensity.
		/// this method reset the custom value.
		/// </summary>		
		public void ResetRainfallIntensity()
        {
			this.userIntensity = null;
        }

		/// <summary>
		/// summation of runoff coefficient times area over impervious and pervious catchments
		/// </summary>
		/// <returns></returns>
		public double GetSummationCA()
		{
			// Uses the cached coefficients, so the result is NaN until they have been calculated
			// or set.
			return impervious * this.runoffCImpv + pervious * this.runoffCPerv;
		}

		#region Antecedent Condition
        public void CalcImpreRunoffCoefficient()
        {
			// Unlike CalcRunoffCoefficient, this neither reloads nor runs the calculator and
			// ignores the custom flag, so it uses whatever output the calculator last produced.
			this.intensity = idfCalc.Output.AvgRainfallIntensity;
			// Only the two graph kinds are handled; any other value leaves the coefficient
			// unchanged.
			if (RCCValues.Rural == this.rcci)
			{
				this.runoffCImpv = RCCInterpolator.Instance.SoilCondition((SoilConditionGraphType)this.rccTypei, this.RainfallIntensity);
			}
			else if (this.rcci == RCCValues.Urban)
			{
				this.runoffCImpv = RCCInterpolator.Instance.TypeOfLand((TypeOfLandGraphType) this.rccTypei, this.RainfallIntensity);
			}
		}

		public void CalcPreRunoffCoefficient()
		{
			this.intensity = idfCalc.Output.AvgRainfallIntensity;
			if (RCCValues.Rural == this.rccp)
			{
				this.runoffCPerv = RCCInterpolator.Instance.SoilCondition((SoilConditionGraphType)this.rccTypep, this.RainfallIntensity);
			}
			else if (this.rccp == RCCValues.Urban)
			{
				this.runoffCPerv = RCCInterpolator.Instance.TypeOfLand((TypeOfLandGraphType) this.rccTypep, this.RainfallIntensity);
			}
		}
		#endregion

		#region CalcModel

		/// <summary>
		/// an offering of calculation method of runoff coefficient
		/// usually used as a lazy-loading,
		/// this method also refreshes the calculated rainfall intensity.
		/// </summary>
		public void CalcRunoffCoefficient()
		{

			this.prepareIDFCalc();

			// If the analysis fails, intensity and non-custom coefficients keep their earlier
			// values, NaN after a reset.
			if (idfCalc.Analyze() == false)
			{
				return;
			}

			intermediate = new IDFOutput(idfCalc.Output, includeArealReductor);

			//refreshing rainfall intensity is mandatory regardless user value is set or not
			intensity = this.idfCalc.Output.AvgRainfallIntensity;

			if (IsCustomRunoffCoeff_Impv == false)
			{
				if (RCCValues.Rural == this.rcci)
				{
					// Uses RainfallIntensity, so a user intensity, when set, drives the
					// coefficient in place of the calculated one.
					this.runoffCImpv = RCCInterpolator.Instance.SoilCondition((SoilConditionGraphType) this.rccTypei, this.RainfallIntensity);
				}
				else if (this.rcci == RCCValues.Urban)
				{
					this.runoffCImpv = RCCInterpolator.Instance.TypeOfLand((TypeOfLandGraphType) this.rccTypei, this.RainfallIntensity);
				}
			}

			if (IsCustomRunoffCoeff_Pre == false)
			{
				if (RCCValues.Rural == this.rccp)
				{
					this.runoffCPerv = RCCInterpolator.Instance.SoilCondition((SoilConditionGraphType) this.rccTypep, this.RainfallIntensity);
				}
				else if (this.rccp == RCCValues.Urban)
				{
					this.runoffCPerv = RCCInterpolator.Instance.TypeOfLand((TypeOfLandGraphType) this.rccTypep, this.RainfallIntensity);
				}
			}
		}

		public void updateImpreRunoffCoefficient()
		{
			CalcImpreRunoffCoefficient();
		}

		public void updatePreRunoffCoefficient()
		{
			CalcPreRunoffCoefficient();
		}

		public double CalcDischarge()
		{
			// Runoff coefficients and intensity are refreshed first so the discharge uses current
			// inputs; if the analysis fails the inputs may be NaN and so will the discharge.
			this.CalcRunoffCoefficient();

			IDischargeCalculator dischargeCalc = new DischargeCalculator();
			this.discharge = dischargeCalc.GetDischarge(this.RainfallIntensity, this.runoffCImpv, impervious, this.runoffCPerv, pervious);
			return this.discharge;
		}

		/// <summary>
		/// user custom value for rainfall intensity.
		/// null means that the calculated intensity is used.
		/// </summary>
		public double? userIntensity;
		#endregion
	}
}
