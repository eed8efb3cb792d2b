using System.IO;
using System.Linq;

namespace DALSARIO.PondCAD.Engine.RWH
{
    /// <summary>
    /// Tank sizing when the yearly demand exceeds the yearly harvest, so the demand is reduced to the
    /// harvest spread evenly over the months (mass-curve method). The year is started at the first
    /// month from which the cumulative harvest never falls below the cumulative reduced demand; the
    /// required storage is the largest surplus of the cumulative harvest over the cumulative demand
    /// in that year, reached at MaxCollectibleMonth. Months are numbered 1 to 12.
    /// </summary>
    public class RWHTankStorageCalculatorNotEnough : RWHTankStorageCalculator
    {
        private int version = 1;

        /// <summary>Cumulative harvest of the 12 months from StartingMonth on.</summary>
        public double[] RearrangedCumulatedHarvestedRF { get; private set; } = new double[12];

        /// <summary>Cumulative reduced demand of the 12 months from StartingMonth on.</summary>
        public double[] RearrangedCumulatedReducedHarvestedRF { get; private set; } = new double[12];

        public int StartingMonth { get; private set; } = -1;

        public int MaxCollectibleMonth { get; private set; } = -1;

        public override void CalcRequiredTankStorage(double[] harvestedRainfallDataSum)
        {
            var demand = EstimatedMonthlyWaterDemand;
            var bestStart = 0;
            var bestLowest = double.NegativeInfinity;
            for (int start = 0; start < 12; start++)
            {
                double sum = 0, lowest = double.PositiveInfinity;
                for (int k = 0; k < 12; k++)
                {
                    sum += harvestedRainfallDataSum[(start + k) % 12] - demand;
                    lowest = System.Math.Min(lowest, sum);
                }
                // The first start whose running surplus never drops below zero (or, with rounding,
                // the one that comes closest) is taken.
                if (lowest > bestLowest + 1e-9)
                {
                    bestLowest = lowest;
                    bestStart = start;
                }
                if (lowest >= -1e-9) break;
            }

            double harvest = 0, maxSurplus = double.NegativeInfinity;
            for (int k = 0; k < 12; k++)
            {
                harvest += harvestedRainfallDataSum[(bestStart + k) % 12];
                RearrangedCumulatedHarvestedRF[k] = harvest;
                RearrangedCumulatedReducedHarvestedRF[k] = demand * (k + 1);
                var surplus = harvest - demand * (k + 1);
                if (surplus > maxSurplus)
                {
                    maxSurplus = surplus;
                    MaxCollectibleMonth = (bestStart + k) % 12 + 1;
                }
            }

            StartingMonth = bestStart + 1;
            RequiredTankStorage = System.Math.Max(0, maxSurplus);
        }

        public override void Serialize(BinaryWriter writer)
        {
            writer.Write(version);
            writer.Write(EstimatedMonthlyWaterDemand);
            writer.Write(RequiredTankStorage);
            writer.Write(StartingMonth);
            writer.Write(MaxCollectibleMonth);
            foreach (var value in RearrangedCumulatedHarvestedRF.Concat(RearrangedCumulatedReducedHarvestedRF))
            {
                writer.Write(value);
            }
        }

        public override void Deserialize(BinaryReader reader)
        {
            // Any other version is skipped, as in the "enough" calculator.
            if (reader.ReadInt32() != 1) return;
            EstimatedMonthlyWaterDemand = reader.ReadDouble();
            RequiredTankStorage = reader.ReadDouble();
            StartingMonth = reader.ReadInt32();
            MaxCollectibleMonth = reader.ReadInt32();
            for (int i = 0; i < 12; i++) RearrangedCumulatedHarvestedRF[i] = reader.ReadDouble();
            for (int i = 0; i < 12; i++) RearrangedCumulatedReducedHarvestedRF[i] = reader.ReadDouble();
        }
    }
}
