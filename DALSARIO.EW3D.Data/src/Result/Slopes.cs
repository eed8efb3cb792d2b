/*
 * Stores, for each platform, the list of its sub-platforms, along with a list of valley-line
 * groups, and writes and reads both as count-prefixed sequences. Serialize and Deserialize must
 * keep the same order: the platform count, then for each platform the platform, its sub-platform
 * count and its sub-platforms, then the group count, then for each group its line count and lines.
 * Platforms, sub-platforms and lines go through LegacySerialization. Deserialize builds fresh
 * collections and assigns them once each section is fully read, replacing whatever the instance
 * held.
 */
using System.Collections.Generic;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Serialization;
using static DALSARIO.MiTS.Common.Data.Serialization.LegacySerialization;

namespace DALSARIO.EW3D.Data.Result
{
    using Platform = DALSARIO.EW3D.EWData.Platform;
    /// <summary>
    /// Platforms with their sub-platforms, plus groups of valley lines.
    /// </summary>
    public class Slopes : IMESSerializable
    {
        public Slopes()
        {
            // Both collections start empty, so serializing a new instance writes just two zero
            // counts.
            this.PlatformsWithSlopes = new Dictionary<Platform, List<SubPlatform2>>();
            this.ValleyLines = new List<List<LineD>>();
        }

        public Dictionary<Platform, List<SubPlatform2>> PlatformsWithSlopes { get; set; }

        public List<List<LineD>> ValleyLines { get; set; }

        public uint Version => 1;

        /// <summary>
        /// Writes platform entries first, then valley groups, each preceded by a count. Both
        /// dictionaries and lists must be non-null here.
        /// </summary>
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.PlatformsWithSlopes.Count);
            foreach (var entry in this.PlatformsWithSlopes)
            {
                LegacySerialization.Write(writer, entry.Key);
                writer.Write(entry.Value.Count);
                foreach (var sp in entry.Value)
                {
                    LegacySerialization.Write(writer, sp);
                }
            }

            // The valley groups come after every platform entry, so the reader finds this count
            // only once the whole platform section has been read.
            writer.Write(this.ValleyLines.Count);
            foreach (var linegroup in this.ValleyLines)
            {
                writer.Write(linegroup.Count);
                foreach (var l in linegroup)
                {
                    LegacySerialization.Write(writer, l);
                }
            }
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // The dictionary is built locally, so if a read throws partway, PlatformsWithSlopes
            // keeps its earlier value.
            var platList = new Dictionary<Platform, List<SubPlatform2>>();

            var platCount = reader.ReadInt32();
            for (int i = 0; i < platCount; i++)
            {
                var plat = LegacySerialization.Read<Platform>(reader);
                var subplatlist = new List<SubPlatform2>();
                var subPlatCount = reader.ReadInt32();
                for (int j = 0; j < subPlatCount; j++)
                {
                    subplatlist.Add(LegacySerialization.Read<SubPlatform2>(reader));
                }
                
                // Add throws if two read platforms are equal keys.
                platList.Add(plat, subplatlist);
            }
            this.PlatformsWithSlopes = platList;

            var valleyLines = new List<List<LineD>>();
            // This count is reused from the platform loop, but here it is the number of
            // valley-line groups.
            platCount = reader.ReadInt32();

            for (int i = 0; i < platCount; i++)
            {
                var lst = new List<LineD>();

                // Each group carries its own line count. A zero count still adds an empty list, so
                // empty groups survive a round trip.
                var count = reader.ReadInt32();
                for (int j = 0; j < count; j++)
                {
                    lst.Add(LegacySerialization.Read<LineD>(reader));
                }
                valleyLines.Add(lst);
            }

            this.ValleyLines = valleyLines;
        }
    }
}
