/*
 * While entities are moved, shows a white outline of the action's profile centred on the mouse. It
 * also shows two dimensions for the horizontal and vertical offset from the chosen base point.
 * Only the tooltip is updated until a base point exists, and the figures are created on first use
 * and reused on every later mouse move.
 */
using System.ComponentModel;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.MiTS.Common.UI.SF.Input;
using DALSARIO.MiTS.Common.VM.Renderers.Highlighting;
using DALSARIO.Utilities.Extension;
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering
{
    public class MoveEntitiesActionRender<T> : ActionRendererBase<MoveEntitiesBaseAction<T>>
    where T : class, IProject
    {
        private vdPolyline _node;

        private vdDimension _dimX;

        private vdDimension _dimY;


        public MoveEntitiesActionRender(MoveEntitiesBaseAction<T> action) : base(action)
        {
        }


        private void UpdateDimension()
        {
            if (_dimX == null)
            {
                _dimX = Create<vdDimension>();
                Figures.Add(_dimX);
            }

            if (_dimY == null)
            {
                _dimY = Create<vdDimension>();
                Figures.Add(_dimY);
            }

            var bp = Action.BasePoint.Value;
            var point = Action.MousePosition;
            var diff = point - bp;

            // midPoint takes the base point's X and the mouse's Y, so _dimX spans only the
            // horizontal offset and _dimY only the vertical one.
            var midPoint = new gPoint(bp.X, point.Y);
            _dimX.dimType = VdConstDimType.dimAligned;
            _dimX.DefPoint1 = midPoint;
            _dimX.DefPoint2 = point.ToGPoint();
            gPoint mid = (_dimX.DefPoint1 + _dimX.DefPoint2) / 2;
            _dimX.LinePosition = mid;
            _dimX.TextPosition = mid;
            _dimX.TextHeight = Document.ActionLayout.PixelSize * 10;
            // The signed offset is divided by 1000 and shown in metres with three decimals: an X
            // offset of 2500 reads 2.500 m.
            _dimX.dimText = (diff.X / 1000).ToString("0.000") + " m";
            _dimX.Update();

            _dimY.dimType = VdConstDimType.dimAligned;
            _dimY.DefPoint1 = bp.ToGPoint();
            _dimY.DefPoint2 = midPoint;
            mid = (_dimY.DefPoint1 + _dimY.DefPoint2) / 2;
            _dimY.LinePosition = mid;
            _dimY.TextPosition = mid;
            _dimY.TextHeight = Document.ActionLayout.PixelSize * 10;
            _dimY.dimText = (diff.Y / 1000).ToString("0.000") + " m";
            _dimY.Update();
        }

        private void UpdateNode()
        {

            if (_node == null)
            {
                _node = Create<vdPolyline>();
                _node.Flag = VdConstPlineFlag.PlFlagCLOSE;
                _node.PenColor.FromSystemColor(System.Drawing.Color.White);
                _node.PenWidth = Document.ActionLayout.PixelSize * 3;
                Figures.Add(_node);
            }

            // Vertices are cleared and rebuilt on each move rather than shifted in place.
            _node.VertexList.RemoveAll();
            var poly = Action.Profile;
            // Subtracting centroid minus mouse places the centroid on the mouse: with centroid
            // (10,10) and mouse (50,20), the vertex (10,10) becomes (50,20).
            var center = poly.Centroid - Action.MousePosition;
            foreach (var pt in poly.PointList)
            {
                var newPt = pt - center;
                _node.VertexList.Add(newPt.ToVertex());
            }

            _node.Update();
        }

        protected override void OnMousePositionChanged(object sender, PropertyChangedEventArgs e)
        {
            ShowToolTip(Action.ToolTip);
            // UpdateDimension reads BasePoint.Value, which is safe only after this check.
            if (!Action.BasePoint.HasValue)
                return;

            UpdateNode();
            UpdateDimension();

            base.OnMousePositionChanged(sender, e);
        }
    }
}
