/*
 * Reads and writes time-area detention pond projects in a versioned binary layout. Serialize
 * writes version 4 followed by the whole project through LegacySerialization. Deserialize reads
 * the version number and sends the reader to a per-version method. Versions 1 to 3 are read field
 * by field, and their pre-development, post-development and pond sizing parts each carry their own
 * version number. After a load at version 3 or below, the secondary ARI and weir base are copied
 * from the sizing data, and the three IDF coefficient sets are CCF-corrected. Field order must
 * match the writer exactly, because all readers advance one shared stream.
 */
using System;
using System.Collections.Generic;

using DALSARIO.Library.Serialization;
using DALSARIO.Library.Mvvm;
using DALSARIO.PondCAD.Project;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using DALSARIO.Parameters;
using DALSARIO.MiTS.Common.Data.Serialization;

namespace DALSARIO.PondCAD.Data.EntitiesSerialization
{
    public static class DetPondProject2TASerialize
    {
        /// <summary>
        /// The version number is written first so Deserialize can pick the reader. Version 4 is the
        /// only layout written here, and DeserializeVer4 reads it back with the matching
        /// LegacySerialization.Read.
        /// </summary>
        public static void Serialize(this DetPondProject_MSMA2_TimeArea prj, IMESSerializer writer)
        {
            uint version = 4;
            writer.Write(version);
            LegacySerialization.Write(writer, prj);
        }

        /// <summary>
        /// Turns any exception from reading the region enum into Region.Unknown, so the load goes
        /// on with the next field.
        /// </summary>
        private static Region ReadRegion(IMESDeserializer reader)
        {
            try
            {
                return reader.ReadEnum<Region>();
            }
            catch
            {
                return Region.Unknown;
            }
        }

        /// <summary>
        /// Reads the version 1 time-area layout in stream order. After CatchmentArea it holds a
        /// rounded Tc, a Tc, a flag, and another double and flag before the region, all discarded.
        /// Versions 2 and 3 of this class have none of these. The IDF data is four raw doubles and
        /// a trailing flag.
        /// </summary>
        public static void DeserializeVer1(DetPondProject_MSMA2_TimeArea prj, IMESDeserializer reader)
        {
            //String Name
            prj.Name = reader.ReadString();

            //Boolean[] GraphShowPoint
            prj.GraphShowPoint = PCSerializerHelper.DeserializeBoolArray(reader);

            //Boolean[] GraphShowValue
            prj.GraphShowValue = PCSerializerHelper.DeserializeBoolArray(reader);

            //ProjectStateEnum ProjectProgress
            prj.ProjectProgress = reader.ReadEnum<ProjectStateEnum>();

            //String State
            prj.State = reader.ReadString();

            //String Location
            prj.Location = StationCorrection.CorrectionToLocation(reader.ReadString());
            // SetLocation uses the State read just before, so State must come first. The location
            // string is passed through StationCorrection.CorrectionToLocation before it is stored.
            prj.SetLocation(prj.State, prj.Location);

            //Double CatchmentArea
            prj.CatchmentArea = reader.ReadDouble();

            //Double RoundedTc
            reader.ReadDouble();

            //Double Tc
            reader.ReadDouble();
            reader.ReadBoolean();

            //Region region
            reader.ReadDouble();
            reader.ReadBoolean();
            // A region that cannot be read becomes Region.Unknown, and ARIMinor is read next.
            prj.region = ReadRegion(reader);

            //MSMA2.ARIValues ARIMinor
            prj.ARIMinor = reader.ReadEnum<ARIValues>();

            //IDFCoefficient MinorIDFCoeff
            double MinorA = reader.ReadDouble();
            double MinorB = reader.ReadDouble();
            double MinorC = reader.ReadDouble();
            double MinorD = reader.ReadDouble();
            reader.ReadBoolean();

            
            // The minor and major sets are both built from the same A to D values with 1.0 as the
            // fifth argument. The CCF correction after loading then adjusts each set by its own
            // ARI.
            prj.MinorIDFCoeff = new IDFCoefficient(
                new FCDetail.CoefficientItem(MinorA, MinorB, MinorC, MinorD, 1.0));

            //IDFCoefficient MajorIDFCoeff
            prj.MajorIDFCoeff = new IDFCoefficient(
                new FCDetail.CoefficientItem(MinorA, MinorB, MinorC, MinorD, 1.0));

            //MSMA2.ARIValues ARIMajor
            prj.ARIMajor = reader.ReadEnum<ARIValues>();

            //Double LatitudeDeg
            prj.LatitudeDeg = reader.ReadDouble();

            //Double LatitudeMin
            prj.LatitudeMin = reader.ReadDouble();

            //Double LatitudeSec
            prj.LatitudeSec = reader.ReadDouble();

            //Double LongitudeDeg
            prj.LongitudeDeg = reader.ReadDouble();

            //Double LongitudeMin
            prj.LongitudeMin = reader.ReadDouble();

            //Double LongitudeSec
            prj.LongitudeSec = reader.ReadDouble();

            //MSMA2.FCProvider ARI_FCProvider
            PCSerializerMSMA2Helper.Deserialize(prj.ARI_FCProvider, reader);

            //DetPond_MSMA2.PreDevelopment_MSMA2 PreDev
            Deserialize(prj.PreDev, prj.State, reader);

            //DetPond_MSMA2.PostDevelopment_MSMA2 PostDev
            Deserialize(prj.PostDev, prj.State, reader);

            //DetPond_MSMA2.SizingDevelopment_MSMA2 PondSizing
            Deserialize(prj.PondSizing, reader);
        }

        /// <summary>
        /// Reads version 2, which goes straight from CatchmentArea to the region with no Tc values
        /// in between. This differs from version 2 of the rational layout, which keeps two Tc
        /// values with flags there. The IDF coefficients are still four raw doubles shared by both
        /// sets.
        /// </summary>
        public static void DeserializeVer2(DetPondProject_MSMA2_TimeArea prj, IMESDeserializer reader)
        {
            //String Name
            prj.Name = reader.ReadString();

            //Boolean[] GraphShowPoint
            prj.GraphShowPoint = PCSerializerHelper.DeserializeBoolArray(reader);

            //Boolean[] GraphShowValue
            prj.GraphShowValue = PCSerializerHelper.DeserializeBoolArray(reader);

            //ProjectStateEnum ProjectProgress
            prj.ProjectProgress = reader.ReadEnum<ProjectStateEnum>();

            //String State
            prj.State = reader.ReadString();

            //String Location
            prj.Location = StationCorrection.CorrectionToLocation(reader.ReadString());
            prj.SetLocation(prj.State, prj.Location);

            //Double CatchmentArea
            prj.CatchmentArea = reader.ReadDouble();

            //Region region
            prj.region = ReadRegion(reader);

            //MSMA2.ARIValues ARIMinor
            prj.ARIMinor = reader.ReadEnum<ARIValues>();

            //IDFCoefficient MinorIDFCoeff
            double MinorA = reader.ReadDouble();
            double MinorB = reader.ReadDouble();
            double MinorC = reader.ReadDouble();
            double MinorD = reader.ReadDouble();
            // The trailing flag of the stored coefficient set is read and dropped.
            reader.ReadBoolean();


            // Both sets start from identical coefficients until CorrectionForCCF runs after
            // loading.
            prj.MinorIDFCoeff = new IDFCoefficient(
                new FCDetail.CoefficientItem(MinorA, MinorB, MinorC, MinorD, 1.0));

            //IDFCoefficient MajorIDFCoeff
            prj.MajorIDFCoeff = new IDFCoefficient(
                new FCDetail.CoefficientItem(MinorA, MinorB, MinorC, MinorD, 1.0));

            //MSMA2.ARIValues ARIMajor
            prj.ARIMajor = reader.ReadEnum<ARIValues>();

            //Double LatitudeDeg
            prj.LatitudeDeg = reader.ReadDouble();

            //Double LatitudeMin
            prj.LatitudeMin = reader.ReadDouble();

            //Double LatitudeSec
            prj.LatitudeSec = reader.ReadDouble();

            //Double LongitudeDeg
            prj.LongitudeDeg = reader.ReadDouble();

            //Double LongitudeMin
            prj.LongitudeMin = reader.ReadDouble();

            //Double LongitudeSec
            prj.LongitudeSec = reader.ReadDouble();

            //MSMA2.FCProvider ARI_FCProvider
            PCSerializerMSMA2Helper.Deserialize(prj.ARI_FCProvider, reader);

            //DetPond_MSMA2.PreDevelopment_MSMA2 PreDev
            Deserialize(prj.PreDev, prj.State, reader);

            //DetPond_MSMA2.PostDevelopment_MSMA2 PostDev
            Deserialize(prj.PostDev, prj.State, reader);

            //DetPond_MSMA2.SizingDevelopment_MSMA2 PondSizing 
            Deserialize(prj.PondSizing, reader);
        }

        /// <summary>
        /// Reads version 3, which keeps the version 2 header up to the region. It then reads
        /// ARIMajor right after ARIMinor. Both IDF coefficient sets and ARI_FCProvider are passed,
        /// as the objects the project already holds, to LegacySerialization.Read.
        /// </summary>
        public static void DeserializeVer3(DetPondProject_MSMA2_TimeArea prj, IMESDeserializer reader)
        {
            //String Name
            prj.Name = reader.ReadString();

            //Boolean[] GraphShowPoint
            prj.GraphShowPoint = PCSerializerHelper.DeserializeBoolArray(reader);

            //Boolean[] GraphShowValue
            prj.GraphShowValue = PCSerializerHelper.DeserializeBoolArray(reader);

            //ProjectStateEnum ProjectProgress
            prj.ProjectProgress = reader.ReadEnum<ProjectStateEnum>();

            //String State
            prj.State = reader.ReadString();

            //String Location
            prj.Location = StationCorrection.CorrectionToLocation(reader.ReadString());
            prj.SetLocation(prj.State, prj.Location);

            //Double CatchmentArea
            prj.CatchmentArea = reader.ReadDouble();

            //Region region
            prj.region = ReadRegion(reader);

            //MSMA2.ARIValues ARIMinor
            prj.ARIMinor = reader.ReadEnum<ARIValues>();

            //MSMA2.ARIValues ARIMajor
            prj.ARIMajor = reader.ReadEnum<ARIValues>();

            //IDFCoefficient MinorIDFCoeff
            LegacySerialization.Read<IDFCoefficient>(reader, prj.MinorIDFCoeff);

            //IDFCoefficient MajorIDFCoeff
            LegacySerialization.Read<IDFCoefficient>(reader, prj.MajorIDFCoeff);

            //Double LatitudeDeg
            prj.LatitudeDeg = reader.ReadDouble();

            //Double LatitudeMin
            prj.LatitudeMin = reader.ReadDouble();

            //Double LatitudeSec
            prj.LatitudeSec = reader.ReadDouble();

            //Double LongitudeDeg
            prj.LongitudeDeg = reader.ReadDouble();

            //Double LongitudeMin
            prj.LongitudeMin = reader.ReadDouble();

            //Double LongitudeSec
            prj.LongitudeSec = reader.ReadDouble();

            //MSMA2.FCProvider ARI_FCProvider
            LegacySerialization.Read<FCProvider_MSMA2>(reader, prj.ARI_FCProvider);

            //DetPond_MSMA2.PreDevelopment_MSMA2 PreDev
            Deserialize(prj.PreDev, prj.State, reader);

            //DetPond_MSMA2.PostDevelopment_MSMA2 PostDev
            Deserialize(prj.PostDev, prj.State, reader);

            //DetPond_MSMA2.SizingDevelopment_MSMA2 PondSizing 
            Deserialize(prj.PondSizing, reader);
        }

        private static void DeserializeVer4(DetPondProject_MSMA2_TimeArea prj, IMESDeserializer reader)
        {
            // Reads the whole project in one call, the counterpart of the
            // LegacySerialization.Write in Serialize.
            LegacySerialization.Read<DetPondProject_MSMA2_TimeArea>(reader, prj);
        }

        /// <summary>
        /// Entry point for loading: the first unsigned integer selects the layout. Versions 0 and
        /// above 4 read nothing further. The finally block runs on every path, including after an
        /// exception from a version reader, which then propagates once the adjustments are done.
        /// </summary>
        public static void Deserialize(this DetPondProject_MSMA2_TimeArea prj, IMESDeserializer reader)
        {
            uint version = reader.ReadUInt32();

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
                        DeserializeVer3(prj, reader);
                        break;

                    case 4:
                        DeserializeVer4(prj, reader);
                        break;

                    default:
                        // An unknown version leaves the project unchanged, but the finally block
                        // still runs; version 0 therefore also receives the older-version
                        // adjustments.
                        break;
                }

            }
            finally
            {
                if (version <= 3)
                {
                    // This applies to versions 0 to 3. ARISecondary is copied before
                    // CorrectionForCCF because the correction reads it, and SCWeir_Base takes the
                    // BCWeir_Base value from the older sizing data. Files at version 4 skip these
                    // steps.
                    prj.ARISecondary = prj.PondSizing.SecOutlet_ARI;
                    prj.PondSizing.SCWeir_Base = prj.PondSizing.BCWeir_Base;
                    CorrectionForCCF(prj);
                }
            }

        }

        /// <summary>
        /// Applies CorrectionUtils.CCFCorrection to the minor, major and secondary coefficient
        /// sets, each paired with its own ARI. All three use ARI_FCProvider's location index, which
        /// must be loaded beforehand.
        /// </summary>
        private static void CorrectionForCCF(DetPondProject_MSMA2_TimeArea project)
        {
            var locIndex = project.ARI_FCProvider.LocationIndex;

            DALSARIO.PondCAD.Project.CorrectionUtils.CCFCorrection(project.MinorIDFCoeff, project.ARIMinor, locIndex);
            DALSARIO.PondCAD.Project.CorrectionUtils.CCFCorrection(project.MajorIDFCoeff, project.ARIMajor, locIndex);
            DALSARIO.PondCAD.Project.CorrectionUtils.CCFCorrection(project.SecondaryIDFCoeff, project.ARISecondary,locIndex);
        }

        /// <summary>
        /// Field-by-field reader for time-area sizing data, called by the sizing Deserialize for
        /// sizing versions below 3. Values with no project field are read only to keep the stream
        /// aligned. Version 1 ends before WaterStartingLevel; every other version passed in also
        /// reads it.
        /// </summary>
        private static void DeserializeVer3(DetPondSizingDevelopment_MSMA2_TimeArea prj, 
            IMESDeserializer reader, uint version)
        {
            //PondDetailingType
            prj.CurrentAreaProvider = reader.ReadEnum<PondDetailingType>();

            // AreaElevationProvider areaProviders;
            PCSerializerHelper.Deserialize(prj.areaProviders, reader);

            //PV3 Double
            prj.PriOutlet_HMinor = reader.ReadDouble();

            //PV3 Double
            reader.ReadDouble();

            //Orifice OrificeType
            prj.minorOrificeType = reader.ReadEnum<OrificeType>();

            //PV3 Int32       
            prj.PriOutlet_OrificeWidthMinor = reader.ReadInt32();

            //PV3 Int32
            prj.PriOutlet_OrificeDepthMinor = reader.ReadInt32();

            //PV3 Int32
            prj.PriOutlet_OrificeDiaMinor = reader.ReadInt32();

            //PV3 Int32        
            prj.PriOutlet_OrificeCountMinor = reader.ReadInt32();

            //PV3 Double
            prj.PriOutlet_HMajor = reader.ReadDouble();

            //PV3 Double
            reader.ReadDouble();

            //Orifice OrificeType 
            prj.majorOrificeType = reader.ReadEnum<OrificeType>();

            //PV3 Int32        
            prj.PriOutlet_OrificeWidthMajor = reader.ReadInt32();

            //PV3 Int32
            prj.PriOutlet_OrificeDepthMajor = reader.ReadInt32();

            //PV3 Int32
            prj.PriOutlet_OrificeDiaMajor = reader.ReadInt32();

            //PV3 Int32        
            prj.PriOutlet_OrificeCountMajor = reader.ReadInt32();

            //Double BCWeir_Base
            prj.BCWeir_Base = reader.ReadDouble();

            //Double SecOutlet_H 
            prj.SecOutlet_H = reader.ReadDouble();

            //ARIValues SecOutlet_ARI 
            prj.SecOutlet_ARI = reader.ReadEnum<ARIValues>();

            //Boolean    
            prj.DesignPrimaryOutletMajor = reader.ReadBoolean();

            //ARIValues ARIMinorBasinOutflow
            prj.ARIMinorBasinOutflow = reader.ReadEnum<ARIValues>();

            //PC 1.3.9.0 E/P Curve
            reader.ReadInt32();

            //reson for no change
            reader.ReadInt32();

            //PV3 Double
            reader.ReadDouble();
            // These trailing doubles and integers are consumed without being stored.
            reader.ReadDouble();
            reader.ReadInt32();

            //PondCAD 1.3.6.2
            //PV3 Int32
            reader.ReadInt32();

            // Version 1 has no starting water level, so WaterStartingLevel keeps its existing
            // value.
            if (version == 1)//legacy
                return;

            //Double WaterStartingLevel
            prj.WaterStartingLevel = reader.ReadDouble();
        }

        /// <summary>
        /// The sizing part carries its own version number, independent of the project's. Versions 0
        /// to 2 use the field-by-field reader, and 3 or higher is read whole through
        /// LegacySerialization.
        /// </summary>
        private static void Deserialize(DetPondSizingDevelopment_MSMA2_TimeArea prj, IMESDeserializer reader)
        {
            uint version = reader.ReadUInt32();

            if (version < 3)
            {
                DeserializeVer3(prj, reader, version);
                return;
            }

            LegacySerialization.Read<DetPondSizingDevelopment_MSMA2_TimeArea>(reader, prj);
        }

        /// <summary>
        /// Reads the time-area post-development part; its version number is read and ignored.
        /// Unlike the rational reader, it stores CatchmentArea and RoundedTc but discards the later
        /// _tc value. The checked list is read only when its preceding flag is true. The catchment
        /// list is read into a new collection that is not kept, so the stream moves past it and
        /// nothing from the list is stored on prj.
        /// </summary>
        private static void Deserialize(DetPondPostDevelopment_MSMA2_TimeArea prj, string state, IMESDeserializer reader)
        {
            //version
            reader.ReadUInt32();

            //double OverlandFlowPathLength 
            prj.OverlandFlowPathLength = reader.ReadDouble();

            //double OverlandSurfaceSlope 
            prj.OverlandSurfaceSlope = reader.ReadDouble();

            //double ManningRoughness 
            prj.ManningRoughness = reader.ReadDouble();

            //double DrainageLength 
            prj.DrainageLength = reader.ReadDouble();

            //Double DrainVelocity
            prj.DrainVelocity = reader.ReadDouble();

            //double CatchmentArea 
            prj.CatchmentArea = reader.ReadDouble();

            //Double RoundedTc
            prj.RoundedTc = reader.ReadDouble();

            //Double Tc
            reader.ReadDouble();

            //Double TotalCatchmentRunoffCoefficient
            reader.ReadDouble();

            //Double TBR 
            reader.ReadDouble();

            //Boolean NetworkSlopeIsZero  
            prj.NetworkSlopeIsZero = reader.ReadBoolean();

            //Boolean isL1MitsModified 
            prj.isL1MitsModified = reader.ReadBoolean();

            //List<int> checkedList 
            if (reader.ReadBoolean()) prj.checkedList = PCSerializerHelper.DeserializeIntList(reader);

            // CatchmentAreaProvider_MSMA2 SubAreaProvider; 
            prj.SubAreaProvider = PCSerializerMSMA2Helper.DeserializeSubCatchmentAreaProvider(reader, state);

            //double PostDevelopment_MSMA2._tc 
            reader.ReadDouble();

            // ObservableCollection<CatchmentRunoffCoefficient> Catchments;
            PCSerializerMSMA2Helper.Deserialize(new System.Collections.ObjectModel.ObservableCollection<CatchmentRunoffCoefficient>(), reader);
        }

        /// <summary>
        /// Reads the time-area pre-development part. The rounded Tc is stored directly in
        /// _roundedTc, while both Tc values are discarded. The sub-catchment provider is built with
        /// the project State. The catchment list is read into a new collection that is not kept,
        /// which only advances the stream.
        /// </summary>
        private static void Deserialize(DetPondPreDevelopment_MSMA2_TimeArea prj, string state, IMESDeserializer reader)
        {
            //version
            uint version = reader.ReadUInt32();

            //double FlowPathLength 
            prj.FlowPathLength = reader.ReadDouble();

            //double FlowPathSlope 
            prj.FlowPathSlope = reader.ReadDouble();

            //Double RoundedTc
            prj._roundedTc = reader.ReadDouble();

            //Double Tc
            reader.ReadDouble();

            // CatchmentAreaProvider_MSMA2 SubAreaProvider; 
            prj.SubAreaProvider = PCSerializerMSMA2Helper.DeserializeSubCatchmentAreaProvider(reader, state);

            //double PreDevelopment_MSMA2._tc 
            reader.ReadDouble();

            // ObservableCollection<CatchmentRunoffCoefficient> Catchments;
            PCSerializerMSMA2Helper.Deserialize(new System.Collections.ObjectModel.ObservableCollection<CatchmentRunoffCoefficient>(), reader);

            // Version 1 ends after the catchment list. Later versions, and version 0, also carry
            // ManningRoughness, DrainageLength and DrainVelocity, which otherwise keep their
            // current values.
            if (version == 1)
                return;

            //Double ManningRoughness
            prj.ManningRoughness = reader.ReadDouble();

            //Double DrainageLength
            prj.DrainageLength = reader.ReadDouble();

            //Double DrainVelocity
            prj.DrainVelocity = reader.ReadDouble();
        }
    }
}
