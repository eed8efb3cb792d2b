/*
 * Places nodes one per click, passing each point and the tolerance to AddNode, until the point
 * prompt is cancelled or the action has been disposed.
 */
using DALSARIO.MiTS.Common.UI.SF.Input;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Networks.InputModes;

namespace DALSARIO.Networks.InputTools
{
    public class NodeInputAction : BaseInputAction
    {
        private readonly INodeInputVM _project;
        private readonly double _tolerance;

        public NodeInputAction(INodeInputVM project, IUserInputProvider inputProvider, double tolerance)
            : base(inputProvider)
        {
            _project = project;
            _tolerance = tolerance;
        }

        public override void Execute()
        {
            while (true)
            {
                var pt = InputProvider.GetPoint();

                if (pt == null)
                {
                    return;
                }

                _project.AddNode(pt.Value, _tolerance);

                // The disposed check comes after AddNode, so a point already received is still
                // added.
                if (IsDisposed)
                {
                    break;
                }
            }
        }
    }
}
