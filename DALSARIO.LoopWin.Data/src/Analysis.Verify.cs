extern alias Engine;

using DALSARIO.MiTS.Common.Data;
using Legacy = Engine::DALSARIO.LoopWin.Data;

namespace DALSARIO.LoopWin.Data
{
    /// <summary>
    /// The older LoopWin project that the engine computes on, and the check of its network that
    /// runs before the analysis.
    /// </summary>
    public partial class Analysis
    {
        private readonly Legacy.Project _legacyProject;

        /// <summary>
        /// Passes when the older model's network check finds nothing; its findings are the
        /// description otherwise.
        /// </summary>
        public IVerificationResult Verify()
        {
            string errors = Legacy.Verification.Verify(_legacyProject);
            return new VerificationResult
            {
                IsSuccess = string.IsNullOrEmpty(errors),
                StatusDescription = errors
            };
        }
    }
}
