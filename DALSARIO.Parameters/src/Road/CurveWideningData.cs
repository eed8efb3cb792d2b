using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.Road
{
    /// <summary>
    /// Traveled-way widening on horizontal curves. DataTable holds the widening (m) of a two-lane
    /// traveled way for the WB15 design vehicle, keyed by traveled-way width, design speed (km/h)
    /// and radius (m). AdjustmentTable holds what is added for another design vehicle, keyed by
    /// vehicle and radius. The defaults follow the widening formula w = N(U + C) + (N - 1)FA + Z - Wn
    /// with U = u + R - sqrt(R² - ΣL²), FA = sqrt(R² + A(2L + A)) - R and Z = 0.1V/sqrt(R).
    /// </summary>
    public class CurveWideningData : IMESSerialize, IMESCopy<CurveWideningData>
    {
        /// <summary>
        /// Design vehicles; the numeric values are stored, so new members go at the end.
        /// </summary>
        public enum VehicleType { SU, B12m, WB12, WB15 }

        // Front overhang A and wheelbases L of each vehicle (m); the track width u is 2.44 m.
        private static readonly Dictionary<VehicleType, double[]> Dimensions = new Dictionary<VehicleType, double[]>
        {
            { VehicleType.SU, new[] { 1.2, 6.1 } },
            { VehicleType.B12m, new[] { 2.1, 7.6 } },
            { VehicleType.WB12, new[] { 0.9, 3.8, 8.4 } },
            { VehicleType.WB15, new[] { 0.9, 4.5, 10.8 } },
        };
        private static readonly double[] Widths = { 6.0, 6.6, 7.2 };
        private static readonly double[] Speeds = { 50, 60, 70, 80, 90, 100 };
        private static readonly double[] Radii = { 70, 80, 90, 100, 110, 120, 130, 140, 150, 200, 250, 300, 400, 500, 750, 1000, 1500 };

        public CurveWideningData()
        {
            LoadDefaults();
        }

        /// <summary>
        /// Lower bound that a curve applies to its widening; the look-up itself does not use it.
        /// </summary>
        public double MinimumWidening { get; set; }

        public WideningTable DataTable { get; private set; }

        public VehicleAdjustmentTable AdjustmentTable { get; private set; }

        public void LoadDefaults()
        {
            MinimumWidening = 0.0;
            DataTable = new WideningTable();
            AdjustmentTable = new VehicleAdjustmentTable();
            foreach (var radius in Radii)
            {
                foreach (var width in Widths)
                {
                    // Lateral clearance per lane: 0.6 m on a 6.0 m way up to 0.9 m on a 7.2 m way.
                    double clearance = 0.6 + (width - 6.0) / 4.0;
                    foreach (var speed in Speeds)
                    {
                        double widening = 2 * (TrackWidth(VehicleType.WB15, radius) + clearance) + FrontOverhangWidth(VehicleType.WB15, radius)
                                          + 0.1 * speed / Math.Sqrt(radius) - width;
                        DataTable.SetValue(width, speed, radius, Math.Max(0.0, Math.Round(widening, 1)));
                    }
                }
                foreach (VehicleType vehicle in Enum.GetValues(typeof(VehicleType)))
                {
                    double difference = 2 * (TrackWidth(vehicle, radius) - TrackWidth(VehicleType.WB15, radius))
                                        + FrontOverhangWidth(vehicle, radius) - FrontOverhangWidth(VehicleType.WB15, radius);
                    AdjustmentTable.SetValue(vehicle, radius, Math.Round(difference, 1));
                }
            }
        }

        private static double TrackWidth(VehicleType vehicle, double radius)
        {
            double sumOfSquares = Dimensions[vehicle].Skip(1).Sum(l => l * l);
            return 2.44 + radius - Math.Sqrt(radius * radius - sumOfSquares);
        }

        private static double FrontOverhangWidth(VehicleType vehicle, double radius)
        {
            double overhang = Dimensions[vehicle][0], wheelbase = Dimensions[vehicle][1];
            return Math.Sqrt(radius * radius + overhang * (2 * wheelbase + overhang)) - radius;
        }

        /// <summary>
        /// Widening (m) of a road of nrOfLanes lanes of laneWidth each: the two-lane value for a
        /// way of two such lanes plus the vehicle's adjustment, scaled by nrOfLanes / 2 and never
        /// below zero.
        /// </summary>
        public double LookUp(VehicleType vehicle, int nrOfLanes, double laneWidth, double designSpeed, double radius)
        {
            double twoLanes = DataTable.LookUp(2 * laneWidth, designSpeed, radius) + AdjustmentTable.LookUp(vehicle, radius);
            return Math.Max(0.0, twoLanes * nrOfLanes / 2.0);
        }

        /// <summary>
        /// Picks the key that errs towards more widening: the largest key not above the value
        /// (radius, width), or with <paramref name="upwards"/> the smallest key not below it
        /// (speed). A value beyond every key takes the nearest end key.
        /// </summary>
        internal static double PickKey(IEnumerable<double> keys, double value, bool upwards)
        {
            var sorted = keys.OrderBy(k => k).ToList();
            if (upwards)
            {
                return sorted.Where(k => k >= value).DefaultIfEmpty(sorted.Last()).First();
            }
            return sorted.Where(k => k <= value).DefaultIfEmpty(sorted.First()).Last();
        }

        /// <summary>
        /// Version 1: MinimumWidening, then the widening table as nested counts (widths, speeds
        /// per width, radius and value pairs per speed), then the adjustments (vehicles, then
        /// radius and value pairs per vehicle). Loading replaces both tables.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(1);
            writer.Write(MinimumWidening);
            var data = DataTable.GetRawData();
            writer.Write(data.Count);
            foreach (var width in data)
            {
                writer.Write(width.Key);
                writer.Write(width.Value.Count);
                foreach (var speed in width.Value)
                {
                    writer.Write(speed.Key);
                    WritePairs(writer, speed.Value);
                }
            }
            var adjustments = AdjustmentTable.GetRawData();
            writer.Write(adjustments.Count);
            foreach (var vehicle in adjustments)
            {
                writer.Write((int)vehicle.Key);
                WritePairs(writer, vehicle.Value);
            }
        }

        private static void WritePairs(BinaryWriter writer, Dictionary<double, double> pairs)
        {
            writer.Write(pairs.Count);
            foreach (var pair in pairs)
            {
                writer.Write(pair.Key);
                writer.Write(pair.Value);
            }
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            if (version != 1)
            {
                throw new Utilities.SerializeVersionNotFound(version);
            }
            MinimumWidening = reader.ReadDouble();
            DataTable = new WideningTable();
            for (int widths = reader.ReadInt32(); widths > 0; widths--)
            {
                double width = reader.ReadDouble();
                for (int speeds = reader.ReadInt32(); speeds > 0; speeds--)
                {
                    double speed = reader.ReadDouble();
                    for (int radii = reader.ReadInt32(); radii > 0; radii--)
                    {
                        DataTable.SetValue(width, speed, reader.ReadDouble(), reader.ReadDouble());
                    }
                }
            }
            AdjustmentTable = new VehicleAdjustmentTable();
            for (int vehicles = reader.ReadInt32(); vehicles > 0; vehicles--)
            {
                var vehicle = (VehicleType)reader.ReadInt32();
                for (int radii = reader.ReadInt32(); radii > 0; radii--)
                {
                    AdjustmentTable.SetValue(vehicle, reader.ReadDouble(), reader.ReadDouble());
                }
            }
        }

        public void CopyTo(CurveWideningData target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(CurveWideningData source)
        {
            Copy.CopyObject(source, this);
        }

        /// <summary>
        /// Two-lane widening keyed by traveled-way width, then design speed, then radius.
        /// </summary>
        public class WideningTable
        {
            private readonly Dictionary<double, Dictionary<double, Dictionary<double, double>>> data =
                new Dictionary<double, Dictionary<double, Dictionary<double, double>>>();

            public Dictionary<double, Dictionary<double, Dictionary<double, double>>> GetRawData()
            {
                return data;
            }

            public void SetValue(double width, double speed, double radius, double value)
            {
                if (!data.TryGetValue(width, out var bySpeed))
                {
                    data[width] = bySpeed = new Dictionary<double, Dictionary<double, double>>();
                }
                if (!bySpeed.TryGetValue(speed, out var byRadius))
                {
                    bySpeed[speed] = byRadius = new Dictionary<double, double>();
                }
                byRadius[radius] = value;
            }

            public double LookUp(double width, double speed, double radius)
            {
                var bySpeed = data[PickKey(data.Keys, width, false)];
                var byRadius = bySpeed[PickKey(bySpeed.Keys, speed, true)];
                return byRadius[PickKey(byRadius.Keys, radius, false)];
            }
        }

        /// <summary>
        /// Widening added for a design vehicle other than WB15, keyed by vehicle, then radius.
        /// A vehicle without entries adds nothing.
        /// </summary>
        public class VehicleAdjustmentTable
        {
            private readonly Dictionary<VehicleType, Dictionary<double, double>> data = new Dictionary<VehicleType, Dictionary<double, double>>();

            public Dictionary<VehicleType, Dictionary<double, double>> GetRawData()
            {
                return data;
            }

            public void SetValue(VehicleType vehicle, double radius, double value)
            {
                if (!data.TryGetValue(vehicle, out var byRadius))
                {
                    data[vehicle] = byRadius = new Dictionary<double, double>();
                }
                byRadius[radius] = value;
            }

            public double LookUp(VehicleType vehicle, double radius)
            {
                return data.TryGetValue(vehicle, out var byRadius) ? byRadius[PickKey(byRadius.Keys, radius, false)] : 0.0;
            }
        }
    }
}
