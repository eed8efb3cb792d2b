namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView
{
    /// <summary>Names of the blocks that the 3D view adds to an exported model.</summary>
    public enum BlockNameEnum
    {
        Legend
    }
}
