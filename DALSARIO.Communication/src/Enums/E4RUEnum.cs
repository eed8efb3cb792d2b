/*
 * Result codes for the E4RUClient.dll calls in SPackageApi, stored as uint. Those calls return
 * this enum directly, so the native return value is read as one of these members. Success is 0.
 * The error codes sit in the 0xe0002000 range and are grouped by their third hex digit from the
 * right: 0x20xx, 0x21xx, 0x22xx and 0x23xx.
 */
namespace DALSARIO.Communication.Enums
{
    public enum E4RUEnum : uint
    {
        /// <summary>
        /// Members are listed by name, not by value, so check the whole list for a clash before
        /// adding a code.
        /// </summary>
        E4RU_Battery_Wont_LAST = 0xe0002312,
        E4RU_CREATE_DIR_ERROR = 0xe0002104,
        E4RU_DEVICE_ERROR_MAX = 0xe0002304,
        E4RU_DEVICE_NOT_ENOUGH_SPACE = 0xe0002305,
        E4RU_DEVICE_NOT_FOUND = 0xe0002004,
        E4RU_DEVICE_TYPE_ERROR = 0xe0002308,
        E4RU_DIGEST_ERROR = 0xe0002204,
        E4RU_EF_FILE_OVERNUMBER = 0xe0002210,
        E4RU_ERASE_DIR_ERROR = 0xe0002105,
        E4RU_ERROR = 0xe0002001,
        E4RU_FILE_CREATE_SIZE_ERROR = 0xe0002008,
        E4RU_FILE_NAME_RESERVED = 0xe0002009,
        E4RU_FILE_OVER_THRESHOLD = 0x2306,
        E4RU_FILE_TYPE_MISMATCH = 0xe0002005,
        E4RU_GEN_BLOCK_FAIL = 0xe0002203,
        E4RU_GET_AVAILABLE_SPACE_ERROR = 0xe000210f,
        E4RU_GET_DEVICE_TYPE_ERROR = 0xe000210d,
        E4RU_GET_FILE_INFO_ERROR = 0xe000210b,
        E4RU_INCORRECT_DEVICE_ID = 0xe0002311,
        E4RU_INSUFFICIENT_BUFFER = 0xe0002003,
        E4RU_INSUFFICIENT_DIR = 0xe0002108,
        E4RU_INSUFFICIENT_MEMORY = 0xe0002103,
        E4RU_INVALID_DEVICE_VERSION = 0xe0002101,
        E4RU_INVALID_DIRNAME = 0xe0002109,
        E4RU_INVALID_EXECUTE_DIR = 0xe0002302,
        E4RU_INVALID_HANDLE = 0xe0002201,
        E4RU_INVALID_PACKAGE = 0xe0002303,
        E4RU_INVALID_PARAMETER = 0xe0002002,
        E4RU_MISMATCH_DEVICE_TYPE = 0xe000210e,
        E4RU_MISMATCH_FILE_TYPE = 0xe000210c,
        E4RU_MODULE_MAX = 0xe0002307,
        E4RU_MODULE_NO_CONTENT = 0xe0002006,
        E4RU_NEW_MODULE_NOT_INSTALLED = 0xe0002310,
        E4RU_NOT_ISSUER_DEVICE = 0xe0002206,
        E4RU_OFFSET_ERROR = 0xe0002207,
        E4RU_OPEN_DEVICE_ERROR = 0xe0002102,
        E4RU_PACKAGE_NO_CONTENT = 0xe0002007,
        E4RU_PACKAGE_USED = 0xe0002309,
        E4RU_SAME_EF_ID_EXIST = 0xe0002208,
        E4RU_SAME_MODULE_ID_EXIST = 0xe0002209,
        E4RU_SPACE_NOT_ENOUGH = 0xe0002205,
        /// <summary>
        /// Check for this value to detect success; every other member is an error or a warning.
        /// </summary>
        E4RU_SUCCESS = 0,
        E4RU_UPDATE_FILE_OVERSIZE = 0xe000210a,
        E4RU_USERPIN_ERROR = 0xe0002301,
        E4RU_VERIFYPIN_ERROR = 0xe0002106,
        E4RU_WRITEFILE_ERROR = 0xe0002107
    }
}
