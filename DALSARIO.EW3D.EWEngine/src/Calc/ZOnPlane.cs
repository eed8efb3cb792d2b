/*
 * Builds a regular grid of terrain heights by interpolating scattered survey points, then answers
 * height queries from that grid. ConstructTerrain must run before FindZ whenever there are survey
 * points: it takes their 2D boundary, grows the bounding rectangle, picks the cell counts and
 * fills the grid through GetZValues. FindZ then reads from the stored GridInformation. It returns
 * 0 when there are no points, or when the query point is outside the grid or on its edge.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AutoSlope3D;
using DALSARIO.EW3D.EWEngine.Interpolation;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWEngine.Calc
{
    public class ZOnPlane : IZOnPlane
    {
        public List<Point3D> SurveyorPoints { get; private set; }
        internal GridInformation TerrainGridInformation { get; private set; }
        /// <summary>
        /// This is the nominal cell size. The real cell size is the rectangle side divided by a
        /// whole number of cells.
        /// </summary>
        public double GridXSize => 1e4;
        public double GridYSize => 1e4;
        public InterpolationParams InterpolationTech { get; private set; }
        public ZOnPlane(List<Point3D> suveryorPoints, InterpolationParams interpolationTech)
        {
            SurveyorPoints = suveryorPoints;
            InterpolationTech = interpolationTech;
        }
        public void ConstructTerrain()
        {
            if (SurveyorPoints.Count == 0)
                return;
            var cutfill = new CutFillAlgo();
            var polyLine = cutfill.Get2DBoundary(SurveyorPoints);
            var rectangle = polyLine.RectBound();
            double oldWidth = rectangle.Width;
            double oldHeight = rectangle.Height;
            // The rectangle is inflated by a tenth of its original width and height, so survey
            // points on the boundary are not on the grid edge, where FindZ returns 0.
            rectangle.Inflate(0.1 * oldWidth, 0.1 * oldHeight);
            // Example: an inflated width of 25000 gives (int)2.5 = 2 cells, so each cell is 12500
            // wide.
            int gridXStep = Math.Max(1, (int)(rectangle.Width / GridXSize));
            int gridYStep = Math.Max(1, (int)(rectangle.Height / GridYSize));
            // A side shorter than the nominal size still gets one cell spanning the whole side.
            double gridXSize = rectangle.Width / gridXStep;
            double gridYSize = rectangle.Height / gridYStep;
            var zValues = GetZValues(SurveyorPoints, rectangle, gridXStep, gridYStep, gridXSize, gridYSize, InterpolationTech);
            TerrainGridInformation = new GridInformation(rectangle.Location, gridXSize, gridYSize, gridXStep, gridYStep, zValues);
        }

        /// <summary>
        /// When there are survey points but ConstructTerrain was never called,
        /// TerrainGridInformation is null and this throws.
        /// </summary>
        public double FindZ(PointD pt)
        {
            if (SurveyorPoints.Count == 0)
                return 0;
            if (TerrainGridInformation.IsOutOfGrid(pt) || TerrainGridInformation.IsAtGridEdge(pt))
                return 0;
            return TerrainGridInformation.FindZValues(pt);
        }
        internal List<double> GetZValues(
         List<Point3D> scatteredPts,
         RectangleD rectangleD,
         int gridXStep,
         int gridYStep,
         double gridXSize,
         double gridYSize,
         DALSARIO.EW3D.EWEngine.Interpolation.InterpolationParams InterpolationTech)
        {
            var interpolatePts = new List<PointD>();
            // This makes (gridXStep+1)×(gridYStep+1) grid nodes, row by row, with X changing
            // fastest and starting at the rectangle's X,Y corner. Example: 2 by 1 steps give 6
            // nodes. The returned heights follow this order, which GridInformation relies on.
            for (int j = 0; j <= gridYStep; j++)
                for (int i = 0; i <= gridXStep; i++)
                {
                    var pt = new PointD(rectangleD.X + i * gridXSize, rectangleD.Y + j * gridYSize);
                    interpolatePts.Add(pt);
                }

            var interpolateEngine = new InterpolateEngineRun(scatteredPts)
            {
                InterpolateTech = InterpolationTech
            };

            return interpolateEngine.Interpolate3DPoint(interpolatePts);
        }

    }
}
