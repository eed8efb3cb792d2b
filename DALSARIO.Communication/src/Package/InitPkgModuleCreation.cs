/*
 * Module creation flags, stored as a byte: create new or update only.
 */
namespace DALSARIO.Communication.Package
{
    public enum InitPkgModuleCreation : byte
    {
        E4RU_FLAG_CREATE_NEW_MODULE = 1,
        E4RU_FLAG_UPDATE_EXISTING_ONLY = 2
    }
}
