/*
 * Defines the project contract: survey-point and general project members, property-change
 * notification, and read-only access to platforms, surfaces, end-area data, parameters, results
 * and related project data.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.GMaps;
using DALSARIO.EW3D.Data.Operation;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.MiTS.Common.Data;
using System;

namespace DALSARIO.EW3D.Data
{
    /// <summary>
    /// Project contract used by the change monitors. Results is the object whose outputs they
    /// clear.
    /// </summary>
    public interface IEW3DProject : ISurveyPointsProject, IProject, System.ComponentModel.INotifyPropertyChanged
    {
        ProjectResult Results { get; }
        /// <summary>
        /// PlatformsChangedMonitor listens to this collection and to its platform property events.
        /// </summary>
        PlatformCollection Platforms { get; }
        BoundaryCollection Boundaries { get; }
        EffectivePlatformCollection EffectivePlatforms { get; }
        GEarthImageData GearthImage { get; }
        Soils SoilInfo { get; }
        CutLinesHolder CutLinesHolder { get; }
        EW3DParameters Parameters { get; }
        /// <summary>
        /// The change monitors compare survey-point names against BaseSurface and ComparisonSurface
        /// here.
        /// </summary>
        AnalysisSurfaceProvider Surfaces { get; }
        Volume.GridSystem Grid { get; } 
        EndAreaData EndAreaData { get; }
        DisplaySettings DisplaySettings { get; }

        [Obsolete("Not yet in used; will be in used later when we have multi stage analysis")]
        IntermediatePlatformCollection IntermediatePlatforms { get; }
    }
}
