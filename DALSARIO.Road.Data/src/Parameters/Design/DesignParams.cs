/*
 * Holds a road project's design parameters. These are two selectable curve widening tables, the
 * aggregate of all design parameter groups with the chosen design standards, default roadway
 * widths and slopes, and a table of adjustment factors. Most properties are stored through the
 * observable base class's Get/Set. Every class implements versioned serialization that writes its
 * fields in a fixed order and reads them back in the same order, switching on the stored version.
 * DesignParams chains its readers so each newer format reads the previous layout and then appends
 * its new entries, and GetStandards turns the selected enum into a standards object.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Road.Data.Entities.CurveWidening;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Entities.RoadWidth.Parameters;
using DALSARIO.Road.Data.Entities.Superelevation;
using DALSARIO.Road.Data.Entities.Vertical;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Standards;

namespace DALSARIO.Road.Data.Parameters.Design
{
    /// <summary>
    /// Keeps an AASHTO and a REAM curve widening dataset side by side, plus Current, which points
    /// at whichever one was assigned or selected last.
    /// </summary>
    public class CurveWideningsData : ObservableObject, IMESSerializable
    {
        public CurveWideningData CurveWideningDataAASTHO
        {
            get { return Get<CurveWideningData>(); }
            set
            {
                Set(value);
                // Assigning either dataset also makes it Current, so the last assignment decides
                // which table is active.
                Current = value;
            }
        }

        public CurveWideningREAM CurveWideningDataREAM
        {
            get { return Get<CurveWideningREAM>(); }
            set
            {
                Set(value);
                Current = value;
            }
        }

        public CurveWideningTableOption CurveWideningTableOption
        {
            // The option is not stored separately; it is read back from the active dataset, so it
            // always agrees with Current.
            get { return Current.WideningTableOption; }
            set
            {
                // Switches Current between the two existing instances; an option other than these
                // two leaves Current unchanged.
                switch (value)
                {
                    case CurveWideningTableOption.AASHTO2004:
                        Current = CurveWideningDataAASTHO;
                        break;
                    case CurveWideningTableOption.REAMGL2002:
                        Current = CurveWideningDataREAM;
                        break;
                }
            }
        }

        public CurveWideningsData()
        {
            CurveWideningDataAASTHO = new CurveWideningData();
            RaisePropertyChanged(() => CurveWideningDataAASTHO);
            // REAM is assigned after AASHTO, so a new instance starts with REAM as Current.
            Current = CurveWideningDataREAM = new CurveWideningREAM();
            RaisePropertyChanged(() => CurveWideningDataREAM);
        }

        /// <summary>
        /// Always returns null and carries no data; the attribute names the REAM dataset and its
        /// Interpolation, and OnMyPropertyChanged raises this property when the REAM data becomes
        /// Current.
        /// </summary>
        [Delegator(nameof(CurveWideningDataREAM), nameof(CurveWideningREAM.Interpolation))]
        public object InternalDataChangedMonitor => null;

        public ICurveWideningData Current
        {
            get { return Get<ICurveWideningData>(); }
            set { Set(value); }
        }

        protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Only a switch to the REAM instance raises the extra notification; switching to
            // AASHTO does not.
            if (args.PropertyName == nameof(Current) && Current == CurveWideningDataREAM)
            {
                RaisePropertyChanged(() => InternalDataChangedMonitor);
            }
            base.OnMyPropertyChanged(sender, args);
        }

        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            // The order AASHTO, REAM, Current must stay identical to Deserialize, which reads
            // positionally.
            writer.Write(CurveWideningDataAASTHO);
            writer.Write(CurveWideningDataREAM);
            writer.Write(Current);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // Both datasets are filled in place into their existing instances, then Current takes
            // whatever object the reader returns for the third entry.
            reader.ReadObject(CurveWideningDataAASTHO);
            reader.ReadObject(CurveWideningDataREAM);
            Current = reader.ReadObject<ICurveWideningData>();
        }
    }

    public class DesignParams : ObservableObject, IMESSerializable
    {
        public enum StandardType
        {
            V1 = 0,
            V2 = 1,
        }

        /// <summary>
        /// Every child group is created here before any deserialization, because the readers fill
        /// these existing instances rather than replacing them.
        /// </summary>
        public DesignParams()
        {
            Horizontal = new HorizontalAlignmentParams();
            RaisePropertyChanged(() => Horizontal);
            RoadWidth = new RoadWidthParams();
            RaisePropertyChanged(() => RoadWidth);
            Superelevation = new SuperelevationParams();
            RaisePropertyChanged(() => Superelevation);
            Vertical = new VerticalAlignmentParams();
            RaisePropertyChanged(() => Vertical);
            Kerbs = new Kerbs();
            RaisePropertyChanged(() => Kerbs);
            Drains = new Drains();
            RaisePropertyChanged(() => Drains);
            CutDrain = new CutDrainDimension();
            RaisePropertyChanged(() => CutDrain);
            FillVerge = new FillVergeDimension();
            RaisePropertyChanged(() => FillVerge);
            ToeDrain = new TOEDrainDimension();
            RaisePropertyChanged(() => ToeDrain);
                
            // Per default use the new standards
            DesignStandards = StandardType.V2;
        }



        /// <summary>
        /// Gets the horizontal alignment parameters.
        /// </summary>
        public HorizontalAlignmentParams Horizontal { get; private set; }

        /// <summary>
        /// Gets the roadway widths etc parameters.
        /// </summary>
        public RoadWidthParams RoadWidth { get; private set; }

        /// <summary>
        /// Gets the superelevation parameters.
        /// </summary>
        public SuperelevationParams Superelevation { get; private set; }

        /// <summary>
        /// Gets the vertical alignment parameters.
        /// </summary>
        public VerticalAlignmentParams Vertical { get; private set; }

        /// <summary>
        /// Gets the kerb parameters.
        /// </summary>
        public Kerbs Kerbs { get; private set; }

        /// <summary>
        /// Gets the drain parameters.
        /// </summary>
        public Drains Drains { get; private set; }

        /// <summary>
        /// Gets the cut drain parameters.
        /// </summary>
        public CutDrainDimension CutDrain { get; }

        /// <summary>
        /// Gets the fill verge parameters
        /// </summary>
        public FillVergeDimension FillVerge { get; }

        /// <summary>
        /// Gets the toe drain parameters
        /// </summary>
        public TOEDrainDimension ToeDrain { get; }

        /// <summary>
        /// Gets or sets the wanted standards for the design checks
        /// </summary>
        public StandardType DesignStandards
        {
            get { return Get<StandardType>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Builds a new RoadStandards on each call around the V1 or V2 definition; an enum value
        /// outside these two, for example one cast from an integer, throws NotSupportedException.
        /// </summary>
        public IRoadStandards GetStandards()
        {
            switch (DesignStandards)
            {
                case StandardType.V1:
                    return new RenviTra.Engine.RoadStandards(new RenviTra.Engine.Standards.V1.StandardsDefinition());
                case StandardType.V2:
                    return new RenviTra.Engine.RoadStandards(new RenviTra.Engine.Standards.V2.StandardsDefinition());
                default:
                    throw new NotSupportedException("unknown standards");
            }
        }

        #region Serialization
        /// <summary>
        /// version 1: uses old road shoulder table
        /// version 2: uses multiple entries in road shoulder table
        /// version 3: added the knuckle position
        /// version 4: added the toe drain stuff
        /// version 5: added fill verges
        /// </summary>
        uint IMESSerializable.Version => 5;

        /// <summary>
        /// CutDrain, ToeDrain and FillVerge are appended in the order their format versions added
        /// them, so each older layout is a prefix of the current one that the chained readers below
        /// rely on.
        /// </summary>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Horizontal);
            writer.Write(RoadWidth);
            writer.Write(Superelevation);
            writer.Write(Vertical);
            writer.Write(Kerbs);
            writer.Write(Drains);
            writer.Write(DesignStandards);
            writer.Write(CutDrain);
            writer.Write(ToeDrain);
            writer.Write(FillVerge);
        }

        /// <summary>
        /// Version 1 files have no standards entry, so they fall back to V1 rather than the
        /// constructor's V2 default; CutDrain, ToeDrain and FillVerge keep their constructor values
        /// for both versions.
        /// </summary>
        private void DeserializeVer2And1(IMESDeserializer reader, uint version)
        {
            reader.ReadObject(Horizontal);
            reader.ReadObject(RoadWidth);
            reader.ReadObject(Superelevation);
            reader.ReadObject(Vertical);
            reader.ReadObject(Kerbs);
            reader.ReadObject(Drains);
            if (version > 1)
            {
                DesignStandards = reader.ReadEnum<StandardType>();
            }
            else
            {
                DesignStandards = StandardType.V1;
            }
        }

        /// <summary>
        /// Version 3 layout is the version 2 layout followed by the cut drain entry.
        /// </summary>
        private void DeserializeVer3(IMESDeserializer reader)
        {
            reader.ReadObject(Horizontal);
            reader.ReadObject(RoadWidth);
            reader.ReadObject(Superelevation);
            reader.ReadObject(Vertical);
            reader.ReadObject(Kerbs);
            reader.ReadObject(Drains);
            DesignStandards = reader.ReadEnum<StandardType>();
            
            reader.ReadObject(CutDrain);
        }

        /// <summary>
        /// Version 4 reuses the version 3 reader and then reads the toe drain entry, matching the
        /// write order.
        /// </summary>
        private void DeserializeVer4(IMESDeserializer reader)
        {
            DeserializeVer3(reader);
            reader.ReadObject(ToeDrain);
        }


        /// <summary>
        /// Version 5 reuses the version 4 reader and then reads the fill verge entry, the last
        /// field Serialize writes.
        /// </summary>
        private void DeserializeVer5(IMESDeserializer reader)
        {
            DeserializeVer4(reader);
            reader.ReadObject(FillVerge);
        }

        /// <summary>
        /// Dispatches on the stored version; 0 or anything above 5 throws NotImplementedException
        /// before any field is read.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            switch (version)
            {
                case 1:
                case 2:
                    DeserializeVer2And1(reader, version);
                    break;
                case 3:
                    DeserializeVer3(reader);
                    break;
                case 4:
                    DeserializeVer4(reader);
                    break;
                case 5:
                    DeserializeVer5(reader);
                    break;
                default:
                    throw new NotImplementedException($"{version} is not implemeneted");
            }
        }

        #endregion serialization

    }

    /// <summary>
    /// Default roadway width and slope values plus the curve widening tables, with the REAM
    /// interpolation setting exposed directly.
    /// </summary>
    public class RoadWidthParams : ObservableObject, IMESSerializable, ICrossfallProvider
    {

        /// <summary>
        /// Defaults are width 3.6, cross slope 2.5, shoulder slope 4 and verge slope 2.5, with the
        /// verge slope independent of the shoulder.
        /// </summary>
        public RoadWidthParams()
        {
            DefaultRoadWidth = 3.6;
            DefaultCrossSlope = 2.5;
            DefaultShoulderSlope = 4;
            DefaultVergeSlope = 2.5;
            IsVergeSlopeIndependentShoulder = true;

            CurveWideningsData = new CurveWideningsData();
            RaisePropertyChanged(() => CurveWideningsData);
        }


        public double DefaultRoadWidth
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double DefaultCrossSlope
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double DefaultShoulderSlope
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double DefaultVergeSlope
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public bool IsVergeSlopeIndependentShoulder
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public CurveWideningsData CurveWideningsData { get; }

        /// <summary>
        /// Always comes from the REAM dataset, whichever table is Current.
        /// </summary>
        public MiTS.Common.Data.DataStructures.TableColumnInterpolation Interpolation => CurveWideningsData.CurveWideningDataREAM.Interpolation;

        #region serialization

        uint IMESSerializable.Version => 3;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // The cross slope is written before the road width; Deserialize reads in this same
            // order.
            writer.Write(CurveWideningsData);
            writer.Write(DefaultCrossSlope);
            writer.Write(DefaultRoadWidth);
            writer.Write(DefaultShoulderSlope);
            writer.Write(DefaultVergeSlope);
            writer.Write(IsVergeSlopeIndependentShoulder);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Cleared before reading so a version 1 file, which has no flag, ends with false
            // instead of the constructor's true.
            IsVergeSlopeIndependentShoulder = false;
            if (version <= 2)
            {
                // Versions 1 and 2 stored only the AASHTO widening data directly, so it is read
                // into that instance and made Current, replacing the constructor's REAM default.
                reader.ReadObject(CurveWideningsData.CurveWideningDataAASTHO);
                CurveWideningsData.Current = CurveWideningsData.CurveWideningDataAASTHO;
                DefaultCrossSlope = reader.ReadDouble();
                DefaultRoadWidth = reader.ReadDouble();
                DefaultShoulderSlope = reader.ReadDouble();
                DefaultVergeSlope = reader.ReadDouble();
                // Version 1 stops here, leaving the flag false as set above.
                if (version == 1) return;
                IsVergeSlopeIndependentShoulder = reader.ReadBoolean();
            }
            else
            {
                // Version 3 and later store the whole CurveWideningsData container, including
                // which dataset was Current.
                reader.ReadObject(CurveWideningsData);
                DefaultCrossSlope = reader.ReadDouble();
                DefaultRoadWidth = reader.ReadDouble();
                DefaultShoulderSlope = reader.ReadDouble();
                DefaultVergeSlope = reader.ReadDouble();
                IsVergeSlopeIndependentShoulder = reader.ReadBoolean();
            }

        }

        #endregion serialization
    }

    /// <summary>
    /// Maps integer keys to adjustment factors, with equality comparison and indexer access over
    /// the underlying dictionary.
    /// </summary>
    public class AdjustmentFactors : ObservableObject, IMESSerializable
    {
        public AdjustmentFactors()
        {
            LoadDefaults();
        }

        public void LoadDefaults()
        {
            // Replaces the dictionary with a new one: keys 1 and 2 map to 1.0, and each further
            // key adds 0.25, up to 2.5 at key 8.
            Data = new Dictionary<int, double>
            {
                {1, 1.0},
                {2, 1.0},
                {3, 1.25},
                {4, 1.5},
                {5, 1.75},
                {6, 2.0},
                {7, 2.25},
                {8, 2.5}
            };
        }

        public Dictionary<int, double> Data
        {
            get { return Get<Dictionary<int, double>>(); }
            set { Set(value); }
        }

        /// <summary>
        /// With equal counts and every key of this table present in the other, the key sets are
        /// identical; values are compared with exact double equality, so 1.25 and 1.2500001 differ.
        /// </summary>
        public bool IsSameAs(AdjustmentFactors other)
        {
            if (Data.Count != other.Data.Count) return false;
            foreach (var key in Data.Keys)
            {
                if (!other.ContainsKey(key)) return false;
                if (other[key] != this[key]) return false;
            }
            return true;
        }

        public double this[int key]
        {
            // Reading a missing key throws KeyNotFoundException; writing one adds it.
            get { return Data[key]; }
            set { Data[key] = value; }
        }

        public bool ContainsKey(int key)
        {
            return Data.ContainsKey(key);
        }

        #region Serialization

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Data);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // Replaces the whole Data instance with a copy of what was read, rather than filling
            // the existing dictionary.
            Data = new Dictionary<int, double>(reader.ReadDictionary<int, double>());
        }
        #endregion serialization
    }
}
