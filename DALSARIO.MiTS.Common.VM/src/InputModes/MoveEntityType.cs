/*
 * Chooses how entities are moved: by a translation or by point.
 */
namespace DALSARIO.MiTS.Common.VM.InputModes
{
    public enum MoveEntityType
    {
        Translation,
        ByPoint
    }
}
