using DALSARIO.Protection.Hardlock;
using DALSARIO.Protection.OpenCriteria;
using System;
using SENSE4_CONTEXT = DALSARIO.Communication.SENSE4_CONTEXT;

namespace DALSARIO.Protection.Connection
{
    /// <summary>
    /// One source of a licence (a dongle, or a licence file) as the protection engine sees it:
    /// Initialize checks it against a criterium, HardlockInfo reports what it grants and
    /// ExecuteProgram answers the program files that the engine asks for.
    /// </summary>
    public interface IDongleConnectionEnhanced : IDisposable
    {
        HardlockInfo HardlockInfo { get; }

        void ResetDevice();

        T ExecuteProgram<T>(string fileID, object dataIn);

        T DoExecute<T>(ContextAction<T> action);

        event EventHandler<ContextUpdatedEventArgs> ContextUpdated;

        ILicenseInfoEnhanced LicenseInfoEnhanced { get; }

        HardwareDongleType HardwareDongleType { get; }

        void Initialize(IOpenCriterium open);

        string AuthorizationStatus { get; }
    }

    /// <summary>
    /// Work done on the opened key's context.
    /// </summary>
    public delegate T ContextAction<T>(ref SENSE4_CONTEXT context);

    /// <summary>
    /// Raised when a connection's key context changes.
    /// </summary>
    public class ContextUpdatedEventArgs : EventArgs
    {
    }

    public enum HardwareDongleType
    {
        Sense5,
        Intellelock
    }
}
