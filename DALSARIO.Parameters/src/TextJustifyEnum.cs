/*
 * Lists text justification options: left, right, centre or both ends.
 */
namespace DALSARIO.Parameters
{
    public enum TextJustifyEnum
    {
        Left,
        Right,
        Center, 
        BothEnd
    }
}
