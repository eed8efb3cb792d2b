/*
 * Turns two in-memory project objects into LINQ to XML trees and returns each tree for its caller
 * to place in a larger document. The time-area method reads detPrj_MSMA2_TimeArea and builds one
 * root element. It starts with the setup values, then appends child groups in a fixed order: ARI2
 * coefficients, the custom frequency-factor element, PreDev, PostDev and PondSizing. The
 * sediment-basin method reads sedPrj and nests its values under BasinRequirement, BasinSizing and
 * Outlet. Helper methods such as GetIDFCoefficients, getCustomFC_MSMA2, getCustomAreas_MSMA2,
 * getMitsCheckList and saveAreaProviders_MSMA2 each supply a prebuilt sub-element, and both
 * methods insert these unchanged.
 */
using System;
using System.Linq;
using System.Xml.Linq;


namespace DALSARIO.PondCAD.Project
{
    public partial class PondProject : IProject
    {
        /// <summary>
        /// 获取DetPond MSMA2 TimeArea的XElement
        /// </summary>
        /// <returns>DetPond MSMA2 TimeArea的XElement</returns>
        private XElement getDetPondtems_MSMA2_TimeArea()
        {
            //get panel1:Setup
            XElement SetupTag = new XElement("DetPond_MSMA2_TimeArea",
                new XElement("ShowPoint", from x in detPrj_MSMA2_TimeArea.GraphShowPoint select new XElement("Points", x)),
                new XElement("ShowValue", from x in detPrj_MSMA2_TimeArea.GraphShowValue select new XElement("Values", x)),
                new XElement("ProjectProgress", detPrj_MSMA2_TimeArea.ProjectProgress.ToString()),
                new XElement("State", detPrj_MSMA2_TimeArea.State),
                new XElement("Location", detPrj_MSMA2_TimeArea.Location),
                new XElement("CatchmentArea", detPrj_MSMA2_TimeArea.CatchmentArea),
                new XElement("Region", detPrj_MSMA2_TimeArea.region.ToString()),
                new XElement("LatitudeDeg", detPrj_MSMA2_TimeArea.LatitudeDeg),
                new XElement("LatitudeMin", detPrj_MSMA2_TimeArea.LatitudeMin),
                new XElement("LatitudeSec", detPrj_MSMA2_TimeArea.LatitudeSec),
                new XElement("LongitudeDeg", detPrj_MSMA2_TimeArea.LongitudeDeg),
                new XElement("LongitudeMin", detPrj_MSMA2_TimeArea.LongitudeMin),
                new XElement("LongitudeSec", detPrj_MSMA2_TimeArea.LongitudeSec)
                );
            // ARI2 holds one IDF coefficient element for each of the three design storms. The
            // coefficients come from detPrj_MSMA2_TimeArea, but the ARI value passed with each set
            // is read from detPrj_MSMA2_Rational, so the saved ARI follows that object's current
            // values.
            XElement ari2 = new XElement("ARI2");
            // XElement.Add appends children in call order, so ARI2 always lists the Minor set
            // first, then Major, then Secondary.
            ari2.Add(this.GetIDFCoefficients(detPrj_MSMA2_TimeArea.MinorIDFCoeff, "Minor", detPrj_MSMA2_Rational.ARIMinor));
            // Gets the Major coefficient set with the label Major and the rational project's
            // ARIMajor value. It becomes the second child of ARI2.
            ari2.Add(this.GetIDFCoefficients(detPrj_MSMA2_TimeArea.MajorIDFCoeff, "Major", detPrj_MSMA2_Rational.ARIMajor));
            // Gets the Secondary coefficient set with the label Secondary and the rational
            // project's ARISecondary value. It becomes the last child of ARI2.
            ari2.Add(this.GetIDFCoefficients(detPrj_MSMA2_TimeArea.SecondaryIDFCoeff, "Secondary", detPrj_MSMA2_Rational.ARISecondary));
            // ARI2 is added after the scalar setup elements built in the constructor, so it
            // follows LongitudeSec inside the root.
            SetupTag.Add(ari2);
            // The custom frequency-factor element follows ARI2. LINQ to XML ignores null content
            // passed to Add, so if getCustomFC_MSMA2 returns null, no element is written here and
            // PreDev follows ARI2 directly.
            SetupTag.Add(getCustomFC_MSMA2(detPrj_MSMA2_TimeArea.ARI_FCProvider));
            //panel2: PreDev
            XElement PreDevTag = new XElement("PreDev",
                new XElement("FlowPathLength", detPrj_MSMA2_TimeArea.PreDev.FlowPathLength),
                new XElement("FlowPathSlope", detPrj_MSMA2_TimeArea.PreDev.FlowPathSlope),
                new XElement("ManningRoughness", detPrj_MSMA2_TimeArea.PreDev.ManningRoughness),
                new XElement("tc", detPrj_MSMA2_TimeArea.PreDev._roundedTc),
                new XElement("stormDuration", detPrj_MSMA2_TimeArea.PreDev.TcComputed),
                getCustomAreas_MSMA2(detPrj_MSMA2_TimeArea.PreDev.SubAreaProvider),
                new XElement("DrainageLength", detPrj_MSMA2_TimeArea.PreDev.DrainageLength),
                new XElement("DrainVelocity", detPrj_MSMA2_TimeArea.PreDev.DrainVelocity)
                );
            // PreDev stores two time-of-concentration values side by side: tc holds the rounded
            // value from _roundedTc, and stormDuration holds TcComputed. The sub-area element from
            // getCustomAreas_MSMA2 sits between stormDuration and DrainageLength here, while in
            // PostDev it comes last, so code that reads these groups by position must treat the
            // two differently.
            SetupTag.Add(PreDevTag);
            //panel3: PostDev
            XElement PostDevTag = new XElement("PostDev",
                new XElement("OverlandFlowPathLength", detPrj_MSMA2_TimeArea.PostDev.OverlandFlowPathLength),
                new XElement("OverlandSurfaceSlope", detPrj_MSMA2_TimeArea.PostDev.OverlandSurfaceSlope),
                new XElement("ManningRoughness", detPrj_MSMA2_TimeArea.PostDev.ManningRoughness),
                new XElement("DrainageLength", detPrj_MSMA2_TimeArea.PostDev.DrainageLength),
                new XElement("DrainVelocity", detPrj_MSMA2_TimeArea.PostDev.DrainVelocity),
                new XElement("CatchmentArea", detPrj_MSMA2_TimeArea.PostDev.CatchmentArea),
                new XElement("tc", detPrj_MSMA2_TimeArea.PostDev._roundedTc),
                new XElement("stormDuration", detPrj_MSMA2_TimeArea.PostDev.TcComputed),
                new XElement("CriticalTc", detPrj_MSMA2_TimeArea.PostDev.CriticalTime),
                new XElement("NetworkSlopeIsZero", detPrj_MSMA2_TimeArea.PostDev.NetworkSlopeIsZero),
                new XElement("IsMiTSMode", detPrj_MSMA2_TimeArea.PostDev.isL1MitsModified),
                getMitsCheckList(detPrj_MSMA2_TimeArea.PostDev.checkedList) != null ? getMitsCheckList(detPrj_MSMA2_TimeArea.PostDev.checkedList) : new XElement("checkList", string.Empty),
                getCustomAreas_MSMA2(detPrj_MSMA2_TimeArea.PostDev.SubAreaProvider)
                );
            // PostDev also pairs tc with _roundedTc and stormDuration with TcComputed, and it adds
            // CriticalTc and two flags. The MiTS check list element is used when getMitsCheckList
            // returns one. When it returns null, an empty element named checkList is written in
            // its place, so a null list still leaves a checkList child under PostDev.
            SetupTag.Add(PostDevTag);
            //panel4: PondSizing
            XElement PondSizingTag = new XElement("PondSizing",
                saveAreaProviders_MSMA2(detPrj_MSMA2_TimeArea.PondSizing.CurrentAreaProvider, detPrj_MSMA2_TimeArea.PondSizing.areaProviders),
                new XElement("PriOutletHMinor", detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_HMinor),
                new XElement("minorOrificeType", detPrj_MSMA2_TimeArea.PondSizing.minorOrificeType.ToString()),
                new XElement("PriOutletOrificeWidthMinor", detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeWidthMinor),
                new XElement("PriOutletOrificeDepthMinor", detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeDepthMinor),
                new XElement("PriOutletOrificeDiaMinor", detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeDiaMinor),
                new XElement("PriOutletOrificeCountMinor", detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeCountMinor),
                new XElement("PriOutletHMajor", detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_HMajor),
                new XElement("majorOrificeType", detPrj_MSMA2_TimeArea.PondSizing.majorOrificeType.ToString()),
                new XElement("PriOutletOrificeWidthMajor", detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeWidthMajor),
                new XElement("PriOutletOrificeDepthMajor", detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeDepthMajor),
                new XElement("PriOutletOrificeDiaMajor", detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeDiaMajor),
                new XElement("PriOutletOrificeCountMajor", detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeCountMajor),
                new XElement("SectOutletWeirOption", (int)detPrj_MSMA2_TimeArea.PondSizing.WeirOption),
                new XElement("SecOutletBaseWeir", detPrj_MSMA2_TimeArea.PondSizing.BCWeir_Base),
                new XElement("SecOutletH", detPrj_MSMA2_TimeArea.PondSizing.SecOutlet_H),
                new XElement("SectOutletSCWeirBase", detPrj_MSMA2_TimeArea.PondSizing.SCWeir_Base),
                new XElement("SectOutletSCWeirNEndContraction", detPrj_MSMA2_TimeArea.PondSizing.SCWeir_NEndContraction),
                new XElement("SectOutletVWeirTheta", detPrj_MSMA2_TimeArea.PondSizing.VWeir_Theta),
                new XElement("SectOutletPWeirA", detPrj_MSMA2_TimeArea.PondSizing.PWeir_A),
                new XElement("SectOutletPWeirB", detPrj_MSMA2_TimeArea.PondSizing.PWeir_B),
                new XElement("SectOutletPWeirY", detPrj_MSMA2_TimeArea.PondSizing.PWeir_Y),
                new XElement("DesignPriOutletMajor", detPrj_MSMA2_TimeArea.PondSizing.DesignPrimaryOutletMajor.ToString()),
                new XElement("ARIBasinOutflowLimit", detPrj_MSMA2_TimeArea.PondSizing.ARIMinorBasinOutflow.ToString()),
                new XElement("SecARIPeakInflow", detPrj_MSMA2_TimeArea.PondSizing.SecondaryPeakInFlow),
                    new XElement("WaterStartingLevel", detPrj_MSMA2_TimeArea.PondSizing.WaterStartingLevel)
                );
            // In PondSizing, the orifice types and the design and outflow values are written with
            // ToString, so they are saved as text forms. WeirOption is cast to int, so it is saved
            // as a number. Several element names differ from their properties: SecOutletBaseWeir
            // holds BCWeir_Base, and ARIBasinOutflowLimit holds ARIMinorBasinOutflow. Both the
            // SectOutlet and SecOutlet prefixes are used, so loading code must match each element
            // name exactly as written.
            SetupTag.Add(PondSizingTag);
            // The returned root holds the setup values first, then ARI2, the custom
            // frequency-factor element when present, PreDev, PostDev and PondSizing last.
            return SetupTag;

        }

        /// <summary>
        /// 获取SedBasinXml所对应的Values
        /// </summary>
        /// <returns>SedBasinXml的Value值</returns>
        private XElement getSedBasinItems()
        {
            // The basin type is saved as an XML attribute on SedBasin rather than as a child
            // element. Values passed directly are formatted by LINQ to XML, so numbers and
            // booleans are written in invariant XML form. Values given ToString, such as
            // ProjectProgress, RCCImpv and RCCPerv, use their own type's string form. A null value
            // passed as content adds nothing, which leaves an empty element. Many element names do
            // not match their source members: CatchmentArea holds CatchAreaBasinRequirement,
            // RiserPipeHeadmm holds RiserPipeHead_mm, FDemergencySpillway holds fd, CoeffA to
            // CoeffD EmergencySpillway hold a to d, BaseWidthOutletDesign holds
            // SpillwayWidthOutletDesign, and EffectiveHeadOutletDesign holds
            // SpillwayHeadOutletDesign. Any loader has to use these element names, not the
            // property names.
            XElement ele = new XElement("SedBasin", new XAttribute("SedBasinType", this.sedPrj.Type),
                new XElement("ProjectProgress", sedPrj.ProjectProgress.ToString()),
                new XElement("State", sedPrj.State),
                new XElement("Location", sedPrj.Location),
                new XElement("LocationIndex", sedPrj.LocationIndex),
                new XElement("CatchmentArea", sedPrj.CatchAreaBasinRequirement),
                new XElement("BasinRequirement", new XElement("LBasinRequirement", sedPrj.Requirement.LBasinRequirement),
                new XElement("SBasinRequirement", sedPrj.Requirement.SBasinRequirement),
                new XElement("NBasinRequirement", sedPrj.Requirement.NBasinRequirement),
                new XElement("NBasinRequirementManualInput", sedPrj.Requirement.NBasinRequirementManualInput),
                new XElement("NBasinRequirementTypeIndex", sedPrj.Requirement.NBasinRequirementTypeIndex),
                new XElement("TtotalBasinRequirement", sedPrj.Requirement.TtotalBasinRequirement),
                new XElement("StormDuration", sedPrj.Requirement.StormDuration),
                new XElement("ConstructionPeriodBasinRequirement", sedPrj.Requirement.ConstructionPeriodBasinRequirement),
                new XElement("RequiredSurfaceAreaArea", sedPrj.Requirement.RequiredSurfaceAreaArea),
                new XElement("RequiredSurfaceAreaAreaWet", sedPrj.Requirement.RequiredSurfaceAreaAreaWet),
                new XElement("RequiredSurfaceArea", sedPrj.Requirement.RequiredSurfaceArea),
                new XElement("RequiredSurfaceAreaWet", sedPrj.Requirement.RequiredSurfaceAreaWet),
                new XElement("RequiredTotalBasinVolumeArea", sedPrj.Requirement.RequiredTotalBasinVolumeArea),
                new XElement("RequiredTotalBasinVolume", sedPrj.Requirement.RequiredTotalBasinVolume),
                new XElement("RequiredSettlingZoneVolume", sedPrj.Requirement.RequiredSettlingZoneVolume),
                new XElement("RequiredSedimentStorageZoneVolume", sedPrj.Requirement.RequiredSedimentStorageZoneVolume),
                new XElement("ConstructionPeriodWetBasinRequirement", sedPrj.Requirement.ConstructionPeriodWetBasinRequirement),
                new XElement("siteRunOffPotential", sedPrj.Requirement.siteRunOffPotential),
                new XElement("designStorm", sedPrj.Requirement.designStorm),
                new XElement("RequiredSettlingZoneVolumeAreaWet", sedPrj.Requirement.RequiredSettlingZoneVolumeAreaWet),
                new XElement("RequiredTotalBasinVolumeAreaWet", sedPrj.Requirement.RequiredTotalBasinVolumeAreaWet),
                new XElement("RequiredTotalBasinVolumeWet", sedPrj.Requirement.RequiredTotalBasinVolumeWet),
                new XElement("RequiredSettlingZoneVolumeWet", sedPrj.Requirement.RequiredSettlingZoneVolumeWet),
                new XElement("RequiredSedimentStorageZoneVolumeWet", sedPrj.Requirement.RequiredSedimentStorageZoneVolumeWet)
                ),
                new XElement("BasinSizing", new XElement("SettlingZoneDepthDry", sedPrj.Sizing.SettlingZoneDepthDry),
                new XElement("WidthDry", sedPrj.Sizing.WidthDry),
                new XElement("LengthDry", sedPrj.Sizing.LengthDry),
                new XElement("AverageSurfaceAreaDry", sedPrj.Sizing.AverageSurfaceAreaDry),
                new XElement("AverageSurfaceAreaWet", sedPrj.Sizing.AverageSurfaceAreaWet),
                new XElement("txtL1Y1Dry", sedPrj.Sizing.txtL1Y1Dry),
                new XElement("txtL1W1Dry", sedPrj.Sizing.txtL1W1Dry),
                new XElement("SettlingDepthwet", sedPrj.Sizing.SettlingDepthwet),
                new XElement("WidthWet", sedPrj.Sizing.WidthWet),
                new XElement("LengthWet", sedPrj.Sizing.LengthWet),
                new XElement("txtL1Y1wet", sedPrj.Sizing.txtL1Y1wet),
                new XElement("txtL1w1Wet", sedPrj.Sizing.txtL1w1Wet),
                new XElement("SideSlope", sedPrj.Sizing.SideSlope),
                new XElement("SedimentStorageDepthY2", sedPrj.Sizing.SedimentStorageDepthY2),
                new XElement("SedimentStorageZoneVolumeBasinSizing", sedPrj.Sizing.SedimentStorageZoneVolumeBasinSizing),
                new XElement("TopWidthBasinSizing", sedPrj.Sizing.TopWidthBasinSizing),
                new XElement("TopLengthBasinSizing", sedPrj.Sizing.TopLengthBasinSizing),
                new XElement("BottomWidthBasinSizing", sedPrj.Sizing.BottomWidthBasinSizing),
                new XElement("BottomLengthBasinSizing", sedPrj.Sizing.BottomLengthBasinSizing)
                ),
                new XElement("Outlet", new XElement("AverageSurfaceAreaOutletPipe", sedPrj.Outlet.AverageSurfaceAreaOutletPipe),
                new XElement("OutletRiserDiameterOutletDesign", sedPrj.Outlet.OutletRiserDiameterOutletDesign),
                new XElement("OrificeAreaOutletDesign", sedPrj.Outlet.OrificeAreaOutletDesign),
                new XElement("RiserPipeHeadmm", sedPrj.Outlet.RiserPipeHead_mm),
                new XElement("DiameterOfEachOrifice", sedPrj.Outlet.DiameterOfEachOrifice),
                new XElement("AreaOfEachOrificeOutletDesign", sedPrj.Outlet.AreaOfEachOrificeOutletDesign),
                new XElement("NoOfOrifice", sedPrj.Outlet.NoOfOrifice),
                new XElement("NoOfOrificeHintOutletDesign", sedPrj.Outlet.NoOfOrificeHintOutletDesign),
                new XElement("ImperviousEmergencySpillway", sedPrj.Outlet.ImperviousEmergencySpillway),
                new XElement("PerviousEmergencySpillway", sedPrj.Outlet.PerviousEmergencySpillway),
                new XElement("RCCImpv", sedPrj.Outlet.RCCImpv.ToString()),
                new XElement("RCCPerv", sedPrj.Outlet.RCCPerv.ToString()),
                new XElement("RCCGraphTypePerv", sedPrj.Outlet.RCCGraphTypePerv),
                new XElement("RCCGraphTypeImp", sedPrj.Outlet.RCCGraphTypeImp),
                new XElement("P24EmergencySpillway", sedPrj.Outlet.P24EmergencySpillway),
                new XElement("OriginalRainfallDepth", sedPrj.Outlet.OriginalRainfallDepth),
                new XElement("CustomRainfallDepth", sedPrj.Outlet.CustomRainfallDepth),
                new XElement("CustomFD", sedPrj.Outlet.CustomFD),
                new XElement("FDemergencySpillway", sedPrj.Outlet.fd),
                new XElement("OriginalFd", sedPrj.Outlet.OriginalFd),
                new XElement("CustomCoeff", sedPrj.Outlet.CustomCoeff),
                new XElement("CoeffAEmergencySpillway", sedPrj.Outlet.a),
                new XElement("CoeffBEmergencySpillway", sedPrj.Outlet.b),
                new XElement("CoeffCEmergencySpillway", sedPrj.Outlet.c),
                new XElement("CoeffDEmergencySpillway", sedPrj.Outlet.d),
                new XElement("RainfallIntensityEmergencySpillway", sedPrj.Outlet.RainfallIntensityEmergencySpillway),
                new XElement("CImperviousEmergencySpillway", sedPrj.Outlet.CImperviousEmergencySpillway),
                new XElement("CPerviousEmergencySpillway", sedPrj.Outlet.CPerviousEmergencySpillway),
                new XElement("ARIPeakFlowOutletDesign", sedPrj.Outlet.ARIPeakFlowOutletDesign),
                new XElement("OutletRiserDischargeCapacityOutletDesign", sedPrj.Outlet.OutletRiserDischargeCapacityOutletDesign),
                new XElement("RequiredSpillwayDischargeCapacity", sedPrj.Outlet.RequiredSpillwayDischargeCapacity),
                new XElement("BaseWidthOutletDesign", sedPrj.Outlet.SpillwayWidthOutletDesign),
                new XElement("EffectiveHeadOutletDesign", sedPrj.Outlet.SpillwayHeadOutletDesign),
                new XElement("Csp", sedPrj.Outlet.Csp),
                new XElement("SpillwayDischargeCapacityOutletDesign", sedPrj.Outlet.SpillwayDischargeCapacityOutletDesign)
                ));

            // The returned SedBasin element always contains the same leading scalars, followed by
            // BasinRequirement, BasinSizing and Outlet in that order, whatever the basin type
            // attribute says.
            return ele;
        }
    }
}
