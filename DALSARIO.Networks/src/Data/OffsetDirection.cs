/*
 * Side an offset goes to: centre, right or left.
 */
namespace DALSARIO.Networks.Data
{
    public enum OffsetDirection
    {
        Center,
        Right,
        Left
    }
}
