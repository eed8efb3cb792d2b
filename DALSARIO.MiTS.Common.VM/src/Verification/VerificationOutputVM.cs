using System.Windows.Input;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.MiTS.Common.VM.Verification
{
    /// <summary>
    /// One row of the verification tab: the output's message, level and suggestion; Display shows
    /// what the output is about.
    /// </summary>
    public class VerificationOutputVM
    {
        public VerificationOutputVM(IVerificationOutput output)
        {
            Output = output;
        }

        public IVerificationOutput Output { get; }

        public string Message => Output.Message;

        public VerificationOutput.Level Type => Output.Type;

        public string Suggestion => Output.Suggestion;

        public ICommand Display => new SimpleCommand(Output.Display);
    }

    /// <summary>
    /// A row about one entity, which also shows the entity's mark (null for other outputs).
    /// </summary>
    public class EntityVerificationOutputVM : VerificationOutputVM
    {
        public EntityVerificationOutputVM(IVerificationOutput output) : base(output)
        {
        }

        public string Mark => (Output as IEntityVerificationOutput)?.Entity?.Mark;
    }
}
