/*
 * Holds computed meshes per platform and per slope over a named base surface, and stores and
 * restores them. Serialize writes the base surface, then each dictionary as a count and pairs;
 * slope keys go out with their assembly-qualified type name first, because they are typed only by
 * interface. Deserialize reads in the same order and builds each slope key from its resolved type.
 * GetAllResult merges both dictionaries into one keyed by IPlatform.
 */
using DALSARIO.EW3D.EWEngine.PolyHedronCompute;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.EW3D.EWData;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;

namespace DALSARIO.EW3D.Data.Result.Volume
{
    using Platform = DALSARIO.EW3D.EWData.Platform;
    public class DtmResult : IDtmResult, IMESSerializable
    {
        /// <summary>
        /// Both dictionaries start empty because Serialize reads their Count without a null check.
        /// </summary>
        public DtmResult()
        {
            Platforms = new Dictionary<Platform, CondensedMeshWithPlatForm>();
            Slopes = new Dictionary<ISubPlatform, CondensedMeshWithPlatForm>();
        }

        public string BaseSurface { get; set; }
        public Dictionary<Platform, CondensedMeshWithPlatForm> Platforms { get; set; }

        public Dictionary<ISubPlatform, CondensedMeshWithPlatForm> Slopes { get; set; }

        public uint Version => 1u;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(BaseSurface);
            writer.Write(Platforms.Count);
            foreach (var pair in Platforms)
            {
                LegacySerialization.Write(writer, pair.Key);
                LegacySerialization.Write(writer, pair.Value);
            }
            writer.Write(Slopes.Count);
            foreach (var pair in Slopes)
            {
                // The concrete type name lets Deserialize create the right ISubPlatform
                // implementation before reading its data.
                writer.Write(pair.Key.GetType().AssemblyQualifiedName);
                // This cast throws when a slope key does not also implement IMESSerialize.
                LegacySerialization.Write(writer, (IMESSerialize)pair.Key);
                LegacySerialization.Write(writer, pair.Value);
            }
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // Fields must be read in exactly the order Serialize wrote them.
            BaseSurface = reader.ReadString();
            var platformCount = reader.ReadInt32();
            Platforms = new Dictionary<Platform, CondensedMeshWithPlatForm>();
            for (int i = 0; i < platformCount; i++)
            {
                Platforms.Add(LegacySerialization.Read<Platform>(reader),LegacySerialization.Read<CondensedMeshWithPlatForm>(reader));
            }
            Slopes = new Dictionary<ISubPlatform, CondensedMeshWithPlatForm>();
            var slopeCount = reader.ReadInt32();
            for (int i = 0; i < slopeCount; i++)
            {
                var typeName = reader.ReadString();
                var type = Type.GetType(typeName) ;
                // Type.GetType returns null for a name it cannot resolve; an abstract type, or one
                // lacking either interface, is rejected before any instance is created.
                if (type == null || type.IsAbstract
                    || !typeof(ISubPlatform).IsAssignableFrom(type)
                    || !typeof(IMESSerialize).IsAssignableFrom(type))
                {
                    throw new InvalidDataException("Unexpected slope type in stored result: " + typeName);
                }
                // Activator.CreateInstance needs a parameterless constructor on the slope type and
                // throws if there is none.
                var obj = (IMESSerialize) Activator.CreateInstance(type);
                // Fills the instance just created instead of returning a new one.
                LegacySerialization.Read<IMESSerialize>(reader, obj);
                Slopes.Add((ISubPlatform)obj,LegacySerialization.Read<CondensedMeshWithPlatForm>(reader));
            }
            
        }

        /// <summary>
        /// Builds a new dictionary on each call, so adding or removing its entries leaves Platforms
        /// and Slopes unchanged; Add throws if the same key occurs in both.
        /// </summary>
        public Dictionary<IPlatform, CondensedMeshWithPlatForm> GetAllResult()
        {
            var result = new Dictionary<IPlatform, CondensedMeshWithPlatForm>();
            foreach (var pair in Platforms)
            {
                result.Add(pair.Key, pair.Value);
            }

            foreach (var pair in Slopes)
            {
                result.Add(pair.Key, pair.Value);
            }

            return result;
        }
    }
}
