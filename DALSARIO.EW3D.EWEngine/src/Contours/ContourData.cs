/*
 * Collects the output of contour generation: band polygons, contour segments, and the level list,
 * whose band index i runs from zs[i] to zs[i + 1]. The polygons' Color and the lines' Color are
 * both band indices into that list.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.Contours
{
    public class ContourData
    {
        internal List<ContLine> lines = new List<ContLine>();
        internal List<CPolygon> polygons = new List<CPolygon>();
        internal List<double> zs = new List<double>();

        public ContourData()
        {

        }

        /// <summary>
        /// Creates new lists, but they hold the same polygon and line objects as cd.
        /// </summary>
        public ContourData(ContourData cd)
        {
            lines = new List<ContLine>(cd.lines.ToArray());
            polygons = new List<CPolygon>(cd.polygons.ToArray());
            zs = new List<double>(cd.zs.ToArray());
        }
        public List<ContLine> Lines
        {
            get
            {
                return lines;
            }
        }
        public List<CPolygon> Polygons
        {
            get
            {
                return polygons;
            }
            set
            {
                polygons = value;
            }
        }
        public List<double> ZLevels
        {
            get
            {
                return zs;
            }
            set
            {
                zs = value;
            }
        }

        public void AddLine(ContLine line)
        {
            lines.Add(line);
        }
        public void AddPolygon(CPolygon polygon)
        {
            polygons.Add(polygon);
        }

        /// <summary>
        /// ZLevels is kept, so only the generated geometry is reset.
        /// </summary>
        public void Clear()
        {
            lines.Clear();
            polygons.Clear();
        }

        /// <summary>
        /// Groups the segments by colour and joins those whose ends match under
        /// PointDEqualityComparer(3). Each joined chain is returned with level ZLevels[Color + 1],
        /// the boundary that Contour.GenerateContour cut at for that colour.
        /// </summary>
        public IEnumerable<ContourLines> GetGroupedLines()
        {
            foreach (var zLevel in Lines.GroupBy(l => l.Color))
            {
                var merger = new MergedLines<PointD>(zLevel.Select(e => new CLine(e)), new PointDEqualityComparer(3));

                foreach (var line in merger.GetLines().Select(l => new ContourLines(ZLevels[zLevel.Key + 1], l)))
                {
                    yield return line;
                }
            }
        }

        class CLine : MergedLines<Geometry.PointD>.ILine
        {
            public Geometry.PointD From { get; }
            public Geometry.PointD To { get; }

            public CLine(ContLine e)
            {
                From = e.Point1.ToPointD();
                To = e.Point2.ToPointD();
            }
        }
    }
}
