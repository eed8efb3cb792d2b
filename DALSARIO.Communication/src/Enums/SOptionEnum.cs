/*
 * Operation codes, stored as uint, for device commands: PINs, directory and module creation,
 * licences, device queries and LED control.
 */
namespace DALSARIO.Communication.Enums
{
    using System;

    public enum SOptionEnum : uint
    {
        S4_AUTHEN_PIN = 0xa3,
        S4_CREATE_MODULE = 0xad,
        S4_CREATE_ROOT_DIR = 0xab,
        S4_CREATE_SUB_DIR = 0xac,
        S4_DEV_PIN = 0xa2,
        S4_DF_AVAILABLE_SPACE = 0x31,
        S4_FREE_LICENSE = 0x21,
        S4_GET_CURRENT_TIME = 0x2d,
        S4_GET_CUSTOMER_NAME = 0x2b,
        S4_GET_DEVICE_TYPE = 0x25,
        S4_GET_DEVICE_USABLE_SPACE = 0x29,
        S4_GET_LICENSE = 0x20,
        S4_GET_MANUFACTURE_DATE = 0x2c,
        S4_GET_SERIAL_NUMBER = 0x26,
        /// <summary>
        /// Marked Obsolete, so any code that uses this member gets a compiler warning.
        /// </summary>
        [Obsolete]
        S4_GET_VM_TYPE = 0x27,
        S4_LED_DOWN = 8,
        S4_LED_UP = 4,
        /// <summary>
        /// Written in decimal: 40 is 0x28, which falls among the hex query codes.
        /// </summary>
        S4_LED_WINK = 40,
        S4_RESET_DEVICE = 2,
        S4_SET_DEVICE_ID = 0x2a,
        S4_USER_PIN = 0xa1
    }
}
