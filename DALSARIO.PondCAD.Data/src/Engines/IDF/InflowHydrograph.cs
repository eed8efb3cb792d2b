/*
 * Models an inflow hydrograph as a trapezoid. Flow rises linearly to PeakQ over the time of
 * concentration, holds there while the storm lasts longer than that, then falls linearly over
 * another Tc. A storm no longer than Tc gives a triangle. The graph points, GetQ, the total volume
 * and the largest allowed outflow all use this one shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.PondCAD.Data.Entities.IDF;

namespace DALSARIO.PondCAD.Data.Engines.IDF
{
    public class InflowHydrograph
    {
        public double TimeOfConcentration { get;  } //minutes
        public double StormDuration { get;  } //minutes
        public double PeakQ { get;  }

        /// <summary>
        /// Multiplied by 60 so that, with times in minutes, areas under the graph come out on the
        /// same per-minute basis.
        /// </summary>
        public double PeakQInMin => PeakQ * 60.0;
        //Peak flow per minute
        public InflowHydrograph(double tc, double stormDuration, double peakQ)
        {
            TimeOfConcentration = tc;
            StormDuration = stormDuration;
            PeakQ = peakQ;
        }

        public List<TimeQPair> GenerateGraphPoints()
        {
            var res = new List<TimeQPair>();
            res.Add(new TimeQPair(0, 0));
            res.Add(new TimeQPair(TimeOfConcentration, PeakQ));

            // A plateau point is added only for storms longer than Tc; otherwise the peak is a
            // single point.
            if (StormDuration > TimeOfConcentration)
                res.Add(new TimeQPair(StormDuration, PeakQ));

            res.Add(new TimeQPair(Math.Max(StormDuration, TimeOfConcentration) + TimeOfConcentration, 0));

            return res;
        }

        /// <summary>
        /// The rising and falling limbs each add Tc·peak/2, and the plateau adds (D − Tc)·peak.
        /// Example: Tc 10, D 30 and PeakQInMin 60 give 600 + 1200 = 1800.
        /// </summary>
        private double TotalVolume()=> 2 * ( TimeOfConcentration * PeakQInMin / 2) + Math.Max(StormDuration - TimeOfConcentration, 0) * PeakQInMin;


        /// <summary>
        /// Returns an outflow on the per-minute scale from the volume left once storage is taken
        /// out. With Tc = D = 10 and PeakQInMin 60: storage 0 gives c = 0 and the full 60; storage
        /// 300 gives c = −50 and about 17.6; storage equal to the total of 600 gives 0. For storage
        /// from 0 up to the total, c is never positive, so the square root stays real.
        /// </summary>
        public double MaxPermissiableDischarge(double storage)
        {
            var residue = TotalVolume()-storage;
            var b = Math.Max(0, StormDuration - TimeOfConcentration);
            var c = TimeOfConcentration * residue / PeakQInMin - TimeOfConcentration * Math.Max(StormDuration, TimeOfConcentration);

            return PeakQInMin / TimeOfConcentration * (TimeOfConcentration + 0.5 * (b - Math.Sqrt(b*b-4*c)));
        }

        /// <summary>
        /// Piecewise-linear flow at time t. Example: Tc 10, D 30 and PeakQ 2 give 1 at t 5, 2 at t
        /// 20, 1 at t 35 and 0 at t 45.
        /// </summary>
        public double GetQ(double t)
        {
            if(StormDuration > TimeOfConcentration)
            {
                if (t <= TimeOfConcentration)
                    return PeakQ / TimeOfConcentration * t;
                else if (t > TimeOfConcentration && t <= StormDuration)
                    return PeakQ;
                else if (t > StormDuration && t <= StormDuration + TimeOfConcentration)
                    return PeakQ * (1 + (StormDuration - t) / TimeOfConcentration);
                else
                    return 0;
            }
            else
            {

                if (t <= TimeOfConcentration)
                    return PeakQ / TimeOfConcentration * t;
                else if (t <= 2 * TimeOfConcentration)
                    return PeakQ * (1 + (TimeOfConcentration-t) / TimeOfConcentration);
                else
                    return 0;
            }
        }
    }
}
