/*
 * Reads and writes rational-method detention pond projects in a versioned binary layout. Serialize
 * writes version 4 followed by the whole project through LegacySerialization. Deserialize reads
 * the leading version number and sends the reader to a matching method. Versions 1 to 3 are read
 * field by field, and their pre-development, post-development and pond sizing parts each start
 * with their own version number, which their own reader consumes. After a load at version 3 or
 * below, the secondary ARI and weir base are copied from the sizing data, and the three IDF
 * coefficient sets are CCF-corrected for the location. Every reader advances the same stream, so
 * one skipped or extra read shifts every later field.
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
    public static class DetPondProject2RationalSerializer
    {
        /// <summary>
        /// The version number goes first so Deserialize can choose the reader. Version 4 is the
        /// only layout this method produces, and DeserializeVer4 reads it back through the matching
        /// LegacySerialization.Read call.
        /// </summary>
        public static void Serialize(this DetPondProject_MSMA2_Rational prj, IMESSerializer writer)
        {
            // Raising this number requires a matching case in Deserialize; otherwise the saved
            // file loads as an unknown version and nothing after the number is read.
            uint version = 4;
            writer.Write(version);
            LegacySerialization.Write(writer, prj);
        }

        /// <summary>
        /// Turns any exception thrown while reading the region enum into Region.Unknown, so a
        /// region value that cannot be read does not stop the load and the next field is read as
        /// usual.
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
        /// Reads the version 1 project layout strictly in stream order. Some values are read only
        /// to keep the position aligned and are never stored: the rounded Tc, the Tc, a flag, and
        /// an extra double and flag ahead of the region. The IDF coefficients arrive as four raw
        /// doubles plus a flag, not as a serialized object.
        /// </summary>
        private static void DeserializeVer1(DetPondProject_MSMA2_Rational prj, IMESDeserializer reader)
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
            // SetLocation receives the State read just before, so State must be deserialized ahead
            // of Location. The raw location string is first passed through
            // StationCorrection.CorrectionToLocation and stored.
            prj.SetLocation(prj.State, prj.Location);

            //Double CatchmentArea
            prj.CatchmentArea = reader.ReadDouble();

            //Double RoundedTc
            reader.ReadDouble();

            //Double Tc
            reader.ReadDouble();
            // This flag follows the Tc value and is consumed and dropped.
            reader.ReadBoolean();

            //Region region
            reader.ReadDouble();
            // In version 1, the double above and this flag sit before the region value; both are
            // discarded so that ReadRegion starts at the right position.
            reader.ReadBoolean();
            // If the stored region cannot be read, the project gets Region.Unknown and loading
            // carries on with ARIMinor.
            prj.region = ReadRegion(reader);

            //MSMA2.ARIValues ARIMinor
            prj.ARIMinor = reader.ReadEnum<ARIValues>();

            //IDFCoefficient MinorIDFCoeff
            double MinorA = reader.ReadDouble();
            double MinorB = reader.ReadDouble();
            double MinorC = reader.ReadDouble();
            double MinorD = reader.ReadDouble();
            // The trailing flag of the stored coefficient set is consumed but not used.
            reader.ReadBoolean();

            
            // The minor and major coefficient sets are both built from the same four values A to
            // D, with 1.0 as the fifth argument. Only one set exists in this layout, and the CCF
            // correction that runs after loading adjusts each set by its own ARI.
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
        /// Reads version 2, which matches version 1 except between CatchmentArea and the region.
        /// Here the rounded Tc and the Tc are each followed by one flag, and the extra
        /// double-and-flag pair before the region is absent. Reading a version 1 stream with this
        /// method would therefore misalign every later field.
        /// </summary>
        private static void DeserializeVer2(DetPondProject_MSMA2_Rational prj, IMESDeserializer reader)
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

            //Double RoundedTc
            reader.ReadDouble();
            // Each Tc value is paired with a flag in this layout; values and flags are all
            // dropped.
            reader.ReadBoolean();

            //Double Tc 
            reader.ReadDouble();
            reader.ReadBoolean();

            //Region region
            prj.region = ReadRegion(reader);

            //MSMA2.ARIValues ARIMinor
            prj.ARIMinor = reader.ReadEnum<ARIValues>();

            //IDFCoefficient MinorIDFCoeff
            double MinorA = reader.ReadDouble();
            double MinorB = reader.ReadDouble();
            double MinorC = reader.ReadDouble();
            double MinorD = reader.ReadDouble();
            reader.ReadBoolean();


            // As in version 1, the minor and major sets share the same four coefficients until
            // CorrectionForCCF runs after loading.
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
        /// ARIMajor directly after ARIMinor. Both IDF coefficient sets and ARI_FCProvider are
        /// passed, as the objects the project already holds, to LegacySerialization.Read instead of
        /// being rebuilt from raw doubles.
        /// </summary>
        private static void DeserializeVer3(DetPondProject_MSMA2_Rational prj, IMESDeserializer reader)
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

            //Double RoundedTc
            reader.ReadDouble();
            // The Tc values and their flags are consumed only to keep the stream aligned; nothing
            // is stored from them.
            reader.ReadBoolean();

            //Double Tc 
            reader.ReadDouble();
            reader.ReadBoolean();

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

        //PondCAD 1.3.6.2
        private static void DeserializeVer4(DetPondProject_MSMA2_Rational prj, IMESDeserializer reader)
        {
            // Reads the whole project in one call, the counterpart of the
            // LegacySerialization.Write in Serialize.
            LegacySerialization.Read<DetPondProject_MSMA2_Rational>(reader, prj);
        }

        /// <summary>
        /// Entry point for loading: the first unsigned integer selects the layout. Version 0 and
        /// versions above 4 read nothing more. The finally block runs on every path, including when
        /// a version reader throws; in that case the exception propagates after the adjustments
        /// have run.
        /// </summary>
        public static void Deserialize(this DetPondProject_MSMA2_Rational prj, IMESDeserializer reader)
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

                    //PondCAD 1.3.6.2
                    case 4:
                        DeserializeVer4(prj, reader);
                        break;

                    default:
                        // An unknown version leaves the project as it was, but the finally block
                        // below still runs.
                        return;
                }
            }
            finally
            {
                // previous PondCAD version
                if (version <= 3)
                {
                    // This runs for every version from 0 to 3, including version 0, which matched
                    // no reader, and after a reader throws partway through. ARISecondary must be
                    // set before CorrectionForCCF because the correction reads it. Files at
                    // version 4 skip all three steps.
                    prj.ARISecondary = prj.PondSizing.SecOutlet_ARI;
                    // The secondary weir base takes the BCWeir_Base value from the older sizing
                    // data.
                    prj.PondSizing.SCWeir_Base = prj.PondSizing.BCWeir_Base;
                    CorrectionForCCF(prj);
                }
            }

            
        }

        /// <summary>
        /// Applies CorrectionUtils.CCFCorrection to the minor, major and secondary IDF coefficient
        /// sets, each paired with its own ARI. All three use the location index held by
        /// ARI_FCProvider, so that provider must already be loaded when this runs.
        /// </summary>
        private static void CorrectionForCCF(DetPondProject_MSMA2_Rational project)
        {
            var locIndex = project.ARI_FCProvider.LocationIndex;

            DALSARIO.PondCAD.Project.CorrectionUtils.CCFCorrection(project.MinorIDFCoeff, project.ARIMinor, locIndex);
            DALSARIO.PondCAD.Project.CorrectionUtils.CCFCorrection(project.MajorIDFCoeff, project.ARIMajor, locIndex);
            DALSARIO.PondCAD.Project.CorrectionUtils.CCFCorrection(project.SecondaryIDFCoeff, project.ARISecondary, locIndex);
        }

        /// <summary>
        /// Reads pond sizing data for sizing versions below 3, field by field. Values with no
        /// project field are read only to keep the stream aligned. Version 1 ends after the
        /// trailing integers; any other version below 3, including 0, also reads
        /// WaterStartingLevel.
        /// </summary>
        private static void DeserializeLessThan3(DetPondSizingDevelopment_MSMA2_Rational prj,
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
            // These trailing doubles and integers have no target on the sizing object and are
            // skipped.
            reader.ReadDouble();
            reader.ReadInt32();

            //PondCAD 1.3.6.2
            //PV3 Int32
            reader.ReadInt32();

            // Version 1 data has no starting water level, so WaterStartingLevel keeps whatever
            // value the object already had.
            if (version == 1)//legacy
                return;

            //Double WaterStartingLevel
            prj.WaterStartingLevel = reader.ReadDouble();
        }

        /// <summary>
        /// The sizing part carries its own version number, independent of the project's. Versions 0
        /// to 2 go to the field-by-field reader, and version 3 or higher is read whole through
        /// LegacySerialization.
        /// </summary>
        private static void Deserialize(DetPondSizingDevelopment_MSMA2_Rational prj, IMESDeserializer reader)
        {
            uint version = reader.ReadUInt32();

            if (version < 3)
            {
                DeserializeLessThan3(prj, reader, version);
                return;
            }

            LegacySerialization.Read<DetPondSizingDevelopment_MSMA2_Rational>(reader, prj);
        }

        /// <summary>
        /// Reads the rational post-development part. Its version number is read and ignored, so
        /// this layout is assumed for every version. The checked list is read only when the flag
        /// before it is true; otherwise the existing list stays. Tc is taken from the later _tc
        /// value, while the earlier rounded Tc, Tc, runoff coefficient and TBR are discarded. The
        /// sub-catchment provider is built using the project State.
        /// </summary>
        private static void Deserialize(DetPondPostDevelopment_MSMA2_Rational prj,
          string state, IMESDeserializer reader)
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

            //double CatchmentAreaMiTSSync 
            prj.CatchmentAreaMiTSSync = reader.ReadDouble();

            //Double RoundedTc
            reader.ReadDouble();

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
            prj.Tc = reader.ReadDouble();

            // ObservableCollection<CatchmentRunoffCoefficient> Catchments;
            PCSerializerMSMA2Helper.Deserialize(prj.Catchments, reader);
        }

        /// <summary>
        /// Reads the rational pre-development part, building the sub-catchment provider with the
        /// project State. Tc comes from the later _tc value, and the earlier rounded Tc and Tc are
        /// discarded. The catchment list is read into prj.Catchments.
        /// </summary>
        private static void Deserialize(DetPondPreDevelopment_MSMA2_Rational prj, string state, IMESDeserializer reader)
        {
            //version
            uint version = reader.ReadUInt32();

            //double FlowPathLength 
            prj.FlowPathLength = reader.ReadDouble();

            //double FlowPathSlope 
            prj.FlowPathSlope = reader.ReadDouble();

            //Double RoundedTc
            reader.ReadDouble();

            //Double Tc
            reader.ReadDouble();

            // CatchmentAreaProvider_MSMA2 SubAreaProvider; 
            prj.SubAreaProvider = PCSerializerMSMA2Helper.DeserializeSubCatchmentAreaProvider(reader, state);

            //double PreDevelopment_MSMA2._tc 
            prj.Tc = reader.ReadDouble();

            // ObservableCollection<CatchmentRunoffCoefficient> Catchments;
            PCSerializerMSMA2Helper.Deserialize(prj.Catchments, reader);

            // Version 1 ends after the catchment list. Any later version, including 0, also
            // carries ManningRoughness, DrainageLength and DrainVelocity; in version 1 these keep
            // their current values.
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
