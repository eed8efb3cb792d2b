/*
 * Flags for file creation and update; most use values 0xa5 to 0xa8.
 */
namespace DALSARIO.Communication.Enums
{
    public enum UpdateFileOption : uint
    {
        S4_CREATE_NEW = 0xa5,
        S4_CREATE_PEDDING_FILE = 0x2000,
        S4_FILE_EXECUTE_ONLY = 0x100,
        S4_KEY_GEN_RSA_FILE = 0xa7,
        S4_SET_LICENCES = 0xa8,
        S4_UPDATE_FILE = 0xa6
    }
}
