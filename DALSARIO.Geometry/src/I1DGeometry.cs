namespace DALSARIO.Geometry
{
    /// <summary>
    /// A geometry of dimension 1: a line or a curve.
    /// </summary>
    public interface I1DGeometry
    {
    }
}
