/*
 * Reads sediment basin sizes from four small tables by piecewise-linear interpolation. The dry
 * tables take an ARI row (0 or 1) and a Time value, with breakpoints 10, 20, 30, 45 and 60 for
 * columns 0 to 4. The wet tables take a SiteRunOffPotential row (0 or 1) and a value mm, with
 * breakpoints 20, 30, 40, 50 and 60. Each method finds the segment holding its input and blends
 * that segment's two column values in proportion to where the input falls. The tables are static
 * and shared by every instance.
 */
namespace DALSARIO.PondCAD.Engine.sedBasin
{
    public class SedimentBasinSizingInterpolate
    {
        /// <summary>
        /// Row 1 has no value at column 0 (NaN). GetDrySurfaceArea never reads it, because ARI 1
        /// with Time up to 20 returns column 1 directly.
        /// </summary>
        private static double[][] DrySurfaceArea = new double[][]
        {
            //list of surface area columns
            new double[]
            {
                333,
                250,
                200,
                158,
                121
            },
            new double[]
            {
                double.NaN,
                500,
                400,
                300,
                250
            }
        };
         /// <summary>
         /// As in DrySurfaceArea, row 1 column 0 is NaN and is bypassed for ARI 1 at Time up to 20.
         /// </summary>
         private static double[][] DryTotalVolume = new double[][]
        {
            new double[]
            {
                400,
                300,
                240,
                190,
                145
            },
            new double[]
            {
                double.NaN,
                600,
                480,
                360,
                300
            }
        };

        /// <summary>
        /// Unlike the dry tables, both wet rows are complete, and the wet methods return column 0
        /// for any input of 20 or less.
        /// </summary>
        private static double[][] WetSettlingZoneVolume = new double[][]
        {
            new double[]
            {
                70,
                127,
                200,
                290,
                380
            },
            new double[]
            {
                100,
                167,
                260,
                340,
                440
            }
        };

        private static double[][] WetTotalVolume = new double[][]
        {

            new double[]
            {
                105,
                190,
                300,
                435,
                570
            },
            new double[]
            {
                150,
                250,
                390,
                510,
                660

            }
        };

        // Design ARI (Dry) versus surface area
        public double GetDrySurfaceArea(int ARI, double Time)
        {
            // ARI is used directly as a row index, so only 0 and 1 are valid. Area holds how far
            // Time lies past the lower breakpoint, not an area. For ARI 0, a Time below 10 or
            // above 60 extends the end segment instead of clamping.
            int lowerTime;
            int upperTime;
            double Difference = 0;


            double Area = 0;
            if (Time <= 20)
            {
                // ARI 1 has no value at Time 10, so every Time up to 20 returns the Time-20 value,
                // 500.
                if (ARI == 1) return DrySurfaceArea[1][1];
                else
                {
                    Difference = 10;
                    Area = Time - 10;
                    lowerTime = 0;
                    upperTime = 1;

                }
            }
            else if (Time <= 30)
            {
                Difference = 10;
                Area = Time - 20;
                lowerTime = 1;
                upperTime = 2;

            }
            else if (Time <= 45)
            {
                Difference = 15;
                Area = Time - 30;
                lowerTime = 2;
                upperTime = 3;

            }
            else
            {
                Difference = 15;
                Area = Time - 45;
                lowerTime = 3;
                upperTime = 4;
            }

            // For ARI 0 and Time 25: columns 1 and 2 (250 and 200), offset 5 of 10, giving 250 +
            // (200 − 250) × 0.5 = 225.
            return ((DrySurfaceArea[ARI][upperTime] - DrySurfaceArea[ARI][lowerTime]) * (Area / Difference)) + DrySurfaceArea[ARI][lowerTime];
        }

        // Design ARI (Dry) versus total volume
        public double GetDryTotalVolume(int ARI, double Time)
        {
            // Uses the same segments and row rules as GetDrySurfaceArea, with Volume as the offset
            // past the lower breakpoint.
            int lowerTime;
            int upperTime;
            double Difference = 0;


            double Volume = 0;
            if (Time <= 20)
            {
                if (ARI == 1) return DryTotalVolume[1][1];
                else
                {
                    Difference = 10;
                    Volume = Time - 10;
                    lowerTime = 0;
                    upperTime = 1;

                }
            }
            else if (Time <= 30)
            {
                Difference = 10;
                Volume = Time - 20;
                lowerTime = 1;
                upperTime = 2;

            }
            else if (Time <= 45)
            {
                Difference = 15;
                Volume = Time - 30;
                lowerTime = 2;
                upperTime = 3;

            }
            else
            {
                Difference = 15;
                Volume = Time - 45;
                lowerTime = 3;
                upperTime = 4;
            }

            // For ARI 1 and Time 40: columns 2 and 3 (480 and 360), offset 10 of 15, giving 480 −
            // 120 × 10/15 = 400.
            return ((DryTotalVolume[ARI][upperTime] - DryTotalVolume[ARI][lowerTime]) * (Volume / Difference)) + DryTotalVolume[ARI][lowerTime];
        }

        // Design ARI (Wet) versus settling volume
        public double GetWetSettlingZoneVolume(int SiteRunOffPotential, double mm)
        {
            // Inputs of 20 or less return column 0 with no extrapolation, while inputs above 60
            // extend the last segment. SiteRunOffPotential must be 0 or 1.
            int lowerTime;
            int upperTime;
            double Difference = 0;

            double Volume = 0;
            if (mm <= 20)
            {
                return WetSettlingZoneVolume[SiteRunOffPotential][0];
            }
            else if (mm <= 30)
            {
                Difference = 10;
                Volume = mm - 20;
                lowerTime = 0;
                upperTime = 1;
            }
            else if (mm <= 40)
            {
                Difference = 10;
                Volume = mm - 30;
                lowerTime = 1;
                upperTime = 2;
            }
            else if (mm <= 50)
            {
                Difference = 10;
                Volume = mm - 40;
                lowerTime = 2;
                upperTime = 3;
            }
            else
            {
                Difference = 10;
                Volume = mm - 50;
                lowerTime = 3;
                upperTime = 4;
            }
            // For row 1 and mm = 35: columns 1 and 2 (167 and 260), offset 5 of 10, giving 167 +
            // 93 × 0.5 = 213.5.
            return ((WetSettlingZoneVolume[SiteRunOffPotential][upperTime] - WetSettlingZoneVolume[SiteRunOffPotential][lowerTime]) * (Volume / Difference)) + WetSettlingZoneVolume[SiteRunOffPotential][lowerTime];
        }

        // Design ARI (Wet) versus total storage
        public double GetWetTotalVolume(int SiteRunOffPotential, double mm)
        {
            // Applies the same segment rules as GetWetSettlingZoneVolume to WetTotalVolume.
            int lowerTime;
            int upperTime;
            double Difference = 0;

            double Volume = 0;
            if (mm <= 20)
            {
                return WetTotalVolume[SiteRunOffPotential][0];
            }
            else if (mm <= 30)
            {
                Difference = 10;
                Volume = mm - 20;
                lowerTime = 0;
                upperTime = 1;
            }
            else if (mm <= 40)
            {
                Difference = 10;
                Volume = mm - 30;
                lowerTime = 1;
                upperTime = 2;
            }
            else if (mm <= 50)
            {
                Difference = 10;
                Volume = mm - 40;
                lowerTime = 2;
                upperTime = 3;
            }
            else
            {
                Difference = 10;
                Volume = mm - 50;
                lowerTime = 3;
                upperTime = 4;
            }
            // For row 0 and mm = 70 the last segment is extended: 435 + (570 − 435) × 20/10 = 705.
            return ((WetTotalVolume[SiteRunOffPotential][upperTime] - WetTotalVolume[SiteRunOffPotential][lowerTime]) * (Volume / Difference)) + WetTotalVolume[SiteRunOffPotential][lowerTime];
        }

    }
}
