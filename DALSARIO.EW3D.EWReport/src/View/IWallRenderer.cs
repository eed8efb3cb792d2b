/*
 * Contract that draws a wall between a higher and a lower point, given the direction of the higher
 * level, and returns the created figures.
 */
namespace DALSARIO.EW3D.EWReport.View
{
    using System.Collections.Generic;

    using DALSARIO.Geometry;

    using VectorDraw.Professional.vdPrimaries;

    public interface IWallRenderer
    {
        List<vdFigure> Draw(PointD higherPoint, PointD lowerPoint, PointD higherLevelDirection, DrawingSettings drawingSettings);
    }
}
