/*
 * Writes and reads a BaseOSDProject and its five parts (pre-development, post-development, pond
 * sizing, pond detailing and pipe design) to and from a binary stream through extension methods.
 * Every Serialize writes a uint version first, and the matching Deserialize reads it back to
 * choose which field layout follows, so streams saved in older layouts stay readable. The
 * project-level pair calls the part serializers in a fixed order. Each part's Deserialize must
 * consume exactly the values its writer produced, because the next part reads on from the same
 * reader position. Field order inside each writer and reader pair has to stay identical.
 */
using System.Collections.Generic;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Project;


namespace DALSARIO.PondCAD.Data.EntitiesSerialization
{
    internal static class BaseOSDProjectSerializer
    {

        #region  BaseOSDProject


        /// <summary>
        /// Writes the version 2 project layout: the header values, then the five parts in the order
        /// PreDev, PostDev, PondSizing, PondDetailing, PipeDesign, then checkedList. Deserialize
        /// reads in this same order, so reordering anything here breaks every saved stream.
        /// </summary>
        public static void Serialize(this BaseOSDProject prj, IMESSerializer writer)
        {

            uint version = 2;
            writer.Write(version);

            writer.Write(prj.Name);
            // Only the enum inside Type is stored; Deserialize rebuilds the Type object from it
            // with PondProject.GetTypeOfGroundLevel.
            writer.Write(prj.Type.Type);
            writer.Write(prj.ProjectProgress);
            writer.Write(prj.State);
            writer.Write(prj.Location);
            writer.Write(prj.CatchmentArea);


            prj.PreDev.Serialize(writer);
            prj.PostDev.Serialize(writer);

            prj.PondSizing.Serialize(writer);
            prj.PondDetailing.Serialize(writer);
            prj.PipeDesign.Serialize(writer);
            // checkedList is the only project field that version 2 adds; a version 1 stream ends
            // right after PipeDesign.
            writer.Write(prj.checkedList);
        }


        /// <summary>
        /// Reads the layout written by Serialize. The header is read first, then each part reads
        /// its own version and fields, and the trailing checkedList is read only for versions above
        /// 1.
        /// </summary>
        public static void Deserialize(this BaseOSDProject prj, IMESDeserializer reader)
        {

            uint version = reader.ReadUInt32();
           
            prj.Name = reader.ReadString();          
            OSDType val = reader.ReadEnum<OSDType>();
            prj.Type = PondProject.GetTypeOfGroundLevel(val);
            prj.ProjectProgress = reader.ReadEnum<ProjectStateEnum>();
            prj.State = reader.ReadString();
            prj.Location = reader.ReadString();
            // SetLocation runs only after both State and Location have been read, because it takes
            // both values; moving it between the two reads would pass an old Location.
            prj.SetLocation(prj.State, prj.Location);
            prj.CatchmentArea = reader.ReadDouble();

            prj.PreDev.Deserialize(reader);
            prj.PostDev.Deserialize(reader);
            prj.PondSizing.Deserialize(reader);
            prj.PondDetailing.Deserialize(reader);
            prj.PipeDesign.Deserialize(reader);

            // Example: a stream saved as version 1 returns here, and prj.checkedList keeps
            // whatever value it had before the load.
            if (version == 1)
                return;


            List<int> listTemp = new List<int>();
            // The values are read into a temporary List<int> because ReadListIntoCollection fills
            // a collection passed to it, while checkedList is an array.
            reader.ReadListIntoCollection(listTemp, null);
            prj.checkedList = listTemp.ToArray();
        }


        /// <summary>
        /// Version 2 of the detailing layout is written entirely by LegacySerialization; the
        /// hand-ordered field layout is still read by the version 1 branch below.
        /// </summary>
        private static void Serialize(this PondDetailingDevelopment prj, IMESSerializer writer)
        {
            uint version = 2;
            writer.Write(version);

            LegacySerialization.Write(writer, prj);
        }

        private static void Deserialize(this PondDetailingDevelopment prj, IMESDeserializer reader)
        {
            // Version 1 reads fields one by one, with areaProviders, SideSlope and the two
            // detailing data objects reading themselves through their own Deserialize calls. Any
            // other version hands the whole object to LegacySerialization.Read, which matches what
            // Serialize writes now.
            uint ver = reader.ReadUInt32();
            if (ver == 1)
            {
                prj.areaProviders.Deserialize(reader);

                prj.DetailingType = reader.ReadEnum<PondDetailingType>();
                prj.Length = reader.ReadDouble();
                prj.Width = reader.ReadDouble();
                prj.Depth = reader.ReadDouble();
                prj.SideSlope.Deserialize(reader);
                prj.Dtop = reader.ReadDouble();
                prj.Dbottom = reader.ReadDouble();

                prj.CircularPipeDetailingData.Deserialize(reader);  
                prj.DrainDetailingData.Deserialize(reader);

                prj.InputEnabled = reader.ReadBoolean();
            }
            else
            {
                LegacySerialization.Read(reader, prj);
            }
        }


        /// <summary>
        /// Pipe design still writes version 1: a plain list of three fields with no version
        /// branching.
        /// </summary>
        private static void Serialize(this PipeDischargeDesign prj, IMESSerializer writer)
        {
            uint version = 1;
            writer.Write(version);

            writer.Write(prj.PipeSize);           
            writer.Write(prj.PipeGradient);    
            writer.Write(prj.InputEnabled);
        }

        private static void Deserialize(this PipeDischargeDesign prj, IMESDeserializer reader)
        {
            // The version is read only to move the reader past it; every stream is decoded with
            // the single version 1 layout.
            var ver = reader.ReadUInt32();             

            prj.PipeSize = reader.ReadInt32();           
            prj.PipeGradient  = reader.ReadInt32();
            prj.InputEnabled = reader.ReadBoolean();
        }



        /// <summary>
        /// Like pond detailing, version 2 delegates the whole object to LegacySerialization.
        /// </summary>
        private static void Serialize(this PondSizingDevelopment prj, IMESSerializer writer)
        {
           
            uint version = 2;
            writer.Write(version);

            LegacySerialization.Write(writer, prj);
        }


        private static void Deserialize(this PondSizingDevelopment prj, IMESDeserializer reader)
        {
            var ver = reader.ReadUInt32();

            // Version 1 reads the hand-ordered sizing fields; every other version goes through
            // LegacySerialization.Read.
            if(ver == 1)
            {
                prj.tcs = reader.ReadDouble();

                prj.SSR_ARI = reader.ReadEnum<ARIValues>();
                prj.PriOutlet_OrificeDia = reader.ReadInt32();
                prj.PriOutlet_OrificeCount = reader.ReadInt32();
                prj.PriOutlet_H = reader.ReadDouble();
                prj.PriOutlet_Cd = reader.ReadDouble();
                prj.SecOutlet_ARI = reader.ReadEnum<ARIValues>();
                prj.SecOutlet_Cbcw = reader.ReadDouble();
                prj.SecOutlet_H = reader.ReadDouble();
                prj.SecOutlet_BaseWeir = reader.ReadDouble();

                // A boolean flag comes before ssrRI. When it is false, no dictionary data follows
                // and ssrRI is left as it was. When it is true, a new dictionary is created and
                // filled from the stream.
                if (reader.ReadBoolean())
                {
                    prj.ssrRI = new Dictionary<int, double>();
                    prj.ssrRI.Deserialize(reader);
                }

                prj.InputEnabled = reader.ReadBoolean();
            }
            else
            {
                LegacySerialization.Read(reader, prj);
            }          
        }



        /// <summary>
        /// Writes version 2 of the post-development layout; DeserializeVer2 must read these fields
        /// in exactly this order.
        /// </summary>
        private static void Serialize(this OSDPostDevelopment prj, IMESSerializer writer)
        {
            uint version = 2;
            writer.Write(version);

            {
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

                writer.Write(prj.Coeff_a);
                writer.Write(prj.Coeff_b);
                writer.Write(prj.Coeff_c);
                writer.Write(prj.Coeff_d);
                writer.Write(prj.CustomCoefficient);

                // userIntensity is written through its own Serialize extension and read back by
                // PCSerializerHelper.DeserializeNullDouble, so those two must stay a matching
                // pair.
                prj.userIntensity.Serialize(writer);

                writer.Write(prj.InputEnabled);
            }
        }

        static void DeserializeVer2(this OSDPostDevelopment prj, IMESDeserializer reader)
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
            prj.Coeff_a = reader.ReadDouble();
            prj.Coeff_b = reader.ReadDouble();
            prj.Coeff_c = reader.ReadDouble();
            prj.Coeff_d = reader.ReadDouble();
            prj.CustomCoefficient = reader.ReadBoolean();
            prj.userIntensity = PCSerializerHelper.DeserializeNullDouble(reader);
            prj.InputEnabled = reader.ReadBoolean();
        }



        /// <summary>
        /// The version 1 layout is the version 2 layout with one extra double after tc.
        /// </summary>
        static void DeserializeVer1(this OSDPostDevelopment prj, IMESDeserializer reader)
        {
            prj.OverlandFlowPathLength = reader.ReadDouble();
            prj.OverlandSurfaceSlope = reader.ReadDouble();
            prj.ManningRoughness = reader.ReadDouble();
            prj.DrainageLength = reader.ReadDouble();
            prj.DrainVelocity = reader.ReadDouble();
            prj.tc  = reader.ReadDouble();
            // This value is read only to move the reader past it and is not stored. Skipping the
            // read would misalign ARI and every later field.
            var invert_level = reader.ReadDouble();
            prj.ARI = reader.ReadEnum<ARIValues>();
            prj.PerviousCatchmentArea = reader.ReadDouble();
            prj.RunoffCoeff_Perv = reader.ReadDouble();
            prj.IsCustomRunoffCoeff_Pre = reader.ReadBoolean();
            prj.ImperviousCatchmentArea = reader.ReadDouble();
            prj.RunoffCoeff_Impv = reader.ReadDouble();
            prj.IsCustomRunoffCoeff_Impv = reader.ReadBoolean();
            prj.Coeff_a = reader.ReadDouble();
            prj.Coeff_b = reader.ReadDouble();
            prj.Coeff_c = reader.ReadDouble();
            prj.Coeff_d = reader.ReadDouble();
            prj.CustomCoefficient = reader.ReadBoolean();
            prj.userIntensity = PCSerializerHelper.DeserializeNullDouble(reader);
            prj.InputEnabled = reader.ReadBoolean();
        }


        /// <summary>
        /// Version 1 goes to DeserializeVer1, and any other value, including 2, goes to
        /// DeserializeVer2.
        /// </summary>
        private static void Deserialize(this OSDPostDevelopment prj, IMESDeserializer reader)
        {
            uint ver = reader.ReadUInt32(); //version

            if (ver == 1)
                DeserializeVer1(prj, reader);
            else
                DeserializeVer2(prj, reader);
        }







        /// <summary>
        /// Writes version 3: the version 2 fields, followed by DrainageLength, DrainVelocity and
        /// ManningRoughness.
        /// </summary>
        private static void Serialize(this OSDPreDevelopment prj, IMESSerializer writer)
        {
            uint version = 3;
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

            writer.Write(prj.Coeff_a);
            writer.Write(prj.Coeff_b);
            writer.Write(prj.Coeff_c);
            writer.Write(prj.Coeff_d);
            writer.Write(prj.CustomCoefficient);

            prj.userIntensity.Serialize(writer);

            writer.Write(prj.DrainageLength);
            writer.Write(prj.DrainVelocity);
            writer.Write(prj.ManningRoughness);
        }



        /// <summary>
        /// Reuses the version 2 reader for the shared prefix, then reads the three fields that
        /// version 3 appended, in the order Serialize writes them.
        /// </summary>
        static void DeserializeVer3(OSDPreDevelopment prj, IMESDeserializer reader)
        {
            DeserializeVer2(prj, reader);
            prj.DrainageLength = reader.ReadDouble();
            prj.DrainVelocity = reader.ReadDouble();
            prj.ManningRoughness = reader.ReadDouble();
        }

        static void DeserializeVer2(OSDPreDevelopment prj, IMESDeserializer reader)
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
            prj.Coeff_a = reader.ReadDouble();
            prj.Coeff_b = reader.ReadDouble();
            prj.Coeff_c = reader.ReadDouble();
            prj.Coeff_d = reader.ReadDouble();
            prj.CustomCoefficient = reader.ReadBoolean();
            prj.userIntensity = PCSerializerHelper.DeserializeNullDouble(reader);
        }



        /// <summary>
        /// Version 1 differs from version 2 only by the extra double after tc, which is read and
        /// then discarded.
        /// </summary>
        static void DeserializeVer1(OSDPreDevelopment prj, IMESDeserializer reader)
        {
            prj.FlowPathLength = reader.ReadDouble();
            prj.FlowPathSlope = reader.ReadDouble();
            prj.tc = reader.ReadDouble();
            var invert_level = reader.ReadDouble();
            prj.ARI = reader.ReadEnum<ARIValues>();
            prj.PerviousCatchmentArea = reader.ReadDouble();
            prj.RunoffCoeff_Perv = reader.ReadDouble();
            prj.IsCustomRunoffCoeff_Pre = reader.ReadBoolean();
            prj.ImperviousCatchmentArea = reader.ReadDouble();
            prj.RunoffCoeff_Impv = reader.ReadDouble();
            prj.IsCustomRunoffCoeff_Impv = reader.ReadBoolean();
            prj.Coeff_a = reader.ReadDouble();
            prj.Coeff_b = reader.ReadDouble();
            prj.Coeff_c = reader.ReadDouble();
            prj.Coeff_d = reader.ReadDouble();
            prj.CustomCoefficient = reader.ReadBoolean();
            prj.userIntensity = PCSerializerHelper.DeserializeNullDouble(reader);
        }


        /// <summary>
        /// Dispatches on the version number, and versions 1, 2 and 3 each have their own reader.
        /// Example: a version 2 stream reaches DeserializeVer2, which leaves DrainageLength,
        /// DrainVelocity and ManningRoughness at their existing values.
        /// </summary>
        private static void Deserialize(this OSDPreDevelopment prj, IMESDeserializer reader)
        {
            uint ver = reader.ReadUInt32(); 

            if (ver == 1)
                DeserializeVer1(prj, reader);
            else if (ver == 2)
                DeserializeVer2(prj, reader);
            else if(ver == 3)
                DeserializeVer3(prj, reader);
        }        
                
      


        #endregion





    }
}
