/*
 * Groups polygons with holes under one cut-or-fill flag. Area sums each polygon's Area,
 * enumerating the sequence again on every call, and returns zero when empty.
 */
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWEngine.Calc
{
    public class CutFillPolyHoles
    {
        public CutFillPolyHoles(IEnumerable<PolyHoles> polyHoles, bool isCut)
        {
            this.PolyHoles = polyHoles;
            this.IsCut = isCut;
        }
        public IEnumerable<PolyHoles> PolyHoles { get; }
        public bool IsCut { get; }

        public double Area()
            => this.PolyHoles.Sum(py => py.Area);
    }
}
