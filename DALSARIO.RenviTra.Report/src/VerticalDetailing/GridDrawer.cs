/*
 * Builds the background grid of the profile view and, separately, a single vertical line at
 * chainage zero. The height in both comes from the span between the datum and the top elevation,
 * scaled vertically. The width and left edge depend on whether the view starts from chainage zero,
 * shifted by Offset. The iterator bodies run only when they are enumerated, so Settings, Road and
 * Doc are read at that point.
 */
using System.Collections.Generic;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.VectorDrawUtilities.CustomObjects;
using DALSARIO.Geometry;
using DALSARIO.Parameters.Road;

namespace DALSARIO.RenviTra.Report.VerticalDetailing
{
    public class GridDrawer : RendererBase
    {
        private readonly double _y;
        private readonly double _startChainage;
        private readonly double _endChainage;
        public double Offset { get; set; }

        public bool StartFromZero { get; set; }

        public GridDrawer(double y, double start, double end)
        {
            _y = y;
            _startChainage = start;
            _endChainage = end;
        }

        /// <summary>
        /// Recomputed on every read from the current Settings and Road rather than cached at
        /// construction.
        /// </summary>
        double BottomElevation { get => new ElevationHelper().BottomElevation(Settings, Road); }
        double TopElevation { get => new ElevationHelper().TopElevation(Road); }

        public IEnumerable<vdFigure> AddLine()
        {
            var height = (TopElevation - BottomElevation) * Settings.VerticalScale;

            vdLayer gridLyr = GetLayer(LineLayerEnum.Grid);
      
            // The line sits at the shifted chainage-zero position and runs from 0 rather than from
            // _y.
            var zeroX = -Offset * Settings.HorizontalScale;
            var verticalLine = new vdLine(); 

            verticalLine.SetUnRegisterDocument(Doc);
            verticalLine.setDocumentDefaults();
             
            verticalLine.StartPoint = new gPoint(zeroX, 0);
            verticalLine.EndPoint = new gPoint(zeroX, height);
            verticalLine.Layer = gridLyr;

            yield return verticalLine;
        }

        public override IEnumerable<vdFigure> Draw()
        {
            // With StartFromZero the grid spans from chainage -Offset to the end chainage; for
            // example, Offset 20, end 500 and horizontal scale 2 give a width of 1040. Otherwise
            // it spans from the start chainage to the end chainage.
            var width = StartFromZero ? (_endChainage + Offset) * Settings.HorizontalScale :
                (_endChainage - _startChainage) * Settings.HorizontalScale;

            var height = (TopElevation - BottomElevation) * Settings.VerticalScale;

            vdLayer gridLyr = GetLayer(LineLayerEnum.Grid);
            var grid = new vdGrid();
            grid.SetUnRegisterDocument(Doc);
            grid.setDocumentDefaults();

            grid.InsertionPoint = new gPoint(StartFromZero ? -Offset * Settings.HorizontalScale : 0 * Settings.HorizontalScale, _y);
            grid.Right = width;
            grid.Top = height;
            grid.XInterval = Settings.XInterval * Settings.HorizontalScale;
            grid.YInterval = Settings.YInterval * Settings.VerticalScale;
            grid.HasRightLine = true;
            grid.Layer = gridLyr;
            // Left is only set in this mode, so the left boundary line lands on the shifted zero
            // position.
            if (StartFromZero)
            {
                var zeroX = -Offset * Settings.HorizontalScale;
                grid.Left = zeroX;
                grid.HasLeftLine = true;
            }
            yield return grid;
            yield return new vdGrid(grid, Doc);
        }
    }
}
