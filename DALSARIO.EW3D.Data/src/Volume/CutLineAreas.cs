/*
 * Holds cut, fill and topsoil amounts for one boundary mark and adds in another set only when the
 * marks are equal. Serialization writes a flat field sequence whose readers are chained by
 * version, so older data fills a prefix of the fields.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Volume
{
    public class CutLineAreas : IMESSerializable
    {
        public double Cut { get; set; }
        public double Fill { get; set; }
        public double TopSoil { get; set; }

        public string BoundaryMark { get; private set; }

        public void Add(CutLineAreas otherArea)
        {
            // Areas for a different mark are ignored without notice; string.Equals treats two null
            // marks as equal, so Empty instances can be summed.
            if (!string.Equals(BoundaryMark, otherArea.BoundaryMark))
                return;

            Cut += otherArea.Cut;
            Fill += otherArea.Fill;
            TopSoil += otherArea.TopSoil;
        }

        private CutLineAreas()
        {
        }

        public CutLineAreas(string boundaryMark, double cut, double fill, double topSoil)
        {
            BoundaryMark = boundaryMark;
            Cut = cut;
            Fill = fill;
            TopSoil = topSoil;
        }

        /// <summary>
        /// Each read builds a new zeroed instance with a null mark, so callers can accumulate into
        /// it without sharing state.
        /// </summary>
        public static CutLineAreas Empty => new CutLineAreas();

        uint IMESSerializable.Version => 3;
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Cut);
            writer.Write(Fill);
            writer.Write(BoundaryMark);
            writer.Write(TopSoil);
        }
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    break;
                case 2:
                    Deserialize2(reader);
                    break;
                case 3:
                    Deserialize3(reader);
                    break;
                default:
                    throw new System.NotSupportedException($"{version} is not supported");
            }
        }

        /// <summary>
        /// Each version reads the previous version's fields first and then its own, matching the
        /// write order Cut, Fill, BoundaryMark, TopSoil; fields absent from older data keep their
        /// current values.
        /// </summary>
        private void Deserialize3(IMESDeserializer reader)
        {
            Deserialize2(reader);
            TopSoil = reader.ReadDouble();
        }

        private void Deserialize2(IMESDeserializer reader)
        {
            Deserialize1(reader);
            BoundaryMark = reader.ReadString();
        }

        private void Deserialize1(IMESDeserializer reader)
        {
            Cut = reader.ReadDouble();
            Fill = reader.ReadDouble();
        }
    }
}
