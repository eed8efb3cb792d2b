/*
 * Update-count flags, stored as a byte: once or permanent.
 */
namespace DALSARIO.Communication.Package
{
    public enum InitPkgUpdateCondition : byte
    {
        E4RU_FLAG_UPDATE_ONCE = 4,
        E4RU_FLAG_UPDATE_PERMANENT = 8
    }
}
