/*
 * Holds the results of a cut/fill calculation: meshes per platform and per sub-platform,
 * grid-method areas, the platform-to-sub-platform map and lists of valley lines. It reads and
 * writes them in a versioned binary layout. Serialize writes the Version tag first, then the
 * payload. Deserialize reads that tag and sends the reader to the matching DeserializeVerN.
 * Versions 1 to 4 build on one another, each calling the previous reader and then reading its
 * added fields. Those older readers also turn each stored MeshWithPlatForm into a
 * CondensedMeshWithPlatForm, while version 5 reads the condensed meshes directly.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.Calc
{
    public class CutFillResult : IMESSerialize
    {
        /// <summary>
        /// This is the tag written by Serialize. Because case 5 reuses the version 4 writer, the
        /// stream gets the tag 5 followed by a version 4 style payload, and on reading that tag
        /// goes to DeserializeVer5.
        /// </summary>
        internal int Version => 5;

        /// <summary>
        /// Everything except PlatformWithSubPlatforms starts as an empty collection. That one stays
        /// null until it is set or read, which is why the writer stores a presence flag for it.
        /// </summary>
        public CutFillResult()
        {
            PlatformResult = new Dictionary<Platform, CondensedMeshWithPlatForm>();
            GridMethodResult = new List<AreaOglpl>();
            SubPlatformResult = new Dictionary<SubPlatform, CondensedMeshWithPlatForm>();
            SubPlatformResult2 = new Dictionary<SubPlatform2, CondensedMeshWithPlatForm>();
            VallyLines = new List<List<LineD>>();
        }

        public Dictionary<Platform, CondensedMeshWithPlatForm> PlatformResult { get; set; }
        public List<List<LineD>> VallyLines { get;  set; }

        //SubPlatformResult2 is the "new" SubPlatformResult
        /// <summary>
        /// A helper property that resolves ambiguity between SubPlatformResult and SubPlatformResult2
        /// </summary>
        public Dictionary<ISubPlatform, CondensedMeshWithPlatForm> SubPlatformResReal => 
            SubPlatformResult2.Count != 0 ? SubPlatformResult2.ToDictionary(subPlat2 => (ISubPlatform) subPlat2.Key, 
                subPlat2 => subPlat2.Value) : 
                SubPlatformResult.ToDictionary(subPlat2 => (ISubPlatform) subPlat2.Key, 
                    subPlat2 => subPlat2.Value);

        public Dictionary<Platform, List<SubPlatform2>> PlatformWithSubPlatforms { get; set; }

        internal Dictionary<SubPlatform, CondensedMeshWithPlatForm> SubPlatformResult { get; set;  }
        internal Dictionary<SubPlatform2, CondensedMeshWithPlatForm> SubPlatformResult2 { get; set;  }
        public List<AreaOglpl> GridMethodResult { get; set; }

        #region Serialization and Deserialization
        /// <summary>
        /// The Int32 tag must come before any payload because Deserialize reads it first to pick
        /// the layout.
        /// </summary>
        public void Serialize(System.IO.BinaryWriter writer)
        {
            writer.Write(Version);
            switch (Version)
            {
                case 1:
                    SerializeVer1(writer);
                    break;
                case 2:
                    SerializeVer2(writer);
                    break;
                case 3:
                    SerializeVer3(writer);
                    break;
                case 4:
                    SerialzieVer4(writer);
                    break;
                case 5:
                    SerialzieVer4(writer);
                    break;
                default:
                    throw new SerializeVersionNotFound(Version);
            }
        }


        /// <summary>
        /// Field order here is the wire order and must match DeserializeVer1: platform meshes, then
        /// grid areas, then the older sub-platform meshes.
        /// </summary>
        private void SerializeVer1(System.IO.BinaryWriter writer)
        {
            SerializeHelper.SerializeWithTypes(PlatformResult, writer);
            SerializeHelper.SerializeWithTypes(GridMethodResult, writer);
            SerializeHelper.SerializeWithTypes(SubPlatformResult, writer);
        }

        private void SerializeVer2(System.IO.BinaryWriter writer)
        {
            SerializeVer1(writer);
            SerializeHelper.SerializeWithTypes(SubPlatformResult2, writer);
        }

        private void SerializeVer3(System.IO.BinaryWriter writer)
        {
            SerializeVer2(writer);
            // A bool flag comes before the optional map, so the reader knows whether to read it at
            // all.
            bool hasValue = PlatformWithSubPlatforms != null;
            writer.Write(hasValue);
            if(hasValue)
                SerializeHelper.SerializeWithTypes(PlatformWithSubPlatforms, writer);
        }

        private void SerialzieVer4(System.IO.BinaryWriter writer)
        {
            SerializeVer3(writer);
            // The outer count is written, then each inner list is serialized on its own.
            // VallyLines must not be null here. The constructor ensures that, but a caller who
            // sets it to null would make this throw.
            writer.Write(VallyLines.Count);
            for (int i = 0; i < VallyLines.Count; i++)
            {
                VallyLines[i].SerializeWithTypes(writer);
            }
        }

        /// <summary>
        /// Old streams hold full MeshWithPlatForm values, and each one is wrapped into a
        /// CondensedMeshWithPlatForm as it is read.
        /// </summary>
        private void DeserializeVer1(System.IO.BinaryReader reader)
        {
            //Platform to MeshWithPlatForm
            var platformResult = SerializeHelper.DeserializeWithTypes2<Platform, MeshWithPlatForm>(reader);
            this.PlatformResult = platformResult.ToDictionary(kv => kv.Key,
                kv => new CondensedMeshWithPlatForm(kv.Value));
            //AreaOglpl
            GridMethodResult = SerializeHelper.DeserializeListWithTypes<AreaOglpl>(reader);
            //Deserialize Platform and List<MeshWithPlatform>
            var subPlatformResult = SerializeHelper.DeserializeWithTypes2<SubPlatform, MeshWithPlatForm>(reader);
            SubPlatformResult = subPlatformResult.ToDictionary(kv => kv.Key,
                kv => new CondensedMeshWithPlatForm(kv.Value));
        }

        /// <summary>
        /// Example: a stream tagged 3 goes to DeserializeVer3, which calls this method, which first
        /// calls DeserializeVer1 for the three original collections. It then reads
        /// SubPlatformResult2 here, and finally the presence flag and the optional map in
        /// DeserializeVer3.
        /// </summary>
        private void DeserializeVer2(System.IO.BinaryReader reader)
        {
            DeserializeVer1(reader);
            //SubPlatformResult2
            //Deserialize Platform and List<MeshWithPlatform>
            var subPlatformResult2 = SerializeHelper.DeserializeWithTypes2<SubPlatform2, MeshWithPlatForm>(reader);
            SubPlatformResult2 = subPlatformResult2.ToDictionary(kv => kv.Key,
                kv => new CondensedMeshWithPlatForm(kv.Value));
        }

        private void DeserializeVer3(System.IO.BinaryReader reader)
        {
            DeserializeVer2(reader);
            // When the flag is false, PlatformWithSubPlatforms keeps whatever value the object
            // already had, which is null on a new instance.
            if (reader.ReadBoolean())
                PlatformWithSubPlatforms = SerializeHelper.DeserializeWithTypes2<Platform, SubPlatform2>(reader);
        }

        private void DeserializeVer4(System.IO.BinaryReader reader)
        {
            DeserializeVer3(reader);
            // The list is replaced before reading, so valley lines already on this object are not
            // merged with the stored ones.
            VallyLines = new List<List<LineD>>();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                List<LineD> vallyLines = SerializeHelper.DeserializeListWithTypes<LineD>(reader);
                VallyLines.Add(vallyLines);
            }

        }
        /// <summary>
        /// The read order matches the version 4 writer. The meshes are read directly as
        /// CondensedMeshWithPlatForm with no conversion.
        /// </summary>
        private void DeserializeVer5(System.IO.BinaryReader reader)
        {
            //Platform to MeshWithPlatForm
            this.PlatformResult = SerializeHelper.DeserializeWithTypes<Platform, CondensedMeshWithPlatForm>(reader);
            //AreaOglpl
            GridMethodResult = SerializeHelper.DeserializeListWithTypes<AreaOglpl>(reader);
            //Deserialize Platform and List<MeshWithPlatform>
            SubPlatformResult = SerializeHelper.DeserializeWithTypes<SubPlatform, CondensedMeshWithPlatForm>(reader);
            //SubPlatformResult2
            //Deserialize Platform and List<MeshWithPlatform>
            SubPlatformResult2 = SerializeHelper.DeserializeWithTypes<SubPlatform2, CondensedMeshWithPlatForm>(reader);
            //PlatformWithSubPlatform
            if (reader.ReadBoolean())
                PlatformWithSubPlatforms = SerializeHelper.DeserializeWithTypes2<Platform, SubPlatform2>(reader);
            VallyLines = new List<List<LineD>>();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                List<LineD> vallyLines = SerializeHelper.DeserializeListWithTypes<LineD>(reader);
                VallyLines.Add(vallyLines);
            }
        }

        public void Deserialize(System.IO.BinaryReader reader)
        {
            // A tag outside 1 to 5 throws before any field is read, so the object is left
            // unchanged.
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;
                case 2:
                    DeserializeVer2(reader);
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
                    throw new SerializeVersionNotFound(version);
            }
        }
        #endregion
    }
}
