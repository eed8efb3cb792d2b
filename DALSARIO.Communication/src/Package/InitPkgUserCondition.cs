/*
 * User-scope flags, stored as a byte: all users or individual.
 */
namespace DALSARIO.Communication.Package
{
    public enum InitPkgUserCondition : byte
    {
        E4RU_FLAG_ALL_USER = 0x10,
        E4RU_FLAG_INDIVIDUAL_USER = 0x12
    }
}
