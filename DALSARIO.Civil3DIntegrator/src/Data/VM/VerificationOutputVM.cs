/*
 * Wraps a VerificationOutput for display and passes its properties straight through on every read,
 * so later changes to the wrapped object show up here.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace DALSARIO.Civil3DIntegrator.Data.VM
{
    public class VerificationOutputVM
    {
        VerificationOutput Output { get; }

        public VerificationOutputVM(VerificationOutput output)
        {
            Output = output;
        }

        public CivilEntityType CivilEntityType => Output.CivilType;

        public VerificationOutput.Level Type => Output.Type;

        public string Suggestion => Output.Suggestion;

        public string Message => Output.Message;

        public string Mark => Output.Mark;

        public ObjectId HighlightedEntity => Output.HighlightedEntity;
    }
}
