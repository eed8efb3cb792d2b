using System;
using System.Runtime.InteropServices;

namespace DALSARIO.Protection.Sense5
{
    /// <summary>
    /// Calls into the Sense5 licence runtime (slm_runtime.dll). Every call returns an SSErrCode
    /// value, 0 for success.
    /// </summary>
    public static class SlmRuntime
    {
        private const string Runtime = "slm_runtime.dll";

        [DllImport(Runtime)]
        public static extern uint slm_get_developer_id(byte[] developerId);

        [DllImport(Runtime)]
        public static extern uint slm_init(ref ST_INIT_PARAM initParam);

        [DllImport(Runtime)]
        public static extern uint slm_find_license(uint licenseId, INFO_FORMAT_TYPE format, ref IntPtr info);

        [DllImport(Runtime)]
        public static extern uint slm_login(ref ST_LOGIN_PARAM loginParam, INFO_FORMAT_TYPE format, ref uint handle, IntPtr window);

        [DllImport(Runtime)]
        public static extern uint slm_keep_alive(uint handle);

        [DllImport(Runtime)]
        public static extern uint slm_get_info(uint handle, INFO_TYPE type, INFO_FORMAT_TYPE format, ref IntPtr info);

        [DllImport(Runtime)]
        public static extern uint slm_check_module(uint handle, uint module);
    }

    /// <summary>
    /// The runtime's codes that mean success: a local dongle or a cloud licence.
    /// </summary>
    public enum SSErrCode : uint
    {
        SS_OK = 0,
        SS_CLOUD_OK = 1
    }
}
