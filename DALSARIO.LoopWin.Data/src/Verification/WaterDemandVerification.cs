/*
 * Checks a node's water demand and reports one error when it breaks the sign rule. Fix head nodes
 * must have a demand of exactly zero, and other nodes must have a finite value of zero or less.
 * The flag is recomputed when either WaterDemand or IsFixHead changes, and each change of the flag
 * clears the earlier outputs before any new output is added.
 */
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;
using System.ComponentModel;

namespace DALSARIO.LoopWin.Data.Verification
{
    public class WaterDemandVerification : VerificationBase
    {
        private readonly IEntityDisplayFactory<INode> _displayFac;

        private INode Node { get; }

        public WaterDemandVerification(INode node, IEntityDisplayFactory<INode> displayFac)
        {
            _displayFac = displayFac;
            Node = node;

            RaisePropertyChanged(nameof(Node));
        }

        [ObservableObject.Delegator(nameof(Node), nameof(Node.WaterDemand))]
        [ObservableObject.Delegator(nameof(Node), nameof(Node.IsFixHead))]
        private bool IsInvalidWD => IsInvalid(Node.WaterDemand);
        /// <summary>
        /// NaN is not equal to 0, so it fails on a fix head node too. For other nodes, -5 and 0
        /// pass, while 3, NaN and negative infinity fail.
        /// </summary>
        private bool IsInvalid(double value)
        {
            if (Node.IsFixHead) return value != 0;
            return double.IsNaN(value) || double.IsInfinity(value) || value > 0;
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            if (args.PropertyName == nameof(IsInvalidWD))
            {
                // Clearing first means a node never shows both messages, and a valid value leaves
                // no outputs.
                ClearOutputs();
                if (IsInvalidWD)
                {
                    // The message follows the current IsFixHead value, and a new display is
                    // created from the factory for each output.
                    if (Node.IsFixHead) AddOutput(new VerificationOutput("Fix head node may not have water demand.",
                        VerificationOutput.Level.Error, _displayFac.Create(Node), "set water demand to 0 at this node"), true);
                    else AddOutput(new VerificationOutput("Water demand of node must be <= 0.",
                        VerificationOutput.Level.Error, _displayFac.Create(Node), $"water demand is drawing out the water, and hence it must be -ve sign"), true);
                }
            }
        }
    }
}
