/*
 * Restores one sediment basin design from project XML into the shared sedPrj object, which this
 * method fills in but does not create. Each SedBasin element anywhere under the given root is read
 * in document order. It sets the basin type, then a few top-level values, then the
 * BasinRequirement, BasinSizing and Outlet groups, and finally the project progress. Missing leaf
 * elements leave the matching property unchanged, so defaults or earlier values survive. Values
 * that are present but malformed throw at once, which leaves sedPrj partly updated.
 */
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.OSD;
using System;
using System.Xml.Linq;

namespace DALSARIO.PondCAD.Project {
    /**
    * \class PondProject
    * \brief Pond项目
    *
    * \version 1.1
    * \date 2022.02.25,2022.03.10
    */

    public partial class PondProject : IProject {

        /**
        * \brief Parse SedimentBasin design results
        * \param root XElement type Parse Node
        */
        private void parseSedBasinItems(XElement root) {
            // A null root is treated as "no sediment basin data" and leaves sedPrj exactly as it
            // was.
            if (root == null) return;
            double xmlVersion;
            // TryParse never throws. If Version is null, empty or not a number under the current
            // culture, xmlVersion becomes 0 and parsing carries on.
            double.TryParse(this.Version, out xmlVersion);
            
            XElement oneDesign;
            // Descendants searches at every depth, not just direct children. With several SedBasin
            // elements, each one writes into the same sedPrj. The last one wins for every value it
            // contains, and values it omits keep what an earlier one wrote.
            foreach (var el in root.Descendants("SedBasin")) {
                // The SedBasinType attribute must exist and hold a BasinType member name or its
                // number. The match is case-sensitive, so "wet" throws where "Wet" parses. A
                // missing attribute throws on .Value before anything else in this element is read.
                BasinType otype = (BasinType)Enum.Parse(typeof(BasinType), el.Attribute("SedBasinType").Value);
                // Only Wet is kept as such. Every other parsed BasinType member is stored as Dry,
                // so any further enum members collapse to Dry here.
                if (otype == BasinType.Wet)
                {
                    sedPrj.Type = BasinType.Wet;
                }
                else
                {
                    sedPrj.Type = BasinType.Dry;
                }

                //state
                oneDesign = el.Element("State");
                if (oneDesign != null) {
                    // Convert.ToString of a string returns it unchanged. An empty element
                    // therefore stores an empty string, not null.
                    sedPrj.State = Convert.ToString(oneDesign.Value);
                }

                //location
                oneDesign = el.Element("Location");
                if (oneDesign != null) {
                    sedPrj.Location = Convert.ToString(oneDesign.Value);
                }

                //LocationIndex
                oneDesign = el.Element("LocationIndex");
                if (oneDesign != null) {
                    // Convert.ToInt32 on a string accepts only whole numbers in the current
                    // culture. "3" gives 3, while "3.0" or an empty element throws
                    // FormatException.
                    sedPrj.LocationIndex = Convert.ToInt32(oneDesign.Value);
                }

                //CatchmentArea
                oneDesign = el.Element("CatchmentArea");
                if (oneDesign != null) {
                    // The XML name CatchmentArea differs from the property it fills. Saved files
                    // and this reader must agree on the XML name, since Element lookups are exact
                    // and case-sensitive.
                    sedPrj.CatchAreaBasinRequirement = Convert.ToDouble(oneDesign.Value);
                }

                //BasinRequirement
                XElement baseInfoOneDesign;
                // BasinRequirement is required: unlike the leaf values, its absence is not
                // checked. A null here makes the next Element call throw.
                baseInfoOneDesign = el.Element("BasinRequirement");
                oneDesign = baseInfoOneDesign.Element("LBasinRequirement");
                if (oneDesign != null) {
                    sedPrj.Requirement.LBasinRequirement = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("SBasinRequirement");
                if (oneDesign != null) {
                    sedPrj.Requirement.SBasinRequirement = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("NBasinRequirement");
                if (oneDesign != null) {
                    sedPrj.Requirement.NBasinRequirement = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("NBasinRequirementManualInput");
                if (oneDesign != null) {
                    // Convert.ToBoolean accepts "True" or "False" in any letter case, with
                    // surrounding whitespace. Anything else, including "1" or "0", throws
                    // FormatException.
                    sedPrj.Requirement.NBasinRequirementManualInput = Convert.ToBoolean(oneDesign.Value);
                }

                // Stored as an int, so this index must be written without a fractional part.
                oneDesign = baseInfoOneDesign.Element("NBasinRequirementTypeIndex");
                if (oneDesign != null) {
                    sedPrj.Requirement.NBasinRequirementTypeIndex = Convert.ToInt32(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("TtotalBasinRequirement");
                if (oneDesign != null) {
                    sedPrj.Requirement.TtotalBasinRequirement = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("StormDuration");
                if (oneDesign != null) {
                    sedPrj.Requirement.StormDuration = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("ConstructionPeriodBasinRequirement");
                if (oneDesign != null) {
                    // The construction period is kept as raw text, with no number parsing. Any
                    // content round-trips, including an empty string.
                    sedPrj.Requirement.ConstructionPeriodBasinRequirement = Convert.ToString(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("RequiredSurfaceAreaArea");
                if (oneDesign != null) {
                    sedPrj.Requirement.RequiredSurfaceAreaArea = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("RequiredSurfaceAreaAreaWet");
                if (oneDesign != null) {
                    sedPrj.Requirement.RequiredSurfaceAreaAreaWet = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("RequiredSurfaceArea");
                if (oneDesign != null) {
                    sedPrj.Requirement.RequiredSurfaceArea = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("RequiredSurfaceAreaWet");
                if (oneDesign != null) {
                    sedPrj.Requirement.RequiredSurfaceAreaWet = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("RequiredTotalBasinVolumeArea");
                if (oneDesign != null) {
                    sedPrj.Requirement.RequiredTotalBasinVolumeArea = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("RequiredTotalBasinVolume");
                if (oneDesign != null) {
                    sedPrj.Requirement.RequiredTotalBasinVolume = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("RequiredSettlingZoneVolume");
                if (oneDesign != null) {
                    sedPrj.Requirement.RequiredSettlingZoneVolume = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("RequiredSedimentStorageZoneVolume");
                if (oneDesign != null) {
                    sedPrj.Requirement.RequiredSedimentStorageZoneVolume = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("ConstructionPeriodWetBasinRequirement");
                if (oneDesign != null) {
                    sedPrj.Requirement.ConstructionPeriodWetBasinRequirement = Convert.ToString(oneDesign.Value);
                }

                // The element name starts with a lowercase s while the property starts with an
                // uppercase S. Because lookups are case-sensitive, a file using
                // "SiteRunOffPotential" would leave the property untouched.
                oneDesign = baseInfoOneDesign.Element("siteRunOffPotential");
                if (oneDesign != null) {
                    sedPrj.Requirement.SiteRunOffPotential = Convert.ToString(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("DesignStorm");
                if (oneDesign != null) {
                    sedPrj.Requirement.DesignStorm = Convert.ToDouble(oneDesign.Value);
                }

                // Dry and wet requirement values are both read whatever the basin type, so a file
                // can carry results for both variants side by side.
                oneDesign = baseInfoOneDesign.Element("RequiredSettlingZoneVolumeAreaWet");
                if (oneDesign != null) {
                    sedPrj.Requirement.RequiredSettlingZoneVolumeAreaWet = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("RequiredTotalBasinVolumeAreaWet");
                if (oneDesign != null) {
                    sedPrj.Requirement.RequiredTotalBasinVolumeAreaWet = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("RequiredTotalBasinVolumeWet");
                if (oneDesign != null) {
                    sedPrj.Requirement.RequiredTotalBasinVolumeWet = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("RequiredSettlingZoneVolumeWet");
                if (oneDesign != null) {
                    sedPrj.Requirement.RequiredSettlingZoneVolumeWet = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("RequiredSedimentStorageZoneVolumeWet");
                if (oneDesign != null) {
                    sedPrj.Requirement.RequiredSedimentStorageZoneVolumeWet = Convert.ToDouble(oneDesign.Value);
                }

                //BasinSizing
                baseInfoOneDesign = el.Element("BasinSizing");

                // BasinSizing must be present for the same reason as BasinRequirement. A SedBasin
                // without it throws here, after the requirement values have already been written.
                oneDesign = baseInfoOneDesign.Element("SettlingZoneDepthDry");
                if (oneDesign != null) {
                    sedPrj.Sizing.SettlingZoneDepthDry = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("WidthDry");
                if (oneDesign != null) {
                    sedPrj.Sizing.WidthDry = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("LengthDry");
                if (oneDesign != null) {
                    sedPrj.Sizing.LengthDry = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("AverageSurfaceAreaDry");
                if (oneDesign != null) {
                    sedPrj.Sizing.AverageSurfaceAreaDry = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("AverageSurfaceAreaWet");
                if (oneDesign != null) {
                    sedPrj.Sizing.AverageSurfaceAreaWet = Convert.ToDouble(oneDesign.Value);
                }

                // These keep their stored names exactly as spelled, including the mixed casing of
                // the later wet variants, so they must match the writer character for character.
                oneDesign = baseInfoOneDesign.Element("txtL1Y1Dry");
                if (oneDesign != null) {
                    sedPrj.Sizing.txtL1Y1Dry = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("txtL1W1Dry");
                if (oneDesign != null) {
                    sedPrj.Sizing.txtL1W1Dry = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("SettlingDepthwet");
                if (oneDesign != null) {
                    sedPrj.Sizing.SettlingDepthwet = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("WidthWet");
                if (oneDesign != null) {
                    sedPrj.Sizing.WidthWet = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("LengthWet");
                if (oneDesign != null) {
                    sedPrj.Sizing.LengthWet = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("txtL1Y1wet");
                if (oneDesign != null) {
                    sedPrj.Sizing.txtL1Y1wet = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("txtL1w1Wet");
                if (oneDesign != null) {
                    sedPrj.Sizing.txtL1w1Wet = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("SideSlope");
                if (oneDesign != null) {
                    // SideSlope is parsed as an integer. A stored slope such as "2.5" throws
                    // instead of being rounded.
                    sedPrj.Sizing.SideSlope = Convert.ToInt32(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("SedimentStorageDepthY2");
                if (oneDesign != null) {
                    sedPrj.Sizing.SedimentStorageDepthY2 = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("SedimentStorageZoneVolumeBasinSizing");
                if (oneDesign != null) {
                    // Sizing values are copied as stored and not recomputed here. Any consistency
                    // between volumes and dimensions depends on how they were saved.
                    sedPrj.Sizing.SedimentStorageZoneVolumeBasinSizing = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("TopWidthBasinSizing");
                if (oneDesign != null) {
                    sedPrj.Sizing.TopWidthBasinSizing = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("TopLengthBasinSizing");
                if (oneDesign != null) {
                    sedPrj.Sizing.TopLengthBasinSizing = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("BottomWidthBasinSizing");
                if (oneDesign != null) {
                    sedPrj.Sizing.BottomWidthBasinSizing = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("BottomLengthBasinSizing");
                if (oneDesign != null) {
                    sedPrj.Sizing.BottomLengthBasinSizing = Convert.ToDouble(oneDesign.Value);
                }

                //Outlet
                baseInfoOneDesign = el.Element("Outlet");

                // The Outlet group is the third required child: a missing Outlet throws. Its
                // values also depend on the current culture, like the other numbers.
                oneDesign = baseInfoOneDesign.Element("AverageSurfaceAreaOutletPipe");
                if (oneDesign != null) {
                    sedPrj.Outlet.AverageSurfaceAreaOutletPipe = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("OutletRiserDiameterOutletDesign");
                if (oneDesign != null) {
                    // The riser diameter, riser head, orifice diameter and orifice counts are
                    // whole numbers. Their elements must hold integer text or parsing stops with
                    // an exception.
                    sedPrj.Outlet.OutletRiserDiameterOutletDesign = Convert.ToInt32(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("OrificeAreaOutletDesign");
                if (oneDesign != null) {
                    sedPrj.Outlet.OrificeAreaOutletDesign = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("RiserPipeHeadmm");
                if (oneDesign != null) {
                    sedPrj.Outlet.RiserPipeHead_mm = Convert.ToInt32(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("DiameterOfEachOrifice");
                if (oneDesign != null) {
                    sedPrj.Outlet.DiameterOfEachOrifice = Convert.ToInt32(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("AreaOfEachOrificeOutletDesign");
                if (oneDesign != null) {
                    sedPrj.Outlet.AreaOfEachOrificeOutletDesign = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("NoOfOrifice");
                if (oneDesign != null) {
                    sedPrj.Outlet.NoOfOrifice = Convert.ToInt32(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("NoOfOrificeHintOutletDesign");
                if (oneDesign != null) {
                    sedPrj.Outlet.NoOfOrificeHintOutletDesign = Convert.ToInt32(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("ImperviousEmergencySpillway");
                if (oneDesign != null) {
                    sedPrj.Outlet.ImperviousEmergencySpillway = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("PerviousEmergencySpillway");
                if (oneDesign != null) {
                    sedPrj.Outlet.PerviousEmergencySpillway = Convert.ToDouble(oneDesign.Value);
                }
                //* Add RCCValues for FD
                oneDesign = baseInfoOneDesign.Element("RCCImpv");
                if (oneDesign != null) {
                    // RCC values are restored by enum name or numeric value via case-sensitive
                    // Enum.Parse. Text that matches no RCCValues member throws ArgumentException
                    // rather than falling back to a default.
                    sedPrj.Outlet.RCCImpv = (RCCValues)Enum.Parse(typeof(RCCValues), oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("RCCPerv");
                if (oneDesign != null) {
                    sedPrj.Outlet.RCCPerv = (RCCValues)Enum.Parse(typeof(RCCValues), oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("RCCGraphTypeImp");
                if (oneDesign != null) {
                    // The graph type selectors for the impervious and pervious areas are stored
                    // separately as plain integers, not as the RCCValues enum above.
                    sedPrj.Outlet.RCCGraphTypeImp = Convert.ToInt32(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("RCCGraphTypePerv");
                if (oneDesign != null) {
                    sedPrj.Outlet.RCCGraphTypePerv = Convert.ToInt32(oneDesign.Value);
                }

                //RCC

                oneDesign = baseInfoOneDesign.Element("P24EmergencySpillway");
                if (oneDesign != null) {
                    sedPrj.Outlet.P24EmergencySpillway = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("OriginalRainfallDepth");
                if (oneDesign != null) {
                    sedPrj.Outlet.OriginalRainfallDepth = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("CustomRainfallDepth");
                if (oneDesign != null) {
                    // The Custom... flags are restored together with the values they govern.
                    // Rainfall depth, fd and the coefficients come back exactly as saved, whether
                    // they were entered by hand or derived.
                    sedPrj.Outlet.CustomRainfallDepth = Convert.ToBoolean(oneDesign.Value);
                }

                ////新增 - 这些是当时计算得到的hidden数据，copy到后续的计算去 - start
                oneDesign = baseInfoOneDesign.Element("CustomFD");
                if (oneDesign != null) {
                    sedPrj.Outlet.CustomFD = Convert.ToBoolean(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("FDemergencySpillway");
                if (oneDesign != null) {
                    // The XML name FDemergencySpillway feeds the short property fd. Renaming
                    // either side breaks loading of existing files without any error, because a
                    // missing element is simply skipped.
                    sedPrj.Outlet.fd = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("OriginalFd");
                if (oneDesign != null) {
                    sedPrj.Outlet.OriginalFd = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("CustomCoeff");
                if (oneDesign != null) {
                    sedPrj.Outlet.CustomCoeff = Convert.ToBoolean(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("CoeffAEmergencySpillway");
                if (oneDesign != null) {
                    // The four CoeffA to CoeffD elements map in order onto the single-letter
                    // properties a, b, c and d. Each one is optional and independent of the
                    // others.
                    sedPrj.Outlet.a = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("CoeffBEmergencySpillway");
                if (oneDesign != null) {
                    sedPrj.Outlet.b = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("CoeffCEmergencySpillway");
                if (oneDesign != null) {
                    sedPrj.Outlet.c = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("CoeffDEmergencySpillway");
                if (oneDesign != null) {
                    sedPrj.Outlet.d = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("RainfallIntensityEmergencySpillway");
                if (oneDesign != null) {
                    // The rainfall intensity and runoff coefficients are loaded as stored results
                    // and are not recalculated from the coefficients read just above.
                    sedPrj.Outlet.RainfallIntensityEmergencySpillway = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("CImperviousEmergencySpillway");
                if (oneDesign != null) {
                    sedPrj.Outlet.CImperviousEmergencySpillway = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("CPerviousEmergencySpillway");
                if (oneDesign != null) {
                    sedPrj.Outlet.CPerviousEmergencySpillway = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("ARIPeakFlowOutletDesign");
                if (oneDesign != null) {
                    sedPrj.Outlet.ARIPeakFlowOutletDesign = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("OutletRiserDischargeCapacityOutletDesign");
                if (oneDesign != null) {
                    // The riser discharge capacity and the required spillway capacity are restored
                    // side by side. Any comparison between them is left to code that reads sedPrj
                    // later.
                    sedPrj.Outlet.OutletRiserDischargeCapacityOutletDesign = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("RequiredSpillwayDischargeCapacity");
                if (oneDesign != null) {
                    sedPrj.Outlet.RequiredSpillwayDischargeCapacity = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("BaseWidthOutletDesign");
                if (oneDesign != null) {
                    // The stored name says base width, but the value goes into
                    // SpillwayWidthOutletDesign. Likewise EffectiveHeadOutletDesign, two lines
                    // below, fills SpillwayHeadOutletDesign.
                    sedPrj.Outlet.SpillwayWidthOutletDesign = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("EffectiveHeadOutletDesign");
                if (oneDesign != null) {
                    sedPrj.Outlet.SpillwayHeadOutletDesign = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("Csp");
                if (oneDesign != null) {
                    // Csp is read like any other double. No range check is applied, so zero or
                    // negative stored values pass through unchanged.
                    sedPrj.Outlet.Csp = Convert.ToDouble(oneDesign.Value);
                }

                oneDesign = baseInfoOneDesign.Element("SpillwayDischargeCapacityOutletDesign");
                if (oneDesign != null) {
                    sedPrj.Outlet.SpillwayDischargeCapacityOutletDesign = Convert.ToDouble(oneDesign.Value);
                }

                // ProjectProgress is a direct child of SedBasin, not of Outlet. It is parsed by
                // enum name or number, case-sensitively, and an unknown name throws after every
                // earlier value has been applied.
                oneDesign = el.Element("ProjectProgress");
                if (oneDesign != null) {
                    sedPrj.ProjectProgress = (Parameters.ProjectStateEnum)Enum.Parse(typeof(Parameters.ProjectStateEnum), Convert.ToString(oneDesign.Value));
                }
            }
        }
    }
}
