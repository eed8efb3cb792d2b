/*
 * Copies an old parameter set into the newer EW3DParameters model, and turns new gradient
 * categories back into the old form. Convert fills an existing target in place, section by
 * section: project info, slopes, top-soil choice, input layers, material factors, model limits,
 * output layers, cut-section settings, terrain generation, gradient categories and retaining
 * structures. One LayerConverter instance does most layer copies. The private static Convert
 * overload is passed to it as the callback for contour layers. Collections in the target are
 * cleared before they are refilled, so earlier content is replaced rather than merged.
 */
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.EW3D.Data.Parameters.Design;
using DALSARIO.EW3D.Data.Parameters.Layers;
using DALSARIO.EW3D.Data.Parameters.Output;
using DALSARIO.EW3D.Data.Volume;
using DALSARIO.EW3D.EWReport;
using DALSARIO.MiTS.Common.Data.Layers;
using DALSARIO.Parameters;
using DALSARIO.Parameters.Detailing;
using DALSARIO.Parameters.EW3D;
using System.Collections.ObjectModel;
using DALSARIO.Utilities;
using PointD = DALSARIO.Geometry.PointD;
using System.Drawing;

namespace DALSARIO.EW3D.Data.Compatibility
{
    using GradientCategories = DALSARIO.EW3D.Data.Parameters.Output.GradientCategories;
    public class ParametersConverter
    {
        /// <summary>
        /// Builds one old category with an empty name. Each new category becomes a profile that
        /// keeps its gradient range, stores its name as Comment and has its colour converted to a
        /// System.Drawing colour. An empty input gives an empty category.
        /// </summary>
        public static DALSARIO.Parameters.EW3D.GradientCategory ConvertCategories(ObservableCollection<EW3D.Data.Parameters.Output.GradientCategory> gradientCategories)
        {
            var gradCats = new DALSARIO.Parameters.EW3D.GradientCategory("");
            foreach (var cat in gradientCategories)
            {
                var gCat = new DALSARIO.Parameters.EW3D.GradientProfile(cat.FromGradient, cat.ToGradient)
                {
                    Color = ColorConversion.ToSystemColor(cat.Color),
                    Comment = cat.Name
                };
                gradCats.Add(gCat);
            };
            return gradCats;
        }

        /// <summary>
        /// The target and its sub-objects must already exist, because every step writes into them.
        /// If a step throws, the steps before it have already been written.
        /// </summary>
        public void Convert(DALSARIO.Parameters.Parameter old, EW3DParameters res)
        {
            // General is cast to ParaGeneral, so any other runtime type throws
            // InvalidCastException here. ProjectInfo and Backup are both filled from it.
            new DALSARIO.MiTS.Common.Data.Compatibility.ProjectInfoConverter().Convert((DALSARIO.Parameters.ParaGeneral)old.General, res.ProjectInfo, res.Backup);
            var layerConverter = new DALSARIO.MiTS.Common.Data.Compatibility.LayerConverter();
            new TypicalSlopeConverter().Convert(old.EW3DAnalysis, old.EW3DTypicalSlope, res.Slope);
            // Only Original maps to Original; every other old value becomes CustomTopSoil.
            res.CutFillVolume.TopSoilRemovalArea = old.EW3DAnalysis.OglArea == DALSARIO.Parameters.EW3D.OglArea.Original ? Parameters.TopSoilRemovalArea.Original : Parameters.TopSoilRemovalArea.CustomTopSoil;
            // The old pixel size is reused as the input tolerance.
            res.Input.Tolerance = old.EW3DAnalysis.PixelSize;
            InputLayers input = res.Input.Layers;

            // Ten input layers are copied one by one from the keyed old colour layers. The
            // FixHeightPlatform keys feed the FixHeight layers, and a new input layer needs its
            // own line here.
            layerConverter.Convert(old.EW3DColorLayers[DALSARIO.Parameters.EW3D.ColorLayerEnum.AreaElement], input.AreaElement);
            layerConverter.Convert(old.EW3DColorLayers[DALSARIO.Parameters.EW3D.ColorLayerEnum.Boundary], input.Boundary);
            layerConverter.Convert(old.EW3DColorLayers[DALSARIO.Parameters.EW3D.ColorLayerEnum.CutSection], input.CutSection);
            layerConverter.Convert(old.EW3DColorLayers[DALSARIO.Parameters.EW3D.ColorLayerEnum.Grid], input.Grid);
            layerConverter.Convert(old.EW3DColorLayers[DALSARIO.Parameters.EW3D.ColorLayerEnum.Platform], input.Platform);
            layerConverter.Convert(old.EW3DColorLayers[DALSARIO.Parameters.EW3D.ColorLayerEnum.PlatformFill], input.PlatformFill);
            layerConverter.Convert(old.EW3DColorLayers[DALSARIO.Parameters.EW3D.ColorLayerEnum.FixHeightPlatform], input.FixHeight);
            layerConverter.Convert(old.EW3DColorLayers[DALSARIO.Parameters.EW3D.ColorLayerEnum.FixHeightPlatformFill], input.FixHeightFill);
            layerConverter.Convert(old.EW3DColorLayers[DALSARIO.Parameters.EW3D.ColorLayerEnum.Selection], input.Selection);
            layerConverter.Convert(old.EW3DColorLayers[DALSARIO.Parameters.EW3D.ColorLayerEnum.SurveyorPoint], input.SurveyorPoint);

            res.Material.SoilShrinkFactor = old.EW3DBankFactor.SoilShrinkFactor;
            res.Material.SoilSwellFactor = old.EW3DBankFactor.SoilSwellFactor;
            res.Output.DecimalPlaces = (uint)old.EW3DDetail.DisplayDecimalPlaces;
            Model model = res.Model;
            model.ContourInterval = old.EW3DAnalysis.ContourInterval;
            model.MaximumZLevel = old.EW3DAnalysis.MaximumZLevel;
            model.MinimumZLevel = old.EW3DAnalysis.MinimumZLevel;
            res.Output.SlopeSymbolType = old.EW3DDetail.SlopePattern;
            Parameters.Layers.CutFillContourLayers cutFillContourLayers = res.Output.CutFillLayers;
            // The generic overload is given the private static Convert below as the per-layer
            // callback for contour layers.
            layerConverter.Convert<DALSARIO.Parameters.EW3D.CutFillContourLayers, DetailCutFillContour>(old.EW3DDetail.DetailCutFillContourLayers, cutFillContourLayers, Convert);
            CutSectionParams cutSection = res.Output.CutSection;
            cutSection.Datum.DatumLevel = old.EW3DDetail.DatumLevel;
            cutSection.Datum.AutoDatum = old.EW3DDetail.AutoDatum;
            // ValueDisplay becomes the cut-section decimal places, and SplitLevel below becomes
            // OffsetDistance.
            cutSection.DecimalPlaces = (uint)old.EW3DDetail.ValueDisplay;
            cutSection.HorizontalScale = old.EW3DDetail.HorizontalScale;
            cutSection.VerticalScale = old.EW3DDetail.VerticalScale;
            cutSection.OffsetDistance = old.EW3DDetail.SplitLevel;
            // The old label order replaces whatever order the target held.
            ConvertTableLabelOrder(old.EW3DDetail.CutSectionLabelOrder, cutSection.CutSectionLabelOrder);
            CutSectionLayers cutSectionLayers = res.Output.CutSectionLayers;
            layerConverter.Convert(old.EW3DDetail.LineLayers, old.EW3DDetail.TextLayers, old.EW3DDetail.DetailSolidLayers, cutSectionLayers);
            // The old maximum allowed gradient becomes the platform gradient percentage.
            res.PlatformModelling.GradientPercentage = old.EW3DAnalysis.MaxGradientAllowed;
            TerrainGeneration terrain = res.Terrain;
            terrain.MeshingMethod = TerrainMeshingMethod(old.EW3DAnalysis);
            terrain.InterpolationTechnique = ConvertInterpolationTechnique(old.EW3DAnalysis.InterpolationTechnique);
            terrain.MaxSurveyPoint = old.EW3DAnalysis.MaxSurveyorPoints;
            // The mesh size is stored as the square of the element size, truncated to int; for
            // example, 3 becomes 9.
            terrain.MeshSize = (int)System.Math.Pow(old.EW3DAnalysis.MeshElementSize, 2);
            GradientCategories categories = res.GradientCategories;
            // The categories are cleared so that only the old natural-slope profiles remain, in
            // their original order.
            categories.Clear();
            foreach (DALSARIO.Parameters.EW3D.GradientProfile profile in old.EW3DGradientCategories.NaturalSlope.Profiles)
            {
                categories.Add(
                    new EW3D.Data.Parameters.Output.GradientCategory(profile.DegreeFrom, profile.DegreeTo)
                    {
                        Name = profile.Comment,
                        Color = System.Windows.Media.Color.FromArgb(profile.Color.A, profile.Color.R, profile.Color.G, profile.Color.B)
                    });
            }
            // Retaining structures are replaced with a newly converted object, not merged into the
            // existing one.
            res.RetainingStructures = new RetainingStructuresConverter().Convert(old.EW3DRetainingStructures);
        }

        /// <summary>
        /// This wraps a fresh LayerConverter so it fits the callback shape the generic layer copy
        /// expects.
        /// </summary>
        private static void Convert(DALSARIO.Parameters.DetailCutFillContour contour, DALSARIO.MiTS.Common.Data.Layers.Layer target)
        {
            new DALSARIO.MiTS.Common.Data.Compatibility.LayerConverter().Convert(contour, target);
        }
        /// <summary>
        /// If the mesh method is Quadrilateral, the result is TIN. Otherwise, Qgis interpolation
        /// gives TRN and any other interpolation gives TIN.
        /// </summary>
        private static EW3D.Data.Parameters.Design.MeshingMethod TerrainMeshingMethod(DALSARIO.Parameters.EW3D.Analysis ew3DAnalysis)
        {
            return ew3DAnalysis.MeshMethod == DALSARIO.Parameters.EW3D.MeshingMethod.Quadrilateral ? Parameters.Design.MeshingMethod.TIN : ew3DAnalysis.InterpolationTechnique != DALSARIO.Parameters.EW3D.InterpolationTechnique.Qgis ? EW3D.Data.Parameters.Design.MeshingMethod.TIN : Parameters.Design.MeshingMethod.TRN;
        }

        /// <summary>
        /// Clears the target list, then adds the old labels in the same order.
        /// </summary>
        private void ConvertTableLabelOrder(System.Collections.Generic.List<CutSectionLabel> oldCutSectionLabel, ObservableCollection<DALSARIO.Parameters.EW3D.CutSectionLabel> newCutsectionLabel)
        {
            newCutsectionLabel.Clear();
            foreach (var cuttingLabel in oldCutSectionLabel)
            {
                newCutsectionLabel.Add(cuttingLabel);
            }
        }

        /// <summary>
        /// Qgis folds into Quadratic. Any value not listed throws NotSupportedException, which
        /// stops Convert after the meshing method has already been set.
        /// </summary>
        EW3D.Data.Parameters.Design.InterpolationTechnique ConvertInterpolationTechnique(DALSARIO.Parameters.EW3D.InterpolationTechnique old)
        {
            switch (old)
            {
                case DALSARIO.Parameters.EW3D.InterpolationTechnique.Linear:
                    return EW3D.Data.Parameters.Design.InterpolationTechnique.Linear;
                case DALSARIO.Parameters.EW3D.InterpolationTechnique.Nearest:
                    return EW3D.Data.Parameters.Design.InterpolationTechnique.Nearest;
                case DALSARIO.Parameters.EW3D.InterpolationTechnique.Quadratic:
                case DALSARIO.Parameters.EW3D.InterpolationTechnique.Qgis:
                    return EW3D.Data.Parameters.Design.InterpolationTechnique.Quadratic;
                default:
                    throw new System.NotSupportedException();
            }
        }
    }
}
