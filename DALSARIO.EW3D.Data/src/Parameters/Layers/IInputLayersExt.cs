/*
 * Helpers over IInputLayers. GetAllLayers yields the layers one property at a time in a fixed
 * order. GetPondPlatformLayer returns the PondPlatform layer directly.
 */
using DALSARIO.MiTS.Common.Data.Layers;
using System.Collections.Generic;
using DALSARIO.Parameters.EW3D;

namespace DALSARIO.EW3D.Data.Parameters.Layers
{
    public static class IInputLayersExt
    {
        /// <summary>
        /// Lazy: each enumeration reads the properties again, so it reflects the current layer
        /// instances, and a null property is yielded as null.
        /// </summary>
        public static IEnumerable<ILayer> GetAllLayers(this IInputLayers layers)
        {
            yield return layers.SurveyorPoint;
            yield return layers.IntermediatePlatform;
            yield return layers.Platform;
            yield return layers.PlatformFill;
            yield return layers.EffectivePlatform;
            yield return layers.PondPlatform;
            yield return layers.FixHeight;
            yield return layers.FixHeightFill;
            yield return layers.Boundary;
            yield return layers.MajorContour;
            yield return layers.MinorContour;
            yield return layers.ContourText;
            yield return layers.StringLine;
            yield return layers.CutSection;
            yield return layers.CutSectionMasterString;
            yield return layers.Selection;
            yield return layers.Grid;
            yield return layers.AreaElement;
            yield return layers.EndArea;
            yield return layers.GPS;
            yield return layers.BoreHole;
        }

        public static ILayer GetPondPlatformLayer(this IInputLayers layers) => layers.PondPlatform;

    }
}
