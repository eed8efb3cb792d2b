/*
 * Supplies curve-widening amounts from a built-in three-level table keyed by road width, design
 * speed and radius. CurveWideningREAM multiplies lane count by lane width and passes that, with
 * speed, radius and the chosen interpolation, to CurveWideningTable. The table hands the request
 * down through DataPerRoadWidth, DataPerDesignSpeed and DataPerRadius, and each level picks the
 * next one. The table is always built with the defaults from LoadDefaults, and loading a stream
 * only overwrites entries through SetValue. CurveWideningDataExtension writes and reads the table
 * as nested counted lists, so both sides must keep the same field order.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.DataStructures;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Road.Data.Entities.CurveWidening
{
    public class CurveWideningREAM : ObservableObject, ICurveWideningData, IMESSerializable
    {
        public CurveWideningTableOption WideningTableOption => CurveWideningTableOption.REAMGL2002;

        public double MinimumWidening
        {
            get => Get<double>();
            set => Set(value);
        }

        /// <summary>
        /// This property is getter-only and is created in the constructor, so deserialization fills
        /// this same instance instead of replacing it.
        /// </summary>
        public CurveWideningTable DataTable { get; }

        public double LookUp(VehicleType vehicle, int nrOfLanes, double roadWidth, double designSpeed, double radius)
        {
            // Total width is lane count times the width passed in: 2 lanes of 3.5 give 7.0, which
            // matches the first width key of the default table. The interpolation mode affects
            // only the width and speed levels; the radius level is a step lookup.
            return DataTable.LookUp(Interpolation, nrOfLanes * roadWidth, designSpeed, radius);
        }

        public TableColumnInterpolation Interpolation
        {
            get => Get<TableColumnInterpolation>();
            set => Set(value);
        }

        public CurveWideningREAM()
        {
            DataTable = new CurveWideningTable();
            // DataTable is an auto-property that does not go through Set, so its change
            // notification is raised by hand.
            RaisePropertyChanged(nameof(DataTable));
            Interpolation = TableColumnInterpolation.BiLinear;
            MinimumWidening = 0.0;
        }

        #region Serialization

        /// <summary>
        /// Version 2 streams carry Interpolation after the table, while version 1 streams end after
        /// the table.
        /// </summary>
        public uint Version => 2;

        public void Serialize(IMESSerializer writer)
        {
            // The field order here (minimum widening, table, interpolation) must match Deserialize
            // exactly.
            writer.Write(MinimumWidening);

            writer.Write(DataTable);
            writer.Write(Interpolation);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            MinimumWidening = reader.ReadDouble();

            // Reads into the existing table object, whose default entries are then overwritten one
            // by one.
            reader.ReadObject(DataTable);

            // Version 1 data has no interpolation value, so returning here leaves the
            // constructor's BiLinear in place.
            if (version == 1)
            {
                return;
            }

            Interpolation = reader.ReadEnum<TableColumnInterpolation>();
        }

        /// <summary>
        /// Real data from REAM.
        /// </summary>
        public class CurveWideningTable : ICurveWideningTable, IMESSerializable
        {
            /// <summary>
            /// The data is nested as width, then speed, then radius. Every radius row built in
            /// LoadDefaults has one more value than it has keys, and DataPerRadius.LookUp returns
            /// that extra value for a radius below the smallest key.
            /// </summary>
            private DataPerRoadWidth<DataPerRadius, DataPerDesignSpeed<DataPerRadius>> _data;

            public CurveWideningTable()
            {
                LoadDefaults();
            }

            private void LoadDefaults()
            {
                // Keys at every level are listed in descending order, which the step lookup in
                // DataPerRadius needs because it returns the first key the input reaches. For
                // width 7.0 and speed 80, radius 470 or more maps to 0, radius 280 or more maps to
                // 0.5, and anything below 280 maps to 0.75.
                _data = new DataPerRoadWidth<DataPerRadius, DataPerDesignSpeed<DataPerRadius>>(new List<double>() { 7.0, 6.5, 5.5 },
                    new List<DataPerDesignSpeed<DataPerRadius>>()
                    {
                        new DataPerDesignSpeed<DataPerRadius>(new List<double>() { 80, 60, 50, 40 },
                            new List<DataPerRadius>()
                            {
                                new DataPerRadius(new List<double> { 470, 280 }, new List<double> { 0, 0.5, 0.75 }), // V=80
                                new DataPerRadius(new List<double> { 340, 180, 150 }, new List<double> { 0, 0.5, 0.75, 1 }), // V=60
                                new DataPerRadius(new List<double> { 280, 150, 100 }, new List<double> { 0, 0.5, 0.75, 1 }), // V=50
                                new DataPerRadius(new List<double> { 230, 130, 86, 64, 60 }, new List<double> { 0, 0.5, 0.75, 1, 1.25, 1.5 }), // V=40
                            }),
                        new DataPerDesignSpeed<DataPerRadius>(new List<double>() { 60, 50, 40, 30 },
                            new List<DataPerRadius>()
                            {
                                new DataPerRadius(new List<double> { 1100, 340, 180, 150 }, new List<double> { 0, 0.5, 0.75, 1, 1.25 }), // V=60
                                new DataPerRadius(new List<double> { 800, 280, 150, 100 }, new List<double> { 0, 0.5, 0.75, 1, 1.25 }), // V=50
                                new DataPerRadius(new List<double> { 680, 230, 130, 86, 65, 60 }, new List<double> { 0, 0.5, 0.75, 1, 1.25, 1.5, 1.75 }), // V=40
                                new DataPerRadius(new List<double> { 520, 190, 110, 74, 45, 38, 35 }, new List<double> { 0, 0.5, 0.75, 1, 1.25, 1.5, 1.75, 2 }), // V=30
                            }),
                        new DataPerDesignSpeed<DataPerRadius>(new List<double>() { 50, 40, 30, 20 },
                            new List<DataPerRadius>()
                            {
                                new DataPerRadius(new List<double> { 100 }, new List<double> { 0, 0.5 }), // V=50
                                new DataPerRadius(new List<double> { 68, 60 }, new List<double> { 0, 0.5, 0.75 }), // V=40
                                new DataPerRadius(new List<double> { 52, 35 }, new List<double> { 0, 0.5, 0.75 }), // V=30
                                new DataPerRadius(new List<double> { 39, 27, 20, 16, 15 }, new List<double> { 0, 0.5, 0.75, 1, 1.25, 1.5 }), // V=20
                            })
                    });
            }

            public double LookUp(TableColumnInterpolation interpolation, double roadWidth, double designSpeed, double radius)
            {
                return _data.LookUp(interpolation, roadWidth, designSpeed, radius);
            }

            /// <inheritdoc/>
            public Dictionary<double, Dictionary<double, Dictionary<double, double>>> GetRawData()
            {
                return _data.GetRawData();
            }

            /// <inheritdoc/>
            public void SetValue(double roadWidth, double designSpeed, double radius, double value)
            {
                _data.SetValue(roadWidth, designSpeed, radius, value);
            }

            public uint Version => 1;

            public void Serialize(IMESSerializer writer)
            {
                // The stream layout is defined by WriteData and must stay in step with
                // DeserializeData.
                this.WriteData(writer);
            }

            public void Deserialize(IMESDeserializer reader, uint version)
            {
                this.DeserializeData(reader);
            }
        }

        
        #endregion Serialization
    }

    /// <summary>
    /// Each design-speed level picks a radius row by speed, then reads a value from that row by
    /// radius.
    /// </summary>
    public class DataPerDesignSpeed<T> : LookupData<T> where T : DataPerRadius
    {
        protected override List<double> Keys { get; }

        public DataPerDesignSpeed(List<double> keys, IList<T> values) : base(values)
        {
            Keys = keys;
        }

        public double LookUp(TableColumnInterpolation interpolation, double speed, double radius)
        {
            // Interpolation is applied when choosing by speed, and the chosen radius row is then
            // read with the plain step lookup.
            return LookUp(interpolation, speed).LookUp(radius);
        }

        public void SetValue(double speed, double radius, double value)
        {
            // Uses the plain key overload, so the value is written into one stored radius row
            // object.
            LookUp(speed).SetValue(radius, value);
        }

        public Dictionary<double, Dictionary<double, double>> GetRawData()
        {
            return RawData().ToDictionary(d => d.Key, d => d.Value.GetRawData());
        }
    }

    /// <summary>
    /// This is the innermost level and maps radius to a widening value.
    /// </summary>
    public class DataPerRadius : LookupData<double>
    {
        protected override List<double> Keys { get; }

        public DataPerRadius(List<double> keys, IList<double> values) : base(values)
        {
            Keys = keys;
        }

        public Dictionary<double, double> GetRawData()
        {
            return RawData();
        }

        /// <summary>
        /// Works as a step lookup over descending keys and returns the value of the first key that
        /// the radius is at least. With keys {470, 280} and values {0, 0.5, 0.75}, a radius of 500
        /// gives 0 and a radius of 300 gives 0.5.
        /// </summary>
        public override double LookUp(double key)
        {
            for (var i = 0; i < Keys.Count; i++)
            {
                if (key >= Keys[i])
                {
                    return Values[i];
                }
            }

            // When no key is reached, the extra trailing value is used if one exists, so 200 gives
            // 0.75 in the example above. Without an extra value, the value of the last key is
            // returned.
            if (Keys.Count != Values.Count)
            {
                return Values[Keys.Count];
            }

            return Values[Keys.Count - 1];
        }
    }

    /// <summary>
    /// This is the outermost level: it selects a design-speed level by road width, then delegates
    /// the rest of the lookup.
    /// </summary>
    public class DataPerRoadWidth<U, T> : LookupData<T> where U : DataPerRadius where T : DataPerDesignSpeed<U>
    {
        protected override List<double> Keys { get; }

        public DataPerRoadWidth(List<double> keys, IList<T> values) : base(values)
        {
            Keys = keys;
        }

        public double LookUp(TableColumnInterpolation interpolation, double width, double speed, double radius)
        {
            // The same interpolation mode is passed on, so it governs both the choice by width and
            // the choice by speed.
            return LookUp(interpolation, width).LookUp(interpolation, speed, radius);
        }

        public void SetValue(double width, double speed, double radius, double value)
        {
            LookUp(width).SetValue(speed, radius, value);
        }

        public Dictionary<double, Dictionary<double, Dictionary<double, double>>> GetRawData()
        {
            return RawData().ToDictionary(d => d.Key, d => d.Value.GetRawData());
        }
    }

    public static class CurveWideningDataExtension
    {
        /// <summary>
        /// Reads the layout that WriteData produces: a width count, then for each width its value
        /// and a speed count, for each speed its value and a radius count, then radius-value pairs.
        /// Each pair is routed through SetValue into the existing table, so no new rows are built.
        /// A zero count at any level reads nothing more for that level.
        /// </summary>
        public static void DeserializeData(this ICurveWideningTable curve, IMESDeserializer reader)
        {
            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                var width = reader.ReadDouble();
                var count2 = reader.ReadInt32();

                for (var j = 0; j < count2; j++)
                {
                    var speed = reader.ReadDouble();
                    var count3 = reader.ReadInt32();

                    for (var k = 0; k < count3; k++)
                    {
                        var radius = reader.ReadDouble();
                        var value = reader.ReadDouble();

                        curve.SetValue(width, speed, radius, value);
                    }
                }
            }
        }

        /// <summary>
        /// Writes a count before each level so DeserializeData knows how many entries follow.
        /// Dictionary enumeration order does not matter, because entries are applied back by key.
        /// </summary>
        public static void WriteData(this ICurveWideningTable curve, IMESSerializer writer)
        {
            var data = curve.GetRawData();
            writer.Write(data.Count);

            foreach (var itemWidth in data)
            {
                writer.Write(itemWidth.Key);
                writer.Write(itemWidth.Value.Count);

                foreach (var itemSpeed in itemWidth.Value)
                {
                    writer.Write(itemSpeed.Key);
                    writer.Write(itemSpeed.Value.Count);

                    foreach (var itemRadius in itemSpeed.Value)
                    {
                        writer.Write(itemRadius.Key);
                        writer.Write(itemRadius.Value);
                    }
                }
            }
        }
    }
}
