/*
 * Copies a legacy parameter set into the current LoopWin Parameters object, one field at a time.
 * The instance Convert works through the source groups in order: project info, input limits, pipe
 * types, water demand, analysis, colour layers, the keyplan table and long-section detailing. It
 * writes each group into the matching nested target. One LayerConverter is reused for every layer
 * pair, and the static Convert overloads map Analysis settings in either direction. Target lists
 * are cleared before they are refilled, so they end up holding the source contents and nothing
 * left over from before.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Compatibility;
using DALSARIO.LoopWin.Data.Entities;
using DALSARIO.LoopWin.Data.Parameters;
using DALSARIO.LoopWin.Data.Parameters.Detailing;
using DALSARIO.LoopWin.Data.WaterDemand;
using DALSARIO.Parameters;
using DALSARIO.Parameters.LoopWin;
using DALSARIO.Utilities.Extension;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace DALSARIO.LoopWin.Data.Compatibility
{
	using Parameter = DALSARIO.Parameters.Parameter;

	public class ParametersConverter
	{
		public void Convert(Parameter mits1Parameter, DALSARIO.LoopWin.Data.Parameters.Parameters parameters)
		{
			// The General group is cast to ParaGeneral, so a source holding any other General type
			// throws InvalidCastException here. Project info and the backup settings are filled
			// together.
			new ProjectInfoConverter().Convert((ParaGeneral)mits1Parameter.General, parameters.ProjectInfo, parameters.Backup);
			// The default invert depth is read from the detail-layer group, not from the
			// input-limit group that supplies the next three values.
			parameters.Input.InputLimit.DefaultInvertDepth = mits1Parameter.LoopWinDetailLayers.InvertLevelDepth;
			parameters.Input.InputLimit.MinNodeSpacing = mits1Parameter.LoopWinInputLimit.MinNodeSpacing;
			parameters.Input.InputLimit.MinLength = mits1Parameter.LoopWinInputLimit.MinPipeLength;
			parameters.Input.InputLimit.MaxLength = mits1Parameter.LoopWinInputLimit.MaxPipeLength;
			// Clearing first makes the pipe types match the source list exactly; without it,
			// repeated conversions would add duplicate entries.
			parameters.PipeTypes.Clear();
			foreach (DALSARIO.Parameters.LoopWin.PipeType p in mits1Parameter.LoopWinPipeTypes.PipesList)
			{
				parameters.PipeTypes.Add(new DALSARIO.LoopWin.Data.Entities.PipeType
				{
					HWC = p.HWC,
					Type = p.Type,
					CustomColor = Color.FromArgb(p.Colour.A, p.Colour.R, p.Colour.G, p.Colour.B),
					ColorByLayer = p.ColourByLayer
				});
			}
			parameters.WaterDemand.Unit = mits1Parameter.LoopWinBuildingTypes.WaterDemandUnit;
			// As with pipe types, clearing first stops building types piling up across
			// conversions.
			parameters.WaterDemand.BuildingTypes.Clear();
			foreach (DALSARIO.Parameters.LoopWin.BuildingType b in mits1Parameter.LoopWinBuildingTypes.BuildingList)
			{
				parameters.WaterDemand.BuildingTypes.Add(new DALSARIO.LoopWin.Data.WaterDemand.BuildingType
				{
					Type = b.Type,
					Description = b.Description,
					WaterDemand = b.WaterDemand,
					Unit = b.Unit
				});
			}
			// Analysis settings go through the static overload below, which turns the flat legacy
			// fields into the nested flow groups.
			ParametersConverter.Convert(mits1Parameter.LoopWinAnalysis, parameters.Analysis);
			LayerConverter layerConverter = new LayerConverter();
			// Some source layers are looked up by enum values cast from integers rather than by
			// named members. The same LoopWinColorLayers lookup is used for each.
			layerConverter.Convert(mits1Parameter.LoopWinColorLayers[(DALSARIO.Parameters.LoopWin.ColorLayerEnum)14], parameters.Input.Layers.Accessory);
			// Both PipeDiameter and PipeMark are converted into the one Pipe layer target, one
			// after the other.
			layerConverter.Convert(mits1Parameter.LoopWinColorLayers[DALSARIO.Parameters.LoopWin.ColorLayerEnum.PipeDiameter], parameters.Input.Layers.Pipe);
			layerConverter.Convert(mits1Parameter.LoopWinColorLayers[DALSARIO.Parameters.LoopWin.ColorLayerEnum.PipeMark], parameters.Input.Layers.Pipe);
			// The single Node source layer styles both the node symbol and its details. The
			// Hydrant and FixHead pairs below follow the same pattern, with separate source layers
			// for their marks.
			layerConverter.Convert(mits1Parameter.LoopWinColorLayers[DALSARIO.Parameters.LoopWin.ColorLayerEnum.Node], parameters.Input.Layers.Node.Node);
			layerConverter.Convert(mits1Parameter.LoopWinColorLayers[DALSARIO.Parameters.LoopWin.ColorLayerEnum.Node], parameters.Input.Layers.Node.Details);
			layerConverter.Convert(mits1Parameter.LoopWinColorLayers[DALSARIO.Parameters.LoopWin.ColorLayerEnum.NodeMark], parameters.Input.Layers.Node.Mark);
			layerConverter.Convert(mits1Parameter.LoopWinColorLayers[(DALSARIO.Parameters.LoopWin.ColorLayerEnum)12], parameters.Input.Layers.Hydrant.Node);
			layerConverter.Convert(mits1Parameter.LoopWinColorLayers[(DALSARIO.Parameters.LoopWin.ColorLayerEnum)12], parameters.Input.Layers.Hydrant.Details);
			layerConverter.Convert(mits1Parameter.LoopWinColorLayers[(DALSARIO.Parameters.LoopWin.ColorLayerEnum)13], parameters.Input.Layers.Hydrant.Mark);
			layerConverter.Convert(mits1Parameter.LoopWinColorLayers[(DALSARIO.Parameters.LoopWin.ColorLayerEnum)10], parameters.Input.Layers.FixHead.Node);
			layerConverter.Convert(mits1Parameter.LoopWinColorLayers[(DALSARIO.Parameters.LoopWin.ColorLayerEnum)10], parameters.Input.Layers.FixHead.Details);
			layerConverter.Convert(mits1Parameter.LoopWinColorLayers[(DALSARIO.Parameters.LoopWin.ColorLayerEnum)11], parameters.Input.Layers.FixHead.Mark);
			layerConverter.Convert(mits1Parameter.LoopWinColorLayers[DALSARIO.Parameters.LoopWin.ColorLayerEnum.Selection], parameters.Input.Layers.Selection);
			// Visibility of the pipe labels comes from the IsVisible flag of the matching colour
			// layers. It is stored on the pipe label settings, not on the layer targets.
			parameters.Input.Pipe.Diameter.Visible = mits1Parameter.LoopWinColorLayers[DALSARIO.Parameters.LoopWin.ColorLayerEnum.PipeDiameter].IsVisible;
			parameters.Input.Pipe.Length.Visible = mits1Parameter.LoopWinColorLayers[DALSARIO.Parameters.LoopWin.ColorLayerEnum.PipeLength].IsVisible;
			parameters.Input.Pipe.Mark.Visible = mits1Parameter.LoopWinColorLayers[DALSARIO.Parameters.LoopWin.ColorLayerEnum.PipeMark].IsVisible;
			parameters.Input.Pipe.PipeType.Visible = mits1Parameter.LoopWinColorLayers[DALSARIO.Parameters.LoopWin.ColorLayerEnum.PipeType].IsVisible;
			// The keyplan table target receives both a line layer and a text layer, in that order.
			layerConverter.Convert(mits1Parameter.LoopWinDetailLayers.LineLayers[LineLayerEnum.LineConnect], parameters.Detailing.KeyplanLayers.LineConnect);
			layerConverter.Convert(mits1Parameter.LoopWinDetailLayers.LineLayers[LineLayerEnum.KeyplanTable], parameters.Detailing.KeyplanLayers.Table);
			layerConverter.Convert(mits1Parameter.LoopWinDetailLayers.TextLayers[TextLayerEnum.TableText], parameters.Detailing.KeyplanLayers.Table);
			foreach (DetailTableEntry entry in mits1Parameter.LoopWinDetailLayers.Table)
			{
				// SingleOrDefault throws InvalidOperationException if two table entries render to
				// the same key. Source entries that match no target entry are skipped.
				DetailingTableEntry detailingTableEntry = parameters.Detailing.KeyPlan.NodeTable.Entries.SingleOrDefault((DetailingTableEntry e) => e.Content.ToString() == entry.Key);
				if (detailingTableEntry != null)
				{
					detailingTableEntry.Symbol = entry.Label;
					// A missing key counts as false. For example, an entry whose Values has no
					// "Peak Flow" key leaves PeakFlow false rather than throwing
					// KeyNotFoundException.
					detailingTableEntry.KeyPlan = (entry.Values.ContainsKey("KeyPlan") && entry.Values["KeyPlan"]);
					detailingTableEntry.PeakFlow = (entry.Values.ContainsKey("Peak Flow") && entry.Values["Peak Flow"]);
					detailingTableEntry.FireFlow = (entry.Values.ContainsKey("Fire Flow") && entry.Values["Fire Flow"]);
					// Average flow is switched on for every matched entry whatever the source
					// says, because the source table has no key for it here.
					detailingTableEntry.AverageFlow = true;
				}
			}
			parameters.DrawOffLabelOrder.Clear();
			// The label order is replaced as a whole, keeping the source sequence.
			parameters.DrawOffLabelOrder.AddRange(mits1Parameter.LoopWinAnalysis.DrawOffLabelOrder);
			parameters.Detailing.LongSection.HorizontalScale = mits1Parameter.LoopWinDetailLayers.HorizontalScale;
			parameters.Detailing.LongSection.VerticalScale = mits1Parameter.LoopWinDetailLayers.VerticalScale;
			// The legacy ValueDisplay value is converted to uint and used as the number of decimal
			// places in the long section.
			parameters.Detailing.LongSection.DecimalPlaces = (uint)mits1Parameter.LoopWinDetailLayers.ValueDisplay;
			parameters.Detailing.LongSection.Datum.DatumLevel = mits1Parameter.LoopWinDetailLayers.DatumLevel;
			parameters.Detailing.LongSection.Datum.AutoDatum = mits1Parameter.LoopWinDetailLayers.AutoDatum;
			parameters.Detailing.LongSection.XDetailInterval = mits1Parameter.LoopWinDetailLayers.XDetailInterval;
			parameters.Detailing.LongSection.YDetailInterval = mits1Parameter.LoopWinDetailLayers.YDetailInterval;
			// The long-section GroundLevel, PipeLine, Others, Accessories and Table targets each
			// receive a line layer here and a matching text layer in the second block below.
			layerConverter.Convert(mits1Parameter.LoopWinDetailLayers.LineLayers[LineLayerEnum.GroundLevel], parameters.Detailing.LongSection.LongSectLayers.GroundLevel);
			layerConverter.Convert(mits1Parameter.LoopWinDetailLayers.LineLayers[LineLayerEnum.PipeLine], parameters.Detailing.LongSection.LongSectLayers.PipeLine);
			layerConverter.Convert(mits1Parameter.LoopWinDetailLayers.LineLayers[LineLayerEnum.OtherElement], parameters.Detailing.LongSection.LongSectLayers.Others);
			layerConverter.Convert(mits1Parameter.LoopWinDetailLayers.LineLayers[LineLayerEnum.Accessories], parameters.Detailing.LongSection.LongSectLayers.Accessories);
			layerConverter.Convert(mits1Parameter.LoopWinDetailLayers.LineLayers[LineLayerEnum.Table], parameters.Detailing.LongSection.LongSectLayers.Table);
			layerConverter.Convert(mits1Parameter.LoopWinDetailLayers.LineLayers[LineLayerEnum.LeadLine], parameters.Detailing.LongSection.LongSectLayers.LeadLine);
			// Distance, Label, Title, Node and Gradient are styled only from text layers.
			layerConverter.Convert(mits1Parameter.LoopWinDetailLayers.TextLayers[TextLayerEnum.Distance], parameters.Detailing.LongSection.LongSectLayers.Distance);
			layerConverter.Convert(mits1Parameter.LoopWinDetailLayers.TextLayers[TextLayerEnum.GroundLevel], parameters.Detailing.LongSection.LongSectLayers.GroundLevel);
			layerConverter.Convert(mits1Parameter.LoopWinDetailLayers.TextLayers[TextLayerEnum.Pipe], parameters.Detailing.LongSection.LongSectLayers.PipeLine);
			layerConverter.Convert(mits1Parameter.LoopWinDetailLayers.TextLayers[TextLayerEnum.Label], parameters.Detailing.LongSection.LongSectLayers.Label);
			layerConverter.Convert(mits1Parameter.LoopWinDetailLayers.TextLayers[TextLayerEnum.OtherElement], parameters.Detailing.LongSection.LongSectLayers.Others);
			layerConverter.Convert(mits1Parameter.LoopWinDetailLayers.TextLayers[TextLayerEnum.Accessories], parameters.Detailing.LongSection.LongSectLayers.Accessories);
			layerConverter.Convert(mits1Parameter.LoopWinDetailLayers.TextLayers[TextLayerEnum.Table], parameters.Detailing.LongSection.LongSectLayers.Table);
			layerConverter.Convert(mits1Parameter.LoopWinDetailLayers.TextLayers[TextLayerEnum.Title], parameters.Detailing.LongSection.LongSectLayers.Title);
			layerConverter.Convert(mits1Parameter.LoopWinDetailLayers.TextLayers[TextLayerEnum.Node], parameters.Detailing.LongSection.LongSectLayers.Node);
			layerConverter.Convert(mits1Parameter.LoopWinDetailLayers.TextLayers[TextLayerEnum.Gradient], parameters.Detailing.LongSection.LongSectLayers.Gradient);
		}

		/// <summary>
		/// Turns the flat legacy Analysis fields into the target's AverageFlow, PeakFlow and
		/// FireFlow groups, each holding a factor, a maximum headloss per km and a minimum residual
		/// pressure. The settings outside those groups are copied across one to one.
		/// </summary>
		public static void Convert(DALSARIO.Parameters.LoopWin.Analysis source, DALSARIO.LoopWin.Data.Parameters.Analysis target)
		{
			target.CheckVelocity = source.CheckVelocity;
			target.CriticalNodeIdentification = source.CriticalNodeIdentification;
			target.IncludeAverageFlow = source.IncludeAverageFlow;
			target.AverageFlow.Factor = source.AverageFlowFactor;
			target.AverageFlow.MaxHeadlossPerKM = source.MaxHeadLossPerKMAverageFlow;
			target.AverageFlow.MinResidualPressure = source.MinimumResidualPressureAverage;
			target.PeakFlow.Factor = source.PeakFlowFactor;
			target.PeakFlow.MaxHeadlossPerKM = source.MaxHeadLossPerKMPeakFlow;
			target.PeakFlow.MinResidualPressure = source.MinimumResidualPressurePeak;
			target.FireFlow.Factor = source.FireFlowFactor;
			target.FireFlow.MaxHeadlossPerKM = source.MaxHeadLossPerKMFireFlow;
			target.FireFlow.MinResidualPressure = source.MinimumResidualPressureFire;
			target.FireFlowSupplyLevel = source.FireFlowSupplyLevel;
			target.FireFlowWaterDemand = source.FireFlowWaterDemand;
			target.HighVelocityLimit = source.HighVelocityLimit;
			target.LowVelocityLimit = source.LowVelocityLimit;
			target.MaximumResidualPressure = source.MaximumResidualPressure;
			target.MaxUnbalance = source.MaxUnbalance;
			target.TankSupplyLevel = source.TankSupplyLevel;
			// The enum is converted by its numeric value, so the two HeadlossFormula enums must
			// keep the same underlying numbers for the mapping to hold.
			target.HeadlossFormula = (DALSARIO.LoopWin.Data.Parameters.HeadlossFormula)source.HeadlossFormula;
		}

		/// <summary>
		/// This is the reverse mapping. It also copies HeadlossFormula, as the forward mapping
		/// does.
		/// </summary>
		public static void Convert(DALSARIO.LoopWin.Data.Parameters.Analysis source, DALSARIO.Parameters.LoopWin.Analysis target)
		{
			// Each nested flow group is flattened back into three suffixed legacy fields. For
			// example, PeakFlow.Factor becomes PeakFlowFactor.
			target.CheckVelocity = source.CheckVelocity;
			target.CriticalNodeIdentification = source.CriticalNodeIdentification;
			target.IncludeAverageFlow = source.IncludeAverageFlow;
			target.AverageFlowFactor = source.AverageFlow.Factor;
			target.MaxHeadLossPerKMAverageFlow = source.AverageFlow.MaxHeadlossPerKM;
			target.MinimumResidualPressureAverage = source.AverageFlow.MinResidualPressure;
			target.PeakFlowFactor = source.PeakFlow.Factor;
			target.MaxHeadLossPerKMPeakFlow = source.PeakFlow.MaxHeadlossPerKM;
			target.MinimumResidualPressurePeak = source.PeakFlow.MinResidualPressure;
			target.FireFlowFactor = source.FireFlow.Factor;
			target.MaxHeadLossPerKMFireFlow = source.FireFlow.MaxHeadlossPerKM;
			target.MinimumResidualPressureFire = source.FireFlow.MinResidualPressure;
			target.FireFlowSupplyLevel = source.FireFlowSupplyLevel;
			target.FireFlowWaterDemand = source.FireFlowWaterDemand;
			target.HighVelocityLimit = source.HighVelocityLimit;
			target.LowVelocityLimit = source.LowVelocityLimit;
			target.MaximumResidualPressure = source.MaximumResidualPressure;
			target.MaxUnbalance = source.MaxUnbalance;
			target.TankSupplyLevel = source.TankSupplyLevel;
			// This relies on the same numeric match between the HeadlossFormula enums as the
			// forward cast.
			target.HeadlossFormula = (DALSARIO.Parameters.LoopWin.HeadlossFormula)source.HeadlossFormula;
		}
	}
}
