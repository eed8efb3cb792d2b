using DALSARIO.Communication;
using DALSARIO.Protection.Hardlock;

namespace DALSARIO.Protection.LiveDongle.API {
    /// <summary>
    /// Contexts go by ref, so the implementation can write changes back to the caller's struct.
    /// </summary>
    public interface ISAPI {

        SResultEnum EnumerateDevices(SENSE4_CONTEXT[] s4_context, ref uint size);

        SResultEnum OpenDevice(ref SENSE4_CONTEXT s4_context);

        SResultEnum CloseDevice(ref SENSE4_CONTEXT s4_context);

        /// <summary>
        /// Buffer lengths are passed separately from the arrays, and BytesReturned is written back
        /// through ref.
        /// </summary>
        SResultEnum ControlCode(ref SENSE4_CONTEXT s4Ctx, SOptionEnum ctlCode, byte[] inBuff, uint inBuffLen, byte[] outBuff, uint outBuffLen, ref uint BytesReturned);

        SResultEnum ChangeDir(ref SENSE4_CONTEXT s4Ctx, string workingPath);

        SResultEnum VerifyPin(ref SENSE4_CONTEXT s4Ctx, byte[] Pin);

        SResultEnum Execute(ref SENSE4_CONTEXT s4Ctx, string FileID, byte[] InBuffer, byte[] OutBuffer, ref uint BytesReturned);
    }
}
