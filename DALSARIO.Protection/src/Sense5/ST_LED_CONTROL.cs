using System.Runtime.InteropServices;

namespace DALSARIO.Protection.Sense5
{
    /// <summary>
    /// Three uint fields in sequence, 12 bytes; order must match the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ST_LED_CONTROL
    {
        /*LED灯灯组, 目前仅支持0 */
        public uint index;
        /*LED的状态, 点亮或者熄灭 */
        public uint state;
        /*闪烁间隔,单位为毫秒时间,取值范围
        (0,10000). */
        public uint interval;
    };
}
