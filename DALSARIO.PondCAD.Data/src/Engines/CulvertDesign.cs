/*
 * Sizes a culvert by walking the configured culvert list from the last entry to the first. For
 * each size it tries one barrel, then two, and so on, splitting the design discharge evenly among
 * the barrels. Each trial computes an inlet-control headwater and an outlet-control headwater. The
 * first trial where both stay within the upstream allowable headwater is accepted and labelled
 * inlet- or outlet-governed by whichever headwater is larger. An inlet-governed result gets its
 * outlet depth and velocity from a part-full flow solve done by a shape-specific iterator; an
 * outlet-governed result takes the barrel as running full.
 */
using DALSARIO.PondCAD.Data.Entities.Culvert;
using DALSARIO.PondCAD.Data.Parameters.Culvert;
using System;
using System.Linq;

namespace DALSARIO.PondCAD.Data.Engines
{
    public class CulvertDesign
    {
        /// <summary>
        /// Result of the part-full flow solve: V and Y are the velocity and depth at the solved
        /// depth, Vf and Qf are the full-barrel velocity and discharge, and Q is the discharge that
        /// was fed in.
        /// </summary>
        private class ColeBrookEqData
        {
            public double V { get; set; }
            public double Q { get; set; }
            public double Y { get; set; }
            public double Vf { get; set; }
            public double Qf { get; set; }
        }

        public Data.Entities.Culvert.Data Data { get; }
        public ParaCulvert Para { get; }

        /// <summary>
        /// Gravitational acceleration in m/s², used in the outlet velocity head and in the
        /// full-flow velocity term.
        /// </summary>
        static private double g = 9.81;

        public CulvertDesign(Data.Entities.Culvert.Data data, ParaCulvert para)  
        {
            Data = data;
            Para = para;
        }


        /// <summary>
        /// Outlet head: one velocity head plus the entrance loss ke plus a friction term, all times
        /// v²/2g with v = q / area. The friction term grows with Manning n squared and barrel
        /// length and falls with hydraulic radius. Example: q 2 and area 1 give v 2 and a velocity
        /// head of about 0.204; with ke 0.5 and a friction term of 0.3 the result is 1.8 × 0.204 ≈
        /// 0.367.
        /// </summary>
        private double HoutletComputation(InletType selectedInlet, LostCoefficients lostCoeff, double q, double barrelLength, CulvertType culvertType)
        {
            double v2 = q / culvertType.CrossSectionAreaM;

            return (1 + lostCoeff.ke + (19.63 * Math.Pow(culvertType.MannningCoefficient, 2) * barrelLength / (Math.Pow(culvertType.HydraulicRadius, 1.33)))) * (v2 * v2 / (2 * g));
        }
        /// <summary>
        /// Inlet-control headwater as a multiple of barrel height. The discharge intensity
        /// Ku·q/(A·√D) is squared and weighted by the inlet's c, then the inlet's y and Ks times
        /// the barrel slope are added, and the sum is multiplied by the height. The inlet type
        /// comes from Data, while the slope comes from the culvertData argument.
        /// </summary>
        private double HwiComputation(CulvertType pipe, double discharged, Data.Entities.Culvert.Data culvertData)
        {
            InletType selectedInlet = Data.SelectedInletType;
            double qa_ratio = Para.Coefficients.Ku * discharged / (pipe.CrossSectionAreaM * Math.Sqrt(pipe.Height));

            return (selectedInlet.c * Math.Pow(qa_ratio, 2) + selectedInlet.y + Para.Coefficients.Ks * culvertData.BarrelSlope) * pipe.Height;
        }
        /// <summary>
        /// Critical-depth estimate chosen by runtime type. The pipe form takes √q over the fourth
        /// root of the diameter; the box form takes the two-thirds power of 0.319·q over the width.
        /// Any other CulvertType subclass throws NotSupportedException.
        /// </summary>
        private static double HcComputation(double q, CulvertType culvert)
        {
            if (culvert is PipeCulvert pipe)
                return 0.562 * Math.Pow(q, 0.5) / Math.Pow(pipe.DiameterM, 0.25);

            if(culvert is BoxCulvert box)
                return Math.Pow(0.319 * q / box.Width, 2.0 / 3.0);

            throw new NotSupportedException("Unsupported culvert type.");
        }
        /// <summary>
        /// Full-bore flow from a Colebrook–White style expression. vf = √(2g·D·S) is built from the
        /// equivalent diameter and the slope, and the log term combines roughness k and n relative
        /// to that diameter. The local named Qf holds a velocity. Item1 is that full velocity, and
        /// Item2 is the velocity times the cross-section area, i.e. the full discharge.
        /// </summary>
        private Tuple<double, double> ComputeQf(CulvertType pipe, double slope)
        {
            double vf = Math.Sqrt(2 * g * pipe.ColeBrookeWhiteEquivalentD * slope);
            double bottomK = Para.Coefficients.k / (3.7 * pipe.ColeBrookeWhiteEquivalentD) + 2.51 * Para.Coefficients.n / (pipe.ColeBrookeWhiteEquivalentD * vf);

            double Qf = -2 * vf * Math.Log10(bottomK);
            return new Tuple<double, double>(Qf, Qf * pipe.CrossSectionAreaM);
        }
        /// <summary>
        /// Expresses q as a fraction of the full discharge, has the shape's iterator turn that into
        /// a depth ratio, then scales the full velocity by the velocity ratio at that depth.
        /// Example: full discharge 4 and q 1 give qRatio 0.25; if the iterator returns yRatio 0.3
        /// on a 1.2 m barrel, Y is 0.36 m. Q comes back equal to q.
        /// </summary>
        private ColeBrookEqData CalculatePartialFlow(CulvertType pipe, double q, double slope)
        {
            Tuple<double, double> full_t = ComputeQf(pipe, slope);

            var qRatio = q / full_t.Item2;

            var iterator = GetPartialFlowIterator(pipe, slope);
            var yRatio = iterator.ComputeYRatio(qRatio);
            var vRatio = iterator.ComputeVf(yRatio);

            return new ColeBrookEqData
            {
                V = vRatio * full_t.Item1,
                Vf = full_t.Item1,
                Q = qRatio * full_t.Item2,
                Qf = full_t.Item2,
                Y = yRatio * pipe.Height,
            };
        }
        /// <summary>
        /// Picks the part-full geometry by the runtime type of the culvert; the generic parameter
        /// only restricts what may be passed in. Shapes other than pipe and box throw
        /// NotSupportedException.
        /// </summary>
        private static IPartialFlowIterator GetPartialFlowIterator<T>(T culvertType, double slope) where T: CulvertType
        {
            if (culvertType is PipeCulvert pipe)
                return new PipePartialFlowIterator(pipe, slope);

            if(culvertType is BoxCulvert box)
                return new BoxPartialFlowIterator(box, slope);

            throw new NotSupportedException("Unsupported culvert type.");
        }
        /// <summary>
        /// Checks one culvert size with nChannel barrels sharing the discharge, so nChannel must be
        /// at least 1. If either headwater exceeds Hwmax, it returns GoverningEnd.Unkown with every
        /// computed value kept for reporting. Otherwise the larger headwater names the governing
        /// end, and a tie goes to Outlet.
        /// </summary>
        public DesignResult PipeChecking(CulvertType pipe, int nChannel)
        {
            // Compute Hwi
            double channel_q = Data.Discharge / nChannel;
            double Hwi_temp = HwiComputation(pipe, channel_q, Data);

            // Compute Hou
            double new_hc = Math.Min(HcComputation(channel_q, pipe), pipe.Height); // workaround for hc/d_cul in HWI
            // The outlet reference depth is the tailwater or the mean of critical depth and barrel
            // height, whichever is higher. Example: hc 0.6, height 1.0 and TW 0.7 give max(0.7,
            // 0.8) = 0.8.
            var ho_temp = Math.Max(Data.Downstream.TW, (new_hc + pipe.Height) / 2.0);
            double hout = HoutletComputation(Data.SelectedInletType, Data.SelectedLostCoefficients, channel_q, Data.CulvertData.Length, pipe);

            // Ls is the fall from the upstream level to the downstream level. Subtracting it
            // expresses the outlet-side head as headwater at the upstream end.
            var Ls = Data.Upstream.Level - Data.Downstream.Level;
            double Hwo_temp = ho_temp + hout - Ls;

            if (Hwi_temp > Data.Upstream.Hwmax || Hwo_temp > Data.Upstream.Hwmax)
                return new DesignResult(GoverningEnd.Unkown)
                {
                    Discharge = channel_q,
                    Culvert = pipe,
                    Hc = new_hc,
                    Hwo = Hwo_temp,
                    Hwi = Hwi_temp,
                    H = hout,
                    ChannelNumber = nChannel,
                    Ls = Ls,
                    Ho = ho_temp
                };

            var designRes = new DesignResult(Hwi_temp > Hwo_temp ? GoverningEnd.Inlet : GoverningEnd.Outlet)
            {
                Discharge = channel_q,
                Culvert = pipe,
                Hc = new_hc,
                Hwo = Hwo_temp,
                Hwi = Hwi_temp,
                H = hout,
                ChannelNumber = nChannel,
                Ls = Ls,
                Ho = ho_temp
            };

            // Under inlet control the barrel need not run full, so depth and velocity come from
            // the part-full solve at the barrel slope. The outlet branch treats the barrel as
            // full: depth is its height and velocity is q / area.
            if (designRes.GoverningEnd == GoverningEnd.Inlet)
            {
                var results = CalculatePartialFlow(pipe, designRes.Discharge, Data.BarrelSlope);
                designRes.OutletDepth = results.Y;
                designRes.OutletVelocity = results.V;
                designRes.FullVelocity = results.Vf;
                designRes.FullDischarge = results.Qf;
            }
            else
            {
                designRes.OutletDepth = pipe.Height;
                designRes.OutletVelocity = designRes.Discharge / pipe.CrossSectionAreaM;
                designRes.FullVelocity = designRes.OutletVelocity;
                designRes.FullDischarge = designRes.Discharge;
            }
        

            return designRes;
        }
        /// <summary>
        /// Tries barrel counts from one up to as many barrels as fit across the channel width, with
        /// a minimum of one, and stops at the first count that passes. Example: total width 5.0 and
        /// barrel width 1.2 give floor(4.17) = 4 trials. If none passes, the failing result for
        /// four barrels is returned.
        /// </summary>
        private DesignResult PipeChecking(CulvertType pipe)
        {
            int maxBarrelCount = Math.Max(1, (int)Math.Floor(Data.CulvertData.ChannelTotalWidth / pipe.Width));
            var designResult = new DesignResult(GoverningEnd.Unkown);
            for (int i = 1; i <= maxBarrelCount; i++)
            {
                designResult = PipeChecking(pipe, i);
                if (i == maxBarrelCount || designResult.GoverningEnd == GoverningEnd.Inlet || designResult.GoverningEnd == GoverningEnd.Outlet)
                    break;
            }

            return designResult;
        }

        /// <summary>
        /// Returns the first size, counting from the end of the list, whose barrel search passes.
        /// If none passes, it returns the result for the first entry. An empty list yields a bare
        /// Unkown result.
        /// </summary>
        public DesignResult Design()
        {
            var designResult = new DesignResult(GoverningEnd.Unkown);
            for (int i = Para.CulvertList.PipeList.Lists.Count - 1; i >= 0 ; i--)
            {
                var pipe = Para.CulvertList.PipeList.Lists[i];
                designResult = PipeChecking(pipe);
                if (i == 0 || designResult.GoverningEnd == GoverningEnd.Inlet || designResult.GoverningEnd == GoverningEnd.Outlet)
                    break;
            }

            return designResult;
        }
    }
}
