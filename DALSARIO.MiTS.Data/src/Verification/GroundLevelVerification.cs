/*
 * Checks that a drain node's user-defined ground level is not above the level reported by its
 * ground level provider. It adds a warning output when that check fails. It listens to the node's
 * property changes and to the current provider's LevelChanged event, and moves that handler when
 * the provider is replaced. Level changes raise a change notification for the Monitor key.
 * OnMyPropertyChanged turns that into a deferred re-check through the action monitor, which raises
 * IsValidGroundLevel. That notification in turn rebuilds the outputs.
 */
using DALSARIO.EW3D.Engine.Inquiry.ZValueProviders;
using DALSARIO.DraNet.Data;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Verification;
using System;
using System.ComponentModel;

namespace DALSARIO.MiTS.Data.Verification
{
    public class GroundLevelVerification : VerificationBase
    {
        private readonly IActionMonitor _actionMonitor;
        private DrainNode DrNode { get; }
        private IEntityDisplayFactory<DrainNode> displayFac;

        /// <summary>
        /// Monitor always returns null; only notifications raised under its name matter. The
        /// attributes name the node properties it is tied to.
        /// </summary>
        [Delegator(nameof(DrNode), nameof(DrainNode.GroundLevel))]
        [Delegator(nameof(DrNode), nameof(DrainNode.UserDefinedGroundLevel))]
        [Delegator(nameof(DrNode), nameof(DrainNode.Position))]
        private object Monitor => null;

        /// <summary>
        /// The current provider is captured before AttachGLHandler, so the handler goes onto that
        /// provider.
        /// </summary>
        public GroundLevelVerification(DrainNode node, IEntityDisplayFactory<DrainNode> displayFac, IActionMonitor actionMonitor)
        {
            _actionMonitor = actionMonitor;
            this.displayFac = displayFac;
            DrNode = node;
            RaisePropertyChanged(nameof(DrNode));
            DrNode.PropertyChanged += OnNodeChanged;
            _currentGLProvider = DrNode.GroundLevelProvider;
            AttachGLHandler();
        }

        /// <summary>
        /// Removes both subscriptions made in the constructor before the base class cleans up.
        /// </summary>
        public override void Dispose()
        {
            DrNode.PropertyChanged -= OnNodeChanged;
            DetachGLHandler();
            base.Dispose();
        }

        private void OnNodeChanged(object sender, PropertyChangedEventArgs e)
        {
            // When the provider is replaced, the handler is taken off the old provider and put on
            // the new one, so the old provider's events stop reaching this object. The check is
            // then re-raised at once rather than deferred.
            if (e.PropertyName == nameof(DrNode.GroundLevelProvider))
            {
                DetachGLHandler();
                _currentGLProvider = DrNode.GroundLevelProvider;
                AttachGLHandler();
                RaisePropertyChanged(nameof(IsValidGroundLevel));
            }
        }

        private IGroundLevelProvider _currentGLProvider;

        /// <summary>
        /// The node may have no provider, in which case nothing is subscribed.
        /// </summary>
        private void AttachGLHandler()
        {
            if(_currentGLProvider != null)
            {
                _currentGLProvider.LevelChanged += OnLevelChanged;
            }
        }
        private void DetachGLHandler()
        {
            if (_currentGLProvider != null)
            {
                _currentGLProvider.LevelChanged -= OnLevelChanged;
            }
        }

        private void OnLevelChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(Monitor));
        }

        /// <summary>
        /// Trace: if GroundLevel is 10.5 and the lowest provider level at the node position is
        /// 10.0, the result is false; at 10.0 or below it is true. Non-user-defined levels and
        /// nodes without a provider always pass.
        /// </summary>
        public bool IsValidGroundLevel
        {
            get
            {
                if (DrNode.UserDefinedGroundLevel == false || DrNode.GroundLevelProvider == null)
                {
                    return true;
                }
                double ogl = DrNode.GroundLevelProvider.LevelAt(DrNode.Position, HeightPreference.Lowest);

                return DrNode.GroundLevel > ogl ? false : true;
            }
        }

        private void VerificationTrigger()
        {
            RaisePropertyChanged(nameof(IsValidGroundLevel));
        }

        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);

            if (args.PropertyName == nameof(Monitor))
            {
                // The re-check is handed to the action monitor instead of running at once.
                _actionMonitor.ExecuteAfterAction(VerificationTrigger);
            }

            if (args.PropertyName == nameof(IsValidGroundLevel))
            {
                // Outputs are cleared first, so this check holds either nothing or a single
                // warning.
                ClearOutputs();
                if (IsValidGroundLevel == false)
                    AddOutput(new VerificationOutput("The defined drain level should be lower than actual PL/OGL level",
                    VerificationOutput.Level.Warning, displayFac.Create(DrNode), ""), true);
            }
        }

    }
}
