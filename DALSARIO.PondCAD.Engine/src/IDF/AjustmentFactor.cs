/*
 * Looks up an adjustment factor in a fixed grid. The rows are storm durations, the first four
 * columns are 2P24H breakpoints, and a fifth column is used for east-coast locations. Calculate
 * finds the duration rows around StormDuration and, for each of them, the columns around TwoP24h,
 * then interpolates linearly along both axes. Location is an index into the shared FC4UrbanCentre
 * list and sets the column choice, so it must be a valid index there before Calculate runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.IDF
{
    /// <summary>
    /// This class calculates Ajustment factor for Time of Concentration
    /// </summary>
   public class AjustmentFactor
    {
       /// <summary>
       /// The row for 30 is all zeros, so durations between 20 and 30 interpolate down toward zero.
       /// For example, 25 in column 0 gives 0.47 + 0.5*(0-0.47) = 0.235.
       /// </summary>
       private static readonly double[,] table = new[,]{
	                    {2.08,1.85 , 1.62,	1.40, 1.39}, // 5
                        {1.28,1.13 , 0.99,	0.86, 1.03},// 10
                        {0.80,0.72 , 0.62,	0.54, 0.74 },//15
			            {0.47,0.42 , 0.36,	0.32,0.48},//20
			            {0.0,0.00,0.0,0.0,0.0}};//30
       private static readonly double[] wcValues = new[] {100.0, 120.0, 150.0, 180.0};
       private static readonly double[] durationList = new[] {5.0, 10.0, 15.0, 20.0, 30.0};
       private double _stormDuration;
       public double StormDuration
       {
           get { return _stormDuration; }
           set
           {
               // Stores the result of RoundToFive.Round, not the raw value, so every lookup below
               // uses that result.
               _stormDuration = RoundToFive.Round(value, 5d, 1000d);
           }
           
       }
       /// <summary>
       /// Adjusted 2P24H value for Rainfall
       /// </summary>
       public double TwoP24h { get; set; }
       /// <summary>
       /// Index of urbancentre within the list
       /// </summary>
       public int Location { get; set; }



       private LocationSide whichLocation(int i)
       {
           return FC4UrbanCentre.Instance.List[i].Side;
       }
       /// <summary>
       /// Interpolates between duration rows. For 12, rows 10 and 15 in column 0 give 1.28 +
       /// ((12-10)/(15-10))*(0.80-1.28) = 1.088.
       /// </summary>
       private double findNearestFdValue()
       {
           int i1, i2;
           findNearestDuration(out i1, out i2);
           if (i1 == -1 && i2 == -1)
               return 0; // Fd = 0
           if (i2 == durationList.Length) {
               return 0;
           }
           double fdValue1 = findFdFor(i1);
           if (i1 == i2) return fdValue1;
           else
           {
               double fdValue2 = findFdFor(i2);
               return fdValue1 + ((StormDuration - durationList[i1])/(durationList[i2] - durationList[i1]))*(fdValue2 - fdValue1);
           }
       }
       private double findFdFor(int minIdx)
       {
           int i1,i2;
           getNearest2P24h(out i1, out i2);
           if (i1 == -1 && i2 == -1)
               return 0; // Fd = 0
           if (i1 == i2) return table[minIdx, i1];
           else return table[minIdx, i1] +
                       ((TwoP24h - wcValues[i1])/
                        (wcValues[i2] - wcValues[i1]))*(table[minIdx, i2] - table[minIdx, i1]);
       }
       private double getNearest2P24h(double v)
       {
           var difference = wcValues.Select(ai =>
                                            Math.Abs(v - ai));
           var min_difference = difference.Min();
           return wcValues[difference.ToList().IndexOf(min_difference)];
       }
       /// <summary>
       /// East-coast locations always use column 4. Otherwise TwoP24h at or below 100 uses column 0
       /// and at or above 180 uses column 3, so nothing is extrapolated. A value of 130 gives
       /// columns 1 and 2 with weight (130-120)/(150-120). A NaN value fails every test and ends at
       /// -1, which makes the factor 0.
       /// </summary>
       private void getNearest2P24h(out int i1, out int i2)
       {
           if (whichLocation(Location) == LocationSide.EastCoast)
           {
               i1 = i2 = 4;
               return;
           }
           if (TwoP24h <= wcValues.Min())
           {
               i1 = i2 = 0;
               return;
           }
           if (TwoP24h >= wcValues.Max())
           {
               i1 = i2 = 3;
               return;
           }
           for (int i = 0; i < wcValues.Length; i++)
           {
               if (TwoP24h <= wcValues[i])
               {
                   i2 = i1 = i;
                   if (TwoP24h != wcValues[i])
                       i1 = i - 1;
                   return;
               }
           }
           i1 = i2 = -1;
       }
       /// <summary>
       /// Durations at or below 5 use row 0 alone, because the i &gt; 0 guard keeps i1 from going
       /// negative. Above 30, both indexes are -1.
       /// </summary>
       private void findNearestDuration(out int i1, out int i2)
       {
           
           for (int i = 0; i < durationList.Length; i++)
           {
               if (StormDuration <= durationList[i])
               {
                   i2 = i1 = i;
                   if (StormDuration != durationList[i] && i > 0)
                       i1 = i - 1;
                   return;
               }
           }
           i1 = i2 = -1;
       }
       public double Calculate()
       {
           // Durations of 30 or more return 0 before any lookup, so the row for 30 is only reached
           // as the upper end of an interpolation.
           if (StormDuration >= 30) return 0;
           else return findNearestFdValue();
       }
    }
}
