using System;

namespace DALSARIO.Protection.Sense5
{
    /// <summary>
    /// There is no member for 0, so default(INFO_FORMAT_TYPE) has no name.
    /// </summary>
    public enum INFO_FORMAT_TYPE : uint
    {
        JSON = 2,
        STRUCT = 3,
        STRING_KV = 4,
        CIPHER = 5
    };

    public enum CERT_TYPE : uint
    {
        CERT_TYPE_ROOT_CA = 0,
        CERT_TYPE_DEVICE_CA = 1,
        CERT_TYPE_DEVICE_CERT = 2,
        CERT_TYPE_SENSE_DEVICE_CERT = 3,
    };

    /// <summary>
    /// This type is Int32, while the other Sense5 enums here are uint.
    /// </summary>
    public enum INFO_TYPE : Int32
    {
        /*锁基本信息类型*/
        LOCK_INFO = 1,
        /*会话信息类型*/
        SESSION_INFO = 2,
        /*授权信息类型*/
        LICENSE_INFO = 3,
        /*文件列表信息类型*/
        FILE_LIST = 4
    }

    public enum LIC_USER_DATA_TYPE : uint
    {
        /// <summary>
        /// ROM is 0, so an unset value reads as ROM.
        /// </summary>
        ROM = 0,
        RAW = 1,
        PUB = 2,
    };


}
