/*
 * Writes and reads the simplified-method OSD project and its three parts (pond sizing, pond
 * detailing and pipe discharge design) to a binary stream. Only the project-level pair is visible
 * outside the class. It writes a version, the header values and the location coordinates, then
 * calls the three part serializers in a fixed order. Each part writes its own version before its
 * fields. Readers use these versions to decide how many trailing values to read, so each reader
 * must consume exactly what its writer produced for the next part to line up.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.OSD_Simplified;
using DALSARIO.PondCAD.Project;
using System;
using System.Collections.Generic;


namespace DALSARIO.PondCAD.Data.EntitiesSerialization
{
    internal static  class BaseOSDProjectSimplified2Serializer
    {
        /// <summary>
        /// Sizing layout version 1: the two catchment areas, the terrain, then two sets of inlet
        /// diameter, outlet diameter and weir area.
        /// </summary>
        static void Serialize(PondSizingDevelopment_MSMA2_SimplifiedMethod prj, IMESSerializer writer)
        {
            uint version = 1;
            writer.Write(version);

            writer.Write(prj.PerviousCatchmentArea);
            writer.Write(prj.ImperviousCatchmentArea);

            writer.Write(prj.TerrainType);

            writer.Write(prj.InletDia);
            writer.Write(prj.OutletDia);
            writer.Write(prj.WeirArea);          

            writer.Write(prj.InletDia2);
            writer.Write(prj.OutletDia2);
            writer.Write(prj.WeirArea2);
        }

        static void Deserialize(PondSizingDevelopment_MSMA2_SimplifiedMethod method, IMESDeserializer reader)
        {
            // The version is read only to move past it; a single layout is assumed.
            var ver= reader.ReadUInt32();

            method.PerviousCatchmentArea = reader.ReadDouble();
            method.ImperviousCatchmentArea = reader.ReadDouble();

            method.TerrainType = reader.ReadEnum<Terrain>();

            method.InletDia = reader.ReadDouble();            
            method.OutletDia = reader.ReadDouble();
            method.WeirArea = reader.ReadDouble();          
            method.InletDia2 = reader.ReadDouble();
            method.OutletDia2 = reader.ReadDouble();
            method.WeirArea2 = reader.ReadDouble();


        }
        /// <summary>
        /// Version 2 of the detailing layout is written wholly by LegacySerialization; version 1
        /// streams are read field by field in the reader below.
        /// </summary>
        static void Serialize(PondDetailingDevelopment_MSMA2_SimplifiedMethod prj, IMESSerializer writer)
        {
            uint version = 2;
            writer.Write(version);
            LegacySerialization.Write(writer, prj);
        }

        static void Deserialize(PondDetailingDevelopment_MSMA2_SimplifiedMethod detailing, IMESDeserializer reader)
        {           
            var ver = reader.ReadUInt32();
            if (ver == 1)
            {
                detailing.areaProviders.Deserialize(reader);

                detailing.DetailingType = reader.ReadEnum<PondDetailingType>();
                detailing.Length = reader.ReadDouble();
                detailing.Width = reader.ReadDouble();
                detailing.Depth = reader.ReadDouble();
                detailing.SideSlope.Deserialize(reader);
                detailing.Dtop = reader.ReadDouble();
                detailing.Dbottom = reader.ReadDouble();

                detailing.CircularPipeDetailingData.Deserialize(reader);
                detailing.DrainDetailingData.Deserialize(reader);

                detailing.InputEnabled = reader.ReadBoolean();
                // After the version 1 fields are read, the Depth value from the stream is replaced
                // by PondDepth, so the stored Depth does not survive a version 1 load.
                detailing.Depth = detailing.PondDepth;
            }
            else
            {
                LegacySerialization.Read(reader, detailing);
            }
               
        }

        /// <summary>
        /// Version 2 writes the fixed pipe fields first and then the whole object again through
        /// LegacySerialization; the reader relies on that order.
        /// </summary>
        static void Serialize (PipeDischargeDesign_MSMA2_SimplifiedMethod prj, IMESSerializer writer)
        {
            uint version = 2;
            writer.Write(version);

            writer.Write(prj.InletPipeDia);
            writer.Write(prj.InletPipeNo);
            writer.Write(prj.H);
            writer.Write(prj.OutletPipeDia);
            writer.Write(prj.OutletPipeNo);
            writer.Write(prj.outletType);  

            writer.Write(prj.SecondaryOutletPipeDia);
            writer.Write(prj.SecondaryOutletPipeNo);
            writer.Write(prj.SecondaryH);
            writer.Write(prj.WeirWidth);
            writer.Write(prj.InputEnabled);

            LegacySerialization.Write(writer, prj);
        }


        static void Deserialize(PipeDischargeDesign_MSMA2_SimplifiedMethod design, IMESDeserializer reader)
        {
            var ver =  reader.ReadUInt32();

            design.InletPipeDia = reader.ReadInt32();
            design.InletPipeNo = reader.ReadInt32();
            design.H = reader.ReadDouble();
            design.OutletPipeDia = reader.ReadInt32();
            design.OutletPipeNo = reader.ReadInt32();
            design.outletType = reader.ReadEnum<OutletType>();  
            design.SecondaryOutletPipeDia = reader.ReadInt32();
            design.SecondaryOutletPipeNo = reader.ReadInt32();
            design.SecondaryH = reader.ReadDouble();
            design.WeirWidth = reader.ReadDouble();
            design.InputEnabled = reader.ReadBoolean();

            // Version 1 streams end after InputEnabled. Only version 2 and later carry the
            // trailing legacy block, and reading it for version 1 would consume the project-level
            // values that follow.
            if (ver == 1)
                return;

            LegacySerialization.Read(reader, design);
        }




        #region  BaseOSDProjectSimplified2
        /// <summary>
        /// Version 3 layout: the header, Location and LocationIndex (no State, unlike the full
        /// project), latitude and longitude as degrees, minutes and seconds, the three parts, then
        /// checkedList and OSDImpvAreaSelection.
        /// </summary>
        static internal  void Serialize(this BaseOSDProject_MSMA2_SimplifiedMethod prj, IMESSerializer writer)
        {
            uint version = 3;
            writer.Write(version);

            writer.Write(prj.Name);  
            writer.Write(prj.Type.Type);
            writer.Write(prj.ProjectProgress);    
            writer.Write(prj.Location);
            writer.Write(prj.LocationIndex);
            writer.Write(prj.CatchmentArea);               
            writer.Write(prj.LatitudeDeg);
            writer.Write(prj.LatitudeMin);
            writer.Write(prj.LatitudeSec);
            writer.Write(prj.LongitudeDeg);
            writer.Write(prj.LongitudeMin);
            writer.Write(prj.LongitudeSec);

            Serialize(prj.PondSizing, writer);
            Serialize(prj.PondDetailing, writer);
            Serialize(prj.PipeDesign, writer);

            writer.Write(prj.checkedList);

            writer.Write(prj.OSDImpvAreaSelection);         
        }


        /// <summary>
        /// Each newer version adds one trailing item: version 2 adds checkedList and version 3 adds
        /// OSDImpvAreaSelection. Example: a version 2 stream reads checkedList and returns at the
        /// second check, leaving OSDImpvAreaSelection unchanged.
        /// </summary>
        static internal void Deserialize(this BaseOSDProject_MSMA2_SimplifiedMethod prj, IMESDeserializer reader)
        {
            var version = reader.ReadUInt32();

            prj.Name = reader.ReadString();
            OSDType val = reader.ReadEnum<OSDType>();
            // The enum is turned back into a Type object, reversing the prj.Type.Type value that
            // Serialize writes.
            prj.Type = PondProject.GetTypeOfGroundLevel(val);
            prj.ProjectProgress = reader.ReadEnum<ProjectStateEnum>();
            prj.Location = reader.ReadString();
            prj.LocationIndex = reader.ReadInt32();
            prj.CatchmentArea = reader.ReadDouble();
          
            prj.LatitudeDeg= reader.ReadDouble();
            prj.LatitudeMin = reader.ReadDouble();
            prj.LatitudeSec = reader.ReadDouble();
            prj.LongitudeDeg = reader.ReadDouble();
            prj.LongitudeMin = reader.ReadDouble();
            prj.LongitudeSec = reader.ReadDouble();

            Deserialize(prj.PondSizing, reader);
            Deserialize(prj.PondDetailing, reader);
            Deserialize(prj.PipeDesign, reader);

            if (version == 1)
                return;

            List<int> listTemp = new List<int>();
            reader.ReadListIntoCollection(listTemp, null);
            prj.checkedList = listTemp.ToArray();

            if (version == 2)
                return;

            prj.OSDImpvAreaSelection = reader.ReadEnum<OSDImpvAreaSelection>();

        }






        #endregion

    }

}
