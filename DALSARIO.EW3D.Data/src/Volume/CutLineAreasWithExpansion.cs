/*
 * Pairs raw cut-line areas with a copy scaled by swell and shrink factors, labelled with a
 * cut-line mark.
 */
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Volume
{
    public class CutLineAreasWithExpansion : IMESSerializable
    {
        public CutLineAreas Basic { get; private set; }
        public CutLineAreas Adjusted { get; private set; }
        public string CutLineMark { get; private set; }

        public static CutLineAreasWithExpansion Empty =>
            new CutLineAreasWithExpansion
            {
                Basic = CutLineAreas.Empty,
                Adjusted = CutLineAreas.Empty
            };

        private CutLineAreasWithExpansion()
        {
        }

        public CutLineAreasWithExpansion(CutLineAreas areas, string cutLineMark, double swell, double shrink)
        {
            Basic = areas;
            // Cut is multiplied by swell and Fill is divided by shrink, while TopSoil is copied
            // unchanged; for example, Cut 100, Fill 90, swell 1.2 and shrink 0.9 give 120 and 100.
            // A shrink of 0 gives an infinite or NaN fill.
            Adjusted = new CutLineAreas(areas.BoundaryMark, areas.Cut*swell, areas.Fill/shrink, areas.TopSoil);
            CutLineMark = cutLineMark;
        }

        uint IMESSerializable.Version => 2;
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Basic);
            writer.Write(Adjusted);
            writer.Write(CutLineMark);
        }
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Basic = reader.ReadObject<CutLineAreas>();
            Adjusted = reader.ReadObject<CutLineAreas>();
            // Version 1 data has no mark, so CutLineMark is left as it was.
            if (version == 1)
                return;

            CutLineMark = reader.ReadString();
        }
    }
}
