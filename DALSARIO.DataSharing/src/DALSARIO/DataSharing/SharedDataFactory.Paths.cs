namespace DALSARIO.DataSharing
{
    /// <summary>
    /// Where the earthworks platforms shared with the other modules are kept: a .pfs file named
    /// after the project, in an Earthworks folder beside the project's folder.
    /// </summary>
    public partial class SharedDataFactory
    {
        public const string EW3DFolder = "Earthworks";
        public const string EW3DPlatformFileExt = "pfs";
    }
}
