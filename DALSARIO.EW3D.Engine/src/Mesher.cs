/*
 * Turns a survey point cloud into a triangulated terrain mesh. The public Mesh reads the
 * generation parameters and builds a private, configured Mesher: TIN meshing uses only the point
 * limit and the all-points flag, while every other meshing method becomes the grid method with an
 * interpolation technique and element size. That configured instance then copies the points and
 * runs ElementCoordinateCompute, which produces the triangulation. The public parameterless
 * instance holds no settings of its own; each call builds its own configured instance.
 */
using System;
using System.Collections.Generic;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Parameters.Design;
using static DALSARIO.EW3D.EWEngine.Calc.ZoneCutFill;
using DALSARIO.EW3D.EWEngine.Controller;
using DALSARIO.EW3D.EWEngine.Interpolation;
using DALSARIO.Geometry;
using DALSARIO.Parameters;

namespace DALSARIO.EW3D.Engine
{
    public class Mesher : ITerrainMesher
    {
        public Mesher()
        {
        }

        /// <summary>
        /// Grid meshing: interpolation is native with the technique given as a legacy string, and
        /// the element size is the grid step.
        /// </summary>
        private Mesher(int maxPoints,string interpolationMethod, int elementSize, bool useAllSurveyorPoints)
        {
            _method = CalculationMethod.NormalMeshMethod;
            _maxPoints = maxPoints;
             _interpolationMethod = new InterpolationParams(EngineEnum.Native, interpolationMethod);
            _elementSize = elementSize;
            _useAllSurveyorPoints = useAllSurveyorPoints;
        }

        /// <summary>
        /// TIN meshing leaves the interpolation and element size at their defaults, which the
        /// switch below never reads.
        /// </summary>
        private Mesher(int maxPoints, bool useAllSurveyorPoints)
        {
            _method = CalculationMethod.TIN;
            _maxPoints = maxPoints;
            _useAllSurveyorPoints = useAllSurveyorPoints;
        }

        private static Mesher Tin(int maxPoints, bool useAllSurveyorPoints)
        {
            return new Mesher(maxPoints, useAllSurveyorPoints);
        }

        private static Mesher Trn(int maxPoints, string interpolationTechnique, int elementSize, bool useAllSurveyorPoints)
        {
            return new Mesher(maxPoints, interpolationTechnique, elementSize, useAllSurveyorPoints);
        }

        private ElementCoordinate3D Mesh(IEnumerable<Point3D> points)
        {
            // The points are copied into a list before they are handed to the computation.
            var pointList = new List<Point3D>(points);
            ElementCoordinateCompute elementCoordinateCompute = new ElementCoordinateCompute(pointList, _method,
                _maxPoints,_useAllSurveyorPoints);
            switch (_method)
            {
                case CalculationMethod.TIN:
                    break;
                case CalculationMethod.NormalMeshMethod:
                    elementCoordinateCompute.InterpolationTech = _interpolationMethod;
                    elementCoordinateCompute.GridStep = _elementSize;
                    break;
                // Only the two methods set by the private constructors are handled; any other
                // value throws.
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return elementCoordinateCompute.GenerateTriangulation();
        }


        /// <summary>
        /// Generate new mesh based on the given point cloud
        /// </summary>
        /// <param name="parameter">Mesh generation parameter <see cref="TerrainGeneration"/></param>
        /// <param name="surveyPoints">Point cloud</param>
        /// <returns></returns>
        public ElementCoordinate3D Mesh(IEnumerable<Point3D> surveyPoints, TerrainGeneration parameter)
        {
            // Any meshing method other than TIN goes to the grid path.
            var mesher = parameter.MeshingMethod == MeshingMethod.TIN
                ? Tin(parameter.MaxSurveyPoint, parameter.UseAllSurveyorPoints)
                : Trn(parameter.MaxSurveyPoint,
                    parameter.InterpolationTechnique.GetLegacyString(),
                    parameter.MeshSize, parameter.UseAllSurveyorPoints);
            return mesher.Mesh(surveyPoints);
        }

        private readonly int _elementSize;
        private readonly InterpolationParams _interpolationMethod;
        private readonly int _maxPoints;
        private readonly bool _useAllSurveyorPoints;
        private readonly CalculationMethod _method;
    }
}
