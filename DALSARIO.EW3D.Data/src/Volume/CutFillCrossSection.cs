/*
 * A 3D polygon built from another profile's points and tagged with the boundary marks it belongs
 * to.
 */
using System.Linq;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.Data.Volume
{
    public class CutFillCrossSection : Polygon3D
    {
        public CutFillCrossSection(Polygon3D polyProfile) : base(polyProfile.ToList())
        {

        }

        public string BoundaryMarks { get; set; }
    }
}
