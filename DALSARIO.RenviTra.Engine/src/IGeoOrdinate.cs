namespace DALSARIO.RenviTra.Engine
{
    using DALSARIO.Geometry;

    /// <summary>
    /// Defines a convenient method convert type to coordinate
    /// </summary>
    public interface IGeoOrdinate
    {
        /// <summary>
        /// Converts the object to a plane coordinate.
        /// </summary>
        PointD ToPointD();
    }
}
