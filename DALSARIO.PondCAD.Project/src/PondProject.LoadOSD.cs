/*
 * Copies the OSD sections of a loaded project XML tree into the shared osdPrj model, one section
 * at a time: site type and location, pre- and post-development catchment inputs, pond sizing, pond
 * detailing with its area providers, pipe design, project progress and chart flags. Each "OSD"
 * descendant of root writes into the same osdPrj, so when there are several, later ones overwrite
 * earlier ones field by field. Most elements are optional and leave the existing value untouched
 * when absent. A few are read without a null check, so a missing one throws
 * NullReferenceException. Text is converted with Convert and Enum.Parse, so malformed values throw
 * rather than fall back to defaults.
 */
namespace DALSARIO.PondCAD.Project
{
	using DALSARIO.DraNet.Data;
	using DALSARIO.PondCAD.Engine;
	using DALSARIO.PondCAD.Engine.DetPond;
	using DALSARIO.PondCAD.Engine.OSD;
	using DALSARIO.Parameters;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;

	public partial class PondProject : IProject
	{
		/// <summary>
		/// Walks every OSD element under root and fills osdPrj in the same order the sections
		/// appear in the file. The final step, which forces InputEnabled on, relies on running
		/// after all the per-section InputEnabled reads.
		/// </summary>
		private void parseOSDItems(XElement root) {
			double dbVersion;
			// If Version cannot be parsed, dbVersion stays 0. The SideSlope branch below then
			// treats the file as the pre-3.5 single-number format. TryParse uses the current
			// culture.
			double.TryParse(Version, out dbVersion);
			foreach (XElement item in root.Descendants("OSD")) {
				// Only the exact name Above gives AboveGround; any other valid OSDType name maps
				// to BelowGround. An unknown name throws ArgumentException, and a missing OSDType
				// attribute throws NullReferenceException.
				if (OSDType.Above == (OSDType) Enum.Parse(typeof(OSDType), item.Attribute("OSDType").Value)) {
					osdPrj.Type = AboveGround;
				} else {
					osdPrj.Type = BelowGround;
				}

				// State and Location are required elements. Both are stored first so that
				// SetLocation receives the values just read.
				osdPrj.State = item.Element("State").Value;
				osdPrj.Location = item.Element("Location").Value;
				osdPrj.SetLocation(osdPrj.State, osdPrj.Location);

				var eItem = item.Element("TotalCatchmentArea");
				if (eItem != null)
					osdPrj.CatchmentArea = Convert.ToDouble(eItem.Value);


				#region PreDevelopment
				// PreDev is required, as are its FlowPathLength, FlowPathSlope and RainfallDepth
				// children; only the later children are guarded.
				var o = item.Element("PreDev");
				osdPrj.PreDev.FlowPathLength = Convert.ToDouble(o.Element("FlowPathLength").Value);
				osdPrj.PreDev.FlowPathSlope = Convert.ToDouble(o.Element("FlowPathSlope").Value);
				eItem = o.Element("tc");
				if (eItem != null)
					osdPrj.PreDev.tc = Convert.ToDouble(eItem.Value);

				eItem = o.Element("ARI");
				if (eItem != null)
					osdPrj.PreDev.ARI = (ARIValues)Enum.Parse(typeof(ARIValues), eItem.Value);

				// Rainfall depth is stored once under PreDev and copied to PostDev in the same
				// statement. PostDev has no RainfallDepth element of its own here.
				osdPrj.PreDev.RainfallDepth = osdPrj.PostDev.RainfallDepth = Convert.ToDouble(o.Element("RainfallDepth").Value);

				eItem = o.Element("OriginalRainfallDepth");
				if (eItem != null)
					osdPrj.PreDev.OriginalRainfallDepth = osdPrj.PostDev.OriginalRainfallDepth = Convert.ToDouble(eItem.Value);

				// Unlike the other optional flags, this one is reset to false on both stages when
				// the element is absent, so a value from an earlier load does not carry over.
				eItem = o.Element("UseCustomRainfallDepth");
				if (eItem != null)
					osdPrj.PreDev.CustomRainfallDepth = osdPrj.PostDev.CustomRainfallDepth = Convert.ToBoolean(eItem.Value);
				else
					osdPrj.PreDev.CustomRainfallDepth = osdPrj.PostDev.CustomRainfallDepth = false;

				// RCC classes for impervious and pervious surfaces are stored as RCCValues enum
				// names. The reused S_Impv variable holds either element in turn.
				var S_Impv = o.Element("RCCImpv");
				if (S_Impv != null)
					osdPrj.PreDev.RCCImpv = (RCCValues)Enum.Parse(typeof(RCCValues), S_Impv.Value);

				eItem = o.Element("RCCGraphTypeImp");
				if (eItem != null)
					osdPrj.PreDev.RCCGraphTypeImp = Convert.ToInt32(eItem.Value);

				S_Impv = o.Element("RCCPerv");
				if (S_Impv != null)
					osdPrj.PreDev.RCCPerv = (RCCValues)Enum.Parse(typeof(RCCValues), S_Impv.Value);

				eItem = o.Element("RCCGraphTypePerv");
				if (eItem != null)
					osdPrj.PreDev.RCCGraphTypePerv = Convert.ToInt32(eItem.Value);

				eItem = o.Element("Pervious");
				if (eItem != null)
					osdPrj.PreDev.PerviousCatchmentArea = Convert.ToDouble(eItem.Value);

				eItem = o.Element("PerviousValue");
				if (eItem != null)
					osdPrj.PreDev.RunoffCoeff_Perv = Convert.ToDouble(eItem.Value);

				// The element name differs from the property it sets: PerviousColor feeds
				// IsCustomRunoffCoeff_Pre, and ImperviousColor further down feeds
				// IsCustomRunoffCoeff_Impv.
				eItem = o.Element("PerviousColor");
				if (eItem != null)
					osdPrj.PreDev.IsCustomRunoffCoeff_Pre = Convert.ToBoolean(eItem.Value);

				eItem = o.Element("Impervious");
				if (eItem != null)
					osdPrj.PreDev.ImperviousCatchmentArea = Convert.ToDouble(eItem.Value);

				eItem = o.Element("ImperviousValue");
				if (eItem != null)
					osdPrj.PreDev.RunoffCoeff_Impv = Convert.ToDouble(eItem.Value);

				eItem = o.Element("ImperviousColor");
				if (eItem != null)
					osdPrj.PreDev.IsCustomRunoffCoeff_Impv = Convert.ToBoolean(eItem.Value);

				eItem = o.Element("Coeff_a");
				if (eItem != null)
					osdPrj.PreDev.Coeff_a = Convert.ToDouble(eItem.Value);

				eItem = o.Element("Coeff_b");
				if (eItem != null)
					osdPrj.PreDev.Coeff_b = Convert.ToDouble(eItem.Value);

				eItem = o.Element("Coeff_c");
				if (eItem != null)
					osdPrj.PreDev.Coeff_c = Convert.ToDouble(eItem.Value);

				eItem = o.Element("Coeff_d");
				if (eItem != null)
					osdPrj.PreDev.Coeff_d = Convert.ToDouble(eItem.Value);

				eItem = o.Element("CustomCoefficient");
				if (eItem != null)
					osdPrj.PreDev.CustomCoefficient = Convert.ToBoolean(eItem.Value);

				// Fd and its custom flag, like rainfall depth, are read from PreDev only and
				// written to both stages.
				eItem = o.Element("CustomFd");
				if (eItem != null)
					osdPrj.PreDev.Fd = osdPrj.PostDev.Fd = Convert.ToDouble(eItem.Value);

				eItem = o.Element("UseCustomFd");
				if (eItem != null)
					osdPrj.PreDev.CustomFD = osdPrj.PostDev.CustomFD = Convert.ToBoolean(eItem.Value);

				// When customRI is present, userIntensity is cleared first. It is set only if a
				// hasvalue attribute parses as true, so hasvalue="false" gives null. A missing
				// customRI element leaves the earlier value unchanged.
				eItem = o.Element("customRI");
				if (eItem != null) {
					osdPrj.PreDev.userIntensity = null;
					var attr = eItem.Attribute("hasvalue");
					if (attr != null && Convert.ToBoolean(attr.Value))
						osdPrj.PreDev.userIntensity = Convert.ToDouble(eItem.Value);
				}

				// PostDev and its five flow-path values (length, slope, roughness, drainage
				// length, drain velocity) are required. The guarded children mirror the PreDev
				// block, except for InputEnabled.
				var confifgItem = item.Element("PostDev");
				osdPrj.PostDev.OverlandFlowPathLength = Convert.ToDouble(confifgItem.Element("OverlandFlowPathLength").Value);
				osdPrj.PostDev.OverlandSurfaceSlope = Convert.ToDouble(confifgItem.Element("OverlandSurfaceSlope").Value);
				osdPrj.PostDev.ManningRoughness = Convert.ToDouble(confifgItem.Element("ManningRoughness").Value);
				osdPrj.PostDev.DrainageLength = Convert.ToDouble(confifgItem.Element("DrainageLength").Value);
				osdPrj.PostDev.DrainVelocity = Convert.ToDouble(confifgItem.Element("DrainVelocity").Value);

				eItem = confifgItem.Element("tc");
				if (eItem != null)
					osdPrj.PostDev.tc = Convert.ToDouble(eItem.Value);

				eItem = confifgItem.Element("ARI");
				if (eItem != null)
					osdPrj.PostDev.ARI = (ARIValues)Enum.Parse(typeof(ARIValues), eItem.Value);

				S_Impv = confifgItem.Element("RCCImpv");
				if (S_Impv != null)
					osdPrj.PostDev.RCCImpv = (RCCValues)Enum.Parse(typeof(RCCValues), S_Impv.Value);

				eItem = confifgItem.Element("RCCGraphTypeImp");
				if (eItem != null)
					osdPrj.PostDev.RCCGraphTypeImp = Convert.ToInt32(eItem.Value);

				S_Impv = confifgItem.Element("RCCPerv");
				if (S_Impv != null)
					osdPrj.PostDev.RCCPerv = (RCCValues)Enum.Parse(typeof(RCCValues), S_Impv.Value);

				eItem = confifgItem.Element("RCCGraphTypePerv");
				if (eItem != null)
					osdPrj.PostDev.RCCGraphTypePerv = Convert.ToInt32(eItem.Value);

				eItem = confifgItem.Element("Pervious");
				if (eItem != null)
					osdPrj.PostDev.PerviousCatchmentArea = Convert.ToDouble(eItem.Value);

				eItem = confifgItem.Element("PerviousValue");
				if (eItem != null)
					osdPrj.PostDev.RunoffCoeff_Perv = Convert.ToDouble(eItem.Value);

				eItem = confifgItem.Element("PerviousColor");
				if (eItem != null)
					osdPrj.PostDev.IsCustomRunoffCoeff_Pre = Convert.ToBoolean(eItem.Value);

				eItem = confifgItem.Element("Impervious");
				if (eItem != null)
					osdPrj.PostDev.ImperviousCatchmentArea = Convert.ToDouble(eItem.Value);

				eItem = confifgItem.Element("ImperviousValue");
				if (eItem != null)
					osdPrj.PostDev.RunoffCoeff_Impv = Convert.ToDouble(eItem.Value);

				eItem = confifgItem.Element("ImperviousColor");
				if (eItem != null)
					osdPrj.PostDev.IsCustomRunoffCoeff_Impv = Convert.ToBoolean(eItem.Value);

				eItem = confifgItem.Element("Coeff_a");
				if (eItem != null)
					osdPrj.PostDev.Coeff_a = Convert.ToDouble(eItem.Value);

				eItem = confifgItem.Element("Coeff_b");
				if (eItem != null)
					osdPrj.PostDev.Coeff_b = Convert.ToDouble(eItem.Value);

				eItem = confifgItem.Element("Coeff_c");
				if (eItem != null)
					osdPrj.PostDev.Coeff_c = Convert.ToDouble(eItem.Value);

				eItem = confifgItem.Element("Coeff_d");
				if (eItem != null)
					osdPrj.PostDev.Coeff_d = Convert.ToDouble(eItem.Value);

				eItem = confifgItem.Element("CustomCoefficient");
				if (eItem != null)
					osdPrj.PostDev.CustomCoefficient = Convert.ToBoolean(eItem.Value);

				eItem = confifgItem.Element("customRI");
				if (eItem != null) {
					osdPrj.PostDev.userIntensity = null;
					var attr = eItem.Attribute("hasvalue");
					if (attr != null && Convert.ToBoolean(attr.Value))
						osdPrj.PostDev.userIntensity = Convert.ToDouble(eItem.Value);
				}

				eItem = confifgItem.Element("InputEnabled");
				if (eItem != null)
					osdPrj.PostDev.InputEnabled = Convert.ToBoolean(eItem.Value);
				#endregion



				#region PondSizing

				// PondSizing and its tcs value are required; the remaining pond sizing fields are
				// optional.
				var p = item.Element("PondSizing");
				osdPrj.PondSizing.tcs = Convert.ToDouble(p.Element("tcs").Value);

				eItem = p.Element("ARI");
				if (eItem != null)
					osdPrj.PondSizing.SSR_ARI = (ARIValues)Enum.Parse(typeof(ARIValues), eItem.Value);

				// Orifice diameter and count are parsed as Int32, so a decimal text such as
				// "150.0" throws FormatException.
				eItem = p.Element("PriOutletOrificeSize");
				if (eItem != null)
					osdPrj.PondSizing.PriOutlet_OrificeDia = Convert.ToInt32(eItem.Value);

				eItem = p.Element("PriOutletNoOfOrifice");
				if (eItem != null)
					osdPrj.PondSizing.PriOutlet_OrificeCount = Convert.ToInt32(eItem.Value);

				eItem = p.Element("PriOutletH");
				if (eItem != null)
					osdPrj.PondSizing.PriOutlet_H = Convert.ToDouble(eItem.Value);

				eItem = p.Element("PriOutletCd");
				if (eItem != null)
					osdPrj.PondSizing.PriOutlet_Cd = Convert.ToDouble(eItem.Value);

				eItem = p.Element("SecOutletARI");
				if (eItem != null)
					osdPrj.PondSizing.SecOutlet_ARI = (ARIValues)Enum.Parse(typeof(ARIValues), eItem.Value);

				eItem = p.Element("SecOutletCbcw");
				if (eItem != null)
					osdPrj.PondSizing.SecOutlet_Cbcw = Convert.ToDouble(eItem.Value);

				eItem = p.Element("SecOutletH");
				if (eItem != null)
					osdPrj.PondSizing.SecOutlet_H = Convert.ToDouble(eItem.Value);

				eItem = p.Element("SecOutletBaseWeir");
				if (eItem != null)
					osdPrj.PondSizing.SecOutlet_BaseWeir = Convert.ToDouble(eItem.Value);

				// When hasvalue is true, ssrRI is rebuilt from customRI children keyed by their
				// index attribute. For example, children with index 1 and 2 and values 50 and 80
				// give {1:50, 2:80}. A repeated index makes Dictionary.Add throw, and a child
				// without an index attribute throws NullReferenceException.
				eItem = p.Element("SSRcustomRI");
				if (eItem != null) {
					osdPrj.PondSizing.ssrRI = null;
					var attr = eItem.Attribute("hasvalue");
					if (attr != null && Convert.ToBoolean(attr.Value)) {
						osdPrj.PondSizing.ssrRI = new Dictionary<int, double>();
						foreach (var customRI in eItem.Elements("customRI")) {
							int index = Convert.ToInt32(customRI.Attribute("index").Value);
							double value = Convert.ToDouble(customRI.Value);

							osdPrj.PondSizing.ssrRI.Add(index, value);
						}
					}
				}

				eItem = p.Element("InputEnabled");
				if (eItem != null)
					osdPrj.PondSizing.InputEnabled = Convert.ToBoolean(eItem.Value);
				#endregion


				#region PondDetailing
				// PondDetailing is required. Providers come either from an AreaProviders list or
				// from a single PondType element.
				var q = item.Element("PondDetailing");

				// - Providers
				var providers = q.Element("AreaProviders");
				if (providers != null) { //Multiple Types
					var selected = (PondDetailingType)Enum.Parse(typeof(PondDetailingType), providers.Attribute("Selected").Value);

					#region * Added from V2.0 onwards.
					// The list replaces all existing providers. A null result from readPondType is
					// skipped, while two entries with the same PondType make Add throw.
					osdPrj.PondDetailing.areaProviders.Clear();
					foreach (var pondxElement in providers.Elements("PondType")) {
						var pond = readPondType(pondxElement);
						if (pond != null)
							osdPrj.PondDetailing.areaProviders.Add(pond.PondType, pond);

					}

					#endregion
				}
				else { //Inherited Single Provider
					// In the single-provider layout, the provider list is replaced only if a
					// PondType element exists. A Rectangular pond also gets a new, empty
					// IrregularPond under the Irregular key, so both kinds are available after
					// loading. Otherwise the list holds only the one pond read.
					var pondxElement = q.Element("PondType");
					if (pondxElement != null) {
						// - Added from V2.0 onwards.
						var pond = readPondType(pondxElement);
						osdPrj.PondDetailing.areaProviders.Clear();
						osdPrj.PondDetailing.areaProviders.Add(pond.PondType, pond);
						if (pond.PondType == PondDetailingType.Rectangular) {
							osdPrj.PondDetailing.areaProviders.Add(PondDetailingType.Irregular, new IrregularPond());
						}
					}
				}

				var eDetType = q.Element("DetailingType");
				if (eDetType != null)
					osdPrj.PondDetailing.DetailingType = (PondDetailingType)Enum.Parse(typeof(PondDetailingType), eDetType.Value);

				eItem = q.Element("Length");
				if (eItem != null)
					osdPrj.PondDetailing.Length = Convert.ToDouble(eItem.Value);

				eItem = q.Element("Width");
				if (eItem != null)
					osdPrj.PondDetailing.Width = Convert.ToDouble(eItem.Value);

				eItem = q.Element("Depth");
				if (eItem != null)
					osdPrj.PondDetailing.Depth = Convert.ToDouble(eItem.Value);

				eItem = q.Element("SideSlope");
				if (eItem != null) {
					// Before version 3.5, SideSlope is a single number stored as the denominator
					// with numerator 1; for example, "3" becomes 1/3. From 3.5 on, it holds
					// Numerator and Denominator child elements, and both are required.
					if (dbVersion < 3.5) {
						var den = Convert.ToDouble(eItem.Value);
						osdPrj.PondDetailing.SideSlope.Numerator = 1;
						osdPrj.PondDetailing.SideSlope.Denominator = den;
					}
					else {
						var num = Convert.ToDouble(eItem.Element("Numerator").Value);
						var den = Convert.ToDouble(eItem.Element("Denominator").Value);

						osdPrj.PondDetailing.SideSlope.Numerator = num;
						osdPrj.PondDetailing.SideSlope.Denominator = den;
					}
				}

				eItem = q.Element("Dtop");
				if (eItem != null)
					osdPrj.PondDetailing.Dtop = Convert.ToDouble(eItem.Value);

				eItem = q.Element("Dbottom");
				if (eItem != null)
					osdPrj.PondDetailing.Dbottom = Convert.ToDouble(eItem.Value);

				eItem = q.Element("Volume");
				if (eItem != null)
					osdPrj.PondDetailing.Volume = Convert.ToDouble(eItem.Value);

				// The following elements populate three sub-objects of PondDetailing: circular
				// pipe, rectangular pipe and drain data, all read from flat children of
				// PondDetailing.
				eItem = q.Element("PipeLength");
				if (eItem != null)
					osdPrj.PondDetailing.CircularPipeDetailingData.Length = Convert.ToDouble(eItem.Value);

				eItem = q.Element("CircularPipeNos");
				// Pipe counts are UInt32, so a negative value such as "-1" throws
				// OverflowException instead of being stored.
				if (eItem != null)
					osdPrj.PondDetailing.CircularPipeDetailingData.Number = Convert.ToUInt32(eItem.Value);

				eItem = q.Element("PipeDiameter");
				if (eItem != null)
					osdPrj.PondDetailing.CircularPipeDetailingData.Diameter = Convert.ToDouble(eItem.Value);

				eItem = q.Element("RectPipeWidth");
				if (eItem != null)
					osdPrj.PondDetailing.RectPipeDetailingData.Width = Convert.ToDouble(eItem.Value);

				eItem = q.Element("RectPipeHeight");
				if (eItem != null)
					osdPrj.PondDetailing.RectPipeDetailingData.Height = Convert.ToDouble(eItem.Value);

				eItem = q.Element("RectPipeLength");
				if (eItem != null)
					osdPrj.PondDetailing.RectPipeDetailingData.Length = Convert.ToDouble(eItem.Value);

				eItem = q.Element("RectPipeNos");
				if (eItem != null)
					osdPrj.PondDetailing.RectPipeDetailingData.Number = Convert.ToUInt32(eItem.Value);

				eItem = q.Element("TDLStart");
				if (eItem != null)
					osdPrj.PondDetailing.DrainDetailingData.TDLStart = Convert.ToDouble(eItem.Value);

				eItem = q.Element("TDLEnd");
				if (eItem != null)
					osdPrj.PondDetailing.DrainDetailingData.TDLEnd = Convert.ToDouble(eItem.Value);

				eItem = q.Element("ILStart");
				if (eItem != null)
					osdPrj.PondDetailing.DrainDetailingData.ILStart = Convert.ToDouble(eItem.Value);

				// Gradient is read as Int32, so a fractional text such as "1.5" throws
				// FormatException.
				eItem = q.Element("Gradient");
				if (eItem != null)
					osdPrj.PondDetailing.DrainDetailingData.Gradient = Convert.ToInt32(eItem.Value);

				eItem = q.Element("DrainLength");
				if (eItem != null)
					osdPrj.PondDetailing.DrainDetailingData.DrainLength = Convert.ToDouble(eItem.Value);

				eItem = q.Element("DrainWidth");
				if (eItem != null)
					osdPrj.PondDetailing.DrainDetailingData.DrainWidth = Convert.ToDouble(eItem.Value);

				eItem = q.Element("InputEnabled");
				if (eItem != null)
					osdPrj.PondDetailing.InputEnabled = Convert.ToBoolean(eItem.Value);
				#endregion

				// The whole PipeDesign section is optional. When it is absent, PipeSize,
				// PipeGradient and InputEnabled keep their existing values.
				var pipeitem = item.Element("PipeDesign");
				if (pipeitem != null) {
					eItem = pipeitem.Element("PipeSize");
					if (eItem != null)
						osdPrj.PipeDesign.PipeSize = Convert.ToInt32(eItem.Value);

					eItem = pipeitem.Element("PipeGradient");
					if (eItem != null)
						osdPrj.PipeDesign.PipeGradient = Convert.ToInt32(eItem.Value);

					eItem = pipeitem.Element("InputEnabled");
					if (eItem != null)
						osdPrj.PipeDesign.InputEnabled = Convert.ToBoolean(eItem.Value);

				}

				// Progress is an enum name. An unknown name throws, and absence keeps the earlier
				// ProjectProgress.
				eItem = item.Element("ProjectProgress");
				if (eItem != null)
					osdPrj.ProjectProgress = (ProjectStateEnum)Enum.Parse(
						typeof(ProjectStateEnum), eItem.Value);

				// For the CalculatedPiping and BasicCalculation stages, all four InputEnabled
				// flags are forced to true. This overrides whatever the PostDev, PondSizing,
				// PondDetailing and PipeDesign elements held, which is why it comes after those
				// reads.
				if ((osdPrj.ProjectProgress == ProjectStateEnum.CalculatedPiping) ||
					(osdPrj.ProjectProgress == ProjectStateEnum.BasicCalculation)) {
					osdPrj.PostDev.InputEnabled = osdPrj.PondSizing.InputEnabled =
						osdPrj.PondDetailing.InputEnabled = osdPrj.PipeDesign.InputEnabled = true;
				}

				//Charting Configurations...
				eItem = item.Element("ShowPoint");
				// ShowPoint and ShowValue are chart display options. Each keeps its earlier value
				// when its element is missing.
				if (eItem != null)
					osdPrj.GraphShowPoint = Convert.ToBoolean(eItem.Value);

				eItem = item.Element("ShowValue");
				if (eItem != null)
					osdPrj.GraphShowValue = Convert.ToBoolean(eItem.Value);
			}
		}
	}
}
