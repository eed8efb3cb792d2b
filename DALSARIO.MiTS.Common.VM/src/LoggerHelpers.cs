using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.Utilities.Logs;

namespace DALSARIO.MiTS.Common.VM
{
    /// <summary>
    /// Logger and MessageBox helper
    /// </summary>
    public class LoggerHelpers
    {
        /// <summary>
        /// Logger
        /// </summary>
        public ILogger Logger { get; set; }

        /// <summary>
        /// MessageBoxService
        /// </summary>
        public MessageBoxService MessageBoxService { get; set; }
    }
}
