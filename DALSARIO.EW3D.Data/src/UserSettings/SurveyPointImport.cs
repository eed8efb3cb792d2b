/*
 * Holds the Z limits and intervals used when importing survey points, with defaults set on
 * construction, and persists nine values in one fixed order. Serialize and both read paths must
 * list the fields identically. Streams older than version 4 carry extra unit enums after the nine
 * values; these are read and discarded only to advance the reader. Each read path restores the
 * defaults first and then overwrites every stored field.
 */
using System;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.UserSettings
{
    public class SurveyPointImport : ObservableObject, IMESSerializable
    {
        public SurveyPointImport()
        {
            LoadDefaults();
        }

        /// <summary>
        /// Sets seven of the nine persisted properties. UseZLevelInterval and ZLevelBase are not
        /// assigned here, so they keep whatever value they already have.
        /// </summary>
        private void LoadDefaults()
        {
            this.MinimumZ = -10000;
            this.MaximumZ = 100_000_000;
            this.PerformSeparatedTextImport = false;
            this.SeparatedTextImportDistance = 10_000;
            this.UsePolylineInterval = true;
            this.PolylineInterval = 10000;
            this.ZLevelInterval = 2000;
        }

        public bool PerformSeparatedTextImport
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public double SeparatedTextImportDistance
        {
            get => this.Get<double>();
            set => this.Set(value);
        }

        public double MinimumZ
        {
            get => this.Get<double>();
            set => this.Set(value);
        }

        public double MaximumZ
        {
            get => this.Get<double>();
            set => this.Set(value);
        }

        public bool UsePolylineInterval
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public double PolylineInterval
        {
            get => this.Get<double>();
            set => this.Set(value);
        }

        public bool UseZLevelInterval
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public double ZLevelInterval
        {
            get => this.Get<double>();
            set => this.Set(value);
        }

        public double ZLevelBase
        {
            get => this.Get<double>();
            set => this.Set(value);
        }

        /// <summary>
        /// Raise this number whenever the field list changes, and keep a branch in Deserialize for
        /// each older layout.
        /// </summary>
        uint IMESSerializable.Version => 4;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(this.PerformSeparatedTextImport);
            writer.Write(this.SeparatedTextImportDistance);
            writer.Write(this.MinimumZ);
            writer.Write(this.MaximumZ);
            writer.Write(this.UsePolylineInterval);
            writer.Write(this.PolylineInterval);
            writer.Write(this.UseZLevelInterval);
            writer.Write(this.ZLevelInterval);
            writer.Write(this.ZLevelBase);
        }

        /// <summary>
        /// Version 1 ends after the nine values. Version 2 follows them with two unit enums and
        /// version 3 with three, and none of those enums is kept.
        /// </summary>
        private void DeserializeVerLessThan4(IMESDeserializer reader, uint version)
        {
            this.LoadDefaults();
            this.PerformSeparatedTextImport = reader.ReadBoolean();
            this.SeparatedTextImportDistance = reader.ReadDouble();
            this.MinimumZ = reader.ReadDouble();
            this.MaximumZ = reader.ReadDouble();
            this.UsePolylineInterval = reader.ReadBoolean();
            this.PolylineInterval = reader.ReadDouble();
            this.UseZLevelInterval = reader.ReadBoolean();
            this.ZLevelInterval = reader.ReadDouble();
            this.ZLevelBase = reader.ReadDouble();
            if (version == 1) return;
            reader.ReadEnum<DALSARIO.Utilities.Measurements.Unit>();
            if (version == 2)
            {
                reader.ReadEnum<DALSARIO.Utilities.Measurements.Unit>();
                return;
            }
            reader.ReadEnum<DALSARIO.Utilities.Measurements.Unit>();
            reader.ReadEnum<DALSARIO.Utilities.Measurements.Unit>();
        }
        /// <summary>
        /// From version 4 on, the stream holds just the nine values, in the order Serialize writes
        /// them.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            if (version < 4)
            {
                this.DeserializeVerLessThan4(reader, version);
                return;
            }
            
            this.LoadDefaults();
            this.PerformSeparatedTextImport = reader.ReadBoolean();
            this.SeparatedTextImportDistance = reader.ReadDouble();
            this.MinimumZ = reader.ReadDouble();
            this.MaximumZ = reader.ReadDouble();
            this.UsePolylineInterval = reader.ReadBoolean();
            this.PolylineInterval = reader.ReadDouble();
            this.UseZLevelInterval = reader.ReadBoolean();
            this.ZLevelInterval = reader.ReadDouble();
            this.ZLevelBase = reader.ReadDouble();
        }
    }
}
