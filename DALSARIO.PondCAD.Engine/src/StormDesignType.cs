/*
 * Storm design categories: minor, major and secondary.
 */
namespace DALSARIO.PondCAD.Engine
{
    public enum StormDesignType
    {
        Minor,
        Major,
        Secondary
    }
}
