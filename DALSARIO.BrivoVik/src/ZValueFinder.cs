/*
 * Builds a terrain surface from surveyor points using an analysis's meshing and interpolation
 * settings, and answers elevation queries against it. Init records the mesh method and
 * interpolation parameters only after ConstructTerrain succeeds. HasSimilarSetting compares an
 * analysis against those recorded values to tell whether the current surface matches its settings.
 * The FindZ methods return 0 or null when there is no surface or when a query throws.
 */
using DALSARIO.EW3D.EWEngine.Calc;
using static DALSARIO.EW3D.EWEngine.Calc.ZoneCutFill;
using DALSARIO.EW3D.EWEngine.Interpolation;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.BrivoVik
{
    public sealed class ZValueFinder
    {
        InterpolationParams? _currentTechnique;
        MeshingMethod? _currentMeshMethod;

        public IZOnPlane ZPlane { get; private set; }

        public bool HasSimilarSetting(Analysis analysis)
        {
            // Returns false until an Init has succeeded at least once.
            if (!_currentMeshMethod.HasValue || !_currentTechnique.HasValue)
                return false;

            return analysis.MeshMethod == _currentMeshMethod && new InterpolationParams(analysis.EngineType, analysis.GetInterpolationTechnique()).Equals(_currentTechnique);
        }

        public void Init(List<SurveyorPoint> lsSurveyor, Analysis analysis)
        {
            Analysis ewSett = analysis;

            var triangulationMethod = ewSett.MeshMethod == MeshingMethod.TIN ? CalculationMethod.TIN : CalculationMethod.NormalMeshMethod;
            var interpTechnique = new InterpolationParams(ewSett.EngineType, ewSett.GetInterpolationTechnique());

            ZPlane = new ZOnPlaneMesh(lsSurveyor.Select(surv => surv.Point3D).ToList(), triangulationMethod)
            {
                GridStep = ewSett.CutFillMethod == CutFillMethod.New ? ewSett.MeshElementSize : 50,
                InterpolationTech = interpTechnique,
                MaxSurveyorPoints = ewSett.MaxSurveyorPoints
            };

            // ZPlane is already replaced before this block. If construction throws, the error is
            // logged, ZPlane keeps the new object, and the recorded settings keep their earlier
            // values.
            try
            {
                ZPlane.ConstructTerrain();
                _currentMeshMethod = ewSett.MeshMethod;
                _currentTechnique = interpTechnique;
            }
            catch (Exception ex)
            {
                new Utilities.Logs.ErrorLogger(ex);
            }
        }

        public double FindZ(PointD pt)
        {
            // A result of 0 here cannot be told apart from a real elevation of 0.
            if (ZPlane == null)
                return 0;

            try
            {
                return ZPlane.FindZ(pt);
            }
            catch
            {
                return 0;
            }
        }


        public List<double> FindZ(List<PointD> pts)
        {
            if (ZPlane == null)
                return null;

            try
            {
                // If any single point throws, the whole call returns null rather than a partial
                // list.
                return pts.Select(x => ZPlane.FindZ(x)).ToList();
            }
            catch
            {
                return null;
            }
        }
    }
}
