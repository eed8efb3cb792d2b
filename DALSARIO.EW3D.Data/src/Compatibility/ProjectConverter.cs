/*
 * Builds an EW3DParameters object from an old project. ParametersConverter fills the base settings
 * first. Boundaries, platforms, report data, cut lines, volumes and surveyor points are then
 * copied from the project's own lists.
 */
using DALSARIO.EW3D.Data.Output;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWReport;
using DALSARIO.MiTS.Common.Data.Compatibility;
using DALSARIO.Parameters;
using System.Collections.Generic;
using System.Linq;
using ProjectConverterBase = DALSARIO.MiTS.Common.Data.Compatibility.ProjectConverterBase;

namespace DALSARIO.EW3D.Data.Compatibility
{
    public partial class ProjectConverter: ProjectConverterBase
    {
        public EW3DParameters ConvertToParameters(Project project)
        {
            // The old project holds the shared old parameter set, and its bank factors are reused
            // below for the boundaries.
            var mits1Parameter = project.Parameter;

            var result = new EW3DParameters();
            new ParametersConverter().Convert(mits1Parameter, result);

            var boundaryConverter = new BoundaryConverter();
            // Every boundary is converted using the same shrink and swell factors from the old
            // bank factors.
            result.Input.Boundaries = project.DesignBoundaries.List.Select(b => boundaryConverter.Convert(b,
                mits1Parameter.EW3DBankFactor.SoilShrinkFactor,
                mits1Parameter.EW3DBankFactor.SoilSwellFactor)).ToList();
            // Platforms imported from a road are skipped, and so are platforms with no 3D points.
            result.PlatformDesign.Platforms = project.DesignPlatforms.List.Where(plat => !plat.ImportFromRoad && plat.Points3D.Count > 0).Select(PlatformConverter.Convert).ToList();
            // A report data object of any type other than EngineData throws InvalidCastException
            // here.
            result.EngineData = (EngineData?)project.Report.ReportData;
            // Null cut sections are dropped.
            result.Input.CutLines = project.CutSections.List.Where(r => r != null).ToList();
            result.Input.CutFillInformation.CutFillVolumes = project.VolumeResults.GetVolumeList();
            // The point lists from every database entry are flattened into one list, in the order
            // the dictionary yields them.
            result.Input.SurveyorPoints = project.SurveyorPointsDatabase.Database.Values.Select(points => points.List).SelectMany(p => p).ToList();
            return result;
        }
    }
}
