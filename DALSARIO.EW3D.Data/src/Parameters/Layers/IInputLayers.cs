/*
 * Extends the common input layer set with one read-only ILayer per entity kind: platform variants,
 * fixed heights, boundary, contours and their text, string and cut-section lines, surveyor points,
 * grid, areas, GPS and boreholes.
 */
using DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.EW3D.Data.Parameters.Layers
{
    /// <summary>
    /// The base is named with its namespace because it shares the name IInputLayers with this
    /// interface.
    /// </summary>
    public interface IInputLayers : MiTS.Common.Data.Parameters.IInputLayers
    {
        ILayer Platform { get; }

        ILayer IntermediatePlatform { get; }

        ILayer EffectivePlatform { get; }

        ILayer PlatformFill { get; }

        ILayer PondPlatform { get; }

        ILayer FixHeight { get; }

        ILayer FixHeightFill { get; }

        ILayer Boundary { get; }

        ILayer MajorContour { get; }

        ILayer MinorContour { get; }

        ILayer ContourText { get; }

        ILayer StringLine { get; }

        ILayer CutSection { get; }

        ILayer CutSectionMasterString { get; }

        ILayer SurveyorPoint { get; }

        ILayer Grid { get; }

        ILayer AreaElement { get; }

        ILayer EndArea { get; }

        ILayer GPS { get; }

        ILayer BoreHole { get; }
    }
}
