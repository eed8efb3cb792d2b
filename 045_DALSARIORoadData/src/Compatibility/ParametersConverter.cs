using System.Linq;
using DALSARIO.MiTS.Common.Data.Compatibility;
using DALSARIO.Road.Data.Entities.Horizontal;
using DALSARIO.Road.Data.Parameters.Design;
using DALSARIO.Road.Data.Parameters.Layers;
using DALSARIO.Road.Data.Parameters.Output;
using DALSARIO.Parameters;
using DALSARIO.Parameters.Road.ParaRoad;
using OldEW3D = DALSARIO.Parameters;
using DALSARIO.Parameters.Road;
using RoadParameters = DALSARIO.Road.Data.Parameters;

namespace DALSARIO.Road.Data.Compatibility
{
    /// <summary>
    /// Fills an existing RoadParameters instance from the old parameter set, section by section,
    /// and returns that same instance.
    /// </summary>
    public class ParametersConverter
    {
        /// <summary>
        /// res is changed in place and returned, so every nested object it holds must already
        /// exist.
        /// </summary>
        public RoadParameters.RoadParameters Convert(
            Parameter old, RoadParameters.RoadParameters res)
        {
            // General
            new ProjectInfoConverter().Convert(old.General, res.ProjectInfo, res.Backup);

            // Pavement
            res.Platform.CarriagewayThickness= old.RoadDesign.CWThickness/1000;
            // Both thicknesses are divided by 1000, e.g. an old value of 150 becomes 0.15. If the
            // old fields are integers, this is integer division and drops the fraction.
            res.Platform.ShoulderThickness= old.RoadDesign.ShoulderThickness/1000;

            res.Platform.CurveApproximation=old.RoadDesign.CurveApproximation;
            res.Platform.VerticalCurveApproximation=old.RoadDesign.VerticalCurveApproximation;
            
            // Design
             // Alignment label format
             res.General.AlignmentLabelFormat=old.RoadDesign.AlignmentLabelFormat;

            // Horizontal Design
            res.Design.DefaultChainageInterval=old.RoadDesign.ChainageInterval;
            res.Design.DefaultMinPointSpacing=old.RoadDesign.MinimumPointSpacing;
            res.Design.Horizontal.RunoffOnTangent=old.RoadDesign.RunoffLengthRatio;
            res.Design.Horizontal.SpiralRunoffCalculation=old.RoadDesign.SpiralCalculation;

            // Only the AASHTO widening table is filled from the old curve widening data.
            ConvertCurveWideningData(
                old.RoadDesign.CurveWideningData,
                res.Design.RoadWidth.CurveWideningsData.CurveWideningDataAASTHO);

            // Road Width
            res.Design.Offsets.DefaultCrossSlope  =old.RoadDesign.DefaultCrossfallRate;
            res.Design.Offsets.DefaultRoadWidth  =old.RoadDesign.DefaultRoadWidth;
            res.Design.Offsets.DefaultShoulderSlope  =old.RoadDesign.DefaultShoulderCrossSlope;
            res.Design.Offsets.DefaultVergeSlope=old.RoadDesign.VergeSlope;
            res.Design.Offsets.IsVergeSlopeIndependentShoulder=old.RoadDesign.VergeSlopeIndependentShoulder;

            // Superelevation
            res.Design.Superelevation.AdjustmentFactors.Data = old.RoadDesign.AdjustmentFactors
                .ToDictionary(kv => kv.Key , kv=> (double) kv.Value) ;
            // Each value is cast to double. If the old data has duplicate keys, ToDictionary
            // throws ArgumentException.
            res.Design.Superelevation.MaxRelativeGradients.Data = old.RoadDesign.MaxRelativeGradients
                .ToDictionary(kv => kv.Key , kv=> (double) kv.Value) ;

            res.Design.Superelevation.HighSideSupereType=old.RoadDesign.HighSideShouldSuperE;
            res.Design.Superelevation.LowSideSupereType=old.RoadDesign.LowSideShouldSuperE;
            res.Design.Superelevation.MaxRollover=old.RoadDesign.MaximumRollover;
            res.Design.Superelevation.MaxSupereRural=old.RoadDesign.MaximumSuperElevationRateRural_Ratio;
            res.Design.Superelevation.MaxSupereUrban=old.RoadDesign.MaximumSuperElevationRateUrban_Ratio;
            res.Design.Superelevation.SuperETable=old.RoadDesign.SuperETableStandards;

            // Vertical Design
            res.Design.Vertical.MaxGradient=old.RoadDesign.MaximumGrade;
            res.Design.Vertical.MinGradient=old.RoadDesign.MinimumGrade;


            //Standards
            new OutputParamsConverter().Convert(old, 
                res.Output);
            
            // The run-out method is always set to AutoCalculate, because the old format carries no
            // matching setting.
            res.Design.Horizontal.RunOutCalculation= RunOutCalculationMethod.AutoCalculate;
            // Only AASHTO is kept as it is. Every other old standard becomes JKR.
            res.Design.DesignStandards=old.RoadDesign.DesignStandards== StandardType.AASHTO ? 
                RoadParameters.Design.DesignParams.StandardType.AASHTO:
                RoadParameters.Design.DesignParams.StandardType.JKR;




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

            return res;
        }

        /// <summary>
        /// Copies the three-level widening table of radius, tangent length and width into the new
        /// table, with each key converted to double. Then it copies the adjustment table, keyed by
        /// vehicle type and width.
        /// </summary>
        private void ConvertCurveWideningData(DALSARIO.Parameters.Road.CurveWideningData old,
            DALSARIO.Road.Data.Entities.CurveWidening.CurveWideningData res)
        {
            res.MinimumWidening = old.MinimumWidening;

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

            foreach(var pair in old.AdjustmentTable.GetRawData())
            {
                // The key is cast to the old VehicleType enum before being written to the new
                // table.
                var type = (DALSARIO.Parameters.Road.CurveWideningData.VehicleType) pair.Key;
                foreach(var pair2 in pair.Value)
                {
                    var width = (double) pair2.Key;

                    res.AdjustmentTable.SetValue(type, width, pair2.Value);
                }
            }
        }

        /// <summary>
        /// Maps each old colour, text and line layer style onto its new input or output layer. A
        /// single old layer may feed several new layers.
        /// </summary>
        private static void ConvertLayers(Parameter old, RoadParameters.RoadParameters res)
        {
            var converter = new LayerConverter();


            // === Input Layers ===
            var inputLayers = res.InputLayers;

            // Horizontal
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.Boundary], inputLayers.Boundary);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.ChainageText], inputLayers.Horizontal.Chainage);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.CutText], inputLayers.CutSection);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.Curve], inputLayers.Horizontal.Curve);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.Line], inputLayers.Horizontal.Line);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.Point], inputLayers.Horizontal.Point);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.Slope], inputLayers.Horizontal.Slope);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.RoadJunction], inputLayers.Horizontal.Junction);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.CarriageWay], inputLayers.Horizontal.RoadWidth.Carriageway);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.DrainReserve], inputLayers.Horizontal.RoadWidth.DrainReserve);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.FillVerge], inputLayers.Horizontal.RoadWidth.FillVerge);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.Input], inputLayers.Horizontal.Input);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.Median], inputLayers.Horizontal.RoadWidth.Median);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.Misc], inputLayers.Horizontal.RoadWidth.Misc);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.Shoulder], inputLayers.Horizontal.RoadWidth.Shoulder);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.Selection], inputLayers.Selection);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.Surveyor], inputLayers.SurveyorPoint);

            // Vertical
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.VerticalChainageText], inputLayers.Vertical.Chainage);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.VerticalCurve], inputLayers.Vertical.Curve);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.VerticalLine], inputLayers.Vertical.Line);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.VerticalPoint], inputLayers.Vertical.Point);
            converter.Convert(old.RoadColorLayers[ColorLayerEnum.LS_Scale], inputLayers.Vertical.Scale);

            // The contour layers are looked up in RoadColorLayers with survey layer keys, not road
            // layer keys.
            converter.Convert(old.RoadColorLayers[DALSARIO.Parameters.EW3D.SurveyColorLayerEnum.MajorContour], inputLayers.MajorContour);
            converter.Convert(old.RoadColorLayers[DALSARIO.Parameters.EW3D.SurveyColorLayerEnum.MinorContour], inputLayers.MinorContour);
            converter.Convert(old.RoadColorLayers[DALSARIO.Parameters.EW3D.SurveyColorLayerEnum.ContourText], inputLayers.ContourText);


            // === Output Layers ===

            // Horizontal - Plan

            var horzPlan = res.Output.Horizontal.PlanLayers;
            converter.Convert(
                old.RoadDetailLayers.TextLayers[TextLayerEnum.ChainageText], horzPlan.Chainage);
            converter.Convert(
                old.RoadDetailLayers.LineLayers[LineLayerEnum.Curve], horzPlan.Curve);
            // Plan layers for slope and road width reuse the old colour layers, because the old
            // detail layers are not used for these.
            converter.Convert(
                old.RoadColorLayers[ColorLayerEnum.Slope], horzPlan.Slope);
            converter.Convert(
                old.RoadDetailLayers.TextLayers[TextLayerEnum.JunctionText], horzPlan.Junction);

            converter.Convert(
                old.RoadColorLayers[ColorLayerEnum.CarriageWay], horzPlan.RoadWidth.Carriageway);
            converter.Convert(
                old.RoadColorLayers[ColorLayerEnum.DrainReserve], horzPlan.RoadWidth.DrainReserve);
            converter.Convert(
                old.RoadColorLayers[ColorLayerEnum.FillVerge], horzPlan.RoadWidth.FillVerge);
            converter.Convert(
                old.RoadColorLayers[ColorLayerEnum.Median], horzPlan.RoadWidth.Median);
            converter.Convert(
                old.RoadColorLayers[ColorLayerEnum.Misc], horzPlan.RoadWidth.Misc);
            converter.Convert(
                old.RoadColorLayers[ColorLayerEnum.Shoulder], horzPlan.RoadWidth.Shoulder);
            converter.Convert(
                old.RoadDetailLayers.TextLayers[TextLayerEnum.FTCText], horzPlan.Label);
            converter.Convert(
                old.RoadDetailLayers.TextLayers[TextLayerEnum.SETText], horzPlan.Width);
            converter.Convert(
                old.RoadDetailLayers.LineLayers[LineLayerEnum.SEArrow], horzPlan.SuperEAnnotation);
             converter.Convert(
                old.RoadDetailLayers.LineLayers[LineLayerEnum.CentreLine], horzPlan.CentreLine);
           
           // Horizontal - Outline
            var horzOutline = res.Output.Horizontal.OutlineLayers;
           converter.Convert(
                old.RoadDetailLayers.TextLayers[TextLayerEnum.ChainageText], horzOutline.Chainage);
             converter.Convert(
                old.RoadDetailLayers.LineLayers[LineLayerEnum.Curve], horzOutline.Curve);
            // Outline line and point layers both take the old Curve line layer.
            converter.Convert(
                old.RoadDetailLayers.LineLayers[LineLayerEnum.Curve],
                 horzOutline.Line);
            converter.Convert(
                old.RoadDetailLayers.LineLayers[LineLayerEnum.Curve],
                 horzOutline.Point);
            converter.Convert(
                old.RoadDetailLayers.TextLayers[TextLayerEnum.JunctionText],
                 horzOutline.Junction);
            converter.Convert(
                old.RoadDetailLayers.TextLayers[TextLayerEnum.JunctionText],
                 horzOutline.JunctionChainage);
            converter.Convert(
                old.RoadDetailLayers.TextLayers[TextLayerEnum.FTCText],
                 horzOutline.Label);
            converter.Convert(
                old.RoadDetailLayers.TextLayers[TextLayerEnum.TableText],
                 horzOutline.TableText);
            converter.Convert(
                old.RoadDetailLayers.LineLayers[LineLayerEnum.Table],
                 horzOutline.Table);
            converter.Convert(
                old.RoadDetailLayers.LineLayers[LineLayerEnum.LineConnector],
                 horzOutline.LineConnect);

            //Horizontal - Cross Section
            var crossSection = res.Output.CrossSection.Layers;
            converter.Convert(
                old.EW3DDetail.TextLayers[DALSARIO.Parameters.EW3D.TextLayerEnum.CutText], crossSection.Cut);
            converter.Convert(
                old.EW3DDetail.TextLayers[DALSARIO.Parameters.EW3D.TextLayerEnum.FillText], crossSection.Fill);
            converter.Convert(
                old.EW3DDetail.TextLayers[DALSARIO.Parameters.EW3D.TextLayerEnum.TopSoilText], crossSection.TopSoil);
            // Dimension is converted twice: first from the text layer, then from the line layer,
            // which is written to the same target.
            converter.Convert(
                old.EW3DDetail.TextLayers[DALSARIO.Parameters.EW3D.TextLayerEnum.Dimension], crossSection.Dimension);
            converter.Convert(
                old.EW3DDetail.LineLayers[DALSARIO.Parameters.EW3D.LineLayerEnum.Dimension], crossSection.Dimension);
            converter.Convert(
                old.EW3DDetail.LineLayers[DALSARIO.Parameters.EW3D.LineLayerEnum.Kerb], crossSection.Kerb);


            // Cut/fill layers
            var cutfill = res.Output.CutFill;
            // Each cut/fill contour entry is cast to DetailLayer so that the matching
            // LayerConverter overload is chosen. The major cut contour feeds Cut, and the minor
            // cut contour feeds Fill.
            converter.Convert((OldEW3D.DetailLayer)old.EW3DDetail.DetailCutFillContourLayers
                [DALSARIO.Parameters.EW3D.CutFillContourLayers.MajorCutContour],
                 cutfill.Cut);
            converter.Convert((OldEW3D.DetailLayer)old.EW3DDetail.DetailCutFillContourLayers
                [DALSARIO.Parameters.EW3D.CutFillContourLayers.MinorCutContour],
                 cutfill.Fill);
            converter.Convert((OldEW3D.DetailLayer)old.EW3DDetail.DetailCutFillContourLayers
                [DALSARIO.Parameters.EW3D.CutFillContourLayers.Platform],
                 cutfill.Platform);
            converter.Convert((OldEW3D.DetailLayer)old.EW3DDetail.DetailCutFillContourLayers
                [DALSARIO.Parameters.EW3D.CutFillContourLayers.Boundary],
                 cutfill.Boundary);
            converter.Convert((OldEW3D.DetailLayer)old.EW3DDetail.DetailCutFillContourLayers
                [DALSARIO.Parameters.EW3D.CutFillContourLayers.CutAreaBoundaries],
                 cutfill.CutAreaBoundaries);
            converter.Convert((OldEW3D.DetailLayer)old.EW3DDetail.DetailCutFillContourLayers
                [DALSARIO.Parameters.EW3D.CutFillContourLayers.FillAreaBoundaries],
                 cutfill.FillAreaBoundaries);
        }
    }
}
