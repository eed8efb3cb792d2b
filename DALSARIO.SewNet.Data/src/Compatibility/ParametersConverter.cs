/*
 * Copies settings from an older Parameter object into the current Parameters model, group by
 * group: project info, input limits, recommended PEs, design, pipe types, layers, QS, report text
 * styles and long-section settings. Grouped settings go through small converters for project info,
 * design, pipe types, layers and text styles, while single values are assigned directly. Layer and
 * style entries are looked up in the source collections by enum key and written into named target
 * properties. The target's existing sub-objects are filled in rather than reassigned, and only the
 * recommended PE list is cleared and rebuilt.
 */
using DALSARIO.MiTS.Common.Data.Compatibility;
using DALSARIO.Parameters;

namespace DALSARIO.SewNet.Data.Compatibility
{
    using SewNet = DALSARIO.Parameters.SewNet;
    using DraNet = DALSARIO.Parameters.DraNet;
    using Parameter = DALSARIO.Parameters.Parameter;

    public class ParametersConverter
    {
        /// <summary>
        /// Mutates the given parameters in place and returns nothing, so callers keep their own
        /// reference to the filled object.
        /// </summary>
        public void Convert(Parameter mits1Parameter, Parameters.Parameters parameters)
        {
            // General is cast to ParaGeneral, so a source whose General is another type throws
            // InvalidCastException before anything else is copied; both ProjectInfo and Backup are
            // filled from it.
            new ProjectInfoConverter().Convert((ParaGeneral)mits1Parameter.General, parameters.ProjectInfo, parameters.Backup);
            // Source names differ from target names here: MaxSewerLength becomes MaxLength and
            // MinSewerLength becomes MinLength.
            parameters.Input.InputLimit.MaxLength = mits1Parameter.SewNetInputLimit.MaxSewerLength;
            parameters.Input.InputLimit.MinNodeSpacing = mits1Parameter.SewNetInputLimit.MinNodeSpacing;
            parameters.Input.InputLimit.MinLength = mits1Parameter.SewNetInputLimit.MinSewerLength;

            // Clearing first makes the list mirror the source exactly; an empty source list leaves
            // an empty target list instead of stale entries.
            parameters.RecommendedPEs.Clear();
            foreach (var mits1RecommendedPE in mits1Parameter.SewNetRecommendedPEs.RecommendedPEList)
            {
                // TypeOfPremise maps to Type and PerUnit to PEPerUnit, one new entry per source
                // entry in source order.
                parameters.RecommendedPEs.Add(new PE.RecommendedPE
                {
                    Description = mits1RecommendedPE.Description,
                    Type = mits1RecommendedPE.TypeOfPremise,
                    PEPerUnit = mits1RecommendedPE.PerUnit
                });
            }

            var designParametersConverter = new DesignParametersConverter();
            // The design converter is also handed the target input limits, which the three
            // assignments above have already filled from the source.
            designParametersConverter.Convert(mits1Parameter.SewNetDesign, parameters.Design, parameters.Input.InputLimit);

            new PipeTypesConverter().Convert(mits1Parameter.SewNetPipeTypes, parameters.PipeTypes); 

            // One LayerConverter instance is reused for every input, output and long-section layer
            // below.
            var layerConverter = new LayerConverter();

            //input : layer
            layerConverter.Convert(mits1Parameter.SewNetColorLayers[SewNet.ColorLayerEnum.Sewer], parameters.Input.Layers.Sewer);
            layerConverter.Convert(mits1Parameter.SewNetColorLayers[SewNet.ColorLayerEnum.Node], parameters.Input.Layers.Node);
            // NodeDetails is filled from the same Node entry as the Node layer, so both start from
            // identical source settings.
            layerConverter.Convert(mits1Parameter.SewNetColorLayers[SewNet.ColorLayerEnum.Node], parameters.Input.Layers.NodeDetails);
            layerConverter.Convert(mits1Parameter.SewNetColorLayers[SewNet.ColorLayerEnum.NodeMark], parameters.Input.Layers.NodeMark);
            layerConverter.Convert(mits1Parameter.SewNetColorLayers[SewNet.ColorLayerEnum.Selection], parameters.Input.Layers.Selection);

            //output : QS
            parameters.Output.QS.NodeIncrement = mits1Parameter.SewNetQS.NodeIncrement;
            parameters.Output.QS.NodeStartingDepth = mits1Parameter.SewNetQS.NodeStartingDepth;
            parameters.Output.QS.PipeIncrement = mits1Parameter.SewNetQS.PipeIncrement;
            parameters.Output.QS.PipeStartingDepth = mits1Parameter.SewNetQS.PipeStartingDepth;

            // One TextStyleConverter is reused for all five report styles.
            TextStyleConverter textStyleConverter = new TextStyleConverter();

            //report
            textStyleConverter.Convert(mits1Parameter.Report.TextStyles[ReportTextStyleEnum.Footer], parameters.Report.Footer);
            textStyleConverter.Convert(mits1Parameter.Report.TextStyles[ReportTextStyleEnum.Header], parameters.Report.Header);
            textStyleConverter.Convert(mits1Parameter.Report.TextStyles[ReportTextStyleEnum.Heading1], parameters.Report.Heading1);
            textStyleConverter.Convert(mits1Parameter.Report.TextStyles[ReportTextStyleEnum.Heading2], parameters.Report.Heading2);
            // The Paragraph style is filled from the TableText source entry, the only report style
            // whose name differs between the two models.
            textStyleConverter.Convert(mits1Parameter.Report.TextStyles[ReportTextStyleEnum.TableText], parameters.Report.Paragraph);


            // These output layers are read from the DraNet colour layers of the source, not from
            // the SewNet ones used for input.
            layerConverter.Convert(mits1Parameter.DraNetColorLayers[DraNet.ColorLayerEnum.LineConnect], parameters.Output.Layers.LineConnect);
            layerConverter.Convert(mits1Parameter.DraNetColorLayers[DraNet.ColorLayerEnum.Table], parameters.Output.Layers.Table);
            layerConverter.Convert(mits1Parameter.DraNetColorLayers[DraNet.ColorLayerEnum.KeyPlanTable], parameters.Output.Layers.KeyPlanTable);


            parameters.Output.LongSection.Datum.AutoDatum = mits1Parameter.SewNetDetail.DetailLayers.AutoDatum;
            parameters.Output.LongSection.Datum.DatumLevel = mits1Parameter.SewNetDetail.DetailLayers.DatumLevel;


            // ValueDisplay is cast to uint to become the long-section decimal place count.
            parameters.Output.LongSection.DecimalPlaces = (uint)mits1Parameter.SewNetDetail.DetailLayers.ValueDisplay;
            parameters.Output.LongSection.HorizontalScale = mits1Parameter.SewNetDetail.DetailLayers.HorizontalScale;
            parameters.Output.LongSection.VerticalScale = mits1Parameter.SewNetDetail.DetailLayers.VerticalScale;
            parameters.Output.LongSection.XDetailInterval = mits1Parameter.SewNetDetail.DetailLayers.XDetailInterval;
            parameters.Output.LongSection.YDetailInterval = mits1Parameter.SewNetDetail.DetailLayers.YDetailInterval;



            // GroundLevel, Manhole, Sewer and Table each receive a text-layer entry here and then
            // a line-layer entry in the next block, so where both calls set the same property the
            // line-layer values are the ones kept.
            layerConverter.Convert(mits1Parameter.SewNetDetail.DetailLayers.TextLayers[SewNet.TextLayerEnum.Distance], parameters.Output.LongSection.LonSectLayers.Distance);
            layerConverter.Convert(mits1Parameter.SewNetDetail.DetailLayers.TextLayers[SewNet.TextLayerEnum.GroundLevel], parameters.Output.LongSection.LonSectLayers.GroundLevel);
            layerConverter.Convert(mits1Parameter.SewNetDetail.DetailLayers.TextLayers[SewNet.TextLayerEnum.InvertLevel], parameters.Output.LongSection.LonSectLayers.InvertLevel);
            layerConverter.Convert(mits1Parameter.SewNetDetail.DetailLayers.TextLayers[SewNet.TextLayerEnum.Label], parameters.Output.LongSection.LonSectLayers.Label);
            layerConverter.Convert(mits1Parameter.SewNetDetail.DetailLayers.TextLayers[SewNet.TextLayerEnum.Sewer], parameters.Output.LongSection.LonSectLayers.Sewer);
            layerConverter.Convert(mits1Parameter.SewNetDetail.DetailLayers.TextLayers[SewNet.TextLayerEnum.ManHole], parameters.Output.LongSection.LonSectLayers.Manhole);
            layerConverter.Convert(mits1Parameter.SewNetDetail.DetailLayers.TextLayers[SewNet.TextLayerEnum.NodeDepth], parameters.Output.LongSection.LonSectLayers.ManholeDepth);
            layerConverter.Convert(mits1Parameter.SewNetDetail.DetailLayers.TextLayers[SewNet.TextLayerEnum.Table], parameters.Output.LongSection.LonSectLayers.Table);
            layerConverter.Convert(mits1Parameter.SewNetDetail.DetailLayers.TextLayers[SewNet.TextLayerEnum.Title], parameters.Output.LongSection.LonSectLayers.Title);
            layerConverter.Convert(mits1Parameter.SewNetDetail.DetailLayers.TextLayers[SewNet.TextLayerEnum.Gradient], parameters.Output.LongSection.LonSectLayers.Gradient);

            layerConverter.Convert(mits1Parameter.SewNetDetail.DetailLayers.LineLayers[SewNet.LineLayerEnum.GroundLevel], parameters.Output.LongSection.LonSectLayers.GroundLevel);
            layerConverter.Convert(mits1Parameter.SewNetDetail.DetailLayers.LineLayers[SewNet.LineLayerEnum.ManHole], parameters.Output.LongSection.LonSectLayers.Manhole);
            layerConverter.Convert(mits1Parameter.SewNetDetail.DetailLayers.LineLayers[SewNet.LineLayerEnum.LeadLine], parameters.Output.LongSection.LonSectLayers.LeadLine);
            layerConverter.Convert(mits1Parameter.SewNetDetail.DetailLayers.LineLayers[SewNet.LineLayerEnum.Sewer], parameters.Output.LongSection.LonSectLayers.Sewer);
            layerConverter.Convert(mits1Parameter.SewNetDetail.DetailLayers.LineLayers[SewNet.LineLayerEnum.ForceMain], parameters.Output.LongSection.LonSectLayers.ForceMain);
            layerConverter.Convert(mits1Parameter.SewNetDetail.DetailLayers.LineLayers[SewNet.LineLayerEnum.Table], parameters.Output.LongSection.LonSectLayers.Table);
        }
    }
}
