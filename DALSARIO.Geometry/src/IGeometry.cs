namespace DALSARIO.Geometry
{
    /// <summary>
    /// Any geometry, of whatever dimension.
    /// </summary>
    public interface IGeometry
    {
    }
}
