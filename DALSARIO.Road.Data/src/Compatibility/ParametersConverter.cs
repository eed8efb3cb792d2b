/*
 * Fills a RoadParameters object that the caller supplies from an old Parameter, and returns that
 * same object. Convert works through the sections in order: project info, pavement, horizontal
 * design with curve widening, road width, superelevation, vertical limits, output settings, kerbs,
 * drains, earthworks and finally layers. For several sections it hands off to the dedicated
 * converters. Each step writes into nested objects of res, so those objects must already exist
 * before the call. ConvertLayers uses one LayerConverter to map the old colour, detail and EW3D
 * layers onto the new input and output layer slots, and some single old layers feed several new
 * slots.
 */
using System.Linq;
using DALSARIO.MiTS.Common.Data.Compatibility;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Parameters.Design;
using DALSARIO.Road.Data.Parameters.Layers;
using DALSARIO.Road.Data.Parameters.Output;
using DALSARIO.Parameters;
using static DALSARIO.Parameters.Road.ParaRoad;
using OldEW3D = DALSARIO.Parameters;
using DALSARIO.Parameters.Road;
using RoadParameters = DALSARIO.Road.Data.Parameters;

namespace DALSARIO.Road.Data.Compatibility
{
    using Parameter = DALSARIO.Parameters.Parameter;
    public class ParametersConverter
    {
        /// <summary>
        /// Changes res in place and returns the same instance; it does not build a new
        /// RoadParameters.
        /// </summary>
        public RoadParameters.RoadParameters Convert(
            Parameter old, RoadParameters.RoadParameters res)
        {
            // General
            new ProjectInfoConverter().Convert((ParaGeneral)old.General, res.ProjectInfo, res.Backup);

            // Pavement
            res.Platform.CarriagewayThickness= old.RoadDesign.CWThickness/1000;
            // Both pavement thicknesses are divided by 1000 on the way in, while the slopes and
            // widths below are copied unscaled.
            res.Platform.ShoulderThickness= old.RoadDesign.ShoulderThickness/1000;

            res.Platform.CurveApproximation=old.RoadDesign.CurveApproximation;
            res.Platform.VerticalCurveApproximation=old.RoadDesign.VerticalCurveApproximation;
            
            // Design
             // Alignment label format
             res.General.AlignmentLabelFormat=(RoadParameters.AlignmentLabelFormat)old.RoadDesign.AlignmentLabelFormat;

            // Horizontal Design
            res.General.ChainageInterval=old.RoadDesign.ChainageInterval;
            res.General.MinPointSpacing=old.RoadDesign.MinimumPointSpacing;
            res.Design.Horizontal.RunoffOnTangent=old.RoadDesign.RunoffLengthRatio;
            // This enum cast works by numeric value, not by name, so it relies on the old and new
            // enums listing matching members at the same values.
            res.Design.Horizontal.SpiralRunoffCalculation=(SpiralRunoffCalculation)old.RoadDesign.SpiralCalculation;

            // The old widening data is written only into the table named CurveWideningDataAASTHO.
            ConvertCurveWideningData(
                old.RoadDesign.CurveWideningData,
                res.Design.RoadWidth.CurveWideningsData.CurveWideningDataAASTHO);

            // Road Width
            res.Design.RoadWidth.DefaultCrossSlope  =old.RoadDesign.DefaultCrossfallRate;
            // The road-width defaults copy across one to one, apart from the renamed fields such
            // as VergeSlope to DefaultVergeSlope.
            res.Design.RoadWidth.DefaultRoadWidth  =old.RoadDesign.DefaultRoadWidth;
            res.Design.RoadWidth.DefaultShoulderSlope  =old.RoadDesign.DefaultShoulderCrossSlope;
            res.Design.RoadWidth.DefaultVergeSlope=old.RoadDesign.VergeSlope;
            res.Design.RoadWidth.IsVergeSlopeIndependentShoulder=old.RoadDesign.VergeSlopeIndependentShoulder;

            // Superelevation
            res.Design.Superelevation.AdjustmentFactors.Data = old.RoadDesign.AdjustmentFactors
                .ToDictionary(kv => kv.Key , kv=> (double) kv.Value) ;
            // Both superelevation tables are rebuilt as new dictionaries with their values
            // converted to double, replacing whatever Data held before.
            res.Design.Superelevation.MaxRelativeGradients.Data = old.RoadDesign.MaxRelativeGradients
                .ToDictionary(kv => kv.Key , kv=> (double) kv.Value) ;

            // The shoulder superelevation types are also cast by numeric value between two
            // different enums.
            res.Design.Superelevation.HighSideSupereType=(Entities.Superelevation.ShoulderSuperelevationType)old.RoadDesign.HighSideShouldSuperE;
            res.Design.Superelevation.LowSideSupereType=(Entities.Superelevation.ShoulderSuperelevationType)old.RoadDesign.LowSideShouldSuperE;
            res.Design.Superelevation.MaxRollover=old.RoadDesign.MaximumRollover;
            // The ratio maxima are copied without scaling, unlike the thicknesses above.
            res.Design.Superelevation.MaxSupereRural=old.RoadDesign.MaximumSuperElevationRateRural_Ratio;
            res.Design.Superelevation.MaxSupereUrban=old.RoadDesign.MaximumSuperElevationRateUrban_Ratio;
            res.Design.Superelevation.SuperETable=old.RoadDesign.SuperETableStandards;

            // Vertical Design
            res.Design.Vertical.MaxGradient=old.RoadDesign.MaximumGrade;
            res.Design.Vertical.MinGradient=old.RoadDesign.MinimumGrade;


            //Standards
            new OutputParamsConverter().Convert(old, 
                res.Output);
            
            // RunOutCalculation is always set to AutoCalculate; nothing in the old parameters is
            // read for it.
            res.Design.Horizontal.RunOutCalculation= RunOutCalculationMethod.AutoCalculate;
            // Only V2 is kept as it is. Every other old standard becomes V1.
            res.Design.DesignStandards=old.RoadDesign.DesignStandards== StandardType.V2 ? 
                RoadParameters.Design.DesignParams.StandardType.V2:
                RoadParameters.Design.DesignParams.StandardType.V1;




            // Road Element Types

            // Kerb
            new KerbTypesConverter().ConvertKerbs(res.Design.Kerbs, old);
            

            // Drain
            new DrainTypesConverter().ConvertDrains(res.Design.Drains, old);
            

            // EW3D Parameter
            new DALSARIO.EW3D.Data.Compatibility.ParametersConverter().Convert(old,
                res.EarthWorks);
            
            // === Layers ===
            ConvertLayers(old, res);

            // Returning res lets callers chain the call, but they already hold the same object.
            return res;
        }

        /// <summary>
        /// Copies the minimum widening and both widening tables. A table nested by key is flattened
        /// into one SetValue call per leaf value, with each key cast to double.
        /// </summary>
        private void ConvertCurveWideningData(DALSARIO.Parameters.Road.CurveWideningData old,
            DALSARIO.Road.Data.Entities.CurveWidening.CurveWideningData res)
        {
            res.MinimumWidening = old.MinimumWidening;

            // Nesting is radius, then tangent length, then width. For example, a leaf value v
            // under 100, 50 and 3 becomes SetValue(100, 50, 3, v). Cells the old table lacks are
            // not touched here.
            foreach(var pair in old.DataTable.GetRawData())
            {
                var radius = (double) pair.Key;
                foreach(var pair2 in pair.Value)
                {
                    var tangentLength = (double) pair2.Key;

                    foreach(var pair3 in pair2.Value)
                    {
                        var width = (double) pair3.Key;
                        res.DataTable.SetValue(radius, tangentLength, width, pair3.Value);
                    }
                }
            }

            // The adjustment table nests by vehicle and then width, with one SetValue call per
            // width entry.
            foreach(var pair in old.AdjustmentTable.GetRawData())
            {
                // Each old vehicle is written under the new vehicle of the same name; the old B12m
                // bus has none and is skipped.
                if (!System.Enum.TryParse(pair.Key.ToString(), out Entities.CurveWidening.VehicleType type)) continue;
                foreach(var pair2 in pair.Value)
                {
                    var width = (double) pair2.Key;

                    res.AdjustmentTable.SetValue(type, width, pair2.Value);
                }
            }
        }

        /// <summary>
        /// A single LayerConverter handles every layer. Each old layer is looked up by its enum key
        /// and copied into the new slot named beside it.
        /// </summary>
        private static void ConvertLayers(Parameter old, RoadParameters.RoadParameters res)
        {
            var converter = new LayerConverter();


            // === Input Layers ===
            var inputLayers = res.InputLayers;

            // Horizontal
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.Boundary], inputLayers.Boundary);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.Chainage], inputLayers.Horizontal.Chainage);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.CutSection], inputLayers.CutSection);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.HorzCurve], inputLayers.Horizontal.Curve);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.HorzLine], inputLayers.Horizontal.Line);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.HorzPoint], inputLayers.Horizontal.Point);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.HorzSlope], inputLayers.Horizontal.Slope);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.Junction], inputLayers.Horizontal.Junction);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.RWCarriageway], inputLayers.Horizontal.RoadWidth.Carriageway);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.RWDrainReserve], inputLayers.Horizontal.RoadWidth.DrainReserve);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.RWFillVerge], inputLayers.Horizontal.RoadWidth.FillVerge);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.RWInput], inputLayers.Horizontal.Input);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.RWMedian], inputLayers.Horizontal.RoadWidth.Median);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.RWMisc], inputLayers.Horizontal.RoadWidth.Misc);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.RWShoulder], inputLayers.Horizontal.RoadWidth.Shoulder);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.Selection], inputLayers.Selection);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.SurveyorPoint], inputLayers.SurveyorPoint);

            // Vertical
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.VertChainage], inputLayers.Vertical.Chainage);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.VertCurve], inputLayers.Vertical.Curve);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.VertLine], inputLayers.Vertical.Line);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.VertPoint], inputLayers.Vertical.Point);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.VertScale], inputLayers.Vertical.Scale);

            // RoadColorLayers is also indexed with the survey enum for the three contour layers.
            converter.Convert(old.RoadColorLayers[DALSARIO.Parameters.EW3D.SurveyColorLayerEnum.ContourMajor], inputLayers.MajorContour);
            converter.Convert(old.RoadColorLayers[DALSARIO.Parameters.EW3D.SurveyColorLayerEnum.ContourMinor], inputLayers.MinorContour);
            converter.Convert(old.RoadColorLayers[DALSARIO.Parameters.EW3D.SurveyColorLayerEnum.ContourText], inputLayers.ContourText);


            // === Output Layers ===

            // Horizontal - Plan

            var horzPlan = res.Output.Horizontal.PlanLayers;
            // Plan output mixes the old detail text and line layers with the same colour layers
            // used for the input layers above, so plan Slope and the road-width slots match their
            // input counterparts.
            converter.Convert(
                old.RoadDetailLayers.TextLayers[TextLayerEnum.Chainage], horzPlan.Chainage);
            converter.Convert(
                old.RoadDetailLayers.LineLayers[LineLayerEnum.RoadCurve], horzPlan.Curve);
            converter.Convert(
                old.RoadColorLayers[ColorLayerEnum.HorzSlope], horzPlan.Slope);
            converter.Convert(
                old.RoadDetailLayers.TextLayers[TextLayerEnum.Junction], horzPlan.Junction);

            converter.Convert(
                old.RoadColorLayers[ColorLayerEnum.RWCarriageway], horzPlan.RoadWidth.Carriageway);
            converter.Convert(
                old.RoadColorLayers[ColorLayerEnum.RWDrainReserve], horzPlan.RoadWidth.DrainReserve);
            converter.Convert(
                old.RoadColorLayers[ColorLayerEnum.RWFillVerge], horzPlan.RoadWidth.FillVerge);
            converter.Convert(
                old.RoadColorLayers[ColorLayerEnum.RWMedian], horzPlan.RoadWidth.Median);
            converter.Convert(
                old.RoadColorLayers[ColorLayerEnum.RWMisc], horzPlan.RoadWidth.Misc);
            converter.Convert(
                old.RoadColorLayers[ColorLayerEnum.RWShoulder], horzPlan.RoadWidth.Shoulder);
            converter.Convert(
                old.RoadDetailLayers.TextLayers[TextLayerEnum.Label], horzPlan.Label);
            converter.Convert(
                old.RoadDetailLayers.TextLayers[TextLayerEnum.Width], horzPlan.Width);
            converter.Convert(
                old.RoadDetailLayers.LineLayers[LineLayerEnum.SuperElevation], horzPlan.SuperEAnnotation);
             converter.Convert(
                old.RoadDetailLayers.LineLayers[LineLayerEnum.Centreline], horzPlan.CentreLine);
           
           // Horizontal - Outline
            var horzOutline = res.Output.Horizontal.OutlineLayers;
           // In the outline, the old RoadCurve line layer fills Curve, Line and Point, and the
           // Junction text layer fills both Junction and JunctionChainage.
           converter.Convert(
                old.RoadDetailLayers.TextLayers[TextLayerEnum.Chainage], horzOutline.Chainage);
             converter.Convert(
                old.RoadDetailLayers.LineLayers[LineLayerEnum.RoadCurve], horzOutline.Curve);
            converter.Convert(
                old.RoadDetailLayers.LineLayers[LineLayerEnum.RoadCurve],
                 horzOutline.Line);
            converter.Convert(
                old.RoadDetailLayers.LineLayers[LineLayerEnum.RoadCurve],
                 horzOutline.Point);
            converter.Convert(
                old.RoadDetailLayers.TextLayers[TextLayerEnum.Junction],
                 horzOutline.Junction);
            converter.Convert(
                old.RoadDetailLayers.TextLayers[TextLayerEnum.Junction],
                 horzOutline.JunctionChainage);
            converter.Convert(
                old.RoadDetailLayers.TextLayers[TextLayerEnum.Label],
                 horzOutline.Label);
            converter.Convert(
                old.RoadDetailLayers.TextLayers[TextLayerEnum.TableText],
                 horzOutline.TableText);
            converter.Convert(
                old.RoadDetailLayers.LineLayers[LineLayerEnum.Table],
                 horzOutline.Table);
            converter.Convert(
                old.RoadDetailLayers.LineLayers[LineLayerEnum.LineConnect],
                 horzOutline.LineConnect);

            //Horizontal - Cross Section
            var crossSection = res.Output.CrossSection.Layers;
            // The cross-section output layers come from the EW3D detail settings, not from the
            // road detail layers.
            converter.Convert(
                old.EW3DDetail.TextLayers[DALSARIO.Parameters.EW3D.TextLayerEnum.Cut], crossSection.Cut);
            converter.Convert(
                old.EW3DDetail.TextLayers[DALSARIO.Parameters.EW3D.TextLayerEnum.Fill], crossSection.Fill);
            converter.Convert(
                old.EW3DDetail.TextLayers[DALSARIO.Parameters.EW3D.TextLayerEnum.TopSoil], crossSection.TopSoil);
            converter.Convert(
                old.EW3DDetail.TextLayers[DALSARIO.Parameters.EW3D.TextLayerEnum.Dimension], crossSection.Dimension);
            // crossSection.Dimension receives the text layer first and then this line layer; where
            // both calls set the same property, this second call wins.
            converter.Convert(
                old.EW3DDetail.LineLayers[DALSARIO.Parameters.EW3D.LineLayerEnum.Dimension], crossSection.Dimension);
            converter.Convert(
                old.EW3DDetail.LineLayers[DALSARIO.Parameters.EW3D.LineLayerEnum.Kerb], crossSection.Kerb);


            // Cut/fill layers
            var cutfill = res.Output.CutFill;
            // The cast gives each cut/fill contour entry the static type DetailLayer, and that
            // decides which Convert overload runs.
            converter.Convert((OldEW3D.DetailLayer)old.EW3DDetail.DetailCutFillContourLayers
                [DALSARIO.Parameters.EW3D.CutFillContourLayers.Cut],
                 cutfill.Cut);
            converter.Convert((OldEW3D.DetailLayer)old.EW3DDetail.DetailCutFillContourLayers
                [DALSARIO.Parameters.EW3D.CutFillContourLayers.Fill],
                 cutfill.Fill);
            converter.Convert((OldEW3D.DetailLayer)old.EW3DDetail.DetailCutFillContourLayers
                [DALSARIO.Parameters.EW3D.CutFillContourLayers.Platform],
                 cutfill.Platform);
            converter.Convert((OldEW3D.DetailLayer)old.EW3DDetail.DetailCutFillContourLayers
                [DALSARIO.Parameters.EW3D.CutFillContourLayers.Boundary],
                 cutfill.Boundary);
            converter.Convert((OldEW3D.DetailLayer)old.EW3DDetail.DetailCutFillContourLayers
                [DALSARIO.Parameters.EW3D.CutFillContourLayers.CutAreaBoundaryLine],
                 cutfill.CutAreaBoundaries);
            converter.Convert((OldEW3D.DetailLayer)old.EW3DDetail.DetailCutFillContourLayers
                [DALSARIO.Parameters.EW3D.CutFillContourLayers.FillAreaBoundaryLine],
                 cutfill.FillAreaBoundaries);
        }
    }
}
