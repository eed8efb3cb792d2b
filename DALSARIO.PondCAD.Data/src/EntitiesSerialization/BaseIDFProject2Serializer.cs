/*
 * Writes and reads a BaseIDFProject_MSMA2 in a versioned form. Writing always emits version 3
 * followed by the library's legacy serialization of the whole object. Reading takes the leading
 * version number and picks a field-by-field reader for 1 or 2, or the legacy reader for 3. After
 * versions 2 and below, the location and IDF coefficients are rebuilt from the restored fields,
 * because those formats do not store the coefficients.
 */
using System.Collections.Generic;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.EntitiesSerialization
{
    static class BaseIDFProject2Serializer
    {
        /// <summary>
        /// Serialize, just normal serialization
        /// </summary>
        /// <param name="writer"></param>
        internal static void Serialize(this PondCAD.Project.BaseIDFProject_MSMA2 prj, IMESSerializer writer)
        {
            // The version tag must come first, because Deserialize reads it before anything else
            // to choose a format.
            var version = 3u;
            writer.Write(version);
            DALSARIO.MiTS.Common.Data.Serialization.LegacySerialization.Write(writer, prj);
        }

        static void DeserializeVer1(this PondCAD.Project.BaseIDFProject_MSMA2 prj, IMESDeserializer reader)
        {
            prj.Name = reader.ReadString();
            prj.StormDurationHours = reader.ReadDouble();
            prj.ProjectProgress = reader.ReadEnum<DALSARIO.Parameters.ProjectStateEnum>();
            prj.ARI = reader.ReadEnum<PondCAD.Engine.ARIValues>();
            prj.LocationIndex = reader.ReadInt32();
            prj.State = reader.ReadString();
            prj.Location = reader.ReadString();

            // Five values that only version 1 data holds (double, double, bool, double, bool) are
            // read and discarded. This keeps the reader aligned for the latitude and longitude
            // that follow.
            reader.ReadDouble();
            reader.ReadDouble();
            reader.ReadBoolean();
            reader.ReadDouble();
            reader.ReadBoolean();

            prj.LatitudeDeg = reader.ReadDouble();
            prj.LatitudeMin = reader.ReadDouble();
            prj.LatitudeSec = reader.ReadDouble();
            prj.LongitudeDeg = reader.ReadDouble();
            prj.LongitudeMin = reader.ReadDouble();
            prj.LongitudeSec = reader.ReadDouble();
        }

        static void DeserializeVer2(this PondCAD.Project.BaseIDFProject_MSMA2 prj, IMESDeserializer reader)
        {
            prj.Name = reader.ReadString();
            prj.StormDurationHours = reader.ReadDouble();
            prj.ProjectProgress = reader.ReadEnum<DALSARIO.Parameters.ProjectStateEnum>();
            prj.ARI = reader.ReadEnum<PondCAD.Engine.ARIValues>();
            prj.LocationIndex = reader.ReadInt32();
            prj.State = reader.ReadString();
            prj.Location = reader.ReadString();

            prj.LatitudeDeg = reader.ReadDouble();
            prj.LatitudeMin = reader.ReadDouble();
            prj.LatitudeSec = reader.ReadDouble();
            prj.LongitudeDeg = reader.ReadDouble();
            prj.LongitudeMin = reader.ReadDouble();
            prj.LongitudeSec = reader.ReadDouble();
        }

        internal static void Deserialize(this PondCAD.Project.BaseIDFProject_MSMA2 prj, IMESDeserializer reader)
        {
            var version = reader.ReadUInt32();
            try
            {
                switch (version)
                {
                    case 1:
                        DeserializeVer1(prj, reader);
                        break;
                    case 2:
                        DeserializeVer2(prj, reader);
                        break;
                    case 3:
                        DALSARIO.MiTS.Common.Data.Serialization.LegacySerialization.Read(reader, prj);
                        break;
                    // Unknown version numbers read nothing beyond the tag.
                    default:
                        break;
                }
            }
            finally
            {
                // This runs in finally, so it happens even when a reader throws part way, and the
                // exception still propagates afterwards. Version 0 also passes this test, even
                // though nothing was read for it. The coefficients are looked up from the restored
                // index and ARI; for example, LocationIndex 5 selects List[5].coef[ARI].
                if (version <= 2)
                {
                    prj.SetLocation(prj.State, prj.Location);
                    // A value of -1 marks no table entry, and skipping it avoids indexing the list
                    // with a negative number.
                    if (prj.LocationIndex != -1)
                    {
                        prj.IDFCoefficient.Coefficients = PondCAD.Engine.IDF_MSMA2.FC4UrbanCentre.Instance.List[prj.LocationIndex].coef[prj.ARI];
                    }
                }
            }
        }
    }
}
