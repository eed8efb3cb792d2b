using System;
using DALSARIO.Library.Serialization;
using DALSARIO.Parameters;
using DALSARIO.Parameters.PondCAD;

namespace DALSARIO.PondCAD.Data.Parameters
{
    /// <summary>
    /// Saves and loads general project information with a version header. Serialize always writes
    /// version 2. Deserialize picks the layout from the stored number and throws for any number
    /// other than 1 or 2. Version 1 holds seven strings. Version 2 holds only Checker,
    /// CompanyLogoPath, FileNo and DetailedInformation. When a version 2 stream is loaded,
    /// CompanyName, Description and Designer are not read, so they keep whatever values the object
    /// already held.
    /// </summary>
    public static class ParaGeneralMSMA2Serializer
    {
        public static void Serialize(this ParaGeneral_MSMA2 general, IMESSerializer writer)
        {
            // Changing this number picks which layout is written, and the header written just
            // below carries it so the reader picks the same one.
            uint version = 2;
            writer.Write(version);
            switch (version)
            {
                case 1:
                    SerializeVer1(general, writer);
                    break;
                case 2:
                    SerializeVer2(general, writer);
                    break;
                default:
                    throw new Exception($"{version} not found");
            }
        }

        
        private static void SerializeVer2(ParaGeneral_MSMA2 general, IMESSerializer writer)
        {
            writer.Write(general.Checker);
            writer.Write(general.CompanyLogoPath);
            writer.Write(general.FileNo);
            writer.Write(general.DetailedInformation);
        }

        private static void SerializeVer1(ParaGeneral_MSMA2 general, IMESSerializer writer)
        {
            writer.Write(general.Checker);
            writer.Write(general.CompanyLogoPath);
            writer.Write(general.CompanyName);
            writer.Write(general.Description);
            writer.Write(general.Designer);
            writer.Write(general.FileNo);
            writer.Write(general.DetailedInformation);
        }

        public static void Deserialize(this ParaGeneral_MSMA2 general, IMESDeserializer reader)
        {
            // Example: a stored 1 reads seven strings, a stored 2 reads four, and a stored 3
            // throws "3 not found".
            uint version = reader.ReadUInt32();
            switch (version)
            {
                case 1:
                    DeserializeVer1(general, reader);
                    break;
                case 2:
                    DeserializeVer2(general, reader);
                    break;
                default:
                    throw new Exception($"{version} not found");
            }
        }

        
        private static void DeserializeVer2(ParaGeneral_MSMA2 general, IMESDeserializer reader)
        {
            general.Checker = reader.ReadString();
            general.CompanyLogoPath = reader.ReadString();
            general.FileNo = reader.ReadString();
            general.DetailedInformation = reader.ReadString();
        }

        /// <summary>
        /// This order must match SerializeVer1 field by field, since the strings carry no names.
        /// </summary>
        private static void DeserializeVer1(ParaGeneral_MSMA2 general, IMESDeserializer reader)
        {
            general.Checker = reader.ReadString();
            general.CompanyLogoPath = reader.ReadString();
            general.CompanyName = reader.ReadString();
            general.Description = reader.ReadString();
            general.Designer = reader.ReadString();
            general.FileNo = reader.ReadString();
            general.DetailedInformation = reader.ReadString();
        }


    }
}
