using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DALSARIO.MiTS.Common.Data.Async;
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.MiTS.Common.VM.Verification
{
    /// <summary>
    /// Waits, under a progress display, until no verifier is still computing, then sorts their
    /// outputs by level for a process that must not run on bad input.
    /// </summary>
    public class VerificationCheck : IProgressMonitored
    {
        private readonly IEnumerable<IVerification> _verifiers;

        public VerificationCheck(IEnumerable<IVerification> verifiers)
        {
            _verifiers = verifiers;
        }

        public IEnumerable<IVerificationOutput> VerificationErrors { get; private set; } = Enumerable.Empty<IVerificationOutput>();

        public IEnumerable<IVerificationOutput> VerificationWarning2 { get; private set; } = Enumerable.Empty<IVerificationOutput>();

        public void Execute(CalculationContext context)
        {
            context.Description = "Verifying input . . .";
            while (_verifiers.Any(v => v.IsComputing))
            {
                context.CancellationToken.ThrowIfCancellationRequested();
                Thread.Sleep(50);
            }

            var outputs = _verifiers.SelectMany(v => v.Outputs).ToList();
            VerificationErrors = outputs.Where(o => o.Type == VerificationOutput.Level.Error).ToList();
            VerificationWarning2 = outputs.Where(o => o.Type == VerificationOutput.Level.Warning2).ToList();
        }
    }
}
