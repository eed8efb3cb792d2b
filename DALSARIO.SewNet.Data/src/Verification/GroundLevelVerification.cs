/*
 * Flags a node whose ground level is NaN or infinite with a single error output. The Delegator
 * attribute ties IsInvalidGL to Node.GroundLevel, and OnMyPropertyChanged rebuilds the outputs
 * whenever a property named IsInvalidGL changes.
 */
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.SewNet.Data.Entities;

namespace DALSARIO.SewNet.Data.Verification
{
    /// <summary>
    /// Surface level constraint checking for a node
    /// </summary>
    public class GroundLevelVerification : VerificationBase
    {
        private Node Node { get; }

        public GroundLevelVerification(Node node)
        {
            Node = node;
            // Raised after Node is set, so anything reacting to that name reads the node.
            RaisePropertyChanged(nameof(Node));
        }

        [Delegator(nameof(Node), nameof(Node.GroundLevel))]
        private bool IsInvalidGL => double.IsNaN(Node.GroundLevel) || double.IsInfinity(Node.GroundLevel);

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            // Other property names leave the existing outputs untouched.
            if(args.PropertyName != nameof(IsInvalidGL)) return;
            // Cleared first so at most one output exists at a time.
            ClearOutputs();

            // A finite value, even zero or negative, leaves the list empty.
            if (IsInvalidGL)
                AddOutput(
                    new VerificationOutput("Node has invalid ground level."
                        , VerificationOutput.Level.Error
                        , suggestion: "manually define the ground level, or move the node to within surveyor point or platform boundary"), true);
        }
    }
}
