/*
 * Pairs one outer boundary curve with zero or more inner curves passed as params, keeping the
 * given array.
 */
namespace DALSARIO.Geometry
{
    public class CompositeCurveHoles
    {
        public CompositeCurveHoles(I1DGeometry outerGeometry, params I1DGeometry[] innerGeometries)
        {
            OuterGeometry = outerGeometry;
            InnerGeometries = innerGeometries;
        }

        public I1DGeometry OuterGeometry { get; }

        public I1DGeometry[] InnerGeometries { get; }
    }
}
