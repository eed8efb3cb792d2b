/*
 * Provides the formulas for sizing a sediment basin outlet: average basin area, orifice area and
 * count, peak flow, riser discharge and spillway capacity. getCsp builds a 17 × 15 table of
 * spillway coefficients from the CspGraph arrays, and BilinearInterpolation reads a value from it.
 * That value can then be passed to getSpillwayDischargeCapacity. The methods keep no instance
 * state, so the caller chains results, such as passing the peak flow and riser capacity to
 * getRequiredSpillwayDischargeCapacity.
 */
using System;
using DALSARIO.Geometry.Interpolation;

namespace DALSARIO.PondCAD.Engine.sedBasin
{
    public class outletDesignCalculation_MSMA2
    {
        public double getAverageSurfaceArea(double TopWidth,double TopLength, double BottomWidth, double BottomLength)
        {
            // Averages the top and bottom rectangle areas; 10 × 20 on top and 6 × 16 at the bottom
            // give (200 + 96) / 2 = 148.
            return (TopWidth * TopLength + BottomLength * BottomWidth) / 2;
        }
        public double getOrificeArea(double Aav, double y1, double y2)
        {
            // The result is linear in Aav and grows with the square root of y1 + y2; doubling Aav
            // doubles the area.
            return 2 * Aav * Math.Sqrt(y1 + y2) / (51840 * Math.Sqrt(2*9.81));
        }
        public double getAreaOfEachOrifice(int diameter)
        {
            double orificeDia = diameter/1000.0; //convert to m
            // For a 100 mm orifice this gives π/4 × 0.1² ≈ 0.00785.
            return (Math.PI / 4) * orificeDia * orificeDia;
        }
        public int getNoOfOrificeRequired(double Atotal, double AeachOrifice)
        {
            // Rounds up so the combined area is at least Atotal; 0.02 / 0.00785 ≈ 2.55 gives 3.
            return (int)Math.Ceiling(Atotal/AeachOrifice); 
        }
        public double getARIPeakFlow(double Impervious, double Pervious, double CImpervious, double CPervious, double rainfallIntensity)
        {
            // Weights each area by its coefficient before scaling by intensity. Areas of 2 at 0.9
            // and 3 at 0.3 with an intensity of 100 give (1.8 + 0.9) × 100 / 360 = 0.75.
            return ((Impervious * CImpervious) + (Pervious * CPervious)) * rainfallIntensity / 360;
        }
        public double getOutletRiserDischargeCapacity(int outletRiserDiameter,double effectiveHead)
        {
            // Diameter is in mm, and effectiveHead is divided by 1000 before use. The factor 0.6
            // scales π/4·d²·√(2 × 9.81 × h), so a 300 mm riser under a head of 500 gives 0.6 ×
            // 0.0707 × 3.13 ≈ 0.133.
            return 0.6 * (Math.PI / 4) * (outletRiserDiameter/1000.0) * (outletRiserDiameter/1000.0) * Math.Sqrt(2 * 9.81 * (effectiveHead/1000));
        }
        public double getRequiredSpillwayDischargeCapacity(double ARIPeakFlow, double outletRiserDischargeCapacity)
        {
            // The result can be zero or negative when the riser alone carries the peak flow; no
            // lower limit is applied.
            return ARIPeakFlow - outletRiserDischargeCapacity;
        }
        public double getSpillwayDischargeCapacity(double Csp, double B, double H)
        {
            // For Csp = 1.5, B = 2 and H = 0.4 the result is 1.5 × 2 × 0.4^1.5 ≈ 0.759.
            return Csp * B * Math.Pow(H, 1.5);
        }
        public double getCsp(double B, double H)
        {
            // Lists the 17 row keys in the same order as the rows filled below, from CspGraph10 to
            // CspGraph160.
            double[] headArray = { 0.1, 0.15, 0.2, 0.3, 0.4, 0.5, 0.6,0.7,0.8,0.9,1.0,1.1,1.2,1.3,1.4,1.5,1.6 };
            // Only the first row of CspGraph10 serves as the column axis for every graph, which
            // works because all 17 share the same 15 values. A change to another graph's first row
            // would not be picked up.
            double[] orificeArray = CspGraph10[0];
            double[,] dataArray = new double[headArray.Length, orificeArray.Length];
            for (int c = 0; c < orificeArray.Length; c++)
            {
                // Each loop copies only the second row of one graph into the matching row of
                // dataArray, and the whole table is rebuilt on every call.
                dataArray[0, c] = CspGraph10[1][c];
            }
            for (int c = 0; c < orificeArray.Length; c++)
            {
                dataArray[1, c] = CspGraph15[1][c];
            }
            for (int c = 0; c < orificeArray.Length; c++)
            {
                dataArray[2, c] = CspGraph20[1][c];
            }
            for (int c = 0; c < orificeArray.Length; c++)
            {
                dataArray[3, c] = CspGraph30[1][c];
            }
            for (int c = 0; c < orificeArray.Length; c++)
            {
                dataArray[4, c] = CspGraph40[1][c];
            }
            for (int c = 0; c < orificeArray.Length; c++)
            {
                dataArray[5, c] = CspGraph50[1][c];
            }
            for (int c = 0; c < orificeArray.Length; c++)
            {
                dataArray[6, c] = CspGraph60[1][c];
            }
            for (int c = 0; c < orificeArray.Length; c++)
            {
                dataArray[7, c] = CspGraph70[1][c];
            }
            for (int c = 0; c < orificeArray.Length; c++)
            {
                dataArray[8, c] = CspGraph80[1][c];
            }
            for (int c = 0; c < orificeArray.Length; c++)
            {
                dataArray[9, c] = CspGraph90[1][c];
            }
            for (int c = 0; c < orificeArray.Length; c++)
            {
                dataArray[10, c] = CspGraph100[1][c];
            }
            for (int c = 0; c < orificeArray.Length; c++)
            {
                dataArray[11, c] = CspGraph110[1][c];
            }
            for (int c = 0; c < orificeArray.Length; c++)
            {
                dataArray[12, c] = CspGraph120[1][c];
            }
            for (int c = 0; c < orificeArray.Length; c++)
            {
                dataArray[13, c] = CspGraph130[1][c];
            }
            for (int c = 0; c < orificeArray.Length; c++)
            {
                dataArray[14, c] = CspGraph140[1][c];
            }
            for (int c = 0; c < orificeArray.Length; c++)
            {
                dataArray[15, c] = CspGraph150[1][c];
            }
            for (int c = 0; c < orificeArray.Length; c++)
            {
                dataArray[16, c] = CspGraph160[1][c];
            }
            // The head values form the first axis, matching the rows of dataArray, and the
            // 15-value axis forms the second. Interpolate receives B first and H second, and
            // BilinearInterpolation decides how they map onto the axes.
            BilinearInterpolation intepl = new BilinearInterpolation(headArray, orificeArray, dataArray);
            double csp = intepl.Interpolate(B,H);
            return csp;
        }


        /// <summary>
        /// Each CspGraph array holds the shared column axis in row 0 and its coefficients in row 1.
        /// Every graph has 1.45 at the largest axis point.
        /// </summary>
        private static double[][] CspGraph160 = new double[][]
       {
        new double[] {0.15,0.2,0.3,0.4,0.5,0.6,0.7,0.8,0.9,1.0,1.25,1.5,2.0,3.0,4.0},
        new double[] {1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.81  ,1.74  ,1.58  ,1.53  ,1.46  ,1.45}
       };

        private static double[][] CspGraph150 = new double[][]
        {
        new double[] {0.15,0.2,0.3,0.4,0.5,0.6,0.7,0.8,0.9,1.0,1.25,1.5,2.0,3.0,4.0},
        new double[] {1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.79  ,1.66  ,1.55  ,1.51  ,1.46  ,1.45}
        };

        private static double[][] CspGraph140 = new double[][]
        {
        new double[] {0.15,0.2,0.3,0.4,0.5,0.6,0.7,0.8,0.9,1.0,1.25,1.5,2.0,3.0,4.0},
        new double[] {1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.77  ,1.6  ,1.52  ,1.50  ,1.46  ,1.45}
        };

        private static double[][] CspGraph130 = new double[][]
        {
        new double[] {0.15,0.2,0.3,0.4,0.5,0.6,0.7,0.8,0.9,1.0,1.25,1.5,2.0,3.0,4.0},
        new double[] {1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.82  ,1.77  ,1.71  ,1.56  ,1.51  ,1.49  ,1.46  ,1.45}
        };

        private static double[][] CspGraph120 = new double[][]
        {
        new double[] {0.15,0.2,0.3,0.4,0.5,0.6,0.7,0.8,0.9,1.0,1.25,1.5,2.0,3.0,4.0},
        new double[] {1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.79  ,1.7  ,1.65  ,1.53  ,1.49  ,1.48  ,1.46  ,1.45}
        };

        private static double[][] CspGraph110 = new double[][]
        {
        new double[] {0.15,0.2,0.3,0.4,0.5,0.6,0.7,0.8,0.9,1.0,1.25,1.5,2.0,3.0,4.0},
        new double[] {1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.83  ,1.8  ,1.75  ,1.66  ,1.62  ,1.52  ,1.49  ,1.47  ,1.46  ,1.45}
        };

        private static double[][] CspGraph100 = new double[][]
        {
        new double[] {0.15,0.2,0.3,0.4,0.5,0.6,0.7,0.8,0.9,1.0,1.25,1.5,2.0,3.0,4.0},
        new double[] {1.83  ,1.83 ,1.83 ,1.83 ,1.82 ,1.81 ,1.76 ,1.7 ,1.64 ,1.6 ,1.51 ,1.48 ,1.47 ,1.46 ,1.45}
        };

        private static double[][] CspGraph90 = new double[][]
        {
        new double[] {0.15,0.2,0.3,0.4,0.5,0.6,0.7,0.8,0.9,1.0,1.25,1.5,2.0,3.0,4.0},
        new double[] {1.83 ,1.83 ,1.83 ,1.83 ,1.81 ,1.76 ,1.71 ,1.66 ,1.61 ,1.58 ,1.50 ,1.47 ,1.47 ,1.46 ,1.45}
        };

        private static double[][] CspGraph80 = new double[][]
        {
        new double[] {0.15,0.2,0.3,0.4,0.5,0.6,0.7,0.8,0.9,1.0,1.25,1.5,2.0,3.0,4.0},
        new double[] {1.83  ,1.83  ,1.83  ,1.82  ,1.79  ,1.72  ,1.66  ,1.60  ,1.57  ,1.55  ,1.50  ,1.47  ,1.47  ,1.46  ,1.45}
        };

        private static double[][] CspGraph70 = new double[][]
        {
        new double[] {0.15,0.2,0.3,0.4,0.5,0.6,0.7,0.8,0.9,1.0,1.25,1.5,2.0,3.0,4.0},
        new double[] {1.83  ,1.83  ,1.83  ,1.78  ,1.72  ,1.65  ,1.60  ,1.53  ,1.44  ,1.45  ,1.49  ,1.47  ,1.47  ,1.46  ,1.45}
        };

        private static double[][] CspGraph60 = new double[][]
        {
        new double[] {0.15,0.2,0.3,0.4,0.5,0.6,0.7,0.8,0.9,1.0,1.25,1.5,2.0,3.0,4.0},
        new double[] {1.83  ,1.83  ,1.82  ,1.73  ,1.65  ,1.58  ,1.54  ,1.46  ,1.31  ,1.34  ,1.48  ,1.46  ,1.46  ,1.46  ,1.45}
        };

        private static double[][] CspGraph50 = new double[][]
        {
        new double[] {0.15,0.2,0.3,0.4,0.5,0.6,0.7,0.8,0.9,1.0,1.25,1.5,2.0,3.0,4.0},
        new double[] {1.83  ,1.82  ,1.81  ,1.74  ,1.67  ,1.60  ,1.55  ,1.51  ,1.48  ,1.48  ,1.47  ,1.46  ,1.46  ,1.46  ,1.45}
        };

        private static double[][] CspGraph40 = new double[][]
        {
        new double[] {0.15,0.2,0.3,0.4,0.5,0.6,0.7,0.8,0.9,1.0,1.25,1.5,2.0,3.0,4.0},
        new double[] {1.83  ,1.80  ,1.74  ,1.65  ,1.57  ,1.52  ,1.49  ,1.47  ,1.46  ,1.46  ,1.47  ,1.47  ,1.47  ,1.48  ,1.45}
        };

        private static double[][] CspGraph30 = new double[][]
        {
        new double[] {0.15,0.2,0.3,0.4,0.5,0.6,0.7,0.8,0.9,1.0,1.25,1.5,2.0,3.0,4.0},
        new double[] {1.83  ,1.77  ,1.64  ,1.56  ,1.50  ,1.47  ,1.46  ,1.46  ,1.46  ,1.47  ,1.47  ,1.48  ,1.48  ,1.48  ,1.45}
        };

        private static double[][] CspGraph20 = new double[][]
        {
        new double[] {0.15,0.2,0.3,0.4,0.5,0.6,0.7,0.8,0.9,1.0,1.25,1.5,2.0,3.0,4.0},
        new double[] {1.73  , 1.66  , 1.54  ,1.49  ,1.46  ,1.44  ,1.44  ,1.45  ,1.46  ,1.48  ,1.48  ,1.49  ,1.49  ,1.49  ,1.45}
        };

        private static double[][] CspGraph15 = new double[][]
        {
        new double[] {0.15,0.2,0.3,0.4,0.5,0.6,0.7,0.8,0.9,1.0,1.25,1.5,2.0,3.0,4.0},
        new double[] {1.65  ,1.60  ,1.51  ,1.48  ,1.45  ,1.44  ,1.44  ,1.44  ,1.45  ,1.45  ,1.44  ,1.43  ,1.44  ,1.45  ,1.45}
        };

        /// <summary>
        /// Declared last but loaded as row 0 of the table, for head 0.1. Its first row also serves
        /// as the column axis for all graphs.
        /// </summary>
        private static double[][] CspGraph10 = new double[][]
        {
        new double[] {0.15,0.2,0.3,0.4,0.5,0.6,0.7,0.8,0.9,1.0,1.25,1.5,2.0,3.0,4.0},
        new double[] {1.59  ,1.56  ,1.50  ,1.47  ,1.45  ,1.43  ,1.42  ,1.41  ,1.40  ,1.39 ,1.37  ,1.35  ,1.36  ,1.40  ,1.45}
        };


    }
}
