using DALSARIO.Communication.Enums;
using System.Runtime.InteropServices;

namespace DALSARIO.Communication
{
    /// <summary>
    /// Calls into the Sense4 dongle driver (sense4.dll, local and network keys). Every call returns
    /// an SResultEnum, where S4_SUCCESS is 0; Execute and VerifyPin pass their buffer lengths on.
    /// </summary>
    public static class SAPI
    {
        private const string Driver = "sense4.dll";

        [DllImport(Driver)]
        public static extern SResultEnum S4Enum([In, Out] SENSE4_CONTEXT[] s4Ctx, ref uint size);

        [DllImport(Driver)]
        public static extern SResultEnum S4Open(ref SENSE4_CONTEXT s4Ctx);

        [DllImport(Driver)]
        public static extern SResultEnum S4Close(ref SENSE4_CONTEXT s4Ctx);

        [DllImport(Driver)]
        public static extern SResultEnum S4Control(ref SENSE4_CONTEXT s4Ctx, SOptionEnum ctlCode, byte[] inBuff, uint inBuffLen,
            byte[] outBuff, uint outBuffLen, ref uint bytesReturned);

        [DllImport(Driver, EntryPoint = "S4Execute")]
        private static extern SResultEnum S4Execute(ref SENSE4_CONTEXT s4Ctx, string fileID, byte[] inBuffer, uint inBufferLen,
            byte[] outBuffer, uint outBufferLen, ref uint bytesReturned);

        public static SResultEnum S4Execute(ref SENSE4_CONTEXT s4Ctx, string fileID, byte[] inBuffer, byte[] outBuffer, ref uint bytesReturned)
        {
            return S4Execute(ref s4Ctx, fileID, inBuffer, (uint)inBuffer.Length, outBuffer, (uint)outBuffer.Length, ref bytesReturned);
        }

        [DllImport(Driver, EntryPoint = "S4VerifyPin")]
        private static extern SResultEnum S4VerifyPin(ref SENSE4_CONTEXT s4Ctx, byte[] pin, uint pinLen, uint pinType);

        /// <summary>
        /// Verifies the user PIN of the opened key.
        /// </summary>
        public static SResultEnum S4VerifyPin(ref SENSE4_CONTEXT s4Ctx, byte[] pin)
        {
            return S4VerifyPin(ref s4Ctx, pin, (uint)pin.Length, (uint)SOptionEnum.S4_USER_PIN);
        }

        [DllImport(Driver)]
        public static extern SResultEnum S4EnumNetwork([In, Out] SENSE4_CONTEXT[] s4Ctx, ref uint size);

        [DllImport(Driver)]
        public static extern SResultEnum S4ChangeDirNetwork(ref SENSE4_CONTEXT s4Ctx, string dir);

        [DllImport(Driver, EntryPoint = "S4VerifyPinNetwork")]
        private static extern SResultEnum S4VerifyPinNetwork(ref SENSE4_CONTEXT s4Ctx, byte[] pin, uint pinLen, uint pinType);

        public static SResultEnum S4VerifyPinNetwork(ref SENSE4_CONTEXT s4Ctx, byte[] pin)
        {
            return S4VerifyPinNetwork(ref s4Ctx, pin, (uint)pin.Length, (uint)SOptionEnum.S4_USER_PIN);
        }
    }

    /// <summary>
    /// One key as the driver lists it; bID is the 8-byte device ID that the issuer writes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SENSE4_CONTEXT
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] bID;
    }
}
