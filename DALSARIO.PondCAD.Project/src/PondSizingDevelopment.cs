/*
 * Computes pond sizing results for a parent OSD project: the PSD from the project's PSD
 * calculator, a table of SSR values over a series of storm durations, the required storage taken
 * from that table's maximum, a primary orifice outlet and a secondary weir outlet. Inputs come
 * from the parent's PostDev, PreDev, PondDetailing and Type calculators, from two IDF calculators
 * owned here, and from ParaOSD. Call order matters. CalculateSSR must fill SSRList and MaxSSRIndex
 * before CalculateRequiredStorage runs, and CalculcatePriOutLet_Ho sets the head the primary
 * outlet uses. Overflow always pairs the latest secondary discharge with the latest primary
 * discharge. Serialization writes version 4 as the version-2, 3 and 4 blocks in sequence.
 */
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.PondCAD.Engine.OSD;
using DALSARIO.Utilities.Interface;

using System;
using System.Collections.Generic;
using System.IO;

namespace DALSARIO.PondCAD.Project
{
    /// <summary>
    /// Pond Sizing Develpoment
    /// </summary>
    public class PondSizingDevelopment : IMESSerialize, IMESCopy<PondSizingDevelopment>
    {
        /// <summary>
        /// Must be set: the calculations read its PostDev, PreDev, Type, PondDetailing, PondSizing,
        /// State or Location.
        /// </summary>
        private IOSDProject _parent = null;


        /// <summary>
        /// Only its SwinburneSSRComputation setting is read, to pick the discharge passed into each
        /// SSR row.
        /// </summary>
        private readonly ParaOSD osdParam;

        /// <summary>
        /// -1 means no SSR table has produced a maximum; CalculateSSR sets it, and
        /// CalculateRequiredStorage does nothing while it is -1.
        /// </summary>
        public int MaxSSRIndex { get; private set; } = -1;


        public PondSizingDevelopment(IOSDProject parent, ParaOSD osdParam)
        {
            _parent = parent;

            this.osdParam = osdParam;

            // Input defaults: SSR at the ten-year ARI, tcs of 5, one orifice of diameter 100
            // (diameters are divided by 1000 wherever used, so millimetres), Cd 0.62 matching
            // DefaultCd for that diameter, and a fifty-year ARI for the secondary outlet.
            SSR_ARI = ARIValues.TenYears;

            tcs = 5;

            PriOutlet_OrificeDia = 100;
            PriOutlet_OrificeCount = 1;
            // Ho starts at 0 until CalculcatePriOutLet_Ho runs; with Ho at 0,
            // EstimateSizeofOrifice reports no orifices.
            PriOutlet_Ho = 0.0;
            PriOutlet_H = 0.3;
            PriOutlet_Cd = 0.6200;

            SecOutlet_ARI = ARIValues.FiftyYears;
            SecOutlet_Cbcw = 1.7;
            SecOutlet_H = 0.2;
            SecOutlet_BaseWeir = 1.0;

            // Reset runs last, so the outputs start as NaN or null rather than as defaults.
            Reset();
        }
        public void Reset()
        {
            PSD_a = double.NaN;
            PSD_b = double.NaN;
            PriOutlet_Ao = double.NaN;
            PriOutlet_Do = double.NaN;


            // While SecOutlet_SSR is null, the QSecondary and Qoverflow setters only update their
            // backing fields.
            SecOutlet_SSR = null;
            SecOutlet_IDF = null;
        }

        /// <summary>
        /// Maps a row index to a custom rainfall intensity. An entry overrides the IDF intensity
        /// for that row in CalculateSSR, and null means no overrides. It is saved in the version-2
        /// block.
        /// </summary>
        public Dictionary<int, double> ssrRI = null;
        /// <summary>
        /// Static and never changed here. Static initializers run before instance field
        /// initializers, so both IDF calculators below see false at construction.
        /// </summary>
        private static bool _includeArealReductor = false;

        protected double runoffCImpv;
        protected double runoffCPerv;
        protected bool runoffCImpvCustom = false;
        protected bool runoffCPervCustom = false;

        public bool IsCustomRunoffCoeff_Impv
        {
            get
            {
                return runoffCImpvCustom;
            }
            set
            {
                runoffCImpvCustom = value;
            }
        }

        public bool IsCustomRunoffCoeff_Pre
        {
            get
            {
                return runoffCPervCustom;
            }
            set
            {
                runoffCPervCustom = value;
            }
        }

        /// <summary>
        /// Clears each runoff coefficient to NaN only when its custom flag is off, so user-entered
        /// coefficients survive.
        /// </summary>
        public void ResetOutput()
        {
            if (!IsCustomRunoffCoeff_Impv)
            {
                runoffCImpv = double.NaN;
            }

            if (!IsCustomRunoffCoeff_Pre)
            {
                runoffCPerv = double.NaN;
            }
        }

        /// <summary>
        /// Each family selects an interpolator: Rural uses SoilCondition and Urban uses TypeOfLand,
        /// with the matching graph-type integer cast to that family's graph enum. Any other value
        /// leaves the coefficient unchanged.
        /// </summary>
        public RCCValues RCCImpv { get; set; }
        public RCCValues RCCPerv { get; set; }
        /// <summary>
        /// Type of Impervious Graph
        /// </summary>
        public int RCCGraphTypeImp { get; set; } = 0;
        /// <summary>
        /// Type of Pervious Graph
        /// </summary>
        public int RCCGraphTypePerv { get; set; } = 0;

        /// <summary>
        /// Idf calculator for SSR computation
        /// </summary>
        IDFCalculator idfCalc = new IDFCalculator(_includeArealReductor);

        /// <summary>
        /// A separate IDF calculator for the secondary outlet, so its ARI and duration never
        /// overwrite those set on idfCalc for the SSR table.
        /// </summary>
        IDFCalculator idfCalcForPondSizing = new IDFCalculator(_includeArealReductor);

        /// <summary>
        /// Update location of Idf calculator
        /// </summary>
        public void updateIDFCalc()
        {
            // Neither calculation sets location itself, so this must be called whenever the
            // parent's State or Location changes; both calculators get the same pair.
            idfCalc.SetLocation(_parent.State, _parent.Location);
            idfCalcForPondSizing.SetLocation(_parent.State, _parent.Location);
        }

        public void ResetSSRRainfallIntensity()
        {
            // Drops every custom intensity at once; CalculateSSR then uses the IDF values for all
            // rows.
            ssrRI = null;
        }
        /// <summary>
        /// RCC Value for Impervious catchment area 
        /// </summary>
        public double SecOutlet_Impervious { get; set; }
        /// <summary>
        /// RCC Value for Pervious catchment area 
        /// </summary>
        public double SecOutlet_Pervious { get; set; }

        /// <summary>
        /// Uses this object's RCCImpv and graph type with the post-development rainfall intensity;
        /// CalculateSecondaryOutlet later reads the result through the parent's PondSizing.
        /// </summary>
        public void CalcImpreRunoffCoefficient()
        {
            if (RCCValues.Rural == RCCImpv)
            {
                SecOutlet_Impervious = RCCInterpolator.Instance.SoilCondition((SoilConditionGraphType)RCCGraphTypeImp, _parent.PostDev.RainfallIntensity);
            }
            else if (RCCValues.Urban == RCCImpv)
            {
                SecOutlet_Impervious = RCCInterpolator.Instance.TypeOfLand((TypeOfLandGraphType)RCCGraphTypeImp, _parent.PostDev.RainfallIntensity);
            }
        }
        /// <summary>
        /// Same as the impervious version but for the pervious area, filling SecOutlet_Pervious.
        /// </summary>
        public void CalcPreRunoffCoefficient()
        {
            if (RCCValues.Rural == RCCPerv)
            {
                SecOutlet_Pervious = RCCInterpolator.Instance.SoilCondition((SoilConditionGraphType)RCCGraphTypePerv, _parent.PostDev.RainfallIntensity);
            }
            else if (RCCValues.Urban == RCCPerv)
            {
                SecOutlet_Pervious = RCCInterpolator.Instance.TypeOfLand((TypeOfLandGraphType)RCCGraphTypePerv, _parent.PostDev.RainfallIntensity);
            }
        }

        /// <summary>
        /// Creates the dictionary on first use and overwrites any existing value for the row.
        /// </summary>
        public void SetSSRRainfallIntensity(int row, double value)
        {
            if (ssrRI == null)
            {
                ssrRI = new Dictionary<int, double>();
            }

            if (ssrRI.ContainsKey(row))
            {
                ssrRI[row] = value;
            }
            else
            {
                ssrRI.Add(row, value);
            }
        }

        /// <summary>
        /// Returns false with NaN when no dictionary exists; otherwise TryGetValue decides, and a
        /// missing row gives false with 0.
        /// </summary>
        public bool GetSSRCustomRainfallIntensity(int row, out double value)
        {
            value = double.NaN;

            if (ssrRI == null)
                return false;

            return ssrRI.TryGetValue(row, out value);
        }

        public double CalculatePSD()
        {
            // Fails fast with NullReferenceException when the project type or its PSD calculator
            // is missing.
            if (_parent.Type == null || _parent.Type.PSDCalc == null)
                throw new NullReferenceException("PSD Calculator is not initialized!");

            // The calculator is fed the post-development time of concentration, tcs, and both
            // discharges. a and b are read from it only after Calculate, so they belong to this
            // call.
            PSD = _parent.Type.PSDCalc.Calculate(_parent.PostDev.TimeOfConcentration, tcs, _parent.PostDev.Discharge, _parent.PreDev.Discharge);

            PSD_a = _parent.Type.PSDCalc.a;
            PSD_b = _parent.Type.PSDCalc.b;

            return PSD;
        }

        /// <summary>
        /// Thin wrapper over the project's SSR calculator; c, d and Q are read after Calculate, so
        /// they match the returned value.
        /// </summary>
        public double CalculateSSR(double psd, double sumCA, double I, double td, out double c, out double d, out double Q)
        {
            if (_parent.Type == null || _parent.Type.SSRCalc == null)
                throw new NullReferenceException("SSR Calculator is not initialized!");

            var ssr = _parent.Type.SSRCalc.Calculate(psd, sumCA, I, td);

            c = _parent.Type.SSRCalc.c;
            d = _parent.Type.SSRCalc.d;
            Q = _parent.Type.SSRCalc.Q;

            return ssr;

        }

        /// <summary>
        /// Builds count rows with storm durations of interval, 2 × interval and so on; interval 5
        /// and count 4 give 5, 10, 15 and 20. Each row gets an intensity, runoff coefficients at
        /// that intensity, sumCA, a chosen discharge and its SSR, and the row with the largest SSR
        /// is remembered. With count 0, the list is empty and maxValue is -1.
        /// </summary>
        public SSROutput[] CalculateSSR(int interval, int count, double additionalFactor, out int maxValue)
        {
            // Cleared so a required storage from an earlier table does not survive;
            // CalculateRequiredStorage sets it again.
            RequiredSSR = double.NaN;

            SSROutput[] list = new SSROutput[count];

            //-Post-Development Flow Rate (l/s)
            var psd_1 = UnitConverter.FromM3ToL(this.CalculatePSD());

            //-Rainfall
            idfCalc.TwoP24h = _parent.PostDev.RainfallDepth;
            // PSD is computed once before the loop and converted from m3 to litres, so every row
            // shares it. ARI and rainfall depth are also fixed, and only the duration changes per
            // row.
            idfCalc.ARI = SSR_ARI;

            // Starts at Double.MinValue so the first real SSR becomes the maximum. A NaN SSR never
            // compares greater, so if every row is NaN the index stays -1.
            double maxValue2 = Double.MinValue;
            int index = -1;

            double responseIntensity;

            double td = interval;

            for (int i = 0; i < count; i++)
            {
                list[i] = new SSROutput()
                {
                    td = td,
                    PSD = psd_1,
                    Qpre70 = UnitConverter.FromM3ToL(_parent.PreDev.Discharge) * 0.7,
                    A1 = _parent.PostDev.ImperviousCatchmentArea,
                    A2 = _parent.PostDev.PerviousCatchmentArea
                };

                //IDF
                idfCalc.StormDurationMinutes = td;
                // Run after the duration is set, so Output holds this row's intensity.
                idfCalc.RainfallIntensity(null);

                var I = idfCalc.Output.AvgRainfallIntensity;
                // Overrides are keyed by row index, not duration: an entry of 120 for row 2
                // replaces the third row's intensity with 120, whatever its td.
                if (this.GetSSRCustomRainfallIntensity(i, out responseIntensity))
                {
                    I = responseIntensity;
                }

                list[i].I = I;

                //RCC
                var c1 = 0.0;
                var c2 = 0.0;

                // These coefficients follow the PostDev RCC settings, not this object's RCCImpv
                // and RCCPerv, and are evaluated at the row's intensity; a family other than Rural
                // or Urban leaves 0.
                if (RCCValues.Rural == _parent.PostDev.RCCImpv)
                {
                    c1 = RCCInterpolator.Instance.SoilCondition((SoilConditionGraphType)_parent.PostDev.RCCGraphTypeImp, I);
                }
                else if (_parent.PostDev.RCCImpv == RCCValues.Urban)
                {
                    c1 = RCCInterpolator.Instance.TypeOfLand((TypeOfLandGraphType)_parent.PostDev.RCCGraphTypeImp, I);
                }

                if (RCCValues.Rural == _parent.PostDev.RCCPerv)
                {
                    c2 = RCCInterpolator.Instance.SoilCondition((SoilConditionGraphType)_parent.PostDev.RCCGraphTypePerv, I);
                }
                else if (_parent.PostDev.RCCPerv == RCCValues.Urban)
                {
                    c2 = RCCInterpolator.Instance.TypeOfLand((TypeOfLandGraphType)_parent.PostDev.RCCGraphTypePerv, I);
                }

                list[i].C1 = c1;
                list[i].C2 = c2;

                // Example: c1 0.9 on an impervious area of 0.5 and c2 0.3 on a pervious area of
                // 0.2 give 0.45 + 0.06 = 0.51.
                var sumCA = c1 * _parent.PostDev.ImperviousCatchmentArea + c2 * _parent.PostDev.PerviousCatchmentArea;

                //-Discharge Rate
                double c, d, Q;
                double psd = psd_1;
                // UsePSD keeps the PSD, UseQPre uses 70% of the pre-development discharge in
                // litres, and Use70PSD uses 70% of the PSD; with a PSD of 40 the last gives 28.
                // Any other setting keeps the PSD.
                switch (osdParam.SwinburneSSRComputation)
                {
                    case OSDSwinburneSSRComputation.UsePSD:
                        psd = psd_1;
                        break;
                    case OSDSwinburneSSRComputation.UseQPre:
                        psd = UnitConverter.FromM3ToL(_parent.PreDev.Discharge) * 0.7;
                        break;
                    case OSDSwinburneSSRComputation.Use70PSD:
                        psd = psd_1 * 0.7;
                        break;
                }

                var ssr = this.CalculateSSR(psd, sumCA, I, td, out c, out d, out Q);

                list[i].c = c;
                list[i].d = d;
                list[i].Qd = Q;
                list[i].SSR = ssr;

                // Strictly greater, so ties keep the earliest row.
                if (maxValue2 < ssr)
                {
                    maxValue2 = ssr;
                    index = i;
                }

                 td = td + interval;
            }

            SSRList = list;

            // Stored for CalculateRequiredStorage and also returned to the caller.
            MaxSSRIndex = maxValue = index;

            return list;
        }

        /// <summary>
        /// Calculate Required Storage
        /// </summary>
        /// <param name="additionalFactor">Additional Factor.</param>
        public void CalculateRequiredStorage(double additionalFactor)
        {
            // Needs a prior CalculateSSR; otherwise nothing changes. The maximum row's SSR is
            // scaled by the factor, e.g. 30 × 1.2 = 36.
            if (SSRList != null && MaxSSRIndex > -1)
            {
                SSROutput ssr = SSRList[MaxSSRIndex];
                RequiredSSR = ssr.SSR * additionalFactor;
            }
        }

        public void CalculcatePriOutLet_Ho()
        {
            // Ho is the pond depth for the detailing type, minus H, minus half the orifice
            // diameter in metres: depth 0.6, H 0.3 and diameter 100 give 0.6 − 0.3 − 0.05 = 0.25.
            var d = _parent.PondDetailing.PondDepth;

            PriOutlet_Ho = d - PriOutlet_H - (0.5 * (double)((double)PriOutlet_OrificeDia / 1000));
        }

        /// <summary>
        /// Order matters: Cd is reset before the discharge uses it, and overflow pairs this
        /// QprimaryOutlet with whatever QSecondary currently holds.
        /// </summary>
        public void CalculatePrimaryOutlet()
        {
            this.EstimateSizeofOrifice();
            this.CalcSizeofOrifice();
            this.CalcQPrimaryOutlet();
            this.CalcQOverflow();
        }

        public void EstimateSizeofOrifice()
        {
            var calc = new DALSARIO.PondCAD.Engine.OSD.OutletCalculator();

            //Cd
            var cd = this.DefaultCd();
            // Overwrites any Cd entered by the user with the diameter default each time the
            // primary outlet is calculated.
            this.PriOutlet_Cd = cd;

            var ho = PriOutlet_Ho;
            var dP = PriOutlet_OrificeDia;

            // The count is Ho divided by the diameter in metres, rounded up: Ho 0.25 with diameter
            // 100 gives 2.5, so 3. A head of zero or less gives 0.
            if (ho > 0)
            {
                var estimatedNumOfOrifice = ho / (dP / 1000d);
                estimatedNumOfOrifice = Math.Ceiling(estimatedNumOfOrifice);
                EstimatedNumOfOrifice = (int)estimatedNumOfOrifice;
            }
            else
            {
                EstimatedNumOfOrifice = 0;
            }
        }

        public double DefaultCd()
        {
            // Diameters of 50 and above get 0.62; smaller ones get 0.6.
            if (this.PriOutlet_OrificeDia >= 50)
            {
                return 0.62;
            }
            return 0.6;
        }

        public void CalcSizeofOrifice()
        {
            // Circle area times count: one orifice of diameter 100 gives π × 0.01 / 4 ≈ 0.00785,
            // the same value PriOutlet_OrificeArea computes.
            var sizeOfOrifice = Math.PI * (Math.Pow(((double)PriOutlet_OrificeDia / 1000), 2) / 4 * PriOutlet_OrificeCount);

            this.SizeOfOrifice = sizeOfOrifice;
        }

        public void CalcQPrimaryOutlet()
        {
            var calc = new QPrimaryOutletCalculator();
            var value = calc.getQPrimaryOutlet(this.PriOutlet_Cd, this.PriOutlet_OrificeArea, this.PriOutlet_Ho);

            // Stored scaled by 1000; CalcQOverflow divides it back before subtracting it from
            // QSecondary.
            this.QprimaryOutlet = value * 1000;
        }

        private void CalcQOverflow()
        {
            // Example: QSecondary 0.12 and QprimaryOutlet 20 give 0.12 − 0.02 = 0.10. The result
            // goes negative when the primary outlet exceeds the secondary discharge.
            this.Qoverflow = this.QSecondary - (this.QprimaryOutlet/1000);
        }


        public void CalculateSecondaryOutlet()
        {
            // Uses its own IDF calculator at SecOutlet_ARI, with the post-development time of
            // concentration as duration. Analyze runs only after all three inputs are set, and
            // Output is read after it.
            this.idfCalcForPondSizing.ARI = this.SecOutlet_ARI;
            this.idfCalcForPondSizing.StormDurationMinutes = this._parent.PostDev.TimeOfConcentration;
            this.idfCalcForPondSizing.TwoP24h = this._parent.PostDev.RainfallDepth;

            this.idfCalcForPondSizing.PrecalcFactors();
            this.idfCalcForPondSizing.Analyze();

            this.SecOutlet_IDF = new IDFOutput(this.idfCalcForPondSizing.Output, _includeArealReductor);

            var calc = new OutletCalculator();

            // A fresh SSROutput is created before QSecondary and Qoverflow are assigned, so their
            // setters mirror both values into it as Qd and Qoverflow.
            this.SecOutlet_SSR = new SSROutput();
            this.SecOutlet_SSR.td = this._parent.PostDev.TimeOfConcentration;
            this.SecOutlet_SSR.I = SecOutlet_IDF.AvgRainfallIntensity;
            // The coefficients come through the parent's PondSizing, as filled by
            // CalcImpreRunoffCoefficient and CalcPreRunoffCoefficient.
            this.SecOutlet_SSR.C1 = this._parent.PondSizing.SecOutlet_Impervious;
            this.SecOutlet_SSR.A1 = this._parent.PostDev.ImperviousCatchmentArea;
            this.SecOutlet_SSR.C2 = this._parent.PondSizing.SecOutlet_Pervious;
            this.SecOutlet_SSR.A2 = this._parent.PostDev.PerviousCatchmentArea;

            IDischargeCalculator calc2 = new DischargeCalculator();
            QSecondary = calc2.GetDischarge(SecOutlet_IDF.AvgRainfallIntensity, SecOutlet_SSR.C1, this._parent.PostDev.ImperviousCatchmentArea, SecOutlet_SSR.C2, this._parent.PostDev.PerviousCatchmentArea);

            // Overflow uses the new QSecondary and the current QprimaryOutlet, which stays at its
            // default of 0 until the primary outlet has been calculated.
            CalcQOverflow();

            var calc3 = new QSecondaryOutletCapacityCalculator();
            // Weir capacity from Cbcw, base weir and H, stored both on the SSR output and on this
            // object.
            var value = calc3.getDischarge(SecOutlet_Cbcw, SecOutlet_BaseWeir, SecOutlet_H);

            SecOutlet_SSR.QsecondaryOutletCapacity = value;
            QsecondaryOutletCapacity = value;
        }

        /// <summary>
        /// Chec if able to enter Input data
        /// </summary>
        public bool InputEnabled
        {
            get;set;
        }

        /// <summary>
        /// Length of Storm Duration
        /// </summary>
        public double tcs
        {
            get;
            set;
        }

        /// <summary>
        /// ARI Values for SSR Computation
        /// Average Recurrence Interval (ARI) y <br/>
        /// 1, 2, 3, 5, 10, 20, 50
        /// </summary>
        public ARIValues SSR_ARI
        {
            get;
            set;
        }

        /// <summary>
        /// Pri Outlet Orifice Diameter
        /// </summary>
        public int PriOutlet_OrificeDia
        {
            get;
            set;
        }

        /// <summary>
        /// Pri Outlet Orifice Area
        /// </summary>
        public double PriOutlet_OrificeArea
        {
            get 
            {
                // Derived from diameter and count on every read: two orifices of diameter 100 give
                // 2 × 0.05² × π ≈ 0.0157.
                return this.PriOutlet_OrificeCount * Math.Pow(PriOutlet_OrificeDia / 2000d, 2) * Math.PI; 
            }
        }

        /// <summary>
        /// Pri Outlet Orifice Count
        /// </summary>
        public int PriOutlet_OrificeCount
        {
            get;
            set;
        }

        /// <summary>
        /// Pri Outlet Ho
        /// </summary>
        public double PriOutlet_Ho
        {
            // Set by the constructor and CalculcatePriOutLet_Ho. It is not serialized, so loading
            // leaves whatever value the object already held.
            get; private set;
        }

        /// <summary>
        /// Pri Outlet H
        /// </summary>
        public double PriOutlet_H
        {
            get;
            set;
        }

        /// <summary>
        /// Pri Outlet Cd
        /// </summary>
        public double PriOutlet_Cd
        {
            get;
            set;
        }

        /// <summary>
        /// Q Primary Outlet
        /// </summary>
        public double QprimaryOutlet
        {
            get; set;
        }

        /// <summary>
        /// ARI Values for Secondary Outlet
        /// Average Recurrence Interval (ARI) y <br/>
        /// 1, 2, 3, 5, 10, 20, 50
        /// </summary>
        public ARIValues SecOutlet_ARI
        {
            get;
            set;
        }

        /// <summary>
        /// Sec Outlet Cbcw
        /// </summary>
        public double SecOutlet_Cbcw
        {
            get;
            set;
        }

        /// <summary>
        /// Sec Outlet H
        /// </summary>
        public double SecOutlet_H
        {
            get;
            set;
        }

        #region Output
        /// <summary>
        /// Gets the PSD_a property from Power Function. <br/>
        /// Power Function PSD = aT^b;
        /// </summary>
        public double PSD_a
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the PSD_b property from Power Function. <br/>
        /// Power Function PSD = aT^b;
        /// </summary>
        public double PSD_b
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the Ao property
        /// </summary>
        public double PriOutlet_Ao
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the Do property
        /// </summary>
        public double PriOutlet_Do
        {
            get;
            internal set;
        }

        /// <summary>
        /// Estimate number of Orifice
        /// </summary>
        public int EstimatedNumOfOrifice
        {
            get;
            internal set;
        }

        /// <summary>
        /// Size Of Orifice
        /// </summary>
        public double SizeOfOrifice
        {
            get;
            internal set;
        }

        /// <summary>
        /// IDF Output of Secondary Outlet
        /// </summary>
        public IDFOutput SecOutlet_IDF
        {
            get;
            internal set;
        }

        /// <summary>
        /// SSR Output of Secondary Outlet
        /// </summary>
        public SSROutput SecOutlet_SSR
        {
            get;
            internal set;
        }

        public double SecOutlet_BaseWeir { get; set; }

        /// <summary>
        /// Secondary outlet discharge
        /// </summary>
        public double QSecondary 
        { 
            get 
            {
                return this._qSecondary;
            }
            // Setting it also updates Qd on the secondary SSR output when one exists.
            set
            {
                this._qSecondary = value;
                if (this.SecOutlet_SSR != null)
                {
                    this.SecOutlet_SSR.Qd = value;
                }
            }
        }

        /// <summary>
        /// Both start at 0, so an overflow computed before any secondary calculation is 0 minus the
        /// primary discharge.
        /// </summary>
        private double _qSecondary = 0;
        private double _qOverflow = 0;

        /// <summary>
        /// Overflow
        /// </summary>
        public double Qoverflow 
        { 
            get
            {
                return this._qOverflow;
            }
            // Mirrors the value into the secondary SSR output's Qoverflow when one exists.
            set
            {
                this._qOverflow = value;
                if (this.SecOutlet_SSR != null)
                {
                    this.SecOutlet_SSR.Qoverflow = value;
                }
            }
        }

        /// <summary>
        /// Q Secondary Outlet Capacity
        /// </summary>
        public double QsecondaryOutletCapacity
        {
            get;
            set;
        }

        /// <summary>
        /// Post-Development Flow Rate
        /// </summary>
        public double PSD
        {
            get;
            internal set;
        }

        /// <summary>
        /// Required Storage after compution
        /// </summary>
        public double RequiredSSR
        {
            get;
            internal set;
        }

        /// <summary>
        /// SSR values 
        /// </summary>
        public SSROutput[] SSRList
        {
            get;
            private set;
        }
        #endregion
        #region Serialize

        public void Serialize(BinaryWriter writer)
        {
            // Always writes version 4 as the version-2, 3 and 4 blocks in order. DeserializeVer4
            // reads them in the same order by chaining down to DeserializeVer2.
            int version = 4;
            writer.Write(version);

            SerializeVer2(writer);
            SerializeVer3(writer);
            SerializeVer4(writer);
        }

        // Version 4
        private void SerializeVer4(BinaryWriter writer)
        {
            writer.Write(this.RCCGraphTypeImp);
            writer.Write(this.RCCGraphTypePerv);
            // Pervious flag before impervious; DeserializeVer4 reads them in this order.
            writer.Write(this.IsCustomRunoffCoeff_Pre);
            writer.Write(this.IsCustomRunoffCoeff_Impv);
        }

        // Version 3
        private void SerializeVer3(BinaryWriter writer)
        {
            // Version 3 adds the two secondary runoff coefficients after the version-2 block.
            writer.Write(SecOutlet_Impervious);
            writer.Write(SecOutlet_Pervious);
        }

        // Version 2
        private void SerializeVer2(BinaryWriter writer)
        {
            writer.Write(tcs);
            writer.Write((int)SSR_ARI);
            writer.Write(PriOutlet_OrificeDia);
            writer.Write(PriOutlet_OrificeCount);
            writer.Write(PriOutlet_H);
            writer.Write(PriOutlet_Cd);
            writer.Write((int)SecOutlet_ARI);
            writer.Write(SecOutlet_Cbcw);
            writer.Write(SecOutlet_H);
            writer.Write(SecOutlet_BaseWeir);

            // Version 3.4.0.130507
            PondSerializerHelper.Serialize(writer, this.ssrRI);

            // Follows the custom intensity dictionary, which DeserializeVer2 reads back with
            // DeserializeDictionary.
            writer.Write(this.InputEnabled);
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();

            // An unknown version reads nothing beyond the version number and leaves all values
            // unchanged.
            switch (version)
            {

                case 1:
                    DeserializeVer1(reader);
                    break;
                case 2:
                    DeserializeVer2(reader);
                    break;
                case 3:
                    DeserializeVer3(reader);
                    break;
                case 4:
                    DeserializeVer4(reader);
                    break;
            }
        }

        private void DeserializeVer4(BinaryReader reader)
        {
            DeserializeVer3(reader);

            RCCGraphTypeImp = reader.ReadInt32();
            RCCGraphTypePerv = reader.ReadInt32();
            IsCustomRunoffCoeff_Pre = reader.ReadBoolean();
            IsCustomRunoffCoeff_Impv = reader.ReadBoolean();
        }

        private void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer2(reader);

            SecOutlet_Impervious = reader.ReadDouble();
            SecOutlet_Pervious = reader.ReadDouble();
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            // Reads must match SerializeVer2 exactly, since the stream carries no field markers.
            tcs = reader.ReadDouble();

            SSR_ARI = (ARIValues)reader.ReadInt32();

            PriOutlet_OrificeDia = reader.ReadInt32();
            PriOutlet_OrificeCount = reader.ReadInt32();
            PriOutlet_H = reader.ReadDouble();
            PriOutlet_Cd = reader.ReadDouble();

            SecOutlet_ARI = (ARIValues)reader.ReadInt32();
            SecOutlet_Cbcw = reader.ReadDouble();
            SecOutlet_H = reader.ReadDouble();
            SecOutlet_BaseWeir = reader.ReadDouble();

            ssrRI = PondSerializerHelper.DeserializeDictionary(reader);

            this.InputEnabled = reader.ReadBoolean();
        }

        // Version 1
        private void DeserializeVer1(BinaryReader reader)
        {
            // A version-1 stream holds only outputs; inputs keep the constructor defaults.
            PSD = reader.ReadDouble();
            PSD_a = reader.ReadDouble();
            PSD_b = reader.ReadDouble();
            PriOutlet_Ao = reader.ReadDouble();
            PriOutlet_Do = reader.ReadDouble();
            EstimatedNumOfOrifice = reader.ReadInt32();
            SizeOfOrifice = reader.ReadDouble();
            SecOutlet_BaseWeir = reader.ReadDouble();
            RequiredSSR = reader.ReadDouble();
        }

        public void CopyTo(PondSizingDevelopment target)
        {
            // Both copy directions use the same Copy.CopyObject helper with source and target
            // swapped.
            Copy.CopyObject<PondSizingDevelopment>(this, target);
        }

        public void CopyFrom(PondSizingDevelopment source)
        {
            Copy.CopyObject<PondSizingDevelopment>(source, this);
        }

        #endregion
    }
}
