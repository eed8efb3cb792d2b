using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM
{
    /// <summary>
    ///     Interface for enabling specific ViewModel logging.
    /// </summary>
    public interface ILoggerElement
    {
        /// <summary>
        ///     Unique value static to class defining the ViewModel it is defined in.
        /// </summary>
        LoggerHelpers LoggerProps { get; }
    }
}
