/*
 * Opens and reads a license through SlmRuntime native calls and exposes what it finds to the
 * protection layer. Initialize runs the sequence: developer ID, runtime init with a message
 * callback, license lookup, login, keep-alive, session and license info, one module check per app,
 * then the license type from JSON. It stops at the first nonzero return code, which stays in ret
 * and surfaces as ReturnCode. The login handle and parsed license data it stores back the getters
 * afterwards, and IsConnected reuses the handle for later keep-alives.
 */
using DALSARIO.Protection.Connection;
using DALSARIO.Protection.Hardlock;
using DALSARIO.Protection.OpenCriteria;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace DALSARIO.Protection.Sense5
{
    [Obsolete("Just for mits 2; mits 3 will have another class")]
    public class Sense5LicenseInfo : ILicenseInfoEnhanced
    {
        /// <summary>
        /// Session handle written by slm_login and reused by keep-alive, info queries and module
        /// checks.
        /// </summary>
        private uint _handle;

        public const int DEVELOPER_ID_LENGTH = 8;
        public const int DEVICE_SN_LENGTH = 16;
        /// <summary>
        /// Callback handed to slm_init; it maps each message code, and for 0x102 each wparam code,
        /// to a text description, and returns 0 for every message.
        /// </summary>
        private static uint handle_service_msg(
            uint message,
            UIntPtr wparam,
            UIntPtr lparam)
        {
            var msg_string = string.Empty;
            var buf = new char[1024];
            var session_id = new Char[DEVICE_SN_LENGTH];
            var license_id = new Char[DEVICE_SN_LENGTH];
            switch (message)
            {
                #region SS_ANTI_EVENT
                case 0x101:
                    msg_string = string.Format($"SS_ANTI_INFORMATION is:0x{message:X8} wparam is %p");
                    break;
                case 0x102:
                {
                    // For this message the nested switch picks the description by the wparam code.
                    switch (wparam.ToUInt32())
                    {
                        case 0x201:
                            msg_string = string.Format("Message type=:0x{0:X8} Error code= 0x{0:X8}",
                                $"Injection", message, wparam);
                            break;
                        case 0x202:
                            msg_string = string.Format("Message type=:0x{0:X8} Error code= 0x{0:X8}",
                                $"Illegal module DLL", message, wparam);

                            break;
                        case 0x203:
                            msg_string = string.Format("Message type=:0x{0:X8} Error code= 0x{0:X8}",
                                $"Additional Debug", message, wparam);
                            break;
                        case 0x204:
                            msg_string = string.Format("Message type=:0x{0:X8} Error code= 0x{0:X8}",
                                $"Illegal thread", message, wparam);
                            break;
                        case 0x205:
                            msg_string = string.Format("Message type=:0x{0:X8} Error code= 0x{0:X8}",
                                $"Wrong thread", message, wparam);
                            break;
                        case 0x206:
                            msg_string = string.Format("Message type=:0x{0:X8} Error code= 0x{0:X8}",
                                $"Memory module CRC check", message, wparam);
                            break;
                        case 0x207:
                            msg_string = string.Format("Message type=:0x{0:X8} Error code= 0x{0:X8}",
                                $"Find the debugger", message, wparam);
                            break;
                        default:
                            msg_string = string.Format("Message type=:0x{0:X8} Error code= 0x{0:X8}",
                                $"Other error", message, wparam);
                            break;
                    }
                    break;
                }
                case 0x103:
                    msg_string = string.Format($"SS_ANTI_EXCEPTION is :0x{message:X8} wparam is %p");
                    break;
                case 0x104:
                    msg_string = string.Format($"SS_ANTI_IDLE is :0x{message:X8} wparam is %p");
                    break;
                #endregion
                #region SS_MSG EVENT
                case 0x200:
                    msg_string = string.Format($"SS_MSG_SERVICE_START is :0x{message:X8} wparam is %p");
                    break;
                case 0x201:
                    msg_string = string.Format($"SS_MSG_SERVICE_STOP is :0x{message:X8} wparam is %p");
                    break;
                case 0x202:
                    // Plug-in and pull-out descriptions carry the local time of the event.
                    msg_string = string.Format("{0},{0:x8} dongle plug in", DateTime.Now.ToString(), wparam);
                    break;
                case 0x203:
                    msg_string = string.Format("{0},{0:x8} dongle pulled out", DateTime.Now.ToString(), wparam);
                    break;
                    #endregion
            }

            return 0;
        }


        public event EventHandler LicenseFinishedChecking;

        /// <summary>
        /// Turns each pair of hex digits into one byte, e.g. "0AFF" gives {0x0A, 0xFF}; Length / 2
        /// drops an odd trailing character, and a non-hex pair makes Convert.ToByte throw
        /// FormatException.
        /// </summary>
        private static byte[] StringToHex(string HexString)
        {
            byte[] bytes = new byte[HexString.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(HexString.Substring(i * 2, 2), 16);
            return bytes;
        }
        public SSErrCode ReturnCode
        {
            // Reinterprets the last stored runtime code as an SSErrCode.
            get { return (SSErrCode)ret; }
        }

        public bool IsOK
        {
            // Either the local or the cloud success code counts as OK.
            get { return ReturnCode == SSErrCode.SS_CLOUD_OK || ReturnCode == SSErrCode.SS_OK; }
        }

        /// <summary>
        /// Result of the most recent runtime call made by Initialize or IsConnected.
        /// </summary>
        private uint ret { get; set; } = 0x9999;

        public Sense5LicenseInfo()
        {
            // Every app starts inactive; Initialize only changes values, so the key set stays
            // these eight apps.
            ActivatedAppEnum = new Dictionary<AppEnum, bool>{
                {AppEnum.MiTS, false},
                {AppEnum.MiTSDranet, false},
                {AppEnum.MiTSEW3D, false},
                {AppEnum.MiTSLoopWin, false},
                {AppEnum.MiTSPondCAD, false},
                {AppEnum.MiTSRoad, false},
                {AppEnum.MiTSSewnet, false},
                {AppEnum.MiTSXFeature, false}
            };
        }

        public void IsConnected()
        {
            // Only updates ret; callers read IsOK or ReturnCode afterwards.
            ret = SlmRuntime.slm_keep_alive(_handle);
        }
        public uint Initialize(IOpenCriterium openCriterium)
        {
            var developerId = new byte[DEVELOPER_ID_LENGTH];
            // Each step stores its code in ret and returns at the first nonzero one, so the
            // returned value and ReturnCode always agree.
            ret = SlmRuntime.slm_get_developer_id(developerId);
            if (ret != 0) return ret;
            ST_INIT_PARAM init;
            init = new ST_INIT_PARAM()
            {
                version = 0x02,
                flag = 0x01,
                pfn = handle_service_msg,
                password = StringToHex(HexString)
            };
            ret = SlmRuntime.slm_init(ref init);

            if (ret != 0) return ret;
            var pInfo = IntPtr.Zero;
            // The criterium must be an AppEnumCriterium; any other type makes the as-cast yield
            // null and reading ProductID throws NullReferenceException.
            uint license_id = (openCriterium as AppEnumCriterium).ProductID;
            // Login below is only attempted when a license with this product ID is found.
            ret = SlmRuntime.slm_find_license(license_id, INFO_FORMAT_TYPE.JSON, ref pInfo);

            if (ret != 0) return ret;
            // The size field is set to the marshalled size of the struct itself.
            var login_param = new ST_LOGIN_PARAM() {size = (uint) Marshal.SizeOf(new ST_LOGIN_PARAM()),license_id = license_id,login_mode = 0};
            _handle = 0;
            var pWindow = IntPtr.Zero;

            ret = SlmRuntime.slm_login(ref login_param, INFO_FORMAT_TYPE.STRUCT, ref _handle, pWindow);
            if (ret != 0) return ret;
            ret = SlmRuntime.slm_keep_alive(_handle);
            if (ret != 0) return ret;
            ret = SlmRuntime.slm_get_info(_handle, INFO_TYPE.SESSION_INFO, INFO_FORMAT_TYPE.JSON, ref pInfo);
            if (ret != 0) return ret;
            // STRUCT format lets the returned pointer be marshalled straight into
            // ST_SLM_License_Info on the next line.
            ret = SlmRuntime.slm_get_info(_handle, INFO_TYPE.LICENSE_INFO, INFO_FORMAT_TYPE.STRUCT, ref pInfo);
            if (ret != 0) return ret;
            LicenseInfo = Marshal.PtrToStructure<ST_SLM_License_Info>(pInfo);
            // Iterating over a copied key list keeps the value assignments from disturbing the
            // enumeration.
            foreach (var keyValuePair in ActivatedAppEnum.Keys.ToList())
            {
                // The AppEnum value serves as the module ID, and a zero result marks that app
                // active.
                ActivatedAppEnum[keyValuePair] = SlmRuntime.slm_check_module(_handle, (uint)keyValuePair) == 0;
            }
            // The JSON form of the license info is queried separately because it carries the
            // "type" string read below.
            ret= SlmRuntime.slm_get_info(_handle, INFO_TYPE.LICENSE_INFO, INFO_FORMAT_TYPE.JSON, ref pInfo);
            if (ret != 0) return ret;
            var str_license = Marshal.PtrToStringAnsi(pInfo);
            // A license JSON without a "type" key makes the indexer throw KeyNotFoundException.
            var result = JsonConvert.DeserializeObject<Dictionary<string, string>>(str_license);
            _deviceEnum = result["type"];
            // Raised with null event args, and only after every step has returned zero.
            LicenseFinishedChecking?.Invoke(this, null);
            return ret;
        }


        private ST_SLM_License_Info LicenseInfo { get; set; }
        private Dictionary<AppEnum, bool> ActivatedAppEnum { get; }

        private static string HexString
        {
            get { return "00000000000000000000000000000000"; }
        }

        private string _deviceEnum;

        #region Implementation of ILicenseInfoEnhanced

        public TimerData GetTimerData()
        {
            // Status is always Running, with the end time of the license read during Initialize.
            return new TimerData((TimerLockReturnCode)134, TimerLockStatusEnum.Running, LicenseInfo.EndTime);
        }

        public DateTime BuildDate()
        {
            // The license start time is reported as the build date.
            return LicenseInfo.StartTime;
        }

        public string GetHardwareID()
        {
            return string.Empty;
        }

        public ushort SerialNumber()
        {
            return 0;
        }

        public string CompanyName()
        {
            return string.Empty;
        }

        private DeviceEnum PermanentOrTimer()
        {
            // Bit 0 of the first flag byte picks the result: flag[0] = 0x03 gives Permanent, 0x02
            // gives Timer.
            return ((LicenseInfo.flag[0] & 0x01) == 0x01) ? DeviceEnum.Permanent : DeviceEnum.Timer;
        }

        public DeviceEnum DeviceType()
        {
            // An unset type, such as before Initialize finishes, falls back to Timer, and ToLower
            // makes "Local" match "local".
            if (string.IsNullOrEmpty(_deviceEnum)) return DeviceEnum.Timer;
            switch (_deviceEnum.ToLower())
            {
                case "local":
                    return PermanentOrTimer();
                case "slock":
                    return DeviceEnum.SoftLock;
                case "cloud":
                    return DeviceEnum.Cloud;
                case "remote":
                    return DeviceEnum.NetSlave;
                default:
                    return DeviceEnum.Timer;
            }
        }

        public IEnumerable<AppEnum> AvailableApps()
        {
            // The query is deferred, so each enumeration reads the dictionary's values at that
            // moment.
            return ActivatedAppEnum.Where(app => app.Value).Select(app => app.Key);
        }


        #endregion
    }
}
