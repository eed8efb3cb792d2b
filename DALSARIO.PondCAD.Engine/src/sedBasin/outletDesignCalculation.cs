/*
 * Sizes an outlet from top and bottom dimensions and flows: it computes the mean plan area, the
 * required orifice area and the number of round orifices to supply it, the rational-method peak
 * flow, the riser orifice discharge, the spillway's remaining share, and a weir-style spillway
 * discharge whose coefficient is read off tabulated charts. No method calls another, so the caller
 * carries results across, for instance the peak flow and riser capacity into
 * getRequiredSpillwayDischargeCapacity and the value from getCsp into
 * getSpillwayDischargeCapacity. There is no instance state, and getCsp only reads the static chart
 * arrays. Parameters typed int take millimetres and are converted to metres inside.
 */
using System;

namespace DALSARIO.PondCAD.Engine.sedBasin
{
    /// <summary>
    /// Each call returns the same result for the same arguments whichever instance is used, since
    /// the only fields are the private static charts and no code here writes to them.
    /// </summary>
    public class outletDesignCalculation
    {
        //Equation 1
        public double getAverageSurfaceArea(double TopWidth, double TopLength, double BottomWidth, double BottomLength)
        {
            // This is the mean of the top and bottom plan areas. For example, a top of 10 x 20 and
            // a bottom of 6 x 14 give (200 + 84) / 2 = 142.
            return (TopWidth * TopLength + BottomLength * BottomWidth) / 2;
        }

        //Equation 3
        public double getOrificeArea(double Aav, double y1, double y2) // Where y1 = Hr , y2 = Hm
        {
            // 19.62 is 2 x 9.81, the same 2g that the riser equation uses. y1 and y2 are added
            // under the root, so their sum must not be negative, or the result is NaN.
            return (2 * Aav * (Math.Sqrt(y1 + y2)) / (51840 * (Math.Sqrt(19.62))));
        }

        /// <summary>
        /// The int parameter admits whole millimetres only. A diameter of 0 gives an area of 0, and
        /// getNoOfOrificeRequired divides by this area, so a positive diameter is needed wherever
        /// the two are chained.
        /// </summary>
        public double getAreaOfEachOrifice(int diameter) //Where diamter is in mm
        {
            // Dividing by 1000 as a double keeps the fractional metres. Integer division would cut
            // 150 mm down to 0. For example, 150 mm gives 0.15 m and an area of about 0.01767 m².
            double diameterInM = (double)diameter / 1000;
            // A negative diameter squares to the same area as its absolute value, so the sign is
            // lost here rather than rejected.
            return (Math.PI * diameterInM * diameterInM / 4);
        }

        /// <summary>
        /// AeachOrifice must be positive for the count to mean anything. An exact quotient is not
        /// bumped up: 0.5 / 0.25 gives 2, not 3. An Atotal of 0 gives 0 orifices, and a quotient
        /// beyond the int range has no int value for the cast.
        /// </summary>
        public int getNoOfOrificeRequired(double Atotal, double AeachOrifice)
        {
            // The count is rounded up, so the orifices together are never smaller than the
            // required area. For example, 0.05 / 0.01767 = 2.83, which gives 3.
            return (int)Math.Ceiling(Atotal / AeachOrifice);
        }

        //Equation 4
        public double getARIPeakFlow(double Impervious, double Pervious, double CImpervious, double CPervious, double rainfallIntensity)
        {
            // This is the rational-method form C·I·A / 360. Each catchment area is weighted by its
            // own runoff coefficient before multiplying by intensity. For example, (1.0 x 0.9 +
            // 2.0 x 0.3) x 100 / 360 is about 0.417.
            return ((Impervious * CImpervious + Pervious * CPervious) * rainfallIntensity / 360);
        }

        //Equation 5
        public double getOutletRiserDischargeCapacity(int outletRiserDiameter, int RiserPipeHead) //Where Dimeter and RiserHead in mm
        {
            // This is the orifice equation with discharge coefficient 0.6, using diameter and head
            // converted from mm to m. For example, a 300 mm diameter and 500 mm head give 0.0707 x
            // 0.6 x 3.132, about 0.133.
            return (Math.PI * (outletRiserDiameter / 1000.0) * (outletRiserDiameter / 1000.0) / 4 * 0.6 * Math.Sqrt(2.0 * 9.81 * (RiserPipeHead / 1000.0)));
        }

        //Equation 6
        public double getRequiredSpillwayDischargeCapacity(double ARIPeakFlow, double outletRiserDischargeCapacity)
        {
            // The result is negative when the riser alone carries more than the peak flow. It is
            // returned without clamping.
            return ARIPeakFlow - outletRiserDischargeCapacity;

        }

        //Equation 2
        public double getSpillwayDischargeCapacity(double Csp, double B, double H)
        {
            // The flow grows with the head to the power 1.5. For example, Csp 1.5, B 3 and H 0.4
            // give 1.5 x 3 x 0.253, about 1.138.
            return (Csp * B * Math.Pow(H, 1.5));
        }

        //Equation 2'
        public double getCsp(double B, double H)
        {
            // The lower-head chart of each band writes lowCoord/highCoord and the upper-head chart
            // writes lowCoord2/highCoord2. The two searches must not share indices, because both
            // are read after both loops have run.
            double highBound=0, lowBound=0;
            // The unsuffixed pair indexes the lower-head chart and the pair ending in 2 indexes
            // the upper-head chart. A pair keeps 0 when its lookup takes an edge branch, and it is
            // not read in that case.
            int highCoord = 0, highCoord2 = 0, lowCoord2 = 0, lowCoord = 0;
            // highInterval is the width gap of the bracket and lowInterval is how far B sits above
            // its lower end. Both lookups in a band reuse them, as they do highBound and lowBound.
            // This works only because each interpolation reads them straight after its own loop,
            // before the second loop overwrites them.
            double highInterval = 0, lowInterval = 0;
            // This is the Csp at width B on the chart for the band's upper head.
            double cspHighValue = 0;
            // This is the Csp at width B on the chart for the band's lower head. The blend starts
            // from it, so at the band's lower head the result is this value alone.
            double cspLowValue = 0;

            // Each band reads the charts at its two ends and blends them by H. H below 0.25 still
            // takes this first band, so the blend at the end runs below the 0.25 chart. H of 0.55
            // or more takes the last band and runs past the 0.6 chart. Neither case is clamped.
            if (H < 0.3)
            {
                //H between 0.25 to 0.3
                if (CspGraph25[0][0] >= B)
                {
                    // B at or below the first charted width takes the first Csp unchanged, with no
                    // extrapolation, and equality with the first width also lands here. For
                    // example, B = 2.0 reads 1.38006.
                    cspLowValue = CspGraph25[1][0];
                }
                else if(CspGraph25[0][(CspGraph25[0].Length)-1] <= B)
                {
                    // This chart ends at width 6.36857, well short of the others. A B of 7.0
                    // therefore reads the flat last value 1.33516 here, while the upper chart of
                    // the band still interpolates.
                    cspLowValue = CspGraph25[1][(CspGraph25[0].Length) - 1];
                }
                else
                {
                    // Row 0 of every chart must be in ascending order for this search to work. B
                    // is strictly inside the chart, so some entry at index 1 or higher is always
                    // greater than B. That means noOfElements - 1 never drops below 0 when the
                    // break is taken.
                    for (int noOfElements = 0; noOfElements < CspGraph25[0].Length; noOfElements++)
                    { 

                       // The first width greater than B closes the bracket. Entries at or below B
                       // only move both ends of the bracket to that entry, and the later break
                       // overwrites them.
                       if (CspGraph25[0][noOfElements] > B)
                        {
                            // Every entry before this one was at or below B, since otherwise the
                            // loop would have broken earlier. So B lies in the half-open gap from
                            // the previous width up to this one.
                            highBound = CspGraph25[0][noOfElements];
                            highCoord = noOfElements;
                            lowBound = CspGraph25[0][(noOfElements) - 1];
                            lowCoord = noOfElements - 1;

                            // For B = 2.5 the bracket is 2.33296 to 2.62118. That gives
                            // highInterval 0.28822, lowInterval 0.16704 and a fraction of about
                            // 0.5796, so the Csp is 1.38006 - 0.00635 × 0.5796, about 1.37638.
                            highInterval = highBound - lowBound;
                            lowInterval = B - lowBound;
                            // Without the break, every later width would also exceed B and rewrite
                            // the bracket, which would end on the chart's last two entries.
                            break;
                        }
                        else
                        {
                            // A width equal to B falls here. If the next width then closes the
                            // bracket, lowBound equals B and lowInterval is 0, so the lookup
                            // returns this entry's Csp exactly.
                            highBound = CspGraph25[0][noOfElements];
                            highCoord = noOfElements;
                            lowBound = CspGraph25[0][noOfElements];
                            lowCoord = noOfElements;

                            // The 0 gap set here is never divided by on the break path. That path
                            // always sets a positive gap, because the previous width is at or
                            // below B and the current one is above it.
                            highInterval = highBound - lowBound;
                            // Only a NaN B can leave the loop with these zeros in place, because
                            // every comparison with NaN is false. The lookup then computes 0 / 0
                            // and yields NaN.
                            lowInterval = 0;
                        }
                    }
                    // At the middle of a bracket this gives the average of the two Csp values. For
                    // example, chart Csp values 1.38006 and 1.37371 at B halfway between give
                    // about 1.37689.
                    cspLowValue = (CspGraph25[1][highCoord] - CspGraph25[1][lowCoord]) * (lowInterval / highInterval) + CspGraph25[1][lowCoord];
                }
                // This is the same lookup on the next chart up. Its results go into the "2"
                // indices and cspHighValue, so cspLowValue stays as it was.
                if (CspGraph30[0][0] >= B)
                {
                    // For B = 2.0 this reads 1.53264. With H = 0.27 the factor is (0.27 - 0.25) /
                    // 0.05 = 0.4, so the result is 1.38006 + 0.15258 × 0.4, about 1.44109.
                    cspHighValue = CspGraph30[1][0];
                }
                else if (CspGraph30[0][(CspGraph30[0].Length) - 1] <= B)
                {
                    // On this chart the last width is 8.84307 and its Csp is 1.38812.
                    cspHighValue = CspGraph30[1][(CspGraph30[0].Length) - 1];
                }
                else
                {
                    // For B = 2.5 this search brackets 2.35359 and 2.62302. The fraction is about
                    // 0.5434, which gives a Csp of about 1.5215.
                    for (int noOfElements = 0; noOfElements < CspGraph30[0].Length; noOfElements++)
                    {

                        if (CspGraph30[0][noOfElements] > B)
                        {
                            highBound = CspGraph30[0][noOfElements];
                            highCoord2 = noOfElements;
                            lowBound = CspGraph30[0][(noOfElements) - 1];
                            lowCoord2 = noOfElements - 1;

                            highInterval = highBound - lowBound;
                            lowInterval = B - lowBound;
                            break;
                        }
                        else
                        {
                            highBound = CspGraph30[0][noOfElements];
                            highCoord2 = noOfElements;
                            lowBound = CspGraph30[0][noOfElements];
                            lowCoord2 = noOfElements;

                            highInterval = highBound - lowBound;
                            lowInterval = 0;
                        }
                    }
                    // With B = 2.5 and H = 0.27, the two lookups give about 1.37638 and 1.5215.
                    // The blend then returns 1.37638 + 0.14512 × 0.4, about 1.43443.
                    cspHighValue = (CspGraph30[1][highCoord2] - CspGraph30[1][lowCoord2]) * (lowInterval / highInterval) + CspGraph30[1][lowCoord2];
                }

                // Linear blend between the two charts by head. At H = 0.275 the result is the mean
                // of the 0.25 and 0.3 values, and at H = 0.25 it is cspLowValue exactly. Each
                // band's divisor is 0.05, the spacing between charts.
                return (cspHighValue - cspLowValue) * ((H - 0.25) / (0.3 - 0.25)) + cspLowValue;
            }
            else if ( H < 0.35)
            {
                //H between 0.3 to 0.35
                if (CspGraph30[0][0] >= B)
                {
                    // The 0.3 chart is the upper chart of the band before and the lower chart
                    // here, so the two bands meet at H = 0.3. This band's factor is 0 there, so it
                    // returns the 0.3 chart value, which is the same value the band below
                    // approaches.
                    cspLowValue = CspGraph30[1][0];
                }
                else if (CspGraph30[0][(CspGraph30[0].Length) - 1] <= B)
                {
                    // Past width 8.84307 this returns 1.38812, the last Csp of the 0.3 chart.
                    cspLowValue = CspGraph30[1][(CspGraph30[0].Length) - 1];
                }
                else
                {
                    for (int noOfElements = 0; noOfElements < CspGraph30[0].Length; noOfElements++)
                    {

                        // B = 3.0 brackets 2.86459 and 3.09692 on the 0.3 chart. The fraction is
                        // about 0.5828, so the Csp is 1.49478 - 0.01263 × 0.5828, about 1.48742.
                        if (CspGraph30[0][noOfElements] > B)
                        {
                            highBound = CspGraph30[0][noOfElements];
                            highCoord = noOfElements;
                            lowBound = CspGraph30[0][(noOfElements) - 1];
                            lowCoord = noOfElements - 1;

                            highInterval = highBound - lowBound;
                            lowInterval = B - lowBound;
                            break;
                        }
                        else
                        {
                            highBound = CspGraph30[0][noOfElements];
                            highCoord = noOfElements;
                            lowBound = CspGraph30[0][noOfElements];
                            lowCoord = noOfElements;

                            highInterval = highBound - lowBound;
                            lowInterval = 0;
                        }
                    }
                    // This is the same interior lookup as the upper one in the band before, so B =
                    // 2.5 again gives about 1.5215 here.
                    cspLowValue = (CspGraph30[1][highCoord] - CspGraph30[1][lowCoord]) * (lowInterval / highInterval) + CspGraph30[1][lowCoord];
                }
                if (CspGraph35[0][0] >= B)
                {
                    // For B = 2.0 this reads 1.59241. With H = 0.32 the factor is 0.4, so the band
                    // returns 1.53264 + 0.05977 × 0.4, about 1.55655.
                    cspHighValue = CspGraph35[1][0];
                }
                else if (CspGraph35[0][(CspGraph35[0].Length) - 1] <= B)
                {
                    // The last width of the 0.35 chart is 8.80610, a little below the 0.3 chart's
                    // 8.84307. A B between the two is therefore clamped here but still
                    // interpolated on the lower chart.
                    cspHighValue = CspGraph35[1][(CspGraph35[0].Length) - 1];
                }
                else
                {
                    for (int noOfElements = 0; noOfElements < CspGraph35[0].Length; noOfElements++)
                    {

                        if (CspGraph35[0][noOfElements] > B)
                        {
                            highBound = CspGraph35[0][noOfElements];
                            highCoord2 = noOfElements;
                            lowBound = CspGraph35[0][(noOfElements) - 1];
                            lowCoord2 = noOfElements - 1;

                            highInterval = highBound - lowBound;
                            lowInterval = B - lowBound;
                            break;
                        }
                        else
                        {
                            highBound = CspGraph35[0][noOfElements];
                            highCoord2 = noOfElements;
                            lowBound = CspGraph35[0][noOfElements];
                            lowCoord2 = noOfElements;

                            highInterval = highBound - lowBound;
                            lowInterval = 0;
                        }
                    }
                    cspHighValue = (CspGraph35[1][highCoord2] - CspGraph35[1][lowCoord2]) * (lowInterval / highInterval) + CspGraph35[1][lowCoord2];
                }

                // Same blend, for the band from 0.3 to 0.35.
                return (cspHighValue - cspLowValue) * ((H - 0.3) / (0.35 - 0.3)) + cspLowValue;
            }

            else if (H < 0.4)
            {
                //H between 0.35 to 0.4
                if (CspGraph35[0][0] >= B)
                {
                    // H from 0.35 up to but not including 0.4 lands here. The 0.35 chart, which
                    // was the upper chart just before, now gives cspLowValue.
                    cspLowValue = CspGraph35[1][0];
                }
                else if (CspGraph35[0][(CspGraph35[0].Length) - 1] <= B)
                {
                    // The 0.35 and 0.4 charts end at 8.80610 and 8.80641. A B between these two
                    // widths is clamped on this chart but interpolated on the other.
                    cspLowValue = CspGraph35[1][(CspGraph35[0].Length) - 1];
                }
                else
                {
                    for (int noOfElements = 0; noOfElements < CspGraph35[0].Length; noOfElements++)
                    {

                        if (CspGraph35[0][noOfElements] > B)
                        {
                            highBound = CspGraph35[0][noOfElements];
                            highCoord = noOfElements;
                            lowBound = CspGraph35[0][(noOfElements) - 1];
                            lowCoord = noOfElements - 1;

                            highInterval = highBound - lowBound;
                            lowInterval = B - lowBound;
                            break;
                        }
                        else
                        {
                            highBound = CspGraph35[0][noOfElements];
                            highCoord = noOfElements;
                            lowBound = CspGraph35[0][noOfElements];
                            lowCoord = noOfElements;

                            highInterval = highBound - lowBound;
                            lowInterval = 0;
                        }
                    }
                    // Each interior lookup uses only the two bracket entries, so the rest of the
                    // chart has no effect on the result.
                    cspLowValue = (CspGraph35[1][highCoord] - CspGraph35[1][lowCoord]) * (lowInterval / highInterval) + CspGraph35[1][lowCoord];
                }
                if (CspGraph40[0][0] >= B)
                {
                    cspHighValue = CspGraph40[1][0];
                }
                else if (CspGraph40[0][(CspGraph40[0].Length) - 1] <= B)
                {
                    // For B = 9.0 both charts are clamped, giving 1.40543 on the 0.35 chart and
                    // 1.42903 here. At H = 0.375 the factor is 0.5, so the band returns their
                    // mean, 1.41723.
                    cspHighValue = CspGraph40[1][(CspGraph40[0].Length) - 1];
                }
                else
                {
                    for (int noOfElements = 0; noOfElements < CspGraph40[0].Length; noOfElements++)
                    {

                        if (CspGraph40[0][noOfElements] > B)
                        {
                            highBound = CspGraph40[0][noOfElements];
                            highCoord2 = noOfElements;
                            lowBound = CspGraph40[0][(noOfElements) - 1];
                            lowCoord2 = noOfElements - 1;

                            highInterval = highBound - lowBound;
                            lowInterval = B - lowBound;
                            break;
                        }
                        else
                        {
                            highBound = CspGraph40[0][noOfElements];
                            highCoord2 = noOfElements;
                            lowBound = CspGraph40[0][noOfElements];
                            lowCoord2 = noOfElements;

                            highInterval = highBound - lowBound;
                            lowInterval = 0;
                        }
                    }
                    cspHighValue = (CspGraph40[1][highCoord2] - CspGraph40[1][lowCoord2]) * (lowInterval / highInterval) + CspGraph40[1][lowCoord2];
                }

                // Same blend, for the band from 0.35 to 0.4.
                return (cspHighValue - cspLowValue) * ((H - 0.35) / (0.4 - 0.35)) + cspLowValue;
            }

            else if (H < 0.45)
            {
                //H between 0.4 to 0.45
                if (CspGraph40[0][0] >= B)
                {
                    // The first widths differ slightly between charts, 2.37372 here and 2.37420 on
                    // the 0.45 chart. So B = 2.374 is clamped here but interpolated on the upper
                    // chart.
                    cspLowValue = CspGraph40[1][0];
                }
                else if (CspGraph40[0][(CspGraph40[0].Length) - 1] <= B)
                {
                    // The 0.4 chart ends at width 8.80641, where its Csp is 1.42903.
                    cspLowValue = CspGraph40[1][(CspGraph40[0].Length) - 1];
                }
                else
                {
                    for (int noOfElements = 0; noOfElements < CspGraph40[0].Length; noOfElements++)
                    {

                        // For B = 3.0 this search brackets 2.81027 and 3.02390. The fraction is
                        // about 0.8881, which gives a Csp of 1.60648 - 0.0205 × 0.8881, about
                        // 1.58827.
                        if (CspGraph40[0][noOfElements] > B)
                        {
                            highBound = CspGraph40[0][noOfElements];
                            highCoord = noOfElements;
                            lowBound = CspGraph40[0][(noOfElements) - 1];
                            lowCoord = noOfElements - 1;

                            highInterval = highBound - lowBound;
                            lowInterval = B - lowBound;
                            break;
                        }
                        else
                        {
                            highBound = CspGraph40[0][noOfElements];
                            highCoord = noOfElements;
                            lowBound = CspGraph40[0][noOfElements];
                            lowCoord = noOfElements;

                            highInterval = highBound - lowBound;
                            lowInterval = 0;
                        }
                    }
                    cspLowValue = (CspGraph40[1][highCoord] - CspGraph40[1][lowCoord]) * (lowInterval / highInterval) + CspGraph40[1][lowCoord];
                }
                if (CspGraph45[0][0] >= B)
                {
                    // For B = 2.37, which is below both first widths, this reads 1.68365 and the
                    // lower chart reads 1.64747. With H = 0.43 the factor is 0.6, so the band
                    // returns 1.64747 + 0.03618 × 0.6, about 1.66918.
                    cspHighValue = CspGraph45[1][0];
                }
                else if (CspGraph45[0][(CspGraph45[0].Length) - 1] <= B)
                {
                    cspHighValue = CspGraph45[1][(CspGraph45[0].Length) - 1];
                }
                else
                {
                    for (int noOfElements = 0; noOfElements < CspGraph45[0].Length; noOfElements++)
                    {

                        if (CspGraph45[0][noOfElements] > B)
                        {
                            highBound = CspGraph45[0][noOfElements];
                            highCoord2 = noOfElements;
                            lowBound = CspGraph45[0][(noOfElements) - 1];
                            lowCoord2 = noOfElements - 1;

                            highInterval = highBound - lowBound;
                            lowInterval = B - lowBound;
                            break;
                        }
                        else
                        {
                            highBound = CspGraph45[0][noOfElements];
                            highCoord2 = noOfElements;
                            lowBound = CspGraph45[0][noOfElements];
                            lowCoord2 = noOfElements;

                            highInterval = highBound - lowBound;
                            lowInterval = 0;
                        }
                    }
                    cspHighValue = (CspGraph45[1][highCoord2] - CspGraph45[1][lowCoord2]) * (lowInterval / highInterval) + CspGraph45[1][lowCoord2];
                }

                // Same blend, for the band from 0.4 to 0.45.
                return (cspHighValue - cspLowValue) * ((H - 0.4) / (0.45 - 0.4)) + cspLowValue;
            }

            else if (H < 0.5)
            {
                //H between 0.45 to 0.5
                if (CspGraph45[0][0] >= B)
                {
                    // H = 0.45 lands here and not in the band below, whose test is strictly less
                    // than 0.45. The factor of 0 then returns the 0.45 chart value alone.
                    cspLowValue = CspGraph45[1][0];
                }
                else if (CspGraph45[0][(CspGraph45[0].Length) - 1] <= B)
                {
                    cspLowValue = CspGraph45[1][(CspGraph45[0].Length) - 1];
                }
                else
                {
                    for (int noOfElements = 0; noOfElements < CspGraph45[0].Length; noOfElements++)
                    {

                        if (CspGraph45[0][noOfElements] > B)
                        {
                            highBound = CspGraph45[0][noOfElements];
                            highCoord = noOfElements;
                            lowBound = CspGraph45[0][(noOfElements) - 1];
                            lowCoord = noOfElements - 1;

                            highInterval = highBound - lowBound;
                            lowInterval = B - lowBound;
                            break;
                        }
                        else
                        {
                            // Take B = 2.55995, which equals the second width of this chart. That
                            // entry passes through this branch and the next one breaks with
                            // lowInterval 0, so the lookup gives 1.66473 exactly.
                            highBound = CspGraph45[0][noOfElements];
                            highCoord = noOfElements;
                            lowBound = CspGraph45[0][noOfElements];
                            lowCoord = noOfElements;

                            highInterval = highBound - lowBound;
                            lowInterval = 0;
                        }
                    }
                    cspLowValue = (CspGraph45[1][highCoord] - CspGraph45[1][lowCoord]) * (lowInterval / highInterval) + CspGraph45[1][lowCoord];
                }
                if (CspGraph50[0][0] >= B)
                {
                    // For B = 2.0 the two charts read 1.68365 and 1.74972. So H = 0.48, with
                    // factor 0.6, returns 1.68365 + 0.06607 × 0.6, about 1.72329.
                    cspHighValue = CspGraph50[1][0];
                }
                else if (CspGraph50[0][(CspGraph50[0].Length) - 1] <= B)
                {
                    cspHighValue = CspGraph50[1][(CspGraph50[0].Length) - 1];
                }
                else
                {
                    for (int noOfElements = 0; noOfElements < CspGraph50[0].Length; noOfElements++)
                    {

                        if (CspGraph50[0][noOfElements] > B)
                        {
                            highBound = CspGraph50[0][noOfElements];
                            highCoord2 = noOfElements;
                            lowBound = CspGraph50[0][(noOfElements) - 1];
                            lowCoord2 = noOfElements - 1;

                            highInterval = highBound - lowBound;
                            lowInterval = B - lowBound;
                            break;
                        }
                        else
                        {
                            highBound = CspGraph50[0][noOfElements];
                            highCoord2 = noOfElements;
                            lowBound = CspGraph50[0][noOfElements];
                            lowCoord2 = noOfElements;

                            highInterval = highBound - lowBound;
                            lowInterval = 0;
                        }
                    }
                    // This is the only value this band takes from the 0.5 chart. The next band
                    // reads that chart again for cspLowValue.
                    cspHighValue = (CspGraph50[1][highCoord2] - CspGraph50[1][lowCoord2]) * (lowInterval / highInterval) + CspGraph50[1][lowCoord2];
                }

                // Same blend, for the band from 0.45 to 0.5.
                return (cspHighValue - cspLowValue) * ((H - 0.45) / (0.5 - 0.45)) + cspLowValue;
            }

            else if (H < 0.55)
            {
                //H between 0.5 to 0.55
                if (CspGraph50[0][0] >= B)
                {
                    // Every H from 0.5 up to but not including 0.55 lands here. At H = 0.5 the
                    // band returns the 0.5 chart value, which matches what the band below
                    // approaches at its top.
                    cspLowValue = CspGraph50[1][0];
                }
                else if (CspGraph50[0][(CspGraph50[0].Length) - 1] <= B)
                {
                    // Above width 8.86292 the 0.5 chart gives its last Csp, 1.4825.
                    cspLowValue = CspGraph50[1][(CspGraph50[0].Length) - 1];
                }
                else
                {
                    for (int noOfElements = 0; noOfElements < CspGraph50[0].Length; noOfElements++)
                    {

                        // B = 5.0 brackets 4.82803 and 5.04183 on the 0.5 chart. The fraction is
                        // about 0.8043, which gives a Csp of 1.58088 - 0.00791 × 0.8043, about
                        // 1.57452.
                        if (CspGraph50[0][noOfElements] > B)
                        {
                            highBound = CspGraph50[0][noOfElements];
                            highCoord = noOfElements;
                            lowBound = CspGraph50[0][(noOfElements) - 1];
                            lowCoord = noOfElements - 1;

                            highInterval = highBound - lowBound;
                            lowInterval = B - lowBound;
                            break;
                        }
                        else
                        {
                            highBound = CspGraph50[0][noOfElements];
                            highCoord = noOfElements;
                            lowBound = CspGraph50[0][noOfElements];
                            lowCoord = noOfElements;

                            highInterval = highBound - lowBound;
                            lowInterval = 0;
                        }
                    }
                    cspLowValue = (CspGraph50[1][highCoord] - CspGraph50[1][lowCoord]) * (lowInterval / highInterval) + CspGraph50[1][lowCoord];
                }
                if (CspGraph55[0][0] >= B)
                {
                    // For B = 2.0 this reads 1.81106, against 1.74972 on the 0.5 chart. H = 0.52,
                    // with factor 0.4, returns 1.74972 + 0.06134 × 0.4, about 1.77426.
                    cspHighValue = CspGraph55[1][0];
                }
                else if (CspGraph55[0][(CspGraph55[0].Length) - 1] <= B)
                {
                    // The 0.55 chart ends at 8.85404 with Csp 1.51396.
                    cspHighValue = CspGraph55[1][(CspGraph55[0].Length) - 1];
                }
                else
                {
                    for (int noOfElements = 0; noOfElements < CspGraph55[0].Length; noOfElements++)
                    {

                        if (CspGraph55[0][noOfElements] > B)
                        {
                            highBound = CspGraph55[0][noOfElements];
                            highCoord2 = noOfElements;
                            lowBound = CspGraph55[0][(noOfElements) - 1];
                            lowCoord2 = noOfElements - 1;

                            highInterval = highBound - lowBound;
                            lowInterval = B - lowBound;
                            break;
                        }
                        else
                        {
                            highBound = CspGraph55[0][noOfElements];
                            highCoord2 = noOfElements;
                            lowBound = CspGraph55[0][noOfElements];
                            lowCoord2 = noOfElements;

                            highInterval = highBound - lowBound;
                            lowInterval = 0;
                        }
                    }
                    cspHighValue = (CspGraph55[1][highCoord2] - CspGraph55[1][lowCoord2]) * (lowInterval / highInterval) + CspGraph55[1][lowCoord2];
                }

                // Same blend, for the band from 0.5 to 0.55.
                return (cspHighValue - cspLowValue) * ((H - 0.5) / (0.55 - 0.5)) + cspLowValue;
            }

            else
            {
                //H between 0.55 to 0.6
                if (CspGraph55[0][0] >= B)
                {
                    // Every H of 0.55 or more lands here. So does a NaN H, because each earlier
                    // less-than test is false for NaN, and the blend then carries NaN through to
                    // the result.
                    cspLowValue = CspGraph55[1][0];
                }
                else if (CspGraph55[0][(CspGraph55[0].Length) - 1] <= B)
                {
                    cspLowValue = CspGraph55[1][(CspGraph55[0].Length) - 1];
                }
                else
                {
                    for (int noOfElements = 0; noOfElements < CspGraph55[0].Length; noOfElements++)
                    {

                        // The 0.55 chart is the lower chart here and the upper chart in the band
                        // below, so the two bands agree at H = 0.55.
                        if (CspGraph55[0][noOfElements] > B)
                        {
                            highBound = CspGraph55[0][noOfElements];
                            highCoord = noOfElements;
                            lowBound = CspGraph55[0][(noOfElements) - 1];
                            lowCoord = noOfElements - 1;

                            highInterval = highBound - lowBound;
                            lowInterval = B - lowBound;
                            break;
                        }
                        else
                        {
                            highBound = CspGraph55[0][noOfElements];
                            highCoord = noOfElements;
                            lowBound = CspGraph55[0][noOfElements];
                            lowCoord = noOfElements;

                            highInterval = highBound - lowBound;
                            lowInterval = 0;
                        }
                    }
                    cspLowValue = (CspGraph55[1][highCoord] - CspGraph55[1][lowCoord]) * (lowInterval / highInterval) + CspGraph55[1][lowCoord];
                }
                if (CspGraph60[0][0] >= B)
                {
                    // For B = 2.0 this reads 1.87241. With H = 0.7 the factor is (0.7 - 0.55) /
                    // 0.05 = 3, so the result is 1.81106 + 0.06135 × 3, about 1.99511, which is
                    // well above either chart.
                    cspHighValue = CspGraph60[1][0];
                }
                else if (CspGraph60[0][(CspGraph60[0].Length) - 1] <= B)
                {
                    // The last width of the 0.6 chart is 8.83582, below the 0.55 chart's 8.85404.
                    // So B = 8.84 is clamped here and interpolated on the lower chart.
                    cspHighValue = CspGraph60[1][(CspGraph60[0].Length) - 1];
                }
                else
                {
                    for (int noOfElements = 0; noOfElements < CspGraph60[0].Length; noOfElements++)
                    {

                        if (CspGraph60[0][noOfElements] > B)
                        {
                            highBound = CspGraph60[0][noOfElements];
                            highCoord2 = noOfElements;
                            lowBound = CspGraph60[0][(noOfElements) - 1];
                            lowCoord2 = noOfElements - 1;

                            highInterval = highBound - lowBound;
                            lowInterval = B - lowBound;
                            break;
                        }
                        else
                        {
                            highBound = CspGraph60[0][noOfElements];
                            highCoord2 = noOfElements;
                            lowBound = CspGraph60[0][noOfElements];
                            lowCoord2 = noOfElements;

                            highInterval = highBound - lowBound;
                            lowInterval = 0;
                        }
                    }
                    cspHighValue = (CspGraph60[1][highCoord2] - CspGraph60[1][lowCoord2]) * (lowInterval / highInterval) + CspGraph60[1][lowCoord2];
                }

                // At or above 0.6, (H - 0.55) / 0.05 goes past 1, so the result keeps the slope
                // from 0.55 to 0.6 instead of stopping at the 0.6 chart.
                return (cspHighValue - cspLowValue) * ((H - 0.55) / (0.6 - 0.55)) + cspLowValue;
            }
        }

        //X-Y coordinates of the Csp graphs, one per head H.
            private static double[][] CspGraph60 = new double[][] { new double[] {2.39530, 2.48805, 2.59010, 2.69217, 2.77571, 2.86854, 2.97067, 3.05420, 3.17494, 3.28637, 3.36066, 3.46290, 3.56512, 3.69523, 3.81603, 3.93684, 4.05766, 4.23425, 4.37365, 4.55952, 4.74540, 4.92197, 5.07999,5.29376, 5.46108, 5.63769, 5.82359, 6.07458, 6.29770, 6.53012, 6.79041, 7.04140, 7.22734, 7.40398, 7.59921, 7.77585, 7.99897, 8.16635, 8.33368, 8.50106,8.64984, 8.83582},
                new double[] {1.87241, 1.85351, 1.83461, 1.81729, 1.80469, 1.79208, 1.77948, 1.76688, 1.75427, 1.74166, 1.73378, 1.72904, 1.72272, 1.71640, 1.70851, 1.70219, 1.69588, 1.68797, 1.68008, 1.67060, 1.66112,1.65165, 1.64532, 1.63584, 1.62951, 1.62318, 1.61528, 1.60736, 1.60102, 1.59468, 1.58676, 1.57884, 1.57408, 1.56933, 1.56457, 1.55981, 1.55347, 1.55186, 1.54711, 1.54550, 1.54389, 1.54228} };
            /// <summary>
            /// Row 0 holds the crest width B and row 1 holds the Csp read at that width. Both rows
            /// must be the same length. The charts differ in length, so every lookup uses its own
            /// chart's Length.
            /// </summary>
            private static double[][] CspGraph55 = new double[][] { new double[] {2.38519, 2.51514, 2.62655, 2.7565, 2.92365, 3.09082, 3.23013, 3.36018, 3.54601, 3.79693, 4.05716, 4.34529, 4.59624, 4.8472, 5.06097, 5.33052,5.5536, 5.85109, 6.11137, 6.39024, 6.69703, 6.95737, 7.23627, 7.47802, 7.71974, 7.9522, 8.19391, 8.40775, 8.56581, 8.71456, 8.85404},
                new double[] {1.81106, 1.79216, 1.77798, 1.75907, 1.74016, 1.72282, 1.70864, 1.6976, 1.68497, 1.67076, 1.65812, 1.64548, 1.63441, 1.62335, 1.61387, 1.6028, 1.59331, 1.58538, 1.57589, 1.56639, 1.55846,1.55369, 1.54577, 1.54257, 1.53623, 1.53303, 1.52669, 1.52192, 1.51874, 1.51557, 1.51396} };
            /// <summary>
            /// This is the H = 0.5 chart: the band from 0.45 blends up to it and the band from 0.5
            /// starts from it. Widths run from 2.37507 to 8.86292, and Csp falls from 1.74972 to
            /// 1.4825 as width grows.
            /// </summary>
            private static double[][] CspGraph50 = new double[][] { new double[] {2.37507, 2.58870, 2.77447, 2.96026, 3.15533, 3.32254, 3.47120, 3.63843, 3.80568, 4.00081, 4.25173, 4.40042, 4.61422, 4.82803, 5.04183, 5.27422,5.52522, 5.77621, 6.00863, 6.25034, 6.48274, 6.72445, 6.97549, 7.23583, 7.45896, 7.7193, 8.01686, 8.22139, 8.48173, 8.70489, 8.86292},
                new double[] {1.74972, 1.72922, 1.71188, 1.69611, 1.67876, 1.66457, 1.65353, 1.64091, 1.62986, 1.61724, 1.60303, 1.59513, 1.58722, 1.58088, 1.57297, 1.56506, 1.55714, 1.54922, 1.54288, 1.53654, 1.52862,1.52228, 1.51751, 1.51273, 1.50797, 1.50319, 1.49998, 1.49522, 1.49045, 1.48725, 1.4825} };
            /// <summary>
            /// This is the H = 0.45 chart, with widths from 2.37420 to 8.82541 and Csp from 1.68365
            /// down to 1.45891.
            /// </summary>
            private static double[][] CspGraph45 = new double[][] { new double[] {2.37420, 2.55995, 2.73642, 2.95932, 3.15441, 3.38670, 3.66547, 3.93500, 4.15808, 4.39047, 4.63215, 4.86454, 5.10626, 5.39445, 5.68269, 6.00810,6.40792, 6.76124, 7.02159, 7.33773, 7.66317, 7.93282, 8.21176, 8.52787, 8.82541},
                new double[] {1.68365, 1.66473, 1.64739, 1.62532, 1.60955, 1.59377, 1.57641, 1.56377, 1.55428, 1.54637, 1.53688, 1.52896, 1.52262, 1.51469, 1.50991, 1.50355, 1.49718, 1.49081, 1.48761, 1.48282, 1.47804,1.47483, 1.47005, 1.46370, 1.45891} };
            /// <summary>
            /// This is the H = 0.4 chart, with widths from 2.37372 to 8.80641 and Csp from 1.64747
            /// down to 1.42903.
            /// </summary>
            private static double[][] CspGraph40 = new double[][] { new double[] {2.37372, 2.60592, 2.81027, 3.02390, 3.21901, 3.40484, 3.55350, 3.76721, 3.96236, 4.15753, 4.38993, 4.65022, 4.85474, 5.19878, 5.51491, 5.83105, 6.21229, 6.53770, 6.86312, 7.24433,7.51397, 7.78363, 8.00676, 8.25782, 8.49958, 8.80641},
                new double[] {1.64747, 1.62540, 1.60648, 1.58598, 1.57178, 1.55916, 1.54812, 1.53392, 1.52286, 1.51338, 1.50547, 1.49755, 1.49121, 1.48642, 1.48164, 1.47685, 1.47205, 1.46569, 1.45933, 1.45296, 1.44818, 1.44498, 1.44021, 1.43701, 1.43381, 1.42903} };
            /// <summary>
            /// This is the H = 0.35 chart, with widths from 2.37298 to 8.80610 and Csp from 1.59241
            /// down to 1.40543.
            /// </summary>
            private static double[][] CspGraph35 = new double[][] { new double[] {2.37298, 2.59591, 2.78170, 2.99535, 3.24624, 3.48781, 3.69226, 3.89676, 4.09195, 4.32433, 4.59396, 4.95656, 5.30990, 5.66321, 5.91429, 6.21183, 6.54658, 6.84412, 7.21606, 7.48571, 7.83905, 8.11803, 8.36906, 8.62014, 8.80610},
                new double[] {1.59241, 1.57192, 1.55615, 1.53722, 1.52144, 1.50409, 1.49303, 1.48512, 1.47722, 1.46773, 1.46295, 1.45501, 1.45022, 1.44385, 1.44223, 1.43744, 1.43423, 1.42944, 1.42465, 1.42144, 1.41665, 1.41502, 1.41025, 1.40862, 1.40543} };
            /// <summary>
            /// This is the H = 0.3 chart, with widths from 2.35359 to 8.84307 and Csp from 1.53264
            /// down to 1.38812. Its first Csp lies between the 0.25 chart's 1.38006 and the 0.35
            /// chart's 1.59241, so at small widths the blend rises with head.
            /// </summary>
            private static double[][] CspGraph30 = new double[][] { new double[] {2.35359, 2.62302, 2.86459, 3.09692, 3.36643, 3.58948, 3.83118, 4.03569, 4.25881, 4.51915, 4.85393, 5.20728, 5.54204, 5.89538, 6.26731, 6.62069, 6.92755, 7.16931, 7.45756, 7.73652, 8.02480, 8.27586, 8.52691, 8.68499, 8.84307},
                new double[] {1.53264, 1.51213, 1.49478, 1.48215, 1.46793, 1.45687, 1.44896, 1.44262, 1.43628, 1.43151, 1.42987, 1.42664, 1.42343, 1.41863, 1.41384, 1.41219, 1.40898, 1.40578, 1.40257, 1.39937, 1.39773, 1.39454, 1.39134, 1.38973, 1.38812} };
            /// <summary>
            /// This is the H = 0.25 chart, the shortest at 15 width-Csp pairs, with widths only up
            /// to 6.36857. H below 0.3 reads it as the lower chart, and H below 0.25 extrapolates
            /// downward from it. For example, H = 0.2 and B = 2.0 give factor -1 and a result of 2
            /// × 1.38006 - 1.53264, about 1.22748.
            /// </summary>
            private static double[][] CspGraph25 = new double[][] { new double[] {2.33296, 2.62118, 2.90012, 3.19763, 3.48585, 3.75548, 4.07164, 4.39710, 4.72253, 4.95501, 5.32699, 5.55949, 5.81059, 6.09887, 6.36857},
                new double[] {1.38006, 1.37371, 1.36893, 1.36258, 1.35622, 1.35145, 1.34823, 1.34502, 1.34023, 1.33861, 1.33696, 1.33691, 1.33685, 1.33522, 1.33516} };
        }
    }
