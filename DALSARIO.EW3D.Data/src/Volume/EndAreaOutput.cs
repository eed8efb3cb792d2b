/*
 * Holds, for each boundary mark, the from and to areas with expansion and three kinds of volume.
 * GetMatchingValue gathers one entry of each kind for a mark. Older layouts that stored a single
 * object per slot are read into one-element lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;

namespace DALSARIO.EW3D.Data.Volume
{
    public class EndAreaOutput : IMESSerializable
    {
        public List<CutLineAreasWithExpansion> From { get; set; }
        public List<CutLineAreasWithExpansion> To { get; set; }
        public List<CutLineAreas> Volumes { get; set; }
        public List<CutLineAreas> CurveCorrectedVolumes { get; set; }
        public List<CutLineAreas> AdjustedVolumes { get; set; }

        /// <summary>
        /// Takes each list's single entry for the mark and substitutes the type's Empty value when
        /// there is none. SingleOrDefault throws if a list holds the mark twice, and all five lists
        /// must be set. The tuple order is From, To, Volumes, AdjustedVolumes,
        /// CurveCorrectedVolumes, which matches the write order, not the declaration order.
        /// </summary>
        public Tuple<CutLineAreasWithExpansion, CutLineAreasWithExpansion, CutLineAreas, CutLineAreas, CutLineAreas> GetMatchingValue(string boundaryMark)
            => new Tuple<CutLineAreasWithExpansion, CutLineAreasWithExpansion, CutLineAreas, CutLineAreas, CutLineAreas>(
                From.SingleOrDefault(area => area.Basic.BoundaryMark == boundaryMark) ?? CutLineAreasWithExpansion.Empty,
                To.SingleOrDefault(area => area.Basic.BoundaryMark == boundaryMark) ?? CutLineAreasWithExpansion.Empty,
                Volumes.SingleOrDefault(area => area.BoundaryMark == boundaryMark) ?? CutLineAreas.Empty,
                AdjustedVolumes.SingleOrDefault(area => area.BoundaryMark == boundaryMark) ?? CutLineAreas.Empty,
                CurveCorrectedVolumes.SingleOrDefault(area => area.BoundaryMark == boundaryMark) ?? CutLineAreas.Empty);

        /// <summary>
        /// Collects the distinct non-null marks found in From or To; a mark that appears only in
        /// the volume lists is left out.
        /// </summary>
        public List<string> BoundaryMarks => From.Where(area => area.Basic.BoundaryMark != null).Concat(To.Where(area => area.Basic.BoundaryMark != null)).Select(area => area.Basic.BoundaryMark).Distinct().ToList();

        uint IMESSerializable.Version => 3;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(From);
            writer.Write(To);
            writer.Write(Volumes);
            writer.Write(AdjustedVolumes);
            writer.Write(CurveCorrectedVolumes);
        }

        /// <summary>
        /// Versions 1 and 2 are read by one path and version 3 by another; any other version throws
        /// NotSupportedException.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            switch (version)
            {
                case 1:
                case 2:
                    DeserializeVer2And1(reader, version);
                    break;
                case 3:
                    DeserializeVer3(reader);
                    break;
                default:
                    throw new System.NotSupportedException($"{version} is not supported");
            }
        }

        private void DeserializeVer3(IMESDeserializer reader)
        {
            // Reads in the same order Serialize writes, with AdjustedVolumes before
            // CurveCorrectedVolumes.
            From = reader.ReadList<CutLineAreasWithExpansion>().ToList();
            To = reader.ReadList<CutLineAreasWithExpansion>().ToList();
            Volumes = reader.ReadList<CutLineAreas>().ToList();
            AdjustedVolumes = reader.ReadList<CutLineAreas>().ToList();
            CurveCorrectedVolumes = reader.ReadList<CutLineAreas>().ToList();
        }

        private void DeserializeVer2And1(IMESDeserializer reader, uint version)
        {
            var from = reader.ReadObject<CutLineAreasWithExpansion>();
            From = new List<CutLineAreasWithExpansion>();
            From.Add(from);

            var to = reader.ReadObject<CutLineAreasWithExpansion>();
            To = new List<CutLineAreasWithExpansion>();
            To.Add(to);

            var volume = reader.ReadObject<CutLineAreas>();
            Volumes = new List<CutLineAreas>();
            Volumes.Add(volume);

            // The fourth stored object fills AdjustedVolumes.
            var topOffZoneVolume = reader.ReadObject<CutLineAreas>();
            AdjustedVolumes = new List<CutLineAreas>();
            AdjustedVolumes.Add(topOffZoneVolume);

            // Version 1 has no curve-corrected volume, so CurveCorrectedVolumes is left empty
            // on this path.
            CurveCorrectedVolumes = new List<CutLineAreas>();
            if (version == 1)
                return;
            var correctedVolume = reader.ReadObject<CutLineAreas>();
            CurveCorrectedVolumes = new List<CutLineAreas>();
            CurveCorrectedVolumes.Add(correctedVolume);
        }
    }
}
