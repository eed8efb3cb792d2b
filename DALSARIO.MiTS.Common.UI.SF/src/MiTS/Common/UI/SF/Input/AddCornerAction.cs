/*
 * Snaps the mouse position onto one polygon edge and, once the provider supplies a point, inserts
 * a corner there through the view model. A projection that falls off the edge is clamped to the
 * nearer end, and Execute adds nothing when the point is an end.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.VM.InputModes;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.UI.SF.Input
{
    public class AddCornerAction : BaseInputAction
    {
        public AddCornerVM ViewModel { get; }
        public int Index { get; }

        private LineD Line => ViewModel.Shape.GetPolyLines()[Index - 1];

        [Delegator(nameof(MousePosition))]
        public PointD CurrentPoint
        {
            get
            {
                var pointOnLine = Line.MapPointToLine(MousePosition);
                if (!Line.IsPointOnLine(pointOnLine, 0.01))
                {
                    // Pick closer end
                    if (pointOnLine.Distance(Line.StartPoint) < pointOnLine.Distance(Line.EndPoint))
                        pointOnLine = Line.StartPoint;
                    else pointOnLine = Line.EndPoint;
                }


                return pointOnLine;
            }
        }

        private bool CanAdd => CurrentPoint != Line.StartPoint && CurrentPoint != Line.EndPoint;

        public AddCornerAction(IUserInputProvider inputProvider, AddCornerVM vm, int lineIndex) : base(inputProvider)
        {
            ViewModel = vm;
            // Index is stored one higher than the edge index, so Line reads edge lineIndex back;
            // for lineIndex 2, Index is 3 and Line is the third polyline.
            Index = lineIndex + 1;
        }

        public override void Execute()
        {
            if (InputProvider.GetPoint().HasValue && CanAdd)
                ViewModel.AddCorner(Index, CurrentPoint);
        }
    }
}
