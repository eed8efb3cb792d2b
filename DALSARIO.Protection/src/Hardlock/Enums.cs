namespace DALSARIO.Protection.Hardlock {
    /// <summary>
    /// Stored as a byte, so every value must stay within 0–255. BatteryDies and UnknownError share
    /// the same message, so the text alone can't tell them apart.
    /// </summary>
    public enum ConnectedDongleStatus : byte {
        [System.ComponentModel.Description("OK, no problem.")]
        OK = 0,

        [System.ComponentModel.Description("No hardlock is attached, or lose connection to authorization.")]
        NoHardlock = 1,

        [System.ComponentModel.Description("Hard lock expired, please contact the support  to obtain activation package!")]
        Expired = 2,

        [System.ComponentModel.Description("Hard lock not activated, please contact the support to obtain activation package!")]
        NotActivated = 3,

        [System.ComponentModel.Description("Hard lock error, please contact the support!")]
        BatteryDies = 4,

        [System.ComponentModel.Description("No hardlock found.")]
        NotSuitable = 5,

        [System.ComponentModel.Description("Hard lock error, please contact the support!")]
        UnknownError = 6,

        /// <summary>
        /// Barred is 16, leaving 7–15 unnamed; casting those numbers gives a value with no name.
        /// </summary>
        [System.ComponentModel.Description("Generic Device error")]
        Barred = 16
    }

    /// <summary>
    /// Values are explicit, so reordering members never changes them; 3 has no name.
    /// </summary>
    public enum DeviceEnum : int
    {
        Permanent = 1, //Permament License,
        Timer = 2, //Timer License,
        NetMaster = 4, //Network MASTER License
        NetSlave = 5, // Network SLAVE license
        Cloud = 6, // CLOUD
        SoftLock = 7,
        HDKey = 8, // licence file bound to this machine
        FloatingHDKey = 9 // licence file served to this machine
    }

    public enum DeviceTypeInternal : int
    {
        Local_Device = 0,
        Network_Device = 1
    }

    /// <summary>
    /// The type is uint because most codes start at 0xE0002001, which is above int.MaxValue. The
    /// 0x20xx, 0x21xx, 0x22xx and 0x23xx groups sit side by side in the low 16 bits.
    /// </summary>
    public enum E4RUEnum : uint {
        E4RU_SUCCESS = 0,
        E4RU_ERROR = 0xE0002001,
        E4RU_INVALID_PARAMETER = 0xE0002002,
        E4RU_INSUFFICIENT_BUFFER = 0xE0002003,
        E4RU_DEVICE_NOT_FOUND = 0xE0002004,
        E4RU_FILE_TYPE_MISMATCH = 0xE0002005,
        E4RU_MODULE_NO_CONTENT = 0xE0002006,
        E4RU_PACKAGE_NO_CONTENT = 0xE0002007,
        E4RU_FILE_CREATE_SIZE_ERROR = 0xE0002008,
        E4RU_FILE_NAME_RESERVED = 0xE0002009,
        E4RU_INVALID_DEVICE_VERSION = 0xE0002101,
        E4RU_OPEN_DEVICE_ERROR = 0xE0002102,
        E4RU_INSUFFICIENT_MEMORY = 0xE0002103,
        E4RU_CREATE_DIR_ERROR = 0xE0002104,
        E4RU_ERASE_DIR_ERROR = 0xE0002105,
        E4RU_VERIFYPIN_ERROR = 0xE0002106,
        E4RU_WRITEFILE_ERROR = 0xE0002107,
        E4RU_INSUFFICIENT_DIR = 0xE0002108,
        E4RU_INVALID_DIRNAME = 0xE0002109,
        E4RU_UPDATE_FILE_OVERSIZE = 0xE000210A,
        E4RU_GET_FILE_INFO_ERROR = 0xE000210B,
        E4RU_MISMATCH_FILE_TYPE = 0xE000210C,
        E4RU_GET_DEVICE_TYPE_ERROR = 0xE000210D,
        E4RU_MISMATCH_DEVICE_TYPE = 0xE000210E,
        E4RU_GET_AVAILABLE_SPACE_ERROR = 0xE000210F,
        E4RU_INVALID_HANDLE = 0xE0002201,
        E4RU_GEN_BLOCK_FAIL = 0xE0002203,
        E4RU_DIGEST_ERROR = 0xE0002204,
        E4RU_SPACE_NOT_ENOUGH = 0xE0002205,
        E4RU_NOT_ISSUER_DEVICE = 0xE0002206,
        E4RU_OFFSET_ERROR = 0xE0002207,
        E4RU_SAME_EF_ID_EXIST = 0xE0002208,
        E4RU_SAME_MODULE_ID_EXIST = 0xE0002209,
        E4RU_EF_FILE_OVERNUMBER = 0xE0002210,
        E4RU_USERPIN_ERROR = 0xE0002301,
        E4RU_INVALID_EXECUTE_DIR = 0xE0002302,
        E4RU_INVALID_PACKAGE = 0xE0002303,
        E4RU_DEVICE_ERROR_MAX = 0xE0002304,
        E4RU_DEVICE_NOT_ENOUGH_SPACE = 0xE0002305,
        E4RU_FILE_OVER_THRESHOLD = 0x2306,
        E4RU_MODULE_MAX = 0xE0002307,
        E4RU_DEVICE_TYPE_ERROR = 0xE0002308,
        E4RU_PACKAGE_USED = 0xE0002309,
        E4RU_NEW_MODULE_NOT_INSTALLED = 0xE0002310,
        E4RU_INCORRECT_DEVICE_ID = 0xE0002311,
        E4RU_Battery_Wont_LAST = 0xE0002312,
    };

    /// <summary>
    /// Members are out of numeric order; only the explicit values count, not position.
    /// </summary>
    public enum ExFFileType : uint {
        S4_EXE_FILE = 8,
        S4_XA_HEX_FILE = 11,
        S4_DATA_FILE = 9,
        S4_RSA_PUBLIC_FILE = 6,
        S4_RSA_PRIVATE_FILE = 7,
        S4_HEX_FILE = 10,
    };

    /// <summary>
    /// The type is uint because S4_ERROR_UNKNOWN is 0xffffffff, which is beyond int range.
    /// </summary>
    public enum SResultEnum : uint {
        S4_SUCCESS = 0,
        S4_UNPOWERED = 1,
        S4_INVALID_PARAMETER = 2,
        S4_COMM_ERROR = 3,
        S4_PROTOCOL_ERROR = 4,
        S4_DEVICE_BUSY = 5,
        S4_KEY_REMOVED = 6,
        S4_INSUFFICIENT_BUFFER = 17,
        S4_NO_LIST = 18,
        S4_GENERAL_ERROR = 19,
        S4_UNSUPPORTED = 20,
        S4_DEVICE_TYPE_MISMATCH = 32,
        S4_FILE_SIZE_CROSS_7FFF = 33,
        S4_LICENSE_INVALID = 0x0304,
        S4_INVAILABLE_MODULE_DF = 0x0202,
        S4_DEVICE_UNSUPPORTED = 0x6a81,
        S4_FILE_NOT_FOUND = 0x6a82,
        S4_INSUFFICIENT_SECU_STATE = 0x6982,
        S4_DIRECTORY_EXIST = 0x6901,
        S4_FILE_EXIST = 0x6a80,
        S4_INSUFFICIENT_SPACE = 0x6a84,
        S4_OFFSET_BEYOND = 0x6b00,
        S4_PIN_BLOCK = 0x6983,
        S4_FILE_TYPE_MISMATCH = 0x6981,
        S4_CRYPTO_KEY_NOT_FOUND = 0x9403,
        S4_APPLICATION_TEMP_BLOCK = 0x6985,
        S4_APPLICATION_PERM_BLOCK = 0x9303,
        S4_DATA_BUFFER_LENGTH_ERROR = 0x6700,
        /// <summary>
        /// Each S4_CODE_* value is a single bit from 0x010000 to 0x200000, all above the 16-bit
        /// codes listed before them.
        /// </summary>
        S4_CODE_RANGE = 0x010000,
        S4_CODE_RESERVED_INST = 0x020000,
        S4_CODE_RAM_RANGE = 0x040000,
        S4_CODE_BIT_RANGE = 0x080000,
        S4_CODE_SFR_RANGE = 0x100000,
        S4_CODE_XRAM_RANGE = 0x200000,
        S4_ERROR_UNKNOWN = 0xffffffff,
        S4WF_INVALID_S4CONTEXT = 0x0101,
        S4WF_INVALID_FILE_ID = 0x0102,
        S4WF_INVALID_PC_FILE = 0x0103,
        S4WF_INVALID_FLAGS = 0x0104,
        S4WF_INVALID_FILE_SIZE = 0x0105,
        S4WF_INVALID_FILE_TYPE = 0x0106,
        // SENSE5.0 api return
        S4_NO_LOCK = 0x700000,
    };

    public enum TimerFunction : int
    {
        Standard = 0,
        Timer = 1
    }

    /// <summary>
    /// Every value has the high bit set (0x80–0x93), so none overlaps ConnectedDongleStatus (0–16).
    /// </summary>
    public enum TimerLockReturnCode : byte
    {
        Timer_SESError = 0x80, //128
        Timer_Expired = 0x82,
        Timer_Unexpected_Value = 0x83,
        Timer_Not_Activated = 0x84,
        Timer_Can_Run = 0x86,
        Timer_CANNOT_OPEN_DATA_FILE = 0x87,
        Timer_Cannot_read_Trial_Flag = 0x88,
        Timer_Cannot_Read_Tot_Seconds = 0x89,
        Timer_Cannot_Write_Expiry_time = 0x90,
        Timer_Cannot_Write_Trial_Flag = 0x91,
        Timer_Battery_Dies = 0x92,
        T_OK = Timer_Can_Run,
        T_TIMEEXPIRED = Timer_Expired,
        T_DEVICE_NOT_FOUND = 0x93
    }

    /// <summary>
    /// FLAG_NOT_ACTIVATED is 0, the default of byte, so an unset field reads as not activated.
    /// </summary>
    public enum TimerLockStatusEnum : byte
    {
        FLAG_NOT_ACTIVATED = 0,
        FLAG_ACTIVATE_DATE = 0xa1,
        FLAG_ACTIVATE_SPAN = 0xa2,
        FLAG_IN_TRIAL_MODE = 2,
        FLAG_FULL_VERSION = 3,
        Running = 4,
        E_OK = 5,
        E_EXPIRED = 6,
        E_NOTFOUND = 7
    }
}
