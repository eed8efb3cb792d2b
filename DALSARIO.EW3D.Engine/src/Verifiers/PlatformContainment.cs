/*
 * Holds a platform's lists of hole-bearing polygons, split into those inside and those outside,
 * fixed at construction.
 */
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.Engine.Verifiers
{
    public class PlatformContainment
    {
        public List<PolyHoles> Inside { get; }
        public List<PolyHoles> Outside { get; }

        public PlatformContainment(List<PolyHoles> inside, List<PolyHoles> outside)
        {
            Inside = inside;
            Outside = outside;
        }
    }
}
