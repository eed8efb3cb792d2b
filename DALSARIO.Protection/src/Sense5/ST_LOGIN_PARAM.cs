using System.Runtime.InteropServices;

namespace DALSARIO.Protection.Sense5
{
    /// <summary>
    /// Login request of slm_login: size is the marshalled size of this struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ST_LOGIN_PARAM
    {
        public uint size;
        public uint license_id;
        public uint login_mode;
    }
}
