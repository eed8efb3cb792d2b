/*
 * Groups cut, fill and topsoil cross-sections so they can be narrowed to a single boundary mark.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.Data.Volume
{
    public class CutLineAreaData
    {
        public IEnumerable<CutFillCrossSection> CutShapes { get; set; }
        public IEnumerable<CutFillCrossSection> FillShapes { get; set; }
        public IEnumerable<CutFillCrossSection> TolSoilPolygon3D { get; set; }
        
        /// <summary>
        /// Returns a new CutLineAreaData that only contains the Polygons where the Boundary Marks Match
        /// </summary>
        public CutLineAreaData Filter(string boundaryMarks)
        {
            // The filtered sequences are deferred Where queries over the same sources, so they
            // reflect the sources when enumerated; a null collection makes Where throw here.
            return new CutLineAreaData
            {
                CutShapes = CutShapes.Where(shape => shape.BoundaryMarks == boundaryMarks),
                FillShapes = FillShapes.Where(shape => shape.BoundaryMarks == boundaryMarks),
                TolSoilPolygon3D = TolSoilPolygon3D.Where(shape => shape.BoundaryMarks == boundaryMarks)
            };
        }
    }
}
