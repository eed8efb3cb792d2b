/*
 * Thins a survey point cloud and builds a single terrain element from it, either as a gridded mesh
 * or as a Delaunay triangulation. A grid size taken from the cloud's XY extent drives both the
 * clustering and the Delaunay step. InterpolationTech and GridStep are used only on the mesh path
 * and should be set before GenerateTriangulation is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using static DALSARIO.EW3D.EWEngine.Calc.ZoneCutFill;
using DALSARIO.EW3D.EWEngine.Interpolation;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.Controller
{
	public class ElementCoordinateCompute
	{
		/// <summary>
		/// Passed to the clustering step, where it decides how the cloud is reduced.
		/// </summary>
		private readonly bool _useAllSurveyorPoint;
		public CalculationMethod CalMethod { get; private set; }
		public double MaxSurveyorPoints { get; set; }
		public InterpolationParams InterpolationTech { get; set; }
		public int GridStep { get; set; }
		public List<Point3D> SurveyorPoints { get; }
		public ElementCoordinateCompute(List<Point3D> surveyorPoints, CalculationMethod calculationMethod, int maxSurveyorPoint, bool useAllSurveyorPoint)
		{
			_useAllSurveyorPoint = useAllSurveyorPoint;
			MaxSurveyorPoints = maxSurveyorPoint;
			SurveyorPoints = surveyorPoints;
			CalMethod = calculationMethod;
		}
		/// <summary>
		/// Returns the side of a square cell such that MaxSurveyorPoints cells cover the points' XY
		/// bounding box, e.g. a 100 by 40 extent with 1000 points gives sqrt(4000/1000) = 2; Min
		/// and Max throw on an empty list.
		/// </summary>
		public double GridSize()
		{
			var xMin = SurveyorPoints.Min(sp => sp.X);
			var yMin = SurveyorPoints.Min(sp => sp.Y);
			var xMax = SurveyorPoints.Max(sp => sp.X);
			var yMax = SurveyorPoints.Max(sp => sp.Y);
			return System.Math.Sqrt(((xMax - xMin) * (yMax - yMin)) / MaxSurveyorPoints);

		}
		private ElementCoordinate3D NormalMeshMethodElement3D(List<Point3D> usedSurveyorPts)
		{
			// The generator gets no platforms, and only its first generated surface is returned.
			return new EyeshotMeshTerrainGeneration(usedSurveyorPts, new List<IPlatform>(), InterpolationTech) { GridStep = GridStep }.GenSurface()[0];
		}
		public ElementCoordinate3D GenerateTriangulation()
		{
			// Both branches below use the reduced points, and GridSize is still measured on the
			// full cloud each time it is called.
			var reducedSurveyorPt =
					CGAPIInteropWrapper.ClusterPoints(SurveyorPoints,
						new ClusterPointData(_useAllSurveyorPoint, GridSize()));
			if (CalMethod == CalculationMethod.NormalMeshMethod)
				return NormalMeshMethodElement3D(reducedSurveyorPt);
			return CGAPIInteropWrapper.DelaunayTriangulation(reducedSurveyorPt, GridSize());
		}
	}
}
