/*
 * Holds the names of two surfaces and, for each cut line, its list of terrain sections, and writes
 * and reads them in one fixed order. Serialize and Deserialize must stay mirror images: two
 * strings, a null flag, then for each entry the key, a section count and each section through the
 * legacy writer. A change to one side without the other misaligns every field read after it.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;
using static DALSARIO.MiTS.Common.Data.Serialization.LegacySerialization;

namespace DALSARIO.EW3D.Data.Result
{
    public class CutSections : IMESSerializable
    {
        public CutSections()
        {
            this.Section = new Dictionary<CutLine, IEnumerable<PlatformTerrainSection>>();
        }

        public string BaseSurface { get; set; }
        public string ComparisonSurface { get; set; }
        public Dictionary<CutLine, IEnumerable<PlatformTerrainSection>> Section { get; set; }
        
        public uint Version => 1;

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.BaseSurface);
            writer.Write(this.ComparisonSurface);
            
            // The flag is true when Section is null. Deserialize reads it first and skips the
            // whole block in that case, so no count follows it in the stream.
            writer.Write(this.Section==null);
            if (this.Section != null)
            {
                writer.Write(this.Section.Count);
                foreach (var entry in this.Section)
                {
                    writer.Write(entry.Key);
                    
                    // The sequence is enumerated once into a list, so the count written matches
                    // the items written after it even when the value is lazy.
                    var cutsectionList = entry.Value.ToList();
                    writer.Write(cutsectionList.Count);

                    foreach (var sect in cutsectionList)
                    {
                        LegacySerialization.Write(writer, sect);
                    }
                }
            }
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            this.BaseSurface = reader.ReadString();
            this.ComparisonSurface = reader.ReadString();

            // When the flag is true, Section keeps what it already held, which on a new instance
            // is the constructor's empty dictionary.
            var isnull = reader.ReadBoolean();
            if (!isnull)
            {
                var result = new Dictionary<CutLine, IEnumerable<PlatformTerrainSection>>();
                var count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    var cutLine = reader.ReadObject<CutLine>();

                    var cutSectList = new List<PlatformTerrainSection>();

                    var cutSectCount = reader.ReadInt32();
                    for (int j = 0; j < cutSectCount; j++)
                    {
                        cutSectList.Add(LegacySerialization.Read<PlatformTerrainSection>(reader));    
                    }
                    
                    // Dictionary.Add throws if two stored keys compare equal under CutLine's
                    // equality.
                    result.Add(cutLine, cutSectList);
                }

                this.Section = result;
            }
        }
    }
}
