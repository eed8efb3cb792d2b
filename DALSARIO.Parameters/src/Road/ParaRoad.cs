/*
 * Stores road design settings and the layer setup of a curve data table, each with defaults,
 * binary persistence and copying. ParaRoad writes one fixed version-21 layout and reads back
 * through a chain of readers, where each version runs the previous reader and then reads the
 * fields that version appended. Older files thus fill a prefix of the properties and leave the
 * rest as they were. ParaRoadTable keeps table layers in a dictionary keyed by TableLayerEnum and
 * a separate key list for display order.
 */
namespace DALSARIO.Parameters.Road
{
    using DALSARIO.Parameters.EW3D;
    using DALSARIO.Utilities;
    using DALSARIO.Utilities.Interface;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    #region Parameters class + dependency
    [TypeConverter(typeof(Utilities.PropertiesDeluxeTypeConverter))]
    public class ParaRoad : IMESSerialize,IMESCopy<ParaRoad>
    {
        /// <summary>
        /// CurveWideningData must exist before LoadDefaults, which calls its LoadDefaults and would
        /// otherwise throw NullReferenceException.
        /// </summary>
        public ParaRoad()
        {
            CurveWideningData = new CurveWideningData();

            LoadDefaults();
        }
        /// <summary>
        /// Runs after the property initializers, so its values win: VergeSlope ends at 2.50 rather
        /// than 4, MinimumGrade at 0.0 rather than 0.5, MaximumGrade at 10 rather than NaN, and
        /// SubgradeThickness at 0.0 rather than 0.300. SuperETableStandards is not set here and
        /// keeps the enum's zero value.
        /// </summary>
        public void LoadDefaults()
        {
            ChainageInterval = 25.0;
            InterpolationTechnique = InterpolationTechnique.Nearest;
            MinimumPointSpacing = 1;
            MaximumSuperElevationRateRural = 10.0;
            MaximumSuperElevationRateUrban = 6.0;
            // Both tables are replaced by new dictionaries on each call, so a reference taken
            // before a reset keeps the old contents.
            MaxRelativeGradients = new Dictionary<int, decimal>
            {
                { 20, 0.8M },
                { 30, 0.75M },
                { 40, 0.7M},
                { 50, 0.65M},
                { 60, 0.6M},
                { 70, 0.55M},
                { 80, 0.5M},
                { 90, 0.48M},
                { 100, 0.45M},
                { 110, 0.42M},
                { 120, 0.38M},
                { 130, 0.35M}
            };

            AdjustmentFactors = new Dictionary<int, decimal>
            {
                { 1,1.00M},
                { 2,1.00M},
                { 3,1.25M},
                { 4,1.50M},
                { 5,1.75M},
                { 6,2.00M},
                { 7,2.25M},
                { 8,2.50M}
            };


            RunoffLengthRatio = 66.67;
            SpiralCalculation = Parameters.Road.SpiralCalculation.Fixed;
            MinimumGrade = 0.0 ;
            MaximumGrade = 10 ;
            UpdateVCL = true;
            DefaultRoadWidth = 3.60;
            SubgradeThickness = 0.0;
            DefaultCrossfallRate = 2.50;
            VergeSlope = 2.50;
            VerticalCurveApproximation = 10;
            CurveApproximation = 5;
            JunctionChainageInterval = 2;
            PlatformGenerator = PlatformGeneratorType.Normal;
            AlignmentLabelFormat = AlignmentLabelFormat.Chainage;
            HighSideShouldSuperE = ShoulderSuperelevationType.Fixed;
            LowSideShouldSuperE = ShoulderSuperelevationType.FollowCarriageway;
            MaximumRollover = 8.0;
            DefaultShoulderCrossSlope = 4.0;
            CurveWideningData.LoadDefaults();
            CWThickness = 400;
            ShoulderThickness = 200;
            DesignStandards = StandardType.V2;
            VergeSlopeIndependentShoulder = true;
        }
        public StandardType DesignStandards { get; set; }

        public double ChainageInterval{get; set;} = 25.0;
        public InterpolationTechnique InterpolationTechnique{get; set;}
        public ushort CurveApproximation { get; set; } = 5;
        public ushort VerticalCurveApproximation{get; set;}
        public bool VergeSlopeIndependentShoulder { get; set; } = true;
        public ShoulderSuperelevationType HighSideShouldSuperE {get;set;}
        public ShoulderSuperelevationType LowSideShouldSuperE {get;set;}
        public double MaximumRollover {get;set;}
        public double DefaultShoulderCrossSlope {get;set;}
      
        public CurveWideningData CurveWideningData {get;set;}
      
        public AlignmentLabelFormat AlignmentLabelFormat { get; set; }
        public double JunctionChainageInterval { get; set; } = 2.0;
        public PlatformGeneratorType PlatformGenerator { get; set; }

        public SuperETableStandards SuperETableStandards{get;set;}
        public double MaximumSuperElevationRateRural { get; set; } = 10.0;
        public double MaximumSuperElevationRateUrban { get; set; } = 6.0;
       
        /// <summary>
        /// Converts the stored percentage to a fraction: the rural default 10.0 gives 0.1, and the
        /// urban default 6.0 gives 0.06.
        /// </summary>
        public double MaximumSuperElevationRateRural_Ratio
        {
            get { return MaximumSuperElevationRateRural / 100.0; }
        }
        public double MaximumSuperElevationRateUrban_Ratio
        {
            get { return MaximumSuperElevationRateUrban / 100.0; }
        }
        public double DefaultRoadWidth { get; set; } = 3.60;
        public double DefaultCrossfallRate { get; set; } = 2.5;
        public double VergeSlope { get; set; } = 4;
        public double SubgradeThickness { get; set; } = 0.300;
        public Dictionary<int, decimal> MaxRelativeGradients { get; set; }
        public double MinimumGrade { get; set; } = 0.5;
        public double MaximumGrade { get; set; } = Double.NaN;
        public int MinimumPointSpacing { get; set; } = 1;
        public Dictionary<int, decimal> AdjustmentFactors { get; set; }
        public double RunoffLengthRatio { get; set; }
        public Parameters.Road.SpiralCalculation SpiralCalculation { get; set; }

        public double CWThickness { get; set; }
        public double ShoulderThickness { get; set; }
        public bool UpdateVCL { get; set; }
        #region Serializtion
        /// <summary>
        /// Writes layout version 21 with every field in one fixed order that the DeserializeVer
        /// chain reads back piece by piece. MinimumPointSpacing and VergeSlope each appear twice:
        /// DeserializeVer2 reads and drops the second MinimumPointSpacing slot, DeserializeVer10
        /// reads and drops the first VergeSlope slot, and DeserializeVer15 reads the second.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int ver = 21;
            writer.Write(ver);
            writer.Write(ChainageInterval);
            writer.Write(MinimumPointSpacing);
            writer.Write(MaximumSuperElevationRateRural);
            writer.Write(MaximumSuperElevationRateUrban);
            writer.Write(MinimumPointSpacing);
            writer.Write(MinimumGrade);
            writer.Write(MaximumGrade);
            writer.Write((int)InterpolationTechnique);
            writer.Write(DefaultRoadWidth);
            writer.Write(CurveApproximation);
            writer.Write(SubgradeThickness);
            writer.Write(JunctionChainageInterval);
            // Stored by name rather than as an int, and read back by DeserializeVer8 with a
            // case-insensitive Enum.Parse.
            writer.Write(PlatformGenerator.ToString());
            writer.Write(DefaultCrossfallRate);
            writer.Write(VergeSlope);
            // Each dictionary is written as an Int32 count followed by key and value pairs in
            // enumeration order, with each value as a 16-byte decimal; DeserializeVer11 reads the
            // same shape.
            writer.Write(MaxRelativeGradients.Count);
            foreach (var key in MaxRelativeGradients)
            {
                writer.Write(key.Key);
                writer.Write(key.Value);
            }
            writer.Write(AdjustmentFactors.Count);
            foreach (var key in AdjustmentFactors)
            {
                writer.Write(key.Key);
                writer.Write(key.Value);
            }
            writer.Write(RunoffLengthRatio);
            writer.Write((int)AlignmentLabelFormat);
            writer.Write(VerticalCurveApproximation);
            writer.Write((int)SpiralCalculation);
            writer.Write((int)HighSideShouldSuperE);
            writer.Write((int)LowSideShouldSuperE);
            writer.Write(MaximumRollover);

            // The size of this nested block is set by CurveWideningData.Serialize, and every field
            // after it depends on DeserializeVer14 consuming exactly that many bytes.
            CurveWideningData.Serialize(writer);
            writer.Write(VergeSlope);
            writer.Write(this.CWThickness);
            writer.Write(this.ShoulderThickness);
            writer.Write(this.DefaultShoulderCrossSlope);
            writer.Write(this.UpdateVCL);
            writer.Write((int)this.DesignStandards);
            writer.Write(this.VergeSlopeIndependentShoulder);
            writer.Write((int) SuperETableStandards);
        }
        /// <summary>
        /// Fields added after the stored version are not touched and keep whatever this object
        /// already held, which on a freshly constructed object is the LoadDefaults value.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            // Set before dispatch because only DeserializeVer20 and later read this flag, so files
            // below version 20 load it as false instead of the default true.
            VergeSlopeIndependentShoulder = false;//For backward compatibility
            int ver = reader.ReadInt32();
            switch (ver)
            {
                case 1: { DeserializeVer1(reader); break; }     //Legacy version
                case 2: { DeserializeVer2(reader); break; }
                case 3: { DeserializeVer3(reader); break; }
                case 4: { DeserializeVer4(reader); break; }
                case 5: { DeserializeVer5(reader); break; }
                case 6: { DeserializeVer6(reader); break; }
                case 7: { DeserializeVer7(reader); break; }
                case 8: { DeserializeVer8(reader); break; }
                case 9: { DeserializeVer9(reader); break; }
                case 10: { DeserializeVer10(reader); break; }
                case 11: { DeserializeVer11(reader); break; }
                case 12: { DeserializeVer12(reader); break; }
                case 13: { DeserializeVer13(reader); break; }
                case 14: { DeserializeVer14(reader); break; }
                case 15: { DeserializeVer15(reader); break; }
                case 16: { DeserializeVer16(reader); break; }
                case 17: { DeserializeVer17(reader); break; }
                case 18: { DeserializeVer18(reader); break; }
                case 19: { DeserializeVer19(reader); break; }
                case 20: { DeserializeVer20(reader); break; }
                case 21: { DeserializeVer21(reader); break; }

                default: throw new Exception("Invalid Version : DALSARIO.Parameters.Road.ParaRoad.Deserialize");
            }
        }
        /// <summary>
        /// Version 1 has no leading ChainageInterval, so it cannot reuse DeserializeVer2; the Int32
        /// after the urban rate is read and dropped.
        /// </summary>
        private void DeserializeVer1(BinaryReader reader)
        {
            MinimumPointSpacing = reader.ReadInt32();
            MaximumSuperElevationRateRural = reader.ReadDouble();
            MaximumSuperElevationRateUrban = reader.ReadDouble();
            reader.ReadInt32();
            MinimumGrade = reader.ReadDouble();
            MaximumGrade = reader.ReadDouble();
            // Versions 1 to 18 end with DesignStandards set to V1, by this line or the same line
            // in DeserializeVer2; DeserializeVer19 and later overwrite it from the stream.
            DesignStandards = StandardType.V1;
        }
        private void DeserializeVer2(BinaryReader reader)
        {
            ChainageInterval = reader.ReadDouble();
            MinimumPointSpacing = reader.ReadInt32();
            MaximumSuperElevationRateRural = reader.ReadDouble();
            MaximumSuperElevationRateUrban = reader.ReadDouble();
            reader.ReadInt32();
            MinimumGrade = reader.ReadDouble();
            MaximumGrade = reader.ReadDouble();
            DesignStandards = StandardType.V1;
        }
        /// <summary>
        /// From here on, each reader first runs the previous version's reader, so version n
        /// consumes the bytes of version n-1 and then its own addition; a field inserted anywhere
        /// but at the end of Serialize breaks this chain.
        /// </summary>
        private void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer2(reader);
            InterpolationTechnique = (InterpolationTechnique)reader.ReadInt32();
        }
        private void DeserializeVer4(BinaryReader reader)
        {
            DeserializeVer3(reader);
            DefaultRoadWidth = reader.ReadDouble();
        }
        private void DeserializeVer5(BinaryReader reader)
        {
            DeserializeVer4(reader);
            CurveApproximation = reader.ReadUInt16();
        }
        private void DeserializeVer6(BinaryReader reader)
        {
            DeserializeVer5(reader);
            SubgradeThickness = reader.ReadDouble();
        }
        private void DeserializeVer7(BinaryReader reader)
        {
            DeserializeVer6(reader);
            JunctionChainageInterval = reader.ReadDouble();
        }
        /// <summary>
        /// Any exception from reading or parsing the name, such as a name that no enum member has,
        /// is swallowed, and the generator falls back to Normal.
        /// </summary>
        private void DeserializeVer8(BinaryReader reader)
        {
            DeserializeVer7(reader);
            try
            {
                var enumString = reader.ReadString();
                PlatformGenerator = (PlatformGeneratorType)
                                                Enum.Parse(typeof(PlatformGeneratorType), enumString, true);
            }
            catch { PlatformGenerator = PlatformGeneratorType.Normal; }

        }
        private void DeserializeVer9(BinaryReader reader)
        {
            DeserializeVer8(reader);
            DefaultCrossfallRate = reader.ReadDouble();
        }
        /// <summary>
        /// The double in the first VergeSlope slot is read only to keep the stream aligned, and
        /// VergeSlope is forced to 25.0. For versions 10 to 14 that value stays; version 15 and
        /// later replace it from the second VergeSlope slot.
        /// </summary>
        private void DeserializeVer10(BinaryReader reader)
        {
            DeserializeVer9(reader);
            reader.ReadDouble();
            VergeSlope = 25.0;
        }
        /// <summary>
        /// Rebuilds both tables from scratch and discards the defaults; a stored count of zero
        /// leaves a table empty, and a duplicate key in the stream makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        private void DeserializeVer11(BinaryReader reader)
        {
            DeserializeVer10(reader);

            MaxRelativeGradients = new Dictionary<int, decimal>();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                int key = reader.ReadInt32();
                decimal value = reader.ReadDecimal();
                MaxRelativeGradients.Add(key, value);
            }


            AdjustmentFactors = new Dictionary<int, decimal>();
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                int key = reader.ReadInt32();
                decimal value = reader.ReadDecimal();
                AdjustmentFactors.Add(key, value);
            }

            RunoffLengthRatio = reader.ReadDouble();

        }
        private void DeserializeVer12(BinaryReader reader)
        {
            DeserializeVer11(reader);
            AlignmentLabelFormat = (AlignmentLabelFormat)reader.ReadInt32();
        }
        private void DeserializeVer13(BinaryReader reader)
        {
            DeserializeVer12(reader);
            VerticalCurveApproximation = reader.ReadUInt16();
            SpiralCalculation = (SpiralCalculation)reader.ReadInt32();
            HighSideShouldSuperE = (ShoulderSuperelevationType)reader.ReadInt32();
            LowSideShouldSuperE = (ShoulderSuperelevationType)reader.ReadInt32();
            MaximumRollover = reader.ReadDouble();
        }
        /// <summary>
        /// Hands the stream to CurveWideningData, which reads its own nested block in place.
        /// </summary>
        private void DeserializeVer14(BinaryReader reader)
        {
            DeserializeVer13(reader);
            CurveWideningData.Deserialize(reader);
        }
        private void DeserializeVer15(BinaryReader reader)
        {
            DeserializeVer14(reader);
            VergeSlope = reader.ReadDouble();
        }
        private void DeserializeVer16(BinaryReader reader)
        {
            DeserializeVer15(reader);
            CWThickness = reader.ReadDouble();
            ShoulderThickness = reader.ReadDouble();

        }

        private void DeserializeVer17(BinaryReader reader)
        {
            DeserializeVer16(reader);
            DefaultShoulderCrossSlope = reader.ReadDouble();
        }
        private void DeserializeVer18(BinaryReader reader)
        { 
            DeserializeVer17(reader);
            UpdateVCL = reader.ReadBoolean();
        }
        private void DeserializeVer19(BinaryReader reader)
        {
            DeserializeVer18(reader);
            DesignStandards = (StandardType)reader.ReadInt32();
        }
        private void DeserializeVer20(BinaryReader reader)
        {
            DeserializeVer19(reader);
            VergeSlopeIndependentShoulder = reader.ReadBoolean();
        }

        private void DeserializeVer21(BinaryReader reader)
        {
            DeserializeVer20(reader);
            SuperETableStandards = (SuperETableStandards)reader.ReadInt32();
        }

        #endregion
        #region Copy
        /// <summary>
        /// Delegates to the shared Copy.CopyObject helper; CopyFrom swaps source and target.
        /// </summary>
        public void CopyTo(ParaRoad target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(ParaRoad source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion
        /// <summary>
        /// V1 is given to files loaded through DeserializeVer1 or DeserializeVer2 without a later
        /// overwrite, and V2 is the LoadDefaults value.
        /// </summary>
        public enum StandardType { V1, V2 }
    }
    #endregion
    #region Table Settings Parameters

    public class ParaRoadTable : IMESSerialize, IMESCopy<ParaRoadTable>, ITableLayersContainer<TableLayerEnum>
    {
        #region Constructors
        /// <summary>
        /// Both collections are created before LoadDefaults, because it fills the dictionary
        /// through the indexer and then rebuilds the order list.
        /// </summary>
        public ParaRoadTable()
        {
            LayersDictionary = new Dictionary<TableLayerEnum, TableLayer>();
            orderedLayers = new List<TableLayerEnum>();
            LoadDefaults();
        }
        #endregion
        #region Properties
        /// <summary>
        /// Display order as a list of keys, kept apart from the dictionary; OrderedList and the int
        /// indexer walk it.
        /// </summary>
        List<TableLayerEnum> orderedLayers;
        public Dictionary<TableLayerEnum, TableLayer> LayersDictionary { get; }
        /// <summary>
        /// Setting adds a missing key or replaces an existing entry; reading a missing key throws
        /// KeyNotFoundException.
        /// </summary>
        public TableLayer this[TableLayerEnum i] { get { return LayersDictionary[i]; } set { LayersDictionary[i] = value; } }
        /// <summary>
        /// Takes a position in the display order and returns the key there; positions outside the
        /// order list throw ArgumentOutOfRangeException.
        /// </summary>
        public TableLayerEnum this[int i] { get { return orderedLayers[i]; } set { orderedLayers[i] = value; } }
        /// <summary>
        /// Counts dictionary entries, not entries in the order list, so the two can differ.
        /// </summary>
        public int Count { get { return LayersDictionary.Count; } }
        #endregion
        #region Methods
        /// <summary>
        /// Lazily yields the layer for each key in display order; a key in the order list with no
        /// dictionary entry throws KeyNotFoundException when the iteration reaches it.
        /// </summary>
        public IEnumerable<TableLayer> OrderedList()
        {
            foreach (var key in orderedLayers)
            {
                yield return LayersDictionary[key];
            }
        }

        #region Default Values
        /// <summary>
        /// Replaces every entry listed here with a new visible TableLayer and then restores enum
        /// order, so a reset discards visibility changes and custom ordering; entries under keys
        /// not listed here stay in the dictionary.
        /// </summary>
        public void LoadDefaults()
        {
            this[TableLayerEnum.DeflectionAngle] = new TableLayer { Symbol = "Δ", Description = "Total deflection angle for curve", IsVisible = true };
            this[TableLayerEnum.Radius] = new TableLayer { Symbol = "Rc", Description = "Radius of circular curve", IsVisible = true };
            this[TableLayerEnum.Spiral_Length] = new TableLayer { Symbol = "Ls", Description = "Spiral length from TS to SC or ST to CS", IsVisible = true };
            this[TableLayerEnum.Tangent_Distance] = new TableLayer { Symbol = "Ts", Description = "Total tangent distance", IsVisible = true };
            this[TableLayerEnum.Os] = new TableLayer { Symbol = "θs", Description = "Central angle of spiral arc Ls", IsVisible = true };
            this[TableLayerEnum.Oc] = new TableLayer { Symbol = "θc", Description = "Deflection angle at TS", IsVisible = true };
            this[TableLayerEnum.Xs] = new TableLayer { Symbol = "Xs", Description = "Tangent distance along initial tangent of any point on spiral with reference to SC or CS", IsVisible = true };
            this[TableLayerEnum.Ys] = new TableLayer { Symbol = "Ys", Description = "Tangent offset from initial tangent of any point on spiral for SC or CS", IsVisible = true };
            this[TableLayerEnum.LongChord] = new TableLayer { Symbol = "LC", Description = "Long chord (TS to SC or CS to ST)", IsVisible = true };
            this[TableLayerEnum.LongTangentSpiral] = new TableLayer { Symbol = "LT", Description = "Long tangent of spiral", IsVisible = true };
            this[TableLayerEnum.ShortTangentSpiral] = new TableLayer { Symbol = "ST", Description = "Short tangent of spiral", IsVisible = true };
            this[TableLayerEnum.p] = new TableLayer { Symbol = "p", Description = "Offset from initial tangent to PC of shifted circle", IsVisible = true };
            this[TableLayerEnum.k] = new TableLayer { Symbol = "k", Description = "Tangent distance from TS to PC of shifted circle", IsVisible = true };
            this[TableLayerEnum.Es] = new TableLayer { Symbol = "Es", Description = "External distance", IsVisible = true };
            this[TableLayerEnum.Dc] = new TableLayer { Symbol = "Dc", Description = "Degree of circular curve", IsVisible = true };
            this[TableLayerEnum.Ac] = new TableLayer { Symbol = "Δc", Description = "Central angle of circular curve", IsVisible = true };
            this[TableLayerEnum.Lc] = new TableLayer { Symbol = "Lc", Description = "Length of circular curve", IsVisible = true };
            this[TableLayerEnum.Speed] = new TableLayer { Symbol = "Speed", Description = "Speed", IsVisible = true };
            this[TableLayerEnum.SuperEelvation] = new TableLayer { Symbol = "SE", Description = "SE", IsVisible = true };
            ResetOrdering();
        }

        /// <summary>
        /// Enum.GetValues returns the values sorted by their underlying number, so every enum
        /// member enters the order list in that numeric order, whether or not it has a dictionary
        /// entry.
        /// </summary>
        public void ResetOrdering()
        {
            orderedLayers.Clear();
            foreach (TableLayerEnum item in Enum.GetValues(typeof(TableLayerEnum)))
            {
                orderedLayers.Add(item);
            }
        }

        #endregion
        #region Serialization
        /// <summary>
        /// Version 2 layout: an Int32 entry count, then for each entry its key as Int32 followed by
        /// the layer's own serialized block, then an Int32 order count and each ordered key as
        /// Int32.
        /// </summary>
        public void Serialize(BinaryWriter bw)
        {
            int ver = 2;
            bw.Write(ver);
            bw.Write(LayersDictionary.Count);
            foreach (var key in LayersDictionary.Keys)
            {
                bw.Write((int)key);
                this[key].Serialize(bw);
            }
            bw.Write(orderedLayers.Count);
            foreach (var item in orderedLayers)
            {
                bw.Write((int)item);
            }
        }
        public void Deserialize(BinaryReader br)
        {
            int ver = br.ReadInt32();
            switch (ver)
            {
                // Version 1 content is not read at all; the layers are reset to defaults instead.
                case 1: { LoadDefaults(); break; }    //Old version enum ordering may be different
                case 2: { DeserializeVer2(br); break; }


                default: throw new Exception("Invalid Version : DALSARIO.Parameters.Road.ParaRoadTable.Deserialize");
            }
            // Runs after either version, so the order list read by DeserializeVer2 is replaced and
            // the loaded object ends in enum-value order.
            ResetOrdering();
        }
        private void DeserializeVer1(BinaryReader br)
        {
        }
        private void DeserializeVer2(BinaryReader br)
        {
            int count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                TableLayerEnum key = (TableLayerEnum)br.ReadInt32();
                var newLayer = new TableLayer();
                newLayer.Deserialize(br);
                // A stored layer is kept only when its key already exists and its description
                // equals the current one; otherwise it is still read from the stream but dropped,
                // so the current settings stay. For example, a stored Radius entry described as
                // "Radius of circular curve" replaces the default, while a Radius entry with any
                // other description leaves it unchanged.
                if (LayersDictionary.ContainsKey(key) && this[key].Description == newLayer.Description)
                {
                    this[key] = newLayer;
                }
            }
            orderedLayers.Clear();
            count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                TableLayerEnum key = (TableLayerEnum)br.ReadInt32();
                orderedLayers.Add(key);
            }
        }
        #endregion
        #region Copy
        public void CopyTo(ParaRoadTable target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(ParaRoadTable source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion

        #endregion
    }
    #endregion
}
