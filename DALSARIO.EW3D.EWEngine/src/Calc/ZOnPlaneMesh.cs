/*
 * Supplies terrain heights at 2D points from a triangulated mesh built out of surveyor points. The
 * constructor starts with an empty mesh. ConstructTerrain builds the triangulation using
 * MaxSurveyorPoints and, for the normal mesh method, GridStep and InterpolationTech, so these must
 * be set first. FindZ and ElementCoordinate query whichever mesh the value finder holds at the
 * time of the call.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWEngine.AdvancedGeometry;
using DALSARIO.EW3D.EWEngine.Controller;
using DALSARIO.EW3D.EWEngine.Interpolation;
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWEngine.Calc
{
    public class ZOnPlaneMesh : IZOnPlane
    {
        private ElementCoordZValueFinder _zValueFinder;
        public List<Point3D> SurveyorPoints { get; private set; }
        public ZoneCutFill.CalculationMethod CalMethod { get; private set; }
        public ElementCoordinate3D ElementCoordinate
        {
            get
            {
                return _zValueFinder.ElementMesh;
            }
        }
        /// <summary>
        /// Read only when ConstructTerrain runs, so changing it afterwards has no effect until that
        /// method is called again.
        /// </summary>
        public int MaxSurveyorPoints { get; set; }

        public InterpolationParams InterpolationTech { get; set; }

        /// <summary>
        /// Used only when CalMethod is NormalMeshMethod.
        /// </summary>
        public int GridStep { get; set; }


        public ZOnPlaneMesh(
            List<Point3D> surveyorPoints,
            ZoneCutFill.CalculationMethod calculationMethod)
        {
            // An empty mesh gives FindZ and ElementCoordinate a finder to work with before
            // ConstructTerrain runs.
            _zValueFinder = new ElementCoordZValueFinder(new ElementCoordinate3D()
            {Elements = new List<Element>(), Coordinates = new List<Point3D>()});
            SurveyorPoints = surveyorPoints;
            CalMethod = calculationMethod;
        }

        public void ConstructTerrain()
        {
            // With no surveyor points, the finder keeps its current mesh, which is empty if the
            // terrain was never built.
            if (SurveyorPoints.Count == 0)
            {
                return;
            }
            var trimCompute = new ElementCoordinateCompute(SurveyorPoints, CalMethod, MaxSurveyorPoints, false);

            // Grid step and interpolation settings apply only to the normal mesh method, and other
            // methods leave the compute's own values.
            if (CalMethod == ZoneCutFill.CalculationMethod.NormalMeshMethod)
            {
                trimCompute.GridStep = GridStep;
                trimCompute.InterpolationTech = InterpolationTech;
            }

            // Replaces the finder, so ElementCoordinate returns the newly generated mesh from now
            // on.
            _zValueFinder = new ElementCoordZValueFinder(trimCompute.GenerateTriangulation());
        }

        public double FindZ(PointD pt)
        {
            return _zValueFinder.FindZ(pt);
        }
    }
}
