/*
 * Reports an error for a node whose ground level is not a finite number. IsInvalidGL is computed
 * from the node's GroundLevel, and the change handler replaces the outputs with at most one error
 * each time a notification for that flag arrives.
 */
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.MiTS.Common.Data.Verification;

namespace DALSARIO.LoopWin.Data.Verification
{
    public class GroundLevelVerification : VerificationBase
    {
        private readonly IEntityDisplayFactory<INode> _displayFac;

        private INode Node { get; }

        public GroundLevelVerification(INode node, IEntityDisplayFactory<INode> displayFac)
        {
            _displayFac = displayFac;
            Node = node;
            RaisePropertyChanged(nameof(Node));
        }

        [Delegator(nameof(Node), nameof(Node.GroundLevel))]
        private bool IsInvalidGL => IsInvalid(Node.GroundLevel);


        /// <summary>
        /// NaN and both infinities fail. Any finite value passes, including 0 or a negative level.
        /// </summary>
        private static bool IsInvalid(double value)
        {
            return double.IsNaN(value) || double.IsInfinity(value);
        }

        protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if(args.PropertyName == nameof(IsInvalidGL))
            {
                // Clearing before the check removes a stale error once the level becomes finite.
                this.ClearOutputs();
                if (IsInvalidGL)
                {
                    this.AddOutput(new VerificationOutput("Node has invalid ground level.", VerificationOutput.Level.Error,
                                   _displayFac.Create(Node), "move the node to a place where there is ground level, or manually define the ground level"));
                }
            }
        }
    }
}
