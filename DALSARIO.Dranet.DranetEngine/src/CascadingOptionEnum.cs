/*
 * Three named cascading settings: Auto, AlwaysApply and AlwaysDont.
 */
namespace DALSARIO.Dranet.DranetEngine
{
    public enum CascadingOptionEnum
    {
        Auto,
        AlwaysApply,
        AlwaysDont
    }
}
