/*
 * Holds the pond sizing inputs for on-site detention and runs the sizing steps: site discharge
 * (PSD), storage requirement (SSR) over a series of storm durations, primary orifice outlet,
 * secondary weir outlet and overflow. Every step reads from the parent project: the pre and post
 * development catchments, the pond depth and the project type's PSD and SSR calculators. The
 * duration sweep calls CalculatePSD itself and records the worst duration.
 * CalculateRequiredStorage depends on that record, so the sweep must run first. Overflow combines
 * the secondary discharge with the primary outlet flow, so it is only complete after both outlet
 * methods have run. Inputs persist through a versioned binary format, while results are
 * recomputed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.Converter;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using DALSARIO.PondCAD.Engine.OSD;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Project
{
    public class PondSizingDevelopment_MSMA2 : IMESSerialize, IMESCopy<PondSizingDevelopment_MSMA2>
    {
        private IOSDProject_MSMA2 _parent;
        readonly ParaOSD osdParam;
        /// <summary>
        /// Custom rainfall intensities keyed by row index of the SSR sweep; null means no
        /// overrides, and the dictionary is created on the first set.
        /// </summary>
        public Dictionary<int, double> ssrRI;
        private ARIValues ari;
        /// <summary>
        /// Static, so every instance shares the value; it is passed to each IDFCalculator built
        /// here.
        /// </summary>
        static bool _includeArealReductor = false;
        private double _qSecondary;
        private double _qOverflow;
        static CCFEnum _includeCCF = CCFEnum.NotInclude;

        public PondSizingDevelopment_MSMA2(IOSDProject_MSMA2 parent, ParaOSD osdParam)
        {
            _parent = parent;
            this.osdParam = osdParam;
            // Defaults: 10-year ARI for the storage sweep, tcs of 5, one 100 mm orifice with Cd
            // 0.62 (the DefaultCd value for 50 mm and larger), and a 50-year secondary outlet.
            SSR_ARI = ARIValues.TenYears;
            tcs = 5;
            PriOutlet_OrificeDia = 100;
            PriOutlet_OrificeCount = 1;
            PriOutlet_Ho = 0;
            PriOutlet_H = 0.3;
            PriOutlet_Cd = 0.62;
            // SecOutletIDFCoefficient is still null here, so the setter's ResetCoefficients loads
            // nothing during construction.
            SecOutlet_ARI = ARIValues.FiftyYears;
            SecOutlet_Cbcw = 1.7;
            SecOutlet_H = 0.2;
            SecOutlet_BaseWeir = 1;
            SecOutletIDFCoefficient = new IDFCoefficient();
            Reset();
        }

        /// <summary>
        /// Clears only the PSD factors, orifice area and secondary outlet results; PSD, SSRList and
        /// the flows keep their values.
        /// </summary>
        public void Reset()
        {
            PSD_a = Double.NaN;
            PSD_b = Double.NaN;
            PriOutlet_Ao = Double.NaN;

            SecOutlet_SSR = null;
            SecOutlet_IDF = null;
        }

        public void updateIDFCalc()
        {

        }

        /// <summary>
        /// Stays -1 until a sweep finds a maximum.
        /// </summary>
        public int MaxSSRIndex { get; private set; } = -1;

        public void ResetSSRRainfallIntensity()
        {
            ssrRI = null;
        }

        public void SetSSRRainfallIntensity(int row, double value)
        {
            if (ssrRI == null)
            {
                ssrRI = new Dictionary<int, double>();
            }

            // Setting a row again replaces its earlier value.
            if (ssrRI.ContainsKey(row))
            {
                ssrRI[row] = value;
            }
            else
            {
                ssrRI.Add(row, value);
            }
        }

        public bool GetSSRCustomRainfallIntensity(int row, out double value)
        {
            value = double.NaN;

            if (ssrRI == null)
            {
                return false;
            }

            // On a miss, TryGetValue sets value to 0 rather than NaN, so callers must check the
            // return value.
            return ssrRI.TryGetValue(row, out value);
        }

        /// <summary>
        /// Calculate the site discharge (PSD)
        /// </summary>
        /// <returns>PSD</returns>
        public double CalculatePSD()
        {
            // Fails loudly rather than returning NaN when the project type has no PSD calculator.
            if (_parent.Type == null || _parent.Type.PSDCalc == null)
            {
                throw new NullReferenceException("PSD Calculator is not initialized!");
            }

            // Uses the cached PostDev and PreDev discharges, which are NaN unless CalcDischarge
            // has run on each catchment since its last reset.
            PSD = _parent.Type.PSDCalc.Calculate(_parent.PostDev.TimeOfConcentration, tcs,
                _parent.PostDev.Discharge, _parent.PreDev.Discharge);
            PSD_a = _parent.Type.PSDCalc.a;
            PSD_b = _parent.Type.PSDCalc.b;
            return PSD;
        }

        /// <summary>
        /// Calculate Storage Reservation for Rare Storms
        /// </summary>
        /// <param name="psd">input site discharge (PSD) (in L/s)</param>
        /// <param name="sumCA">__($sum CA)__</param>
        /// <param name="I">_I (in mm/hr)</param>
        /// <param name="td">_td_ time of storm duration (in min)</param>
        /// <param name="Q">Discharge Rate from the pond</param>
        /// <returns>Storage Reservation for Rare Storms (SSR)</returns>
        /// <exception cref="NullReferenceException"></exception>
        public double CalculateSSR(double psd, double sumCA, double I, double td,
            out double c, out double d, out double Q)
        {
            if (_parent.Type == null || _parent.Type.SSRCalc == null)
            {
                throw new NullReferenceException("SSR Calculator is not initialized!");
            }

            double SSR;

            // c, d and Q are read back from the calculator's state after Calculate, so they belong
            // to this call only.
            SSR = _parent.Type.SSRCalc.Calculate(psd, sumCA, I, td);
            c = _parent.Type.SSRCalc.c;
            d = _parent.Type.SSRCalc.d;
            Q = _parent.Type.SSRCalc.Q;

            return SSR;
        }

        /// <summary>
        /// Calculate the SSR for a series of storm durations
        /// </summary>
        /// <param name="interval">storm duration step in minutes</param>
        /// <param name="count">count how many storms events for the SSR</param>
        /// <param name="additionalFactor">not used here</param>
        /// <param name="maxValue">_maxValue_ list index reference with the maximum SSR</param>
        public SSROutput[] CalculateSSR(int interval, int count, double additionalFactor, out int maxValue)
        {
            SSROutput[] list = new SSROutput[count];
            // Cleared because a new sweep makes any earlier required storage out of date;
            // CalculateRequiredStorage must run again to refill it.
            RequiredSSR = double.NaN;
            double psd =
                UnitConverter.FromM3ToL(CalculatePSD());

            IDFCalculator idfCalc = new IDFCalculator(_includeArealReductor, _parent.ParaIDF.IncludeCCF);
            idfCalc.SetLocation(_parent.State, _parent.Location);
            idfCalc.ARI = SSR_ARI;

            double ssrmax = double.MinValue;
            int maxIdx = -1;
            // Durations run from interval upwards in steps of interval: with interval 5 and count
            // 4, rows are 5, 10, 15 and 20 minutes.
            double td = interval;
            for (int i = 0; i < count; i++)
            {
                list[i] = new SSROutput
                {
                    td = td,
                    PSD = psd,
                    Qpre70 = UnitConverter.FromM3ToL(_parent.PreDev.Discharge)*0.7,
                    A1 = _parent.PostDev.ImperviousCatchmentArea,
                    A2 = _parent.PostDev.PerviousCatchmentArea
                };

                idfCalc.StormDurationMinutes = td;
                idfCalc.RainfallIntensity(null);
                double idfOut = idfCalc.Output.AvgRainfallIntensity;

                // An override is looked up by loop index, so row i always means duration (i + 1) ×
                // interval.
                if (GetSSRCustomRainfallIntensity(i, out var custRI))
                {
                    idfOut = custRI;
                }

                list[i].I = idfOut;

                double C1 = 0;
                double C2 = 0;
                // The coefficients come from the post development catchment and do not change with
                // duration, so sumCA is the same for every row.
                C1 = _parent.PostDev.RunoffCoeff_Impv;
                C2 = _parent.PostDev.RunoffCoeff_Perv;

                list[i].C1 = C1;
                list[i].C2 = C2;

                double sumCA = C1 * _parent.PostDev.ImperviousCatchmentArea +
                               C2 * _parent.PostDev.PerviousCatchmentArea;

                double c, d, Q;
                double valuePSD = psd;
                // Chooses the outflow passed to the storage formula; any mode not listed keeps the
                // plain PSD.
                switch (osdParam.SwinburneSSRComputation)
                {
                    case OSDSwinburneSSRComputation.UsePSD:
                        valuePSD = psd;
                        break;
                    case OSDSwinburneSSRComputation.UseQPre:
                        valuePSD = UnitConverter.FromM3ToL(_parent.PreDev.Discharge)*0.7;
                        break;
                    case OSDSwinburneSSRComputation.Use70PSD:
                        valuePSD = psd*0.7;
                        break;
                }
                double ssr = CalculateSSR(valuePSD, sumCA, idfOut,
                    td, out c, out d, out Q);
                list[i].c = c;
                list[i].d = d;
                list[i].Qd = Q;
                list[i].SSR = ssr;

                // Strict comparison keeps the earliest row on ties, and a NaN SSR is never
                // selected; with count 0 the index stays -1.
                if (ssrmax < ssr)
                {
                    ssrmax = ssr;
                    maxIdx = i;
                }

                td += interval;
            }

            SSRList = list;
            // The worst row is both returned to the caller and kept for CalculateRequiredStorage.
            MaxSSRIndex = maxValue = maxIdx;

            return list;
        }

        public void CalculateRequiredStorage(double additionalFactor)
        {
            // Does nothing when no sweep has run or no maximum was found; for example a maximum
            // SSR of 120 with factor 1.2 gives 144.
            if (SSRList != null && MaxSSRIndex > -1)
            {
                SSROutput maxOut = SSRList[MaxSSRIndex];
                RequiredSSR = maxOut.SSR*additionalFactor;
            }
        }

        public void CalculatePrimaryOutlet()
        {
            // Order matters: the estimate resets Cd, the flow step uses that Cd and the current
            // Ho, and overflow uses the new flow.
            EstimateSizeofOrifice();

            CalcSizeofOrifice();

            CalcQPrimaryOutlet();

            CalcQOverflow();
        }

        private void CalcQOverflow()
        {
            // QprimaryOutlet is stored at 1000 times the calculator's value, so dividing by 1000
            // brings it back to the units of Qsecondary.
            Qoverflow = Qsecondary - QprimaryOutlet / 1000;
        }

        public void EstimateSizeofOrifice()
        {
            OutletCalculator outCalc = new OutletCalculator();
            // The diameter-based default overwrites any Cd entered earlier each time this runs.
            double Cd = DefaultCd();
            double H = PriOutlet_Ho;
            double D = PriOutlet_OrificeDia;

            PriOutlet_Cd = Cd;

            //1. No of orifice estimation
            if (H > 0)
            {
                // The diameter is divided by 1000, so with a 100 mm orifice and Ho of 0.45 the
                // ratio is 4.5, rounded up to 5.
                double criteria = H/(D/1000d);
                criteria = Math.Ceiling(criteria);
                EstimatedNumOfOrifice = (int) criteria;
            }
            else
            {
                EstimatedNumOfOrifice = 0;
            }
        }

        public double DefaultCd()
        {
            if (PriOutlet_OrificeDia >= 50.0)
                return 0.62;
            else
                return 0.6;
        }

        public void CalcSizeofOrifice()
        {
            // Total area is count × π·d²/4 with d in metres; one 100 mm orifice gives π × 0.01 / 4
            // ≈ 0.00785.
            double Ao = Math.PI*((Math.Pow(PriOutlet_OrificeDia/1000.0d, 2)/4)*PriOutlet_OrificeCount);
            SizeOfOrifice = Ao;
        }

        public void CalcQPrimaryOutlet()
        {
            QPrimaryOutletCalculator calc = new QPrimaryOutletCalculator();
            // Uses the live PriOutlet_OrificeArea and current PriOutlet_Ho, not the stored
            // SizeOfOrifice.
            double Q = calc.getQPrimaryOutlet(PriOutlet_Cd, PriOutlet_OrificeArea, PriOutlet_Ho);
            QprimaryOutlet = Q*1000;
        }

        public void CalculateSecondaryOutlet()
        {

            // A separate IDF run at the secondary ARI and the post development time of
            // concentration, using this object's own secondary coefficients.
            IDFCalculator idf = new IDFCalculator(_includeArealReductor, _parent.ParaIDF.IncludeCCF);
            idf.SetLocation(_parent.State, _parent.Location);
            idf.ARI = SecOutlet_ARI;
            idf.StormDurationMinutes = _parent.PostDev.TimeOfConcentration;
            idf.PrecalcFactors();
            idf.Output.CopyFrom(SecOutletIDFCoefficient);
            idf.Analyze();

            SecOutlet_IDF = new IDFOutput(idf.Output, _includeArealReductor);

            OutletCalculator calc = new OutletCalculator();
            // Created before Qsecondary is assigned so that the Qsecondary setter can mirror the
            // value into its Qd.
            SecOutlet_SSR = new SSROutput();
            SecOutlet_SSR.td = _parent.PostDev.TimeOfConcentration;
            SecOutlet_SSR.I = SecOutlet_IDF.AvgRainfallIntensity;
            // Coefficients are read through the parent's PondSizing rather than from this instance
            // directly.
            SecOutlet_SSR.C1 = _parent.PondSizing.SecOutlet_Impervious;
            SecOutlet_SSR.C2 = _parent.PondSizing.SecOutlet_Pervious;
            SecOutlet_SSR.A1 = _parent.PostDev.ImperviousCatchmentArea;
            SecOutlet_SSR.A2 = _parent.PostDev.PerviousCatchmentArea;

            IDischargeCalculator qCalc = new DischargeCalculator();
            Qsecondary = qCalc.GetDischarge(SecOutlet_IDF.AvgRainfallIntensity, SecOutlet_SSR.C1,
                _parent.PostDev.ImperviousCatchmentArea, SecOutlet_SSR.C2, _parent.PostDev.PerviousCatchmentArea);

            // If the primary outlet has not been computed yet, QprimaryOutlet is still 0 and the
            // overflow equals Qsecondary.
            CalcQOverflow();

            //5.	Q of Secondary Overflow
            var calculator = new QSecondaryOutletCapacityCalculator();
            // Weir capacity from the coefficient, base weir width and head, stored on both the SSR
            // record and this object.
            double Q = calculator.getDischarge(SecOutlet_Cbcw, SecOutlet_BaseWeir, SecOutlet_H);

            SecOutlet_SSR.QsecondaryOutletCapacity = Q;
            QsecondaryOutletCapacity = Q;
        }

        public void CalculcatePriOutLet_Ho()
        {
            double H = _parent.PondDetailing.PondDepth;
            // Depth minus the top head minus half the diameter in metres; depth 1.5, head 0.3 and
            // 100 mm give 1.5 − 0.3 − 0.05 = 1.15.
            PriOutlet_Ho = H - PriOutlet_H - (0.5*(PriOutlet_OrificeDia/1000d));
        }

        public int selectedPond { get; set; }

        public bool InputEnabled { get; set; }

        #region Ver1

        public double tcs { get; set; }

        public ARIValues SSR_ARI { get; set; }

        public int PriOutlet_OrificeDia { get; set; }

        public double PriOutlet_OrificeArea
        {
            // Equivalent to the CalcSizeofOrifice formula, since (d/2000)² equals (d/1000)²/4.
            get { return PriOutlet_OrificeCount*Math.Pow(PriOutlet_OrificeDia/2000.0d, 2)*Math.PI; }
        }

        public int PriOutlet_OrificeCount { get; set; }

        public double PriOutlet_Ho { get; set; }

        public double PriOutlet_H { get; set; }

        public double PriOutlet_Cd { get; set; }


        public double QprimaryOutlet { get; set; }

        public ARIValues SecOutlet_ARI
        {
            get { return ari; }
            set
            {
                ari = value;
                // Reloads the table coefficients for the new ARI, so any custom secondary
                // coefficients are replaced.
                ResetCoefficients();
            }
        }

        public void ResetCoefficients()
        {
            // Skipped while no location is chosen or before the coefficient object exists, as
            // during construction.
            if (_parent != null && SecOutletIDFCoefficient != null && _parent.LocationIndex > -1)
            {
                FCDetail.CoefficientItem coeff =
                    FC4UrbanCentre.Instance.List[_parent.LocationIndex].coef[SecOutlet_ARI];
                SecOutletIDFCoefficient.Coefficients = coeff;
            }
        }

        public double SecOutlet_Cbcw { get; set; }

        public double SecOutlet_Impervious { get; set; }

        public double SecOutlet_Pervious { get; set; }

        public double SecOutlet_H { get; set; }

        #region "Output"
        public double PSD_a { get; internal set; }

        public double PSD_b { get; internal set; }

        public double PriOutlet_Ao { get; internal set; }

        public int EstimatedNumOfOrifice { get; internal set; }

        public double SizeOfOrifice { get; internal set; }

        public IDFOutput SecOutlet_IDF { get; private set; }
        #endregion

        public SSROutput SecOutlet_SSR { get; internal set; }

        public IDFCoefficient SecOutletIDFCoefficient { get; protected set; }

        #endregion


        public double SecOutlet_BaseWeir { get; set; }


        public double Qsecondary
        {
            get { return _qSecondary; }
            set
            {
                _qSecondary = value;
                // Kept in step with the secondary SSR record whenever one exists, so the record's
                // Qd always matches this value.
                if (SecOutlet_SSR != null)
                {
                    SecOutlet_SSR.Qd = _qSecondary;
                }
            }
        }

        public double Qoverflow
        {
            get { return _qOverflow; }
            set
            {
                _qOverflow = value;
                if (SecOutlet_SSR != null)
                {
                    SecOutlet_SSR.Qoverflow = _qOverflow;
                }
            }
        }
        public double QsecondaryOutletCapacity { get; set; }

        public double PSD { get; internal set; }

        public double RequiredSSR { get; internal set; }

        public SSROutput[] SSRList { get; private set; }

        FCDetail.CoefficientItem DefaultCoefficient
        {
            get
            {
                FCDetail.CoefficientItem coeff =
                    FC4UrbanCentre.Instance.List.First((FCDetail fc) => fc.Location == _parent.Location).coef[SecOutlet_ARI];
                return coeff;
            }
        }

        public bool CustomCoefficient
        {
            get
            {
                if (_parent.LocationIndex == -1)
                {
                    return false;
                }

                return !SecOutletIDFCoefficient.Equals(DefaultCoefficient);
            }
        }

        #region Serialization

        public void Serialize(BinaryWriter writer)
        {
            // Version 3 writes the version 2 fields followed by the version 3 fields; the reader
            // must use the same order.
            int ver = 3;
            writer.Write(ver);
            SerializeVer2(writer);

            SerializeVer3(writer);
        }

        private void SerializeVer3(BinaryWriter writer)
        {
            writer.Write(SecOutlet_Impervious);
            writer.Write(SecOutlet_Pervious);
        }

        private void SerializeVer2(BinaryWriter writer)
        {
            writer.Write(tcs);
            writer.Write((int) SSR_ARI);
            writer.Write(PriOutlet_OrificeDia);
            writer.Write(PriOutlet_OrificeCount);
            writer.Write(PriOutlet_H);
            writer.Write(PriOutlet_Cd);
            writer.Write((int) SecOutlet_ARI);
            writer.Write(SecOutlet_Cbcw);
            writer.Write(SecOutlet_H);
            writer.Write(SecOutlet_BaseWeir);
            PondSerializerHelper.Serialize(writer, ssrRI);
            writer.Write(InputEnabled);
        }

        public void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();
            // Unknown versions read nothing and leave the current values untouched.
            switch (ver)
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
                default:
                    break;
            }
        }

        private void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer2(reader);
            SecOutlet_Impervious = reader.ReadDouble();
            SecOutlet_Pervious = reader.ReadDouble();
        }

        private void DeserializeVer2(BinaryReader reader)
        {
            tcs = reader.ReadDouble();
            SSR_ARI = (ARIValues) reader.ReadInt32();
            PriOutlet_OrificeDia = reader.ReadInt32();
            PriOutlet_OrificeCount = reader.ReadInt32();
            PriOutlet_H = reader.ReadDouble();
            PriOutlet_Cd = reader.ReadDouble();
            // Assigning through the property also reloads the secondary coefficients from the
            // table when a location is known.
            SecOutlet_ARI = (ARIValues) reader.ReadInt32();
            SecOutlet_Cbcw = reader.ReadDouble();
            SecOutlet_H = reader.ReadDouble();
            SecOutlet_BaseWeir = reader.ReadDouble();
            ssrRI = PondSerializerHelper.DeserializeDictionary(reader);
            InputEnabled = reader.ReadBoolean();
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            // Version 1 data holds stored results rather than inputs; the unnamed double is read
            // only to keep the stream aligned.
            PSD = reader.ReadDouble();
            PSD_a = reader.ReadDouble();
            PSD_b = reader.ReadDouble();
            PriOutlet_Ao = reader.ReadDouble();
            double dummy = reader.ReadDouble(); //PriOutlet_NumOrif
            EstimatedNumOfOrifice = reader.ReadInt32();
            SizeOfOrifice = reader.ReadDouble();
            SecOutlet_BaseWeir = reader.ReadDouble();
            RequiredSSR = reader.ReadDouble();
        }

        public void CopyTo(PondSizingDevelopment_MSMA2 target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(PondSizingDevelopment_MSMA2 source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion
    }
}
