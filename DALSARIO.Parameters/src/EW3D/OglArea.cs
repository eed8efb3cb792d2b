namespace DALSARIO.Parameters.EW3D
{
    /// <summary>
    /// OGL determination area
    /// </summary>
    public enum OglArea
    {
        /// <summary>
        /// Area used to determine the OGL.
        /// </summary>
        Boundary,

        Platforms,
        Full,
        Main,
        Original,
        PlatformArea,
    }
}
