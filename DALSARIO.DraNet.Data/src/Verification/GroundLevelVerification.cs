using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Networks.Data;
using System.ComponentModel;

namespace DALSARIO.DraNet.Data.Verification
{
    /// <summary>
    /// Verification for a ground level of <see cref="Node"/>
    /// </summary>
    public class GroundLevelVerification : VerificationBase
    {
        private INode Node { get; }

        public GroundLevelVerification(INode node)
        {
            Node = node;
            RaisePropertyChanged(nameof(Node));
        }

        /// <summary>
        /// Both NaN and infinite ground levels count as invalid.
        /// </summary>
        [ObservableObject.Delegator(nameof(Node), nameof(Node.GroundLevel))]
        private bool IsInvalidGL => double.IsNaN(Node.GroundLevel) || double.IsInfinity(Node.GroundLevel);

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            // Ground level changes reset the outputs. The error is added again only while
            // the level is invalid.
            if (args.PropertyName == nameof(IsInvalidGL))
            {
                ClearOutputs();
                if (IsInvalidGL)
                {
                    AddOutput(new VerificationOutput("Node has invalid ground level.",
                        VerificationOutput.Level.Error, suggestion: "move the node to within platform or surveyor point boundary, or manually assign the node ground level"), true);
                }
            }
        }
    }
}
