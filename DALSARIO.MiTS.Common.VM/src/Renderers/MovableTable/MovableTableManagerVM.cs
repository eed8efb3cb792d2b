/*
 * Holds movable tables, a scale and the current table, and hit-tests points against the tables.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;

namespace DALSARIO.MiTS.Common.VM.Renderers.MovableTable
{
    public class MovableTableManagerVM : IDocumentVMExtension
    {
        public IEnumerable<MovableTableVM> Tables { get; }
        public MovableTableVM CurrentTable { get; set; }
        public MovableTableManagerVM(IEnumerable<MovableTableVM> tables, double scale)
        {
            Tables = tables;
            Scale = scale;
        }

        public MovableTableVM TableAt(PointD position)
        {
            // Returns the first table whose bounding box contains the point; tables with no box
            // never match, and the result is null if none match.
            return Tables.FirstOrDefault(t => t.BoundingBox?.Contains(position) ?? false);
        }


        public double Scale { get; }
    }
}
