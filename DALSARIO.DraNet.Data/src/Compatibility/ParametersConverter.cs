/*
 * Fills an existing parameter set from a legacy Parameter object, writing straight into the
 * objects the target already holds rather than building new ones. Values are copied group by
 * group: project info, input limits, design settings, drain types, drawing layers, report text
 * styles and long-section output. Several design values are set to fixed constants instead of
 * being read from the source. Converters from the common compatibility namespace handle project
 * info, layers and text styles, and one layer converter serves every layer copy. The target must
 * already hold each drain type list, layer and style object, because the method only writes into
 * them.
 */
using DALSARIO.Parameters;
using DALSARIO.Parameters.DraNet;
using DALSARIO.Parameters.PondCAD;
using DALSARIO.Utilities.Utils;
using System;
using System.Linq;
using DALSARIO.DraNet.Data.DrainTypes;
using DALSARIO.DraNet.Data.Parameters;

namespace DALSARIO.DraNet.Data.Compatibility
{
    using Parameter = DALSARIO.Parameters.Parameter;
    using ColorLayerEnum = DALSARIO.Parameters.DraNet.ColorLayerEnum;
    using ReportTextStyleEnum = DALSARIO.Parameters.ReportTextStyleEnum;
    /// <summary>
    /// Holds no fields, so one instance can serve any number of conversions.
    /// </summary>
    public class ParametersConverter
    {
        public void Convert(Parameter mits1Parameter, Parameters.Parameters parameters)
        {
            // The General section is cast to ParaGeneral, so a source whose General is of another
            // type throws InvalidCastException here; the Backup object is passed to the same
            // converter.
            new DALSARIO.MiTS.Common.Data.Compatibility.ProjectInfoConverter().Convert((ParaGeneral)mits1Parameter.General, parameters.ProjectInfo, parameters.Backup);

            // The design edition from the source becomes the version stored in the manual
            // settings.
            parameters.Manual.Version = mits1Parameter.DraNetDesign.Edition;

            // Source and target names differ: MinDrainLength and MaxDrainLength feed MinLength and
            // MaxLength.
            parameters.Input.InputLimit.MinNodeSpacing = mits1Parameter.DraNetInputLimit.MinNodeSpacing;
            parameters.Input.InputLimit.MinLength = mits1Parameter.DraNetInputLimit.MinDrainLength;
            parameters.Input.InputLimit.MaxLength = mits1Parameter.DraNetInputLimit.MaxDrainLength;

            // MinTC is fixed at 5 here, and below drain size optimisation is turned off, CCF is
            // excluded and MinDepth is set to 0; none of these come from the source.
            parameters.Design.MinTC = 5;

            parameters.Design.OptimizeDrainSize = false;

            parameters.Design.AverageDrainVelocity = mits1Parameter.DraNetDesign.AverageDrainVelocity;
            parameters.Design.IncludeArealFactor = mits1Parameter.DraNetDesign.IncludeArealReductor;
            parameters.Design.IncludeCCF = CCFEnum.NotInclude;
            parameters.Design.MinDepth = 0;
            // The culvert maximum depth from the source becomes the general MaxDepth, and the
            // culvert minimum cover becomes the culvert MinCover.
            parameters.Design.MaxDepth = mits1Parameter.DraNetDesign.MaxDepthCulvert;
            parameters.Design.Culvert.MinCover = mits1Parameter.DraNetDesign.MinCoverCulvert;
            // Flow method enums are converted by direct cast, so they rely on the numeric values
            // lining up between the two enum types; a value with no named counterpart is still
            // stored.
            parameters.Design.DrainFlowMethod = (Parameters.DrainFlowMethod)mits1Parameter.DraNetDesign.DrainFlowMethod;
            parameters.Design.MaxVelocity = mits1Parameter.DraNetDesign.MaxVelocity;
            parameters.Design.MinVelocity = mits1Parameter.DraNetDesign.MinVelocity;
            parameters.Design.PeakFlowMethod = (Parameters.PeakFlowMethod)mits1Parameter.DraNetDesign.PeakFlowMethod;
            // The boolean cascading flag becomes the enum: true gives Auto, false gives DontApply.
            parameters.Design.UseCascadingDrains = mits1Parameter.DraNetDesign.CascadingDrainApply ? CascadingDrainEnum.Auto : CascadingDrainEnum.DontApply; 
            parameters.Design.MaxGroundLevelGradient = mits1Parameter.DraNetDesign.MaxGroundLevelGradient;
            parameters.Design.CascadingDrop = mits1Parameter.DraNetDesign.CascadingDrop;
            parameters.Design.IncludeWallHeight = mits1Parameter.DraNetDesign.IncludeWall;

            // Each legacy drain type is copied into the first entry of the target list for its ID,
            // and First throws InvalidOperationException if that list is empty. Source SuDrain
            // maps to the SUDrain ID.
            DrainTypesConverter drainTypesConverter = new DrainTypesConverter();
            drainTypesConverter.Convert(mits1Parameter.DraNetDrainTypes.PipeCulvert, parameters.DrainTypes[DALSARIO.DraNet.Data.DrainTypes.DrainTypes.ID.PipeCulvert].First());
            drainTypesConverter.Convert(mits1Parameter.DraNetDrainTypes.Block, parameters.DrainTypes[DALSARIO.DraNet.Data.DrainTypes.DrainTypes.ID.Block].First());
            drainTypesConverter.Convert(mits1Parameter.DraNetDrainTypes.Box, parameters.DrainTypes[DALSARIO.DraNet.Data.DrainTypes.DrainTypes.ID.Box].First());
            drainTypesConverter.Convert(mits1Parameter.DraNetDrainTypes.SuDrain, parameters.DrainTypes[DALSARIO.DraNet.Data.DrainTypes.DrainTypes.ID.SUDrain].First());
            drainTypesConverter.Convert(mits1Parameter.DraNetDrainTypes.UDrainStandard, parameters.DrainTypes[DALSARIO.DraNet.Data.DrainTypes.DrainTypes.ID.UDrainStandard].First());
            drainTypesConverter.Convert(mits1Parameter.DraNetDrainTypes.UDrainDWF, parameters.DrainTypes[DALSARIO.DraNet.Data.DrainTypes.DrainTypes.ID.UDrainDWF].First());
            drainTypesConverter.Convert(mits1Parameter.DraNetDrainTypes.BoxCulvert, parameters.DrainTypes[DALSARIO.DraNet.Data.DrainTypes.DrainTypes.ID.BoxCulvert].First());
            drainTypesConverter.Convert(mits1Parameter.DraNetDrainTypes.HalfRound, parameters.DrainTypes[DALSARIO.DraNet.Data.DrainTypes.DrainTypes.ID.HalfRound].First());
            drainTypesConverter.Convert(mits1Parameter.DraNetDrainTypes.Trapezoid, parameters.DrainTypes[DALSARIO.DraNet.Data.DrainTypes.DrainTypes.ID.Trapezoid].First());
            drainTypesConverter.Convert(mits1Parameter.DraNetDrainTypes.VShape, parameters.DrainTypes[DALSARIO.DraNet.Data.DrainTypes.DrainTypes.ID.VShape].First());

            // Iteration ratios for half-round and block shapes are held on the drain type
            // collection itself, not on the entries filled above; only the block iteration has an
            // R value.
            parameters.DrainTypes.HalfRoundIteration.H1Ratio = mits1Parameter.DraNetDrainTypes.HalfRound.Iteration.H1Ratio;
            parameters.DrainTypes.HalfRoundIteration.W1Ratio = mits1Parameter.DraNetDrainTypes.HalfRound.Iteration.W1Ratio;
            parameters.DrainTypes.BlockIteration.H1Ratio = mits1Parameter.DraNetDrainTypes.Block.Iteration.H1Ratio;
            parameters.DrainTypes.BlockIteration.W1Ratio = mits1Parameter.DraNetDrainTypes.Block.Iteration.W1Ratio;
            parameters.DrainTypes.BlockIteration.R = mits1Parameter.DraNetDrainTypes.Block.Iteration.R;

            DALSARIO.MiTS.Common.Data.Compatibility.LayerConverter layerConverter = new DALSARIO.MiTS.Common.Data.Compatibility.LayerConverter();
            // Each target input layer is matched to its source by name. The layer's Name is passed
            // to EnumUtils.GetValue to get a ColorLayerEnum value, which then indexes the source
            // color layers.
            foreach (var l in parameters.Input.Layers.Layers)
            {
                var layerName = l.Name;
                var layer = EnumUtils.GetValue<ColorLayerEnum>(layerName);
                layerConverter.Convert(mits1Parameter.DraNetColorLayers[layer], l);
            }

            // Only the visibility flag of these source color layers is copied onto the node and
            // drain annotation settings.
            parameters.Input.Node.GroundLevel.Visible = mits1Parameter.DraNetColorLayers[ColorLayerEnum.NodeDetails].IsVisible;
            parameters.Input.Drain.Dimensions.Visible = mits1Parameter.DraNetColorLayers[ColorLayerEnum.DrainDimensions].IsVisible;
            parameters.Input.Drain.DrainSize.Visible = mits1Parameter.DraNetColorLayers[ColorLayerEnum.DrainSize].IsVisible;
            parameters.Input.Drain.DrainType.Visible = mits1Parameter.DraNetColorLayers[ColorLayerEnum.DrainType].IsVisible;
            parameters.Input.Drain.Freeboard.Visible = mits1Parameter.DraNetColorLayers[ColorLayerEnum.DrainFreeboard].IsVisible;
            parameters.Input.Drain.Length.Visible = mits1Parameter.DraNetColorLayers[ColorLayerEnum.DrainLength].IsVisible;
            parameters.Input.Drain.Mark.Visible = mits1Parameter.DraNetColorLayers[ColorLayerEnum.DrainMark].IsVisible;
            parameters.Input.Drain.Slope.Visible = mits1Parameter.DraNetColorLayers[ColorLayerEnum.DrainSlope].IsVisible;

            DALSARIO.MiTS.Common.Data.Compatibility.TextStyleConverter textStyleConverter = new DALSARIO.MiTS.Common.Data.Compatibility.TextStyleConverter();

            // The legacy ParaText style fills the report Paragraph style; the other four map to
            // targets of the same name.
            textStyleConverter.Convert(mits1Parameter.Report.TextStyles[ReportTextStyleEnum.Footer], parameters.Report.Footer);
            textStyleConverter.Convert(mits1Parameter.Report.TextStyles[ReportTextStyleEnum.Header], parameters.Report.Header);
            textStyleConverter.Convert(mits1Parameter.Report.TextStyles[ReportTextStyleEnum.Heading1], parameters.Report.Heading1);
            textStyleConverter.Convert(mits1Parameter.Report.TextStyles[ReportTextStyleEnum.Heading2], parameters.Report.Heading2);
            textStyleConverter.Convert(mits1Parameter.Report.TextStyles[ReportTextStyleEnum.ParaText], parameters.Report.Paragraph);

            // For the key plan, KeyPlanTable goes to NodeTable, while LineConnect and Table keep
            // their names.
            layerConverter.Convert(mits1Parameter.DraNetColorLayers[ColorLayerEnum.LineConnect], parameters.Output.KeyPlan.Layers.LineConnect);
            layerConverter.Convert(mits1Parameter.DraNetColorLayers[ColorLayerEnum.KeyPlanTable], parameters.Output.KeyPlan.Layers.NodeTable);
            layerConverter.Convert(mits1Parameter.DraNetColorLayers[ColorLayerEnum.Table], parameters.Output.KeyPlan.Layers.Table);

            parameters.Output.LongSection.Datum.AutoDatum = mits1Parameter.DraNetDetailLayers.AutoDatum;
            parameters.Output.LongSection.Datum.DatumLevel = mits1Parameter.DraNetDetailLayers.DatumLevel;
            // ValueDisplay is cast to uint to become the long-section decimal places.
            // SumpIntervalSpacing and SumpThickness are cast to uint the same way, as the sump
            // Padding and Thickness.
            parameters.Output.LongSection.DecimalPlaces = (uint)mits1Parameter.DraNetDetailLayers.ValueDisplay;
            parameters.Output.LongSection.HorizontalScale = mits1Parameter.DraNetDetailLayers.HorizontalScale;
            parameters.Output.LongSection.VerticalScale = mits1Parameter.DraNetDetailLayers.VerticalScale;
            parameters.Output.Sump.Padding = (uint)mits1Parameter.DraNetDetailLayers.SumpIntervalSpacing;
            parameters.Output.Sump.Thickness = (uint)mits1Parameter.DraNetDetailLayers.SumpThickness;
            parameters.Output.LongSection.XDetailInterval = mits1Parameter.DraNetDetailLayers.XDetailInterval;
            parameters.Output.LongSection.YDetailInterval = mits1Parameter.DraNetDetailLayers.YDetailInterval;

            // Text layers go to long-section targets of the same name, except that OtherElement
            // goes to Others and NodeDepth goes to SumpDepth.
            layerConverter.Convert(mits1Parameter.DraNetDetailLayers.TextLayers[TextLayerEnum.Distance], parameters.Output.LongSection.LongSectLayers.Distance);
            layerConverter.Convert(mits1Parameter.DraNetDetailLayers.TextLayers[TextLayerEnum.GroundLevel], parameters.Output.LongSection.LongSectLayers.GroundLevel);
            layerConverter.Convert(mits1Parameter.DraNetDetailLayers.TextLayers[TextLayerEnum.InvertLevel], parameters.Output.LongSection.LongSectLayers.InvertLevel);
            layerConverter.Convert(mits1Parameter.DraNetDetailLayers.TextLayers[TextLayerEnum.Label], parameters.Output.LongSection.LongSectLayers.Label);
            layerConverter.Convert(mits1Parameter.DraNetDetailLayers.TextLayers[TextLayerEnum.OtherElement], parameters.Output.LongSection.LongSectLayers.Others);
            layerConverter.Convert(mits1Parameter.DraNetDetailLayers.TextLayers[TextLayerEnum.Sump], parameters.Output.LongSection.LongSectLayers.Sump);
            layerConverter.Convert(mits1Parameter.DraNetDetailLayers.TextLayers[TextLayerEnum.Drain], parameters.Output.LongSection.LongSectLayers.Drain);
            layerConverter.Convert(mits1Parameter.DraNetDetailLayers.TextLayers[TextLayerEnum.NodeDepth], parameters.Output.LongSection.LongSectLayers.SumpDepth);
            layerConverter.Convert(mits1Parameter.DraNetDetailLayers.TextLayers[TextLayerEnum.Table], parameters.Output.LongSection.LongSectLayers.Table);
            layerConverter.Convert(mits1Parameter.DraNetDetailLayers.TextLayers[TextLayerEnum.Title], parameters.Output.LongSection.LongSectLayers.Title);
            layerConverter.Convert(mits1Parameter.DraNetDetailLayers.TextLayers[TextLayerEnum.Gradient], parameters.Output.LongSection.LongSectLayers.Gradient);
            layerConverter.Convert(mits1Parameter.DraNetDetailLayers.TextLayers[TextLayerEnum.WaterLevel], parameters.Output.LongSection.LongSectLayers.WaterLevel);

            // Several line layers write into targets that were already given a text layer above
            // (GroundLevel, InvertLevel, Others, Sump, Table, Drain), so for these the line layer
            // conversion runs second on the same object.
            layerConverter.Convert(mits1Parameter.DraNetDetailLayers.LineLayers[LineLayerEnum.GroundLevel], parameters.Output.LongSection.LongSectLayers.GroundLevel);
            layerConverter.Convert(mits1Parameter.DraNetDetailLayers.LineLayers[LineLayerEnum.InvertLevel], parameters.Output.LongSection.LongSectLayers.InvertLevel);
            layerConverter.Convert(mits1Parameter.DraNetDetailLayers.LineLayers[LineLayerEnum.LeadLine], parameters.Output.LongSection.LongSectLayers.LeadLine);
            layerConverter.Convert(mits1Parameter.DraNetDetailLayers.LineLayers[LineLayerEnum.OtherElement], parameters.Output.LongSection.LongSectLayers.Others);
            layerConverter.Convert(mits1Parameter.DraNetDetailLayers.LineLayers[LineLayerEnum.Sump], parameters.Output.LongSection.LongSectLayers.Sump);
            layerConverter.Convert(mits1Parameter.DraNetDetailLayers.LineLayers[LineLayerEnum.Table], parameters.Output.LongSection.LongSectLayers.Table);
            layerConverter.Convert(mits1Parameter.DraNetDetailLayers.LineLayers[LineLayerEnum.Drain], parameters.Output.LongSection.LongSectLayers.Drain);
            // WaterLevel takes its solid layer last, after its text layer above.
            layerConverter.Convert(mits1Parameter.DraNetDetailLayers.SolidLayers[SolidLayerEnum.WaterLevel], parameters.Output.LongSection.LongSectLayers.WaterLevel);
        }
    }
}
