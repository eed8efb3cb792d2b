/*
 * Computes rainfall intensity and depth for one location, ARI and storm duration, along with an
 * areal reduction factor for a catchment area. A caller picks a record with SetLocation or
 * Location and sets ARI, StormDurationMinutes and CatchmentArea. PrecalcFactors then copies that
 * record's coefficients into a fresh IDFOutput and works out the areal reduction factor.
 * RainfallIntensity or Analyze then applies the formula to an output: the one just built, one
 * passed in, or one held from before, so adjusted coefficients can be kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.Parameters.PondCAD;

namespace DALSARIO.PondCAD.Engine.IDF_MSMA2
{
	public class IDFCalculator : IIDFCalculator
	{
		#region Internal Classes

		/// <summary>
		/// Gives the areal reduction factor: 1 for catchments of 10 or less, a power curve for
		/// Sarawak and Sabah, and for any other state a value read from the table with linear
		/// interpolation over area.
		/// </summary>
		class ArealReductionFactor
        {
			/// <summary>
			/// Row i belongs to areaList[i] and column j belongs to durationList[j].
			/// </summary>
			static readonly double[,] table = new double[,]
			{
				{1.000, 1.000, 1.000, 1.000, 1.000},
				{1.000, 1.000, 1.000, 1.000, 1.000},
				{0.820,0.880,0.940, 0.960, 0.970}, //10
				{0.730,0.820,0.910, 0.940, 0.960}, //50
				{0.670,0.780,0.890, 0.920, 0.950}, //100
				{0.630,0.750,0.870, 0.900, 0.930} //150
            };

			static readonly double[] areaList = { 0, 10, 50, 100, 150, 200 };
			static readonly double[] durationList = { 0.5, 1, 3, 6, 24 };

            /// <summary>
            /// Keyed by storm duration in hours; each pair holds the multiplier and the exponent
            /// used by CalculateEastMalaysia.
            /// </summary>
            static System.Collections.Generic.Dictionary<double, Tuple<double, double>> SarawakARF = new Dictionary<double, Tuple<double, double>>
            {
                { 0.5,	new Tuple<double, double>(1.4445, -0.191)},
                { 1,	new Tuple<double, double>(1.4421, -0.186)},
                { 3,	new Tuple<double, double>(1.7559, -0.200)},
                { 6,	new Tuple<double, double>(2.0499, -0.212)},
                { 12,	new Tuple<double, double>(2.1610, -0.210)},
                { 24,	new Tuple<double, double>(1.8888, -0.167)},
                { 48,	new Tuple<double, double>(1.8639, -0.154)},
                { 72,	new Tuple<double, double>(1.8097, -0.142)},
            };

            static System.Collections.Generic.Dictionary<double, Tuple<double, double>> SabahARF = new Dictionary<double, Tuple<double, double>>
            {
                { 0.5,	new Tuple<double, double>(3.6522, -0.307)},
                { 1,	new Tuple<double, double>(3.8384, -0.308)},
                { 3,	new Tuple<double, double>(3.9491, -0.304)},
                { 6,	new Tuple<double, double>(3.9192, -0.296)},
                { 12,	new Tuple<double, double>(3.8991, -0.291)},
                { 24,	new Tuple<double, double>(3.1667, -0.248)},
                { 48,	new Tuple<double, double>(3.2426, -0.251)},
                { 72,	new Tuple<double, double>(3.3019, -0.248)},
            };
            #region Public
            //Input
            public double CatchmentArea { get; set; }
			public double StormDuration { get; set; }
			public string State {get;set;}
			#endregion

			#region Private Methods
			/// <summary>
			/// An exact entry of areaList comes back alone, with n2 as NaN; otherwise the two
			/// neighbours come back. A value above 200 falls through to 150 and 200, so Calculate
			/// extrapolates: area 250 at 1 hour gives 0.78 + (250 - 150) / 50 × (0.75 - 0.78) =
			/// 0.72.
			/// </summary>
			private void findNearestArea(double input, out double n1, out double n2)
			{
				var index = getAreaIndex(input);
				if (index != -1)
				{
					n1 = areaList[index];
					n2=double.NaN;
				}
				else
				{
					for (int i = 0; i < areaList.Length - 1; i++)
					{
						if (input > areaList[i] && input < areaList[i + 1])
						{
							n1 = areaList[i];
							n2 = areaList[i + 1];
							return;
						}
					}
					//Assume not correct then!
					n1 = areaList[areaList.Length - 2];
					n2 = areaList[areaList.Length - 1];
				}
			}
			private int getAreaIndex(double input)
			{
				return Array.IndexOf(areaList, input);
			}
			/// <summary>
			/// Returns the index of the closest entry in durationList, taking the first one on a
			/// tie: 2 hours is 1 away from both 1 and 3, so index 1, the 1-hour column, is chosen.
			/// </summary>
			private int findNearestDuration(double duration)
			{
				var query = (from item in durationList
				            select Math.Abs(item - duration));

				var minvalue = from value in query
				               where value == (from item in query select item).Min()
				               select value;

				return query.ToList().IndexOf(minvalue.First());
			}
            
			/// <summary>
			/// Request value from arfTable. Where Item1=C6, Item2=A6 if for East Malaysia State
			/// </summary>
			/// <param name="arfTable">Either SarawakARF or SabahARF</param>
			/// <param name="dHours">Storm duration</param>
			/// <returns></returns>
			private static Tuple<double, double> GetValue(Dictionary<double, Tuple<double, double>> arfTable, double dHours)
			{
				var table = arfTable;
				if (arfTable.ContainsKey(dHours))
				{
					return table[dHours];
				}

				// A duration between keys takes the nearer of the two keys InBetween returns, and
				// an exact tie takes the higher key; if InBetween gives 1 and 3 for 2 hours, the
				// 3-hour pair is used.
				double lower, higher;
				arfTable.Keys.ToArray().InBetween(dHours, out lower, out higher);
				if (Math.Abs(lower - dHours) < Math.Abs(higher - dHours))
					return table[lower];

				return table[higher];
			}
			/// <summary>
			/// For Sarawak at area 100 and 1 hour: 1.4421 × 100^-0.186 ≈ 0.612. Areas of 10 or less
			/// skip the curve and give 1.
			/// </summary>
			private double CalculateEastMalaysia(Dictionary<double, Tuple<double, double>> arfTable)
			{
				if (this.CatchmentArea <= 10)
					return 1.0;

				var tuple = GetValue(arfTable, this.StormDuration);
				var C6 = tuple.Item1;
				var A6 = tuple.Item2;

				return C6 * Math.Pow(this.CatchmentArea, A6);
			}
			#endregion
			#region Public Methods
			/// <summary>
			/// State names are matched ignoring case; any other state takes the table path below.
			/// </summary>
			public double Calculate()
			{
				if (string.Compare("Sarawak",this.State,ignoreCase: true)==0)
				{
					return CalculateEastMalaysia(SarawakARF);
				}

				if (string.Compare("Sabah", this.State, ignoreCase: true) == 0)
				{
					return CalculateEastMalaysia(SabahARF);
				}

				if (this.CatchmentArea <= 10)
					return 1;
				var x = this.StormDuration;
				var j = findNearestDuration(x);
				double _firstSpace, _secondSpace;
				findNearestArea(this.CatchmentArea, out _firstSpace, out _secondSpace);
				// For an exact table area the cell is read directly. Otherwise the value is
				// interpolated: area 30 at 1 hour lies between rows 10 and 50, so 1.000 + (30 -
				// 10) / (50 - 10) × (0.880 - 1.000) = 0.94.
				if (double.IsNaN(_secondSpace))
				{
					var index = getAreaIndex(_firstSpace);
					return table[index, j];
				}
				else
				{
					var i = getAreaIndex(_firstSpace);
					var k = getAreaIndex(_secondSpace);
					var p = table[i, j];
					var q = table[k, j];
					return p + (CatchmentArea - _firstSpace) / (_secondSpace - _firstSpace) * (q - p);
				}
			}

		}
			#endregion
		#endregion
		#region Constructor
		private readonly bool _includeArealReductionFactor;
		private readonly CCFEnum _ccfEnum;

		public IDFCalculator(bool includeArealReduction,CCFEnum ccfEnum)
		{
			this._includeArealReductionFactor = includeArealReduction;
			this._ccfEnum = ccfEnum;
		}
		/// <summary>
		/// After this, PrecalcFactors throws until a location is set again, and Output builds a new
		/// empty IDFOutput.
		/// </summary>
		public void Reset()
		{
			Location = -1; _output = null;
		}
		#endregion
		#region Public Properties
		public double StormDurationMinutes
		{
			get;
			set;
		}
		public ARIValues ARI { get; set; }
		/// <summary>
		/// Position in FC4UrbanCentre.Instance.List; -1 means no location has been chosen.
		/// </summary>
		public int Location { get; set; } = -1;
		public double CatchmentArea { get; set; }
		IDFOutput _output;
		/// <summary>
		/// Created on first read when nothing is held, so this getter does not return null, unlike
		/// the IIDFCalculator.Output getter.
		/// </summary>
		public IDFOutput Output { get { if (_output == null) _output = new IDFOutput(_includeArealReductionFactor); return _output; } }
		#endregion

		#region Public Methods
		/// <summary>
		/// Find applies the station correction and throws unless exactly one record matches; the
		/// index comes from the found instance, so it refers to the current table.
		/// </summary>
		public void SetLocation(string state, string location)
		{
			var urbanLocation = FC4UrbanCentre.Instance;
			var _location = urbanLocation.Find(state, StationCorrection.CorrectionToLocation(location));
			this.Location = urbanLocation.GetIndex(_location);
		}

		/// <summary>
		/// Precalculate the constants. Return <see cref="Output"/>.
		/// </summary>
		/// <returns></returns>
		public IDFOutput PrecalcFactors()
		{
			// Error checking...
			if (double.IsNaN(StormDurationMinutes))
				throw new ArgumentNullException("Storm Duration");
			// Checked against the table as it is now, since Load can replace it with one of a
			// different size.
			if (Location < 0 || Location >= FC4UrbanCentre.Instance.List.Count)
				throw new ArgumentOutOfRangeException("Location");

			// Warm up the results....

			this._output = new IDFOutput(_includeArealReductionFactor);
			// A new output is always started, which discards any coefficients edited on the
			// previous one; an ARI missing from the record's coef throws KeyNotFoundException.
			var row = FC4UrbanCentre.Instance.List[Location];

			this.Output.λ = row.coef[ARI].λ; 
			this.Output.K = row.coef[ARI].K; 
			this.Output.θ = row.coef[ARI].θ; 
			this.Output.ƞ = row.coef[ARI].ƞ;
			this.Output.CCF = row.coef[ARI].CCF;

			// The factor is stored whatever includeArealReduction was set to; that flag is only
			// handed to the IDFOutput constructor.
			var arr = new ArealReductionFactor();
			arr.State = FC4UrbanCentre.Instance.List[Location].State;
			arr.StormDuration = StormDurationHour;
			arr.CatchmentArea = CatchmentArea;

			this.Output.ArealReductionFactor = arr.Calculate();
            return this.Output;
		}
		/// <summary>
		/// Every formula in this class works in hours, so 90 minutes becomes 1.5.
		/// </summary>
		double StormDurationHour { get { return StormDurationMinutes / 60.0; } }

		public void RainfallIntensity(IDFOutput intermediate)
		{
			if (intermediate == null)
				PrecalcFactors();
			else
				this._output = intermediate;

			calculate();
		}

		/// <summary>
		/// With customizeCoefficients set and no output passed, an output held from before is
		/// reused, keeping any edited coefficients; it is rebuilt only when none is held.
		/// </summary>
		public void RainfallIntensity(IDFOutput intermediate, bool customizeCoefficients)
        {
			if (intermediate == null)
			{
				if (customizeCoefficients)
				{
					if (_output == null)
						PrecalcFactors();
				}
				else
					PrecalcFactors();
			}
			else
				this._output = intermediate;

			this.calculate();
		}

		/// <summary>
		/// Intensity = CCF × λ × ARI^K / (D + θ)^ƞ, with D in hours and ARI taken as its integer
		/// value; CCF counts as 1 unless CCFEnum.Include is set. With λ = 60, K = 0.2, θ = 0.5, ƞ =
		/// 0.8, an ARI value of 10 and D = 2, this gives 60 × 1.585 / 2.5^0.8 ≈ 45.7, and the depth
		/// is 45.7 × 2 ≈ 91.4.
		/// </summary>
		private void calculate()
		{
			var ccfFactor = this._ccfEnum == CCFEnum.Include ? _output.CCF : 1.00;
			var _avgRainfallIntensity = ccfFactor * _output.λ * Math.Pow((int)ARI, _output.K) / (Math.Pow(StormDurationHour + _output.θ, _output.ƞ));
			_output.AvgRainfallIntensity = _avgRainfallIntensity;
			
			_output.AvgRainfallDepth = _avgRainfallIntensity * StormDurationHour;
		}

		/// <summary>
		/// Reuses the held output if there is one and precalculates otherwise; any exception, such
		/// as an unset location or a NaN storm duration, becomes false.
		/// </summary>
		public bool Analyze()
		{
			try
			{
				RainfallIntensity(_output);
				return true;
			}
			catch
			{
				return false;
			}
		}
		#endregion

		#region IIDFCalculator Custom Members
		public string ErrorMessage => "";

		/// <summary>
		/// Assigning anything that is not an IDFOutput stores null, so the next RainfallIntensity
		/// call precalculates from scratch.
		/// </summary>
		public IIntermediateResult Input
		{
			get => _output;
			set => _output = value as IDFOutput;
		}

		IIDFOutput IIDFCalculator.Output
		{
			get => _output;

			set => _output = value as IDFOutput;
		}
		/// <summary>
		/// Custom implement
		/// </summary>
		public void ResetOutput()
		{
			this._output = null;
		}
		#endregion
		/// <summary>
		/// Goes through Output, so reading this before any calculation creates an empty IDFOutput.
		/// </summary>
		public double EffectiveRainfallIntensity => this.Output.EffectiveRainfallIntensity;
	}
}
