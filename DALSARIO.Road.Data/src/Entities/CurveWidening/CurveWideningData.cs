using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.Road.Data.Entities.CurveWidening
{
    /// <summary>
    /// Traveled-way widening on horizontal curves after AASHTO 2004. DataTable holds the widening
    /// of a two-lane traveled way for the WB15 design vehicle, keyed by traveled-way width, design
    /// speed and radius (Exhibit 3-47); AdjustmentTable holds what is added for another design
    /// vehicle, keyed by vehicle and radius (Exhibit 3-48).
    /// </summary>
    public class CurveWideningData : ObservableObject, ICurveWideningData, IMESSerializable
    {
        public CurveWideningData()
        {
            DataTable = new CurveWideningTable();
            AdjustmentTable = new VehicleAdjustmentTable();
            LoadDefaults();
        }

        public CurveWideningTableOption WideningTableOption => CurveWideningTableOption.AASHTO2004;

        public double MinimumWidening
        {
            get => Get<double>();
            set => Set(value);
        }

        public CurveWideningTable DataTable { get; }

        public VehicleAdjustmentTable AdjustmentTable { get; }

        /// <summary>
        /// The defaults are the traveled-way widening tables that the former road parameters carry;
        /// vehicles that those tables do not know add nothing.
        /// </summary>
        private void LoadDefaults()
        {
            MinimumWidening = 0.0;
            var defaults = new DALSARIO.Parameters.Road.CurveWideningData();
            foreach (var width in defaults.DataTable.GetRawData())
                foreach (var speed in width.Value)
                    foreach (var radius in speed.Value)
                        DataTable.SetValue(width.Key, speed.Key, radius.Key, radius.Value);

            foreach (var vehicle in defaults.AdjustmentTable.GetRawData())
            {
                if (!Enum.TryParse(vehicle.Key.ToString(), out VehicleType type)) continue;
                foreach (var radius in vehicle.Value)
                    AdjustmentTable.SetValue(type, radius.Key, radius.Value);
            }
        }

        /// <summary>
        /// The two-lane value for a way of two lanes of <paramref name="roadWidth"/> plus the
        /// vehicle's adjustment, scaled by nrOfLanes / 2 (1.5 times for three lanes, twice for four)
        /// and never below zero.
        /// </summary>
        public double LookUp(VehicleType vehicle, int nrOfLanes, double roadWidth, double designSpeed, double radius)
        {
            double twoLanes = DataTable.LookUp(2 * roadWidth, designSpeed, radius) + AdjustmentTable.LookUp(vehicle, radius);
            return Math.Max(0.0, twoLanes * nrOfLanes / 2.0);
        }

        #region Serialization

        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(MinimumWidening);
            writer.Write(DataTable);
            writer.Write(AdjustmentTable);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            MinimumWidening = reader.ReadDouble();
            reader.ReadObject(DataTable);
            reader.ReadObject(AdjustmentTable);
        }

        #endregion Serialization

        /// <summary>
        /// Two-lane widening keyed by traveled-way width, then design speed, then radius, with the
        /// look-up of the former road parameters' table.
        /// </summary>
        public class CurveWideningTable : DALSARIO.Parameters.Road.CurveWideningData.WideningTable, ICurveWideningTable
        {
            public uint Version => 1;

            public void Serialize(IMESSerializer writer)
            {
                this.WriteData(writer);
            }

            /// <summary>
            /// Values are set one by one over the defaults, so entries missing from a file keep them.
            /// </summary>
            public void Deserialize(IMESDeserializer reader, uint version)
            {
                this.DeserializeData(reader);
            }
        }

        /// <summary>
        /// Widening added for a design vehicle other than WB15, keyed by vehicle, then radius. A
        /// vehicle without entries adds nothing.
        /// </summary>
        public class VehicleAdjustmentTable : IMESSerializable
        {
            private readonly Dictionary<VehicleType, Dictionary<double, double>> _data =
                new Dictionary<VehicleType, Dictionary<double, double>>();

            public Dictionary<VehicleType, Dictionary<double, double>> GetRawData()
            {
                return _data;
            }

            public void SetValue(VehicleType vehicle, double radius, double value)
            {
                if (!_data.TryGetValue(vehicle, out var byRadius))
                {
                    _data[vehicle] = byRadius = new Dictionary<double, double>();
                }
                byRadius[radius] = value;
            }

            /// <summary>
            /// Takes the largest radius key not above the radius, or the smallest key below them all.
            /// </summary>
            public double LookUp(VehicleType vehicle, double radius)
            {
                return _data.TryGetValue(vehicle, out var byRadius) && byRadius.Count > 0
                    ? byRadius[byRadius.Keys.Where(k => k <= radius).DefaultIfEmpty(byRadius.Keys.Min()).Max()]
                    : 0.0;
            }

            public uint Version => 1;

            public void Serialize(IMESSerializer writer)
            {
                writer.Write(_data.Count);
                foreach (var vehicle in _data)
                {
                    writer.WriteEnum(vehicle.Key);
                    writer.Write(vehicle.Value.Count);
                    foreach (var radius in vehicle.Value)
                    {
                        writer.Write(radius.Key);
                        writer.Write(radius.Value);
                    }
                }
            }

            public void Deserialize(IMESDeserializer reader, uint version)
            {
                for (int vehicles = reader.ReadInt32(); vehicles > 0; vehicles--)
                {
                    var vehicle = reader.ReadEnumValue<VehicleType>();
                    for (int radii = reader.ReadInt32(); radii > 0; radii--)
                    {
                        var radius = reader.ReadDouble();
                        SetValue(vehicle, radius, reader.ReadDouble());
                    }
                }
            }
        }
    }
}
