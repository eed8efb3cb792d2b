using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Mvvm.Bindings;
using DALSARIO.Parameters.Road;

namespace DALSARIO.RenviTra.Engine.Tests
{
    /// <summary>
    /// Builds roads the way the road design program does: the project settings (ParaRoad) go into
    /// the engine's statics and standards, then IP points, construction lines and curves.
    /// </summary>
    internal static class Roads
    {
        // WPF weak-event managers are not implemented under Mono.
        static Roads() => Binding.WeakEventsAllowed = false;

        public static readonly AreaTerrainType Flat = new AreaTerrainType(AreaTerrainType.Rural_Flat, "Flat", "Flat Plain");

        public static RoadStandards Standards()
        {
            var para = new ParaRoad();
            RoadString.VergeSlope = para.VergeSlope / 100;
            RoadString.IsSlopeIndependentVerge = para.VergeSlopeIndependentShoulder;
            RoadString.MaxRelativeGradient = para.MaxRelativeGradients;
            RoadString.AdjustmentFactors = para.AdjustmentFactors;
            RoadString.RunoffLengthRatio = para.RunoffLengthRatio;
            return new RoadStandards(new Standards.V2.StandardsDefinition())
            {
                SuperETableStandards = para.SuperETableStandards,
                DefaultRuralMaxSuperelevationRate = para.MaximumSuperElevationRateRural_Ratio,
                DefaultUrbanMaxSuperelevationRate = para.MaximumSuperElevationRateUrban_Ratio,
            };
        }

        /// <summary>
        /// An R4 primary road in flat rural terrain (up to 90 km/h) through the given IPs, with a
        /// curve of the given radius at every inner IP and a 2.5% crossfall.
        /// </summary>
        public static RoadString Road(IRoadStandards stds, int id, int speed, double radius, params double[] en)
        {
            var para = new ParaRoad();
            var road = new RoadString(id, stds) { Mark = "R" + id, ShoulderCrossSlope = para.DefaultShoulderCrossSlope / 100 };
            for (int i = 0; i < en.Length; i += 2)
                road.HorzIPPoints.Add(new IPPoint { Mark = "IP" + id + "." + i / 2, E = en[i], N = en[i + 1] });
            var pts = road.HorzIPPoints;
            for (int i = 0; i + 1 < pts.Count; i++)
            {
                var line = new ConstructionLine(pts[i], pts[i + 1], stds)
                {
                    LocationType = TypeOfLocation.Rural, DesignStandardID = "R4", Category = RoadCategory.PrimaryRoad, TerrainType = Flat,
                    CrossfallRateLeft = -para.DefaultCrossfallRate / 100, CrossfallRateRight = -para.DefaultCrossfallRate / 100,
                };
                line.UserDesignSpeed = speed;
                road.HorzLines.Add(line);
            }
            for (int i = 0; i + 1 < road.HorzLines.Count; i++)
            {
                var curve = new HorzCurve(road, stds)
                {
                    LineIn = road.HorzLines[i], LineOut = road.HorzLines[i + 1],
                    LocationType = TypeOfLocation.Rural, DesignStandardID = "R4", Category = RoadCategory.PrimaryRoad, TerrainType = Flat,
                    UserDesignSpeed = speed,
                };
                curve.DesignRadius = radius;
                curve.SpiralIn.SpiralCalculationType = curve.SpiralOut.SpiralCalculationType = para.SpiralCalculation;
                road.HorzCurves.Add(curve);
            }
            return road;
        }

        /// <summary>Road widths, shoulder settings and superelevation, as the program prepares them.</summary>
        public static RoadString Prepared(RoadString road, double laneWidth = 3.5)
        {
            var para = new ParaRoad();
            road.PrepareRoadWidth(laneWidth);
            road.SuperElevations.HighShoulderCalculation = para.HighSideShouldSuperE;
            road.SuperElevations.LowShoulderCalculation = para.LowSideShouldSuperE;
            road.SuperElevations.MaxRollover = para.MaximumRollover;
            road.PrepareSuperElevation();
            return road;
        }

        /// <summary>A flat profile at the given level over the whole road.</summary>
        public static void Level(RoadString road, double z)
        {
            var a = new VerticalPoint { Mark = "V0", Chainage = 0, Elevation = z };
            var b = new VerticalPoint { Mark = "V1", Chainage = road.GetLength(), Elevation = z };
            road.VertPoints.Add(a);
            road.VertPoints.Add(b);
            road.VertLines.Add(new ElevationLine(a, b));
        }
    }
}
