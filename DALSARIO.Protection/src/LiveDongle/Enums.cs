namespace DALSARIO.Protection.LiveDongle {
    /// <summary>
    /// The hex comments must match the decimal values, e.g. 40 = 0x28. Members are not in numeric
    /// order: S4_FREE_LICENSE (33) sits at the end.
    /// </summary>
    public enum SOptionEnum : uint {
        S4_RESET_DEVICE = 2,
        S4_LED_UP = 4,
        S4_LED_DOWN = 8,
        S4_LED_WINK = 40, /* 0x00000028 */
        S4_GET_LICENSE = 32, /* 0x00000020 */
        S4_GET_DEVICE_TYPE = 37, /* 0x00000025 */
        S4_GET_SERIAL_NUMBER = 38, /* 0x00000026 */
        /// <summary>
        /// Obsolete makes each use raise a compiler warning while the value 39 stays mapped.
        /// </summary>
        [System.Obsolete]
        S4_GET_VM_TYPE = 39, /* 0x00000027, deprecated */
        S4_GET_DEVICE_USABLE_SPACE = 41, /* 0x00000029 */
        S4_DF_AVAILABLE_SPACE = 49, /* 0x00000031 */
        S4_SET_DEVICE_ID = 42, /* 0x0000002A */
        S4_GET_CUSTOMER_NAME = 43, /* 0x0000002B */
        S4_GET_MANUFACTURE_DATE = 44, /* 0x0000002C */
        S4_GET_CURRENT_TIME = 45, /* 0x0000002D */
        S4_USER_PIN = 161, /* 0x000000A1 */
        S4_DEV_PIN = 162, /* 0x000000A2 */
        S4_AUTHEN_PIN = 163, /* 0x000000A3 */
        S4_CREATE_ROOT_DIR = 171, /* 0x000000AB */
        S4_CREATE_SUB_DIR = 172, /* 0x000000AC */
        S4_CREATE_MODULE = 173, /* 0x000000AD */
        S4_FREE_LICENSE = 33,   /* 0x00000021 */

    };

    /// <summary>
    /// 0x100 and 0x2000 are single bits clear of the 0xA5–0xA8 codes, so OR-ing one of them with
    /// such a code changes no bit of it.
    /// </summary>
    public enum UpdateFileOption : uint {
        S4_CREATE_NEW = 165, /* 0x000000A5 */
        S4_FILE_EXECUTE_ONLY = 256, /* 0x00000100 */
        S4_CREATE_PEDDING_FILE = 8192, /* 0x00002000 */
        S4_UPDATE_FILE = 166, /* 0x000000A6 */
        S4_KEY_GEN_RSA_FILE = 167, /* 0x000000A7 */
        S4_SET_LICENCES = 168, /* 0x000000A8 */
    };
}
