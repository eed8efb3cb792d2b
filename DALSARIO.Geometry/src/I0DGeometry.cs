namespace DALSARIO.Geometry
{
    /// <summary>
    /// A geometry of dimension 0: a point.
    /// </summary>
    public interface I0DGeometry
    {
    }
}
