/*
 * Turns scattered survey points into contour data. InterpolateEngineRun builds a mesh with the
 * chosen technique, and a Contour is made from its nodes, elements and node Z values. That Contour
 * then fills ContourData using numLevels + 1 evenly spaced levels between the lowest and highest
 * Z.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWEngine.Interpolation;

namespace DALSARIO.EW3D.EWEngine.Contours
{
    public class ContourGen
    {
        public List<Point3D> SurveyorPoints { get; private set; }
        public ContourGen(List<Point3D> surveyorPoints)
        {
            SurveyorPoints = surveyorPoints;
        }

        public ContourData Generate(InterpolationParams interpolationTechnique, int numLevels)
        {
            InterpolateEngineRun yz = new InterpolateEngineRun(SurveyorPoints) { InterpolateTech = interpolationTechnique };
            ElementCoordinate3D interpolatedSurface = yz.GenSurface();
            Contour cntr = new Contour(interpolatedSurface.Coordinates, interpolatedSurface.Elements, interpolatedSurface.Coordinates.Select(pt => pt.Z).ToList(), false);
            cntr.GenerateContour(numLevels);
            return cntr.Data;
        }

    }
}
