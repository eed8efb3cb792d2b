/*
 * Extension methods that read and write a project record and its five sub-sections through
 * IMESSerializer and IMESDeserializer. Every Serialize writes a uint version first and then its
 * fields in a fixed order. Every Deserialize reads that version and picks the field layout that
 * matches it. The top-level pair handles the sub-sections in the order PreDev, PostDev,
 * PondSizing, PondDetailing, PipeDesign, so both sides must keep that sequence. Each sub-section
 * carries its own version number, separate from the project header's.
 */
using System.Collections.Generic;

using DALSARIO.Library.Serialization;

using DALSARIO.PondCAD.Project;

using DALSARIO.PondCAD.Engine;


using DALSARIO.MiTS.Common.Data.Serialization;

namespace DALSARIO.PondCAD.Data.EntitiesSerialization
{
    /// <summary>
    /// The public methods are the entry points for a whole project. The private overloads handle
    /// one sub-section each and are reached only through those entry points.
    /// </summary>
    public static class BaseOSDProject2Serializer
    {
        /// <summary>
        /// Writes header version 3, then the scalar project fields, then each sub-section with its
        /// own version prefix, then checkedList. The stream holds no field names, so any new field
        /// must be appended, the version bumped, and a matching branch added to Deserialize.
        /// </summary>
        public static void Serialize(this BaseOSDProject_MSMA2 prj, IMESSerializer writer)
        {
            // Version 3 is the first header version that includes the trailing checkedList;
            // Deserialize stops before it for versions 2 and below.
            const uint version = 3;

            writer.Write(version);

            writer.Write(prj.Name);
            // Only the inner Type value is stored, and Deserialize rebuilds the full Type object
            // from it with PondProject.GetTypeOfGroundLevel.
            writer.Write(prj.Type.Type);
            writer.Write(prj.GraphShowPoint);
            writer.Write(prj.GraphShowValue);
            // ProjectProgress sits before State in the stream, so the reader must take it at this
            // same position even though it assigns it later.
            writer.Write(prj.ProjectProgress);

            writer.Write(prj.State);
            writer.Write(prj.Location);
            writer.Write(prj.LatitudeDeg);
            writer.Write(prj.LatitudeMin);
            writer.Write(prj.LatitudeSec);
            writer.Write(prj.LongitudeDeg);
            writer.Write(prj.LongitudeMin);
            writer.Write(prj.LongitudeSec);
            writer.Write(prj.CatchmentArea);

            prj.PreDev.Serialize(writer);
            prj.PostDev.Serialize(writer);
            prj.PondSizing.Serialize(writer);
            prj.PondDetailing.Serialize(writer);
            prj.PipeDesign.Serialize(writer);

            writer.Write<int>(prj.checkedList);
        }

        /// <summary>
        /// Reads in exactly the order Serialize writes, and a mismatch in order or type shifts
        /// every later read. The header version adds two extra steps: version 1 gets a CCF
        /// correction after loading, and versions 1 and 2 stop before checkedList.
        /// </summary>
        public static void Deserialize(this BaseOSDProject_MSMA2 prj, IMESDeserializer reader)
        {
            var version = reader.ReadUInt32();

            prj.Name = reader.ReadString();
            var prjType = reader.ReadEnum<OSDType>();
            // The stored enum is mapped back into the full Type object here.
            prj.Type = PondProject.GetTypeOfGroundLevel(prjType);
            prj.GraphShowPoint = reader.ReadBoolean();
            prj.GraphShowValue = reader.ReadBoolean();
            // Progress is held in a local and assigned further down. Only its read position has to
            // match the writer; the assignment point does not matter.
            var progress = reader.ReadEnum<DALSARIO.Parameters.ProjectStateEnum>();

            prj.State = reader.ReadString();
            prj.Location = reader.ReadString();
            prj.LatitudeDeg = reader.ReadDouble();
            prj.LatitudeMin = reader.ReadDouble();
            prj.LatitudeSec = reader.ReadDouble();
            prj.LongitudeDeg = reader.ReadDouble();
            prj.LongitudeMin = reader.ReadDouble();
            prj.LongitudeSec = reader.ReadDouble();
            prj.CatchmentArea = reader.ReadDouble();
            prj.ProjectProgress = progress;

            // The sub-sections must be read in the same order Serialize wrote them, and each one
            // consumes its own version prefix first.
            prj.PreDev.Deserialize(reader);
            prj.PostDev.Deserialize(reader);
            prj.PondSizing.Deserialize(reader);
            prj.PondDetailing.Deserialize(reader);
            prj.PipeDesign.Deserialize(reader);
            // Version 1 projects get CCFCorrection applied to both IDF coefficient sets, using
            // each section's ARI and the project's LocationIndex. This has to run after PreDev and
            // PostDev are loaded so that it sees their read values.
            if (version == 1)
            {
                CorrectionUtils.CCFCorrection(prj.PreDev.IDFCoefficient, prj.PreDev.ARI, prj.LocationIndex);
                CorrectionUtils.CCFCorrection(prj.PostDev.IDFCoefficient, prj.PostDev.ARI, prj.LocationIndex);
            }

            // Files from header versions 1 and 2 end here, so checkedList keeps whatever value it
            // had before loading. For example, version 2 returns at this point, while version 3
            // goes on to read the list.
            if (version <= 2)
            {
                return;
            }

            // The reader fills a List<int>, which is then copied into the array field.
            var list = new List<int>();
            reader.ReadListIntoCollection(list);
            prj.checkedList = list.ToArray();
        }

        /// <summary>
        /// Writes version 2 and then passes the whole object to writer.Write, so the field layout
        /// is whatever that overload produces. Deserialize reads it back with reader.Read for every
        /// version except 1.
        /// </summary>
        private static void Serialize(this PondDetailingDevelopment_MSMA2 prj, IMESSerializer writer)
        {
            const uint pondDetailingDevelopmentVersion = 2u;
            writer.Write(pondDetailingDevelopmentVersion);

            writer.Write(prj);
        }

        private static void Deserialize(this PondDetailingDevelopment_MSMA2 prj, IMESDeserializer reader)
        {
            // Version 1 uses the explicit field-by-field layout below. Any other value, including
            // the current 2, is read as a whole object with reader.Read.
            var version = reader.ReadUInt32();

            // The version 1 order is fixed: area providers, detailing type, then length, width and
            // depth, side slope, the top and bottom values, both pipe and drain detailing data,
            // and finally the input flag.
            if (version == 1)
            {
                //PondDetailingDevelopment_MSMA2
                prj.areaProviders.Deserialize(reader);
                // PondDetailing_CommonParameter
                prj.DetailingType = reader.ReadEnum<PondDetailingType>();
                prj.Length = reader.ReadDouble();
                prj.Width = reader.ReadDouble();
                prj.Depth = reader.ReadDouble();
                // CircularPond_Parameter
                prj.SideSlope.Deserialize(reader);
                // TrapezoidPond_Parameter
                prj.Dtop = reader.ReadDouble();
                prj.Dbottom = reader.ReadDouble();
                //PipeDetailing_Parameter
                prj.CircularPipeDetailingData.Deserialize(reader);
                prj.DrainDetailingData.Deserialize(reader);

                // InputEnabled is the last field of the version 1 layout.
                prj.InputEnabled = reader.ReadBoolean();
            }
            else
            {
                reader.Read(prj);
            }
        }

        /// <summary>
        /// Writes version 1, the only layout this section has.
        /// </summary>
        private static void Serialize(this PipeDischargeDesign_MSMA2 prj, IMESSerializer writer)
        {
            const uint version = 1;
            writer.Write(version);

            // These are read back with ReadInt32, so both values must stay integers.
            writer.Write(prj.PipeSize);//PipeSizeIndex
            writer.Write(prj.PipeGradient);//PipeGradientIndex
            writer.Write(prj.InputEnabled);
        }

        private static void Deserialize(this PipeDischargeDesign_MSMA2 prj, IMESDeserializer reader)
        {
            // The version is read only to advance the stream, because every value uses the same
            // three-field layout.
            var version = reader.ReadUInt32();

            prj.PipeSize = reader.ReadInt32();//PipeSizeIndex
            prj.PipeGradient = reader.ReadInt32();//PipeGradientIndex
            prj.InputEnabled = reader.ReadBoolean();
        }

        /// <summary>
        /// Mirrors the pond detailing writer: it writes version 2 and the whole object through
        /// writer.Write, and version 1 is kept only on the read side.
        /// </summary>
        private static void Serialize(this PondSizingDevelopment_MSMA2 prj, IMESSerializer writer)
        {
            const uint pondSizingDevelopmentVersion = 2u;
            writer.Write(pondSizingDevelopmentVersion);

            writer.Write(prj);
        }

        private static void Deserialize(this PondSizingDevelopment_MSMA2 prj, IMESDeserializer reader)
        {
            // Version 1 has the explicit layout below; any other value is read as a whole object.
            var version = reader.ReadUInt32();

            // Version 1 order: the tcs and ARI values, four primary outlet values, four secondary
            // outlet values, an optional rainfall dictionary, then the input flag.
            if (version == 1)
            {
                // MSMA2
                prj.tcs = reader.ReadDouble();
                prj.SSR_ARI = reader.ReadEnum<ARIValues>();

                // PondSizingPrimaryOutletDevelopment_MSMA2
                prj.PriOutlet_OrificeDia = reader.ReadInt32();
                prj.PriOutlet_OrificeCount = reader.ReadInt32();
                prj.PriOutlet_H = reader.ReadDouble();
                prj.PriOutlet_Cd = reader.ReadDouble();

                // PondSizingSecondaryOutletDevelopment_MSMA2
                prj.SecOutlet_ARI = reader.ReadEnum<ARIValues>();
                prj.SecOutlet_Cbcw = reader.ReadDouble();
                prj.SecOutlet_H = reader.ReadDouble();
                prj.SecOutlet_BaseWeir = reader.ReadDouble();

                // A boolean flag comes before the optional dictionary. When the flag is false, no
                // entries follow and ssrRI is left as it was rather than cleared. When it is true,
                // a new dictionary is created and filled.
                var hasRainfallDictionary = reader.ReadBoolean();
                if (hasRainfallDictionary)
                {
                    prj.ssrRI = new Dictionary<int, double>();
                    prj.ssrRI.Deserialize(reader);
                }

                prj.InputEnabled = reader.ReadBoolean();
            }
            else
            {
                reader.Read(prj);
            }
        }

        /// <summary>
        /// Version 3 writes IDFCoefficient as a whole object and userIntensity through its own
        /// Serialize helper. Versions 1 and 2 stored the coefficients as four doubles plus a flag.
        /// </summary>
        private static void Serialize(this OSDPostDevelopment_MSMA2 prj, IMESSerializer writer)
        {
            const uint version = 3;
            writer.Write(version);

            writer.Write(prj.OverlandFlowPathLength);
            writer.Write(prj.OverlandSurfaceSlope);
            writer.Write(prj.ManningRoughness);
            writer.Write(prj.DrainageLength);
            writer.Write(prj.DrainVelocity);

            writer.Write(prj.tc);
            writer.Write(prj.ARI);
            writer.Write(prj.PerviousCatchmentArea);
            writer.Write(prj.RunoffCoeff_Perv);
            writer.Write(prj.IsCustomRunoffCoeff_Pre);

            writer.Write(prj.ImperviousCatchmentArea);
            writer.Write(prj.RunoffCoeff_Impv);
            writer.Write(prj.IsCustomRunoffCoeff_Impv);

            writer.Write(prj.IDFCoefficient);

            writer.Write(prj.RunoffImpervStatusText);
            writer.Write(prj.RunoffPervStatusText);

            prj.userIntensity.Serialize(writer);

            writer.Write(prj.InputEnabled);
        }

        /// <summary>
        /// The version 1 layout differs from version 2 only by one extra double after tc. That
        /// double is read and dropped so that the later fields stay aligned.
        /// </summary>
        private static void DeserializeVer1(OSDPostDevelopment_MSMA2 prj, IMESDeserializer reader)
        {
            prj.OverlandFlowPathLength = reader.ReadDouble();
            prj.OverlandSurfaceSlope = reader.ReadDouble();
            prj.ManningRoughness = reader.ReadDouble();
            prj.DrainageLength = reader.ReadDouble();
            prj.DrainVelocity = reader.ReadDouble();

            prj.tc = reader.ReadDouble();
            var locSpec_4th = reader.ReadDouble();
            prj.ARI = reader.ReadEnum<ARIValues>();
            prj.PerviousCatchmentArea = reader.ReadDouble();
            prj.RunoffCoeff_Perv = reader.ReadDouble();
            prj.IsCustomRunoffCoeff_Pre = reader.ReadBoolean();

            prj.ImperviousCatchmentArea = reader.ReadDouble();
            prj.RunoffCoeff_Impv = reader.ReadDouble();
            prj.IsCustomRunoffCoeff_Impv = reader.ReadBoolean();

            // The four coefficient doubles and the trailing flag are read. The flag is dropped,
            // and a CoefficientItem is built from the four values with a fixed last argument of 1.
            var k = reader.ReadDouble();
            var a = reader.ReadDouble();
            var b = reader.ReadDouble();
            var c = reader.ReadDouble();
            var ifCoefExist_4th = reader.ReadBoolean();

            prj.IDFCoefficient.Coefficients = new Engine.IDF_MSMA2.FCDetail.CoefficientItem(k, a, b, c, 1);

            prj.RunoffImpervStatusText = reader.ReadString();
            prj.RunoffPervStatusText = reader.ReadString();

            // DeserializeNullDouble is the read counterpart of userIntensity.Serialize on the
            // write side.
            prj.userIntensity = reader.DeserializeNullDouble();

            // InputEnabled closes the post-development layout in every version.
            prj.InputEnabled = reader.ReadBoolean();
        }

        /// <summary>
        /// The current layout, which mirrors Serialize field for field.
        /// </summary>
        private static void DeserializeVer3(OSDPostDevelopment_MSMA2 prj, IMESDeserializer reader)
        {
            prj.OverlandFlowPathLength = reader.ReadDouble();
            prj.OverlandSurfaceSlope = reader.ReadDouble();
            prj.ManningRoughness = reader.ReadDouble();
            prj.DrainageLength = reader.ReadDouble();
            prj.DrainVelocity = reader.ReadDouble();

            prj.tc = reader.ReadDouble();
            prj.ARI = reader.ReadEnum<ARIValues>();
            prj.PerviousCatchmentArea = reader.ReadDouble();
            prj.RunoffCoeff_Perv = reader.ReadDouble();
            prj.IsCustomRunoffCoeff_Pre = reader.ReadBoolean();

            prj.ImperviousCatchmentArea = reader.ReadDouble();
            prj.RunoffCoeff_Impv = reader.ReadDouble();
            prj.IsCustomRunoffCoeff_Impv = reader.ReadBoolean();

            // Fills the existing IDFCoefficient object in place rather than assigning a new one.
            reader.Read(prj.IDFCoefficient);

            prj.RunoffImpervStatusText = reader.ReadString();
            prj.RunoffPervStatusText = reader.ReadString();

            prj.userIntensity = reader.DeserializeNullDouble();

            prj.InputEnabled = reader.ReadBoolean();
        }

        /// <summary>
        /// Same as version 1 except that there is no extra double after tc.
        /// </summary>
        private static void DeserializeVer2(OSDPostDevelopment_MSMA2 prj, IMESDeserializer reader)
        {
            prj.OverlandFlowPathLength = reader.ReadDouble();
            prj.OverlandSurfaceSlope = reader.ReadDouble();
            prj.ManningRoughness = reader.ReadDouble();
            prj.DrainageLength = reader.ReadDouble();
            prj.DrainVelocity = reader.ReadDouble();

            prj.tc = reader.ReadDouble();
            prj.ARI = reader.ReadEnum<ARIValues>();
            prj.PerviousCatchmentArea = reader.ReadDouble();
            prj.RunoffCoeff_Perv = reader.ReadDouble();
            prj.IsCustomRunoffCoeff_Pre = reader.ReadBoolean();

            prj.ImperviousCatchmentArea = reader.ReadDouble();
            prj.RunoffCoeff_Impv = reader.ReadDouble();
            prj.IsCustomRunoffCoeff_Impv = reader.ReadBoolean();

            var k = reader.ReadDouble();
            var a = reader.ReadDouble();
            var b = reader.ReadDouble();
            var c = reader.ReadDouble();
            var ifCoefExist_4th = reader.ReadBoolean();

            // Rebuilds the coefficients from the four stored doubles, the same way the version 1
            // reader does.
            prj.IDFCoefficient.Coefficients = new Engine.IDF_MSMA2.FCDetail.CoefficientItem(k, a, b, c, 1);

            prj.RunoffImpervStatusText = reader.ReadString();
            prj.RunoffPervStatusText = reader.ReadString();

            prj.userIntensity = reader.DeserializeNullDouble();

            prj.InputEnabled = reader.ReadBoolean();
        }

        /// <summary>
        /// Versions 1 and 2 have their own readers. Every other value, including 3 and any higher
        /// number, falls through to the version 3 layout.
        /// </summary>
        private static void Deserialize(this OSDPostDevelopment_MSMA2 prj, IMESDeserializer reader)
        {
            var version = reader.ReadUInt32();
            if (version == 1)
            {
                DeserializeVer1(prj, reader);
                return;
            }
            if (version == 2)
            {
                DeserializeVer2(prj, reader);
                return;
            }
            DeserializeVer3(prj, reader);
        }

        /// <summary>
        /// Version 4 appends DrainageLength, DrainVelocity and ManningRoughness after the version 3
        /// fields. Unlike post-development, this section writes no InputEnabled.
        /// </summary>
        private static void Serialize(this OSDPreDevelopment_MSMA2 prj, IMESSerializer writer)
        {
            const uint version = 4;
            writer.Write(version);

            writer.Write(prj.FlowPathLength);
            writer.Write(prj.FlowPathSlope);

            writer.Write(prj.tc);
            writer.Write(prj.ARI);
            writer.Write(prj.PerviousCatchmentArea);
            writer.Write(prj.RunoffCoeff_Perv);
            writer.Write(prj.IsCustomRunoffCoeff_Pre);

            writer.Write(prj.ImperviousCatchmentArea);
            writer.Write(prj.RunoffCoeff_Impv);
            writer.Write(prj.IsCustomRunoffCoeff_Impv);

            writer.Write(prj.IDFCoefficient);

            writer.Write(prj.RunoffImpervStatusText);
            writer.Write(prj.RunoffPervStatusText);

            prj.userIntensity.Serialize(writer);

            writer.Write(prj.DrainageLength);
            writer.Write(prj.DrainVelocity);
            writer.Write(prj.ManningRoughness);
        }

        /// <summary>
        /// Reuses the version 3 reader and then reads the three appended doubles. This works only
        /// if DeserializeVer3 consumes exactly the version 3 fields, so those three values line up.
        /// </summary>
        private static void DeserializeVer4(OSDPreDevelopment_MSMA2 prj, IMESDeserializer reader)
        {
            DeserializeVer3(prj, reader);
            prj.DrainageLength = reader.ReadDouble();
            prj.DrainVelocity = reader.ReadDouble();
            prj.ManningRoughness = reader.ReadDouble();
        }

        /// <summary>
        /// Reads IDFCoefficient in place as a whole object, which matches how Serialize writes it.
        /// </summary>
        private static void DeserializeVer3(OSDPreDevelopment_MSMA2 prj, IMESDeserializer reader)
        {
            prj.FlowPathLength = reader.ReadDouble();
            prj.FlowPathSlope = reader.ReadDouble();

            prj.tc = reader.ReadDouble();
            prj.ARI = reader.ReadEnum<ARIValues>();
            prj.PerviousCatchmentArea = reader.ReadDouble();
            prj.RunoffCoeff_Perv = reader.ReadDouble();
            prj.IsCustomRunoffCoeff_Pre = reader.ReadBoolean();

            prj.ImperviousCatchmentArea = reader.ReadDouble();
            prj.RunoffCoeff_Impv = reader.ReadDouble();
            prj.IsCustomRunoffCoeff_Impv = reader.ReadBoolean();

            reader.Read(prj.IDFCoefficient);

            prj.RunoffImpervStatusText = reader.ReadString();
            prj.RunoffPervStatusText = reader.ReadString();

            prj.userIntensity = reader.DeserializeNullDouble();
        }

        /// <summary>
        /// Like version 2, except that an extra double after tc is read into tib and not used,
        /// which keeps the later reads aligned.
        /// </summary>
        private static void DeserializeVer1(OSDPreDevelopment_MSMA2 prj, IMESDeserializer reader)
        {
            prj.FlowPathLength = reader.ReadDouble();
            prj.FlowPathSlope = reader.ReadDouble();

            prj.tc = reader.ReadDouble();
            var tib = reader.ReadDouble();
            prj.ARI = reader.ReadEnum<ARIValues>();
            prj.PerviousCatchmentArea = reader.ReadDouble();
            prj.RunoffCoeff_Perv = reader.ReadDouble();
            prj.IsCustomRunoffCoeff_Pre = reader.ReadBoolean();

            prj.ImperviousCatchmentArea = reader.ReadDouble();
            prj.RunoffCoeff_Impv = reader.ReadDouble();
            prj.IsCustomRunoffCoeff_Impv = reader.ReadBoolean();

            // The four coefficient doubles and the trailing flag are read. Only the doubles are
            // used, to build a CoefficientItem with a fixed last argument of 1.
            var k = reader.ReadDouble();
            var a = reader.ReadDouble();
            var b = reader.ReadDouble();
            var c = reader.ReadDouble();
            var ifCoefExist_4th = reader.ReadBoolean();

            prj.IDFCoefficient.Coefficients = new Engine.IDF_MSMA2.FCDetail.CoefficientItem(k, a, b, c, 1);

            prj.RunoffImpervStatusText = reader.ReadString();
            prj.RunoffPervStatusText = reader.ReadString();

            prj.userIntensity = reader.DeserializeNullDouble();
        }

        private static void DeserializeVer2(OSDPreDevelopment_MSMA2 prj, IMESDeserializer reader)
        {
            prj.FlowPathLength = reader.ReadDouble();
            prj.FlowPathSlope = reader.ReadDouble();

            prj.tc = reader.ReadDouble();
            prj.ari = reader.ReadEnum<ARIValues>();
            prj.PerviousCatchmentArea = reader.ReadDouble();
            prj.RunoffCoeff_Perv = reader.ReadDouble();
            prj.IsCustomRunoffCoeff_Pre = reader.ReadBoolean();

            prj.ImperviousCatchmentArea = reader.ReadDouble();
            prj.RunoffCoeff_Impv = reader.ReadDouble();
            prj.IsCustomRunoffCoeff_Impv = reader.ReadBoolean();

            // The same four-doubles-plus-flag coefficient layout as version 1.
            var k = reader.ReadDouble();
            var a = reader.ReadDouble();
            var b = reader.ReadDouble();
            var c = reader.ReadDouble();
            var ifCoefExist_4th = reader.ReadBoolean();

            prj.IDFCoefficient.Coefficients = new Engine.IDF_MSMA2.FCDetail.CoefficientItem(k, a, b, c, 1);

            prj.RunoffImpervStatusText = reader.ReadString();
            prj.RunoffPervStatusText = reader.ReadString();

            prj.userIntensity = reader.DeserializeNullDouble();
        }

        /// <summary>
        /// Versions 1 to 4 each map to a reader. Any other value matches no case, so nothing after
        /// the version is read and the object keeps the values it had before.
        /// </summary>
        private static void Deserialize(this OSDPreDevelopment_MSMA2 prj, IMESDeserializer reader)
        {
            var version = reader.ReadUInt32();

            switch (version)
            {
                case 1: DeserializeVer1(prj, reader); break;
                case 2: DeserializeVer2(prj, reader); break;
                case 3: DeserializeVer3(prj, reader); break;
                case 4: DeserializeVer4(prj, reader); break;
            }

            return;
        }
    }
}
