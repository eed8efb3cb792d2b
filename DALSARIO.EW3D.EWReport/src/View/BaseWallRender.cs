/*
 * Base for retaining-wall cross-section renderers: each subclass receives the wall design through
 * the constructor and implements Draw, and can use LevelTopWall to raise the wall's top corner
 * when the higher ground slopes downward.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.EW3D.EWReport.View
{
    public abstract class BaseWallRender : IWallRenderer
    {
        protected readonly IRetainingWallDesign Design;

        public abstract List<vdFigure> Draw(PointD higherPoint, PointD lowerPoint, PointD higherLevelDirection, DrawingSettings drawingSettings);

        protected BaseWallRender(IRetainingWallDesign design)
        {
            Design = design;
        }

        /// <summary>
        /// Returns higherPoint unchanged when the direction is flat or rising. Otherwise it raises
        /// Y by the distance from topWall's end point to where MapPointToLine places it on a line
        /// running back from higherPoint against the direction.
        /// </summary>
        protected static PointD LevelTopWall(PointD higherPoint, LineD topWall, PointD higherLevelDirection)
        {
            var topPoint = higherPoint;
            if (System.Math.Abs(higherLevelDirection.Y) < double.Epsilon)
                return topPoint;

            if (higherLevelDirection.Y > 0)
                return topPoint;

            var referenceLine = topWall;

            var directionPt = topPoint - 1000 * higherLevelDirection;
            var direction = new LineD(topPoint, directionPt);
            var projectPt = direction.MapPointToLine(referenceLine.EndPoint);

            var dist = referenceLine.EndPoint.Distance(projectPt);

            return new PointD(higherPoint.X, higherPoint.Y + dist);
        }
    }
}
