/*
 * Device status codes, stored as uint, in several numeric groups. Codes 0 to 6 and 0x11 to 0x21
 * are in the low range. The 0x6xxx and 0x9xxx codes look like two-byte status words. The S4WF_
 * codes run from 0x101 to 0x106, and the S4_CODE_ codes are single bits from 0x10000 to 0x200000.
 */
namespace DALSARIO.Communication.Enums
{
    public enum SResultEnum : uint
    {
        S4_APPLICATION_PERM_BLOCK = 0x9303,
        S4_APPLICATION_TEMP_BLOCK = 0x6985,
        /// <summary>
        /// Each S4_CODE_ value sets a different single bit (0x10000, 0x20000, 0x40000, 0x80000,
        /// 0x100000, 0x200000), so no two members share bits.
        /// </summary>
        S4_CODE_BIT_RANGE = 0x80000,
        S4_CODE_RAM_RANGE = 0x40000,
        S4_CODE_RANGE = 0x10000,
        S4_CODE_RESERVED_INST = 0x20000,
        S4_CODE_SFR_RANGE = 0x100000,
        S4_CODE_XRAM_RANGE = 0x200000,
        S4_COMM_ERROR = 3,
        S4_CRYPTO_KEY_NOT_FOUND = 0x9403,
        S4_DATA_BUFFER_LENGTH_ERROR = 0x6700,
        S4_DEVICE_BUSY = 5,
        S4_DEVICE_TYPE_MISMATCH = 0x20,
        S4_DEVICE_UNSUPPORTED = 0x6a81,
        S4_DIRECTORY_EXIST = 0x6901,
        /// <summary>
        /// uint.MaxValue is 0xFFFFFFFF, which is above every other member.
        /// </summary>
        S4_ERROR_UNKNOWN = uint.MaxValue,
        S4_FILE_EXIST = 0x6a80,
        S4_FILE_NOT_FOUND = 0x6a82,
        S4_FILE_SIZE_CROSS_7FFF = 0x21,
        S4_FILE_TYPE_MISMATCH = 0x6981,
        S4_GENERAL_ERROR = 0x13,
        S4_INSUFFICIENT_BUFFER = 0x11,
        S4_INSUFFICIENT_SECU_STATE = 0x6982,
        S4_INSUFFICIENT_SPACE = 0x6a84,
        S4_INVALID_PARAMETER = 2,
        S4_INVAILABLE_MODULE_DF = 0x202,
        S4_KEY_REMOVED = 6,
        S4_LICENSE_INVALID = 0x304,
        S4_NO_LIST = 0x12,
        S4_NO_LOCK = 0x700000,
        S4_OFFSET_BEYOND = 0x6b00,
        S4_PIN_BLOCK = 0x6983,
        S4_PROTOCOL_ERROR = 4,
        S4_SUCCESS = 0,
        S4_UNPOWERED = 1,
        /// <summary>
        /// The decimal 20 is 0x14, which sits next to S4_GENERAL_ERROR at 0x13.
        /// </summary>
        S4_UNSUPPORTED = 20,
        S4WF_INVALID_FILE_ID = 0x102,
        S4WF_INVALID_FILE_SIZE = 0x105,
        S4WF_INVALID_FILE_TYPE = 0x106,
        /// <summary>
        /// The decimal 260 is 0x104, which fills the gap between 0x103 and 0x105 in the S4WF_
        /// series.
        /// </summary>
        S4WF_INVALID_FLAGS = 260,
        S4WF_INVALID_PC_FILE = 0x103,
        S4WF_INVALID_S4CONTEXT = 0x101
    }
}
