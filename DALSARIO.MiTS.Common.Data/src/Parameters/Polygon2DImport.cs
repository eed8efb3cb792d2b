/*
 * Holds the polyline import settings as observable properties and writes them in a fixed order
 * through IMESSerializable. Deserialize reads only the fields that a stored version contains, and
 * the other fields keep their prior values. DataCorrection then forces ImportCADZValues on for
 * every version up to 4.
 */
using System;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Import;
using DALSARIO.Utilities.Measurements;

namespace DALSARIO.MiTS.Common.Data.Parameters
{
    /// <summary>
    ///     Contains parameters for the polyline import
    /// </summary>
    public class Polygon2DImport : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// Defaults for a new instance. When an older version is read into a new instance, the
        /// fields it lacks keep these values.
        /// </summary>
        public Polygon2DImport()
        {
            SnappingDistance = 10;
            CircleRadTol = 10000;
            PolylineImportOption = PolylineImportEnum.AsPolyline;
            ImportCADZValues = true;
        }

        /// <summary>
        ///     True if the Z values should be imported
        /// </summary>
        public bool ImportCADZValues
        {
            get => Get<bool>(nameof(ImportCADZValues));
            set => Set(value, nameof(ImportCADZValues));
        }

        /// <summary>
        ///     imports either an open or closed polylines, or attempts to import an enclosed area
        /// </summary>
        public PolylineImportEnum PolylineImportOption
        {
            get => Get<PolylineImportEnum>(nameof(PolylineImportOption));
            set => Set(value, nameof(PolylineImportOption));
        }

        /// <summary>
        ///     The tolerance for the snapping feature, used to snap polylines together
        /// </summary>
        public double SnappingDistance
        {
            get => Get<double>(nameof(SnappingDistance));
            set => Set(value, nameof(SnappingDistance));
        }

        /// <summary>
        ///     The tolerance for the circle filtering
        /// </summary>
        public double CircleRadTol
        {
            get => Get<double>(nameof(CircleRadTol));
            set => Set(value, nameof(CircleRadTol));
        }

        /// <summary>
        /// Version 5 is the layout that Serialize writes. Deserialize receives the version that was
        /// stored.
        /// </summary>
        uint IMESSerializable.Version => 5;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            // This order must match Deserialize: distance, radius tolerance, import option, then
            // the Z flag.
            writer.Write(SnappingDistance);
            writer.Write(CircleRadTol);
            writer.Write(PolylineImportOption);
            writer.Write(ImportCADZValues);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            try
            {
                // Version 1 stored the distance followed by two Unit enums, which are read only to
                // advance the reader.
                if (version == 1)
                {
                    SnappingDistance = reader.ReadDouble();
                    reader.ReadEnum<Unit>();
                    reader.ReadEnum<Unit>();
                    return;
                }

                SnappingDistance = reader.ReadDouble();

                if (version == 2)
                    return;

                CircleRadTol = reader.ReadDouble();

                if (version == 3)
                    return;

                PolylineImportOption = reader.ReadEnum<PolylineImportEnum>();
                ImportCADZValues = reader.ReadBoolean();
            }
            finally
            {
                // Runs even when a read throws, so the correction applies to whatever was loaded.
                DataCorrection(version);
            }
        }

        private void DataCorrection(uint version)
        {
            // Version 3 stops after CircleRadTol and version 4 reads a stored Z flag, yet both end
            // with ImportCADZValues true. Only version 5 and later keep the stored flag.
            if (version > 4)
                return;

            ImportCADZValues = true;
        }
    }
}
