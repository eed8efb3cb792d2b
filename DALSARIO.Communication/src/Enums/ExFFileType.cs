/*
 * File type codes, stored as uint, with values 6 through 11.
 */
namespace DALSARIO.Communication.Enums
{
    public enum ExFFileType : uint
    {
        S4_DATA_FILE = 9,
        S4_EXE_FILE = 8,
        S4_HEX_FILE = 10,
        S4_RSA_PRIVATE_FILE = 7,
        S4_RSA_PUBLIC_FILE = 6,
        S4_XA_HEX_FILE = 11
    }
}
