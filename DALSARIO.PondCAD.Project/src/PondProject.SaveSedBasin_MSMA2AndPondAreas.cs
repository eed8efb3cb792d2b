/*
 * Builds the XML fragments that record a pond project's state: the MSMA2 sediment basin, the pond
 * area providers for each detailing type, isochrone areas, a checklist of integers and
 * subcatchment areas. Each method reads current in-memory objects and returns a new, detached
 * XElement, without writing anything to disk itself. The area-provider methods pass each
 * dictionary entry to getPondType or getPondType_MSMA2. Those switch on the provider's PondType
 * and cast it to the matching concrete pond class. The element and attribute names are the file
 * format, so renaming any string literal changes what a reader must look for.
 */
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.DetPond;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DALSARIO.PondCAD.Project
{
    public partial class PondProject : IProject
    {

        /// <summary>
        /// Takes a snapshot of sedPrj_MSMA2 as header values plus three groups: BasinRequirement,
        /// BasinSizing and Outlet. It dereferences sedPrj_MSMA2, its Requirement, Sizing and
        /// Outlet, and Outlet.IDFCoefficient, so none of them may be null when this runs. Several
        /// element names differ from the property they hold. RiserPipeHeadMM holds
        /// RiserPipeHead_mm, BaseWidthOutletDesign holds SpillwayWidthOutletDesign and
        /// EffectiveHeadOutletDesign holds SpillwayHeadOutletDesign. CoeffA to CoeffD hold λ, K, θ
        /// and ƞ in that order. A loader has to use these element names, not the property names.
        /// </summary>
        private XElement getSedBasinItems_MSMA2()
        {
            // Type goes in an attribute on the root rather than a child element. ProjectProgress
            // is converted with ToString explicitly, while the other values are passed as objects
            // for XElement to turn into text.
            return new XElement("SedBasin_MSMA2",
                new XAttribute("SedBasinType", sedPrj_MSMA2.Type),

                new XElement("ProjectProgress", sedPrj_MSMA2.ProjectProgress.ToString()),
                new XElement("State", sedPrj_MSMA2.State),
                new XElement("Location", sedPrj_MSMA2.Location),
                new XElement("LocationIndex", sedPrj_MSMA2.LocationIndex),
                new XElement("CatchmentArea", sedPrj_MSMA2.CatchAreaBasinRequirement),

                new XElement("BasinRequirement",
                    new XElement("LBasinRequirement", sedPrj_MSMA2.Requirement.LBasinRequirement),
                    new XElement("SBasinRequirement", sedPrj_MSMA2.Requirement.SBasinRequirement),
                    new XElement("NBasinRequirement", sedPrj_MSMA2.Requirement.NBasinRequirement),
                    new XElement("NBasinRequirementManualInput", sedPrj_MSMA2.Requirement.NBasinRequirementManualInput),
                    new XElement("TtotalBasinRequirement", sedPrj_MSMA2.Requirement.TtotalBasinRequirement),
                    new XElement("StormDuration", sedPrj_MSMA2.Requirement.StormDuration),
                    new XElement("RequiredSurfaceAreaArea", sedPrj_MSMA2.Requirement.RequiredSurfaceAreaArea),
                    new XElement("RequiredSurfaceAreaAreaWet", sedPrj_MSMA2.Requirement.RequiredSurfaceAreaAreaWet),
                    new XElement("RequiredSurfaceArea", sedPrj_MSMA2.Requirement.RequiredSurfaceArea),
                    new XElement("RequiredSurfaceAreaWet", sedPrj_MSMA2.Requirement.RequiredSurfaceAreaWet),
                    new XElement("RequiredTotalBasinVolumeArea", sedPrj_MSMA2.Requirement.RequiredTotalBasinVolumeArea),
                    new XElement("RequiredTotalBasinVolume", sedPrj_MSMA2.Requirement.RequiredTotalBasinVolume),
                    new XElement("RequiredSettlingZoneVolume", sedPrj_MSMA2.Requirement.RequiredSettlingZoneVolume),
                    new XElement("RequiredSedimentStorageZoneVolume", sedPrj_MSMA2.Requirement.RequiredSedimentStorageZoneVolume),
                    new XElement("siteRunOffPotential", sedPrj_MSMA2.Requirement.siteRunOffPotential),
                    new XElement("designStorm", sedPrj_MSMA2.Requirement.designStorm),
                    new XElement("RequiredSettlingZoneVolumeAreaWet", sedPrj_MSMA2.Requirement.RequiredSettlingZoneVolumeAreaWet),
                    new XElement("RequiredTotalBasinVolumeAreaWet", sedPrj_MSMA2.Requirement.RequiredTotalBasinVolumeAreaWet),
                    new XElement("RequiredTotalBasinVolumeWet", sedPrj_MSMA2.Requirement.RequiredTotalBasinVolumeWet),
                    new XElement("RequiredSettlingZoneVolumeWet", sedPrj_MSMA2.Requirement.RequiredSettlingZoneVolumeWet),
                    new XElement("RequiredSedimentStorageZoneVolumeWet", sedPrj_MSMA2.Requirement.RequiredSedimentStorageZoneVolumeWet)
                    ),

                new XElement("BasinSizing",
                    new XElement("SettlingZoneDepthDry", sedPrj_MSMA2.Sizing.SettlingZoneDepthDry),
                    new XElement("WidthDry", sedPrj_MSMA2.Sizing.WidthDry),
                    new XElement("LengthDry", sedPrj_MSMA2.Sizing.LengthDry),
                    new XElement("AverageSurfaceAreaDry", sedPrj_MSMA2.Sizing.AverageSurfaceAreaDry),
                    new XElement("txtL1Y1Dry", sedPrj_MSMA2.Sizing.txtL1Y1Dry),
                    new XElement("txtL1W1Dry", sedPrj_MSMA2.Sizing.txtL1W1Dry),

                    new XElement("SettlingDepthwet", sedPrj_MSMA2.Sizing.SettlingDepthwet),
                    new XElement("WidthWet", sedPrj_MSMA2.Sizing.WidthWet),
                    new XElement("LengthWet", sedPrj_MSMA2.Sizing.LengthWet),
                    new XElement("txtL1Y1wet", sedPrj_MSMA2.Sizing.txtL1Y1wet),
                    new XElement("txtL1w1Wet", sedPrj_MSMA2.Sizing.txtL1w1Wet),

                    new XElement("SideSlope", sedPrj_MSMA2.Sizing.SideSlope),
                    new XElement("SedimentStorageDepthY2", sedPrj_MSMA2.Sizing.SedimentStorageDepthY2),
                    new XElement("SedimentStorageZoneVolumeBasinSizing", sedPrj_MSMA2.Sizing.SedimentStorageZoneVolumeBasinSizing),

                    new XElement("TopWidthBasinSizing", sedPrj_MSMA2.Sizing.TopWidthBasinSizing),
                    new XElement("TopLengthBasinSizing", sedPrj_MSMA2.Sizing.TopLengthBasinSizing),
                    new XElement("BottomWidthBasinSizing", sedPrj_MSMA2.Sizing.BottomWidthBasinSizing),
                    new XElement("BottomLengthBasinSizing", sedPrj_MSMA2.Sizing.BottomLengthBasinSizing)

                    ),

                new XElement("Outlet",
                    new XElement("AverageSurfaceAreaOutletPipe", sedPrj_MSMA2.Outlet.AverageSurfaceAreaOutletPipe),
                    new XElement("OutletRiserDiameterOutletDesign", sedPrj_MSMA2.Outlet.OutletRiserDiameterOutletDesign),
                    new XElement("RiserPipeHeadMM", sedPrj_MSMA2.Outlet.RiserPipeHead_mm),
                    new XElement("OrificeAreaOutletDesign", sedPrj_MSMA2.Outlet.OrificeAreaOutletDesign),
                    new XElement("DiameterOfEachOrifice", sedPrj_MSMA2.Outlet.DiameterOfEachOrifice),
                    new XElement("AreaOfEachOrificeOutletDesign", sedPrj_MSMA2.Outlet.AreaOfEachOrificeOutletDesign),
                    new XElement("NoOfOrifice", sedPrj_MSMA2.Outlet.NoOfOrifice),
                    new XElement("NoOfOrificeHintOutletDesign", sedPrj_MSMA2.Outlet.NoOfOrificeHintOutletDesign),
                    new XElement("ImperviousEmergencySpillway", sedPrj_MSMA2.Outlet.ImperviousEmergencySpillway),
                    new XElement("PerviousEmergencySpillway", sedPrj_MSMA2.Outlet.PerviousEmergencySpillway),
                    new XElement("RCCImpv", sedPrj_MSMA2.Outlet.RCCImpv),
                    new XElement("RCCPerv", sedPrj_MSMA2.Outlet.RCCPerv),
                    new XElement("RCCGraphTypePerv", sedPrj_MSMA2.Outlet.RCCGraphTypePervText),
                    new XElement("RCCGraphTypeImp", sedPrj_MSMA2.Outlet.RCCGraphTypeImpText),
                    new XElement("CoeffAEmergencySpillway", sedPrj_MSMA2.Outlet.IDFCoefficient.λ),
                    new XElement("CoeffBEmergencySpillway", sedPrj_MSMA2.Outlet.IDFCoefficient.K),
                    new XElement("CoeffCEmergencySpillway", sedPrj_MSMA2.Outlet.IDFCoefficient.θ),
                    new XElement("CoeffDEmergencySpillway", sedPrj_MSMA2.Outlet.IDFCoefficient.ƞ),
                    new XElement("CoeffCCFEmergencySpillway", sedPrj_MSMA2.Outlet.IDFCoefficient.CCF),
                    new XElement("RainfallIntensityEmergencySpillway", sedPrj_MSMA2.Outlet.RainfallIntensity),
                    new XElement("CImperviousEmergencySpillway", sedPrj_MSMA2.Outlet.CImperviousEmergencySpillway),

                    new XElement("CPerviousEmergencySpillway", sedPrj_MSMA2.Outlet.CPerviousEmergencySpillway),
                    new XElement("BaseWidthOutletDesign", sedPrj_MSMA2.Outlet.SpillwayWidthOutletDesign),
                    new XElement("EffectiveHeadOutletDesign", sedPrj_MSMA2.Outlet.SpillwayHeadOutletDesign),
                    new XElement("SpillwayDischargeCapacityOutletDesign", sedPrj_MSMA2.Outlet.SpillwayDischargeCapacityOutletDesign),


                    new XElement("WetOutletPipeEnabled", sedPrj_MSMA2.Outlet.WetOutletPipeEnabled),
                    new XElement("Csp", sedPrj_MSMA2.Outlet.Csp)

                    )
                );
        }

        /// <summary>
        /// Writes one PondType child for each provider in the dictionary, in the dictionary's
        /// enumeration order, and records currentType in the Selected attribute. Dictionary keys
        /// are not written. Each child's Type comes from the provider's own PondType property. The
        /// Select is lazy, but the XElement constructor enumerates it at once, so the providers'
        /// values are captured at this call. If getPondType returns null for an unhandled type,
        /// XElement ignores null content and that provider simply leaves no child.
        /// </summary>
        private XElement saveAreaProviders(PondDetailingType currentType, IDictionary<PondDetailingType, IPondAreaProvider> providers)
        {

            return new XElement("AreaProviders",
                new XAttribute("Selected", currentType),
                providers.Select(x => { var a = x; return getPondType(a.Value); })
                );
        }

        /// <summary>
        /// Same layout and enumeration as saveAreaProviders, but each provider goes through
        /// getPondType_MSMA2. The two produce identically named elements, so the root name and the
        /// Selected attribute do not tell which variant wrote them.
        /// </summary>
        private XElement saveAreaProviders_MSMA2(PondDetailingType currentType, IDictionary<PondDetailingType, IPondAreaProvider> providers)
        {

            return new XElement("AreaProviders",
                new XAttribute("Selected", currentType),
                providers.Select(x => { var a = x; return getPondType_MSMA2(a.Value); })
                );
        }

        /// <summary>
        /// Chooses the element layout from area.PondType and casts with as. The concrete class must
        /// therefore match PondType: a mismatch leaves areaP null, and the first property read then
        /// throws. Only Rectangular, DetDrain and Irregular are handled.
        /// </summary>
        private XElement getPondType(IPondAreaProvider area)
        {
            if (area.PondType == PondDetailingType.Rectangular)
            {
                var areaP = area as RectangularPond;

                // The side slope is written as a separate numerator and denominator rather than as
                // one decimal. A 1:3 slope is stored as 1 and 3, which keeps the ratio exact.
                return new XElement("PondType",
                    new XAttribute("Type", area.PondType),
                    new XElement("PondLength", areaP.Length),
                    new XElement("PondWidth", areaP.Width),
                    new XElement("PondDepth", areaP.PondDepth),
                    new XElement("PondInvertLevel", areaP.PondInvertLevel),
                    new XElement("PondSideSlope",
                         new XElement("Numerator", areaP.PondSideSlope.Numerator),
                         new XElement("Denominator", areaP.PondSideSlope.Denominator)
                        ));
            }
            else if (area.PondType == PondDetailingType.DetDrain)
            {
                var areaP = area as DetDrainPond;

                // Depths and Areas are parallel arrays read at the same index up to Count, so both
                // must hold at least Count items. Each index becomes one area element. For
                // example, Count 2 with depths 0 and 1.5 and areas 100 and 140 gives two area
                // elements, invdepth 0 with area 100 and invdepth 1.5 with area 140. Count 0 gives
                // an empty Areas element.
                var cats = new List<XElement>();
                for (int i = 0; i < areaP.Count; i++)
                {
                    cats.Add(new XElement("area",
                        new XAttribute("invdepth", areaP.Depths[i]), new XAttribute("area", areaP.Areas[i])));
                }


                // The DetDrain layout holds the drain geometry (length, width, ground levels at
                // each end, start invert and gradient) as well as the depth-area table built
                // above.
                return new XElement("PondType",
                    new XAttribute("Type", area.PondType),
                    new XElement("PondDepth", areaP.PondDepth),
                    new XElement("DrainLength", areaP.DrainLength),
                    new XElement("DrainWidth", areaP.DrainWidth),
                    new XElement("StartGL", areaP.StartGL),
                    new XElement("EndGL", areaP.EndGL),
                    new XElement("StartIL", areaP.StartIL),
                    new XElement("Gradient", areaP.Gradient),
                    new XElement("PondInvertLevel", areaP.PondInvertLevel),
                    new XElement("Areas", cats)
                    );
            }
            else if (area.PondType == PondDetailingType.Irregular)
            {
                // Irregular ponds use the same invdepth/area pairing as DetDrain, with the same
                // requirement that Depths and Areas cover Count entries.
                var areaP = area as IrregularPond;

                var cats = new List<XElement>();
                for (int i = 0; i < areaP.Count; i++)
                {
                    cats.Add(new XElement("area", new XAttribute("invdepth", areaP.Depths[i]), new XAttribute("area", areaP.Areas[i])));

                }

                // Only depth, invert level and the depth-area table are written here; no length,
                // width or slope is stored for this type.
                return new XElement("PondType",
                    new XAttribute("Type", area.PondType),
                    new XElement("PondDepth", areaP.PondDepth),
                    new XElement("PondInvertLevel", areaP.PondInvertLevel),

                    new XElement("Areas", cats)
                    );
            }
            // Any other PondType yields null. The callers place that null inside an XElement,
            // which drops it silently instead of failing.
            return null;
        }

        /// <summary>
        /// Produces exactly the same element and attribute names, and the same null result for
        /// unhandled types, as getPondType. A change made to only one of the two makes MSMA2 saves
        /// and the other saves diverge in format.
        /// </summary>
        private XElement getPondType_MSMA2(IPondAreaProvider area)
        {
            if (area.PondType == PondDetailingType.Rectangular)
            {
                var areaP = area as RectangularPond;

                return new XElement("PondType",
                    new XAttribute("Type", area.PondType),
                    new XElement("PondLength", areaP.Length),
                    new XElement("PondWidth", areaP.Width),
                    new XElement("PondDepth", areaP.PondDepth),
                    new XElement("PondInvertLevel", areaP.PondInvertLevel),
                    new XElement("PondSideSlope",
                         new XElement("Numerator", areaP.PondSideSlope.Numerator),
                         new XElement("Denominator", areaP.PondSideSlope.Denominator)
                        ));
            }
            else if (area.PondType == PondDetailingType.DetDrain)
            {
                var areaP = area as DetDrainPond;

                var cats = new List<XElement>();
                for (int i = 0; i < areaP.Count; i++)
                {
                    cats.Add(new XElement("area",
                        new XAttribute("invdepth", areaP.Depths[i]), new XAttribute("area", areaP.Areas[i])));
                }


                return new XElement("PondType",
                    new XAttribute("Type", area.PondType),
                    new XElement("PondDepth", areaP.PondDepth),
                    new XElement("DrainLength", areaP.DrainLength),
                    new XElement("DrainWidth", areaP.DrainWidth),
                    new XElement("StartGL", areaP.StartGL),
                    new XElement("EndGL", areaP.EndGL),
                    new XElement("StartIL", areaP.StartIL),
                    new XElement("Gradient", areaP.Gradient),
                    new XElement("PondInvertLevel", areaP.PondInvertLevel),
                    new XElement("Areas", cats)
                    );
            }
            else if (area.PondType == PondDetailingType.Irregular)
            {
                var areaP = area as IrregularPond;

                var cats = new List<XElement>();
                for (int i = 0; i < areaP.Count; i++)
                {
                    cats.Add(new XElement("area", new XAttribute("invdepth", areaP.Depths[i]), new XAttribute("area", areaP.Areas[i])));

                }

                return new XElement("PondType",
                    new XAttribute("Type", area.PondType),
                    new XElement("PondDepth", areaP.PondDepth),
                    new XElement("PondInvertLevel", areaP.PondInvertLevel),

                    new XElement("Areas", cats)
                    );
            }
            return null;
        }

        /// <summary>
        /// iso.GetEnumerator() is used here as an enumerable of pairs, with a duration key and an
        /// array of areas as the value. Each pair becomes an isochrone element with a duration
        /// attribute, a count attribute equal to the array length, and one area child per value in
        /// array order. For example, duration 10 with values 2.5 and 3.0 gives duration 10, count 2
        /// and two area children. An empty array gives count 0 and no children.
        /// </summary>
        private XElement getIsochrone(IsochroneAreaProvider iso)
        {
            var list = new List<XElement>();
            foreach (var item in iso.GetEnumerator())
            {
                list.Add(new XElement("isochrone",
                    new XAttribute("duration", item.Key),
                    new XAttribute("count", item.Value.Length),
                    item.Value.Select(y => new XElement("area", y))

                    ));
            }

            // The catchment area goes on the root as an attribute, separate from the per-duration
            // values nested under isochrones.
            return new XElement("IsochroneArea",
                new XAttribute("catchmentArea", iso.CatchmentArea),
                new XElement("isochrones", list)
                );

        }

        /// <summary>
        /// A null array is treated the same as an empty one and returns an empty checkList element
        /// instead of throwing. Values keep their array order, and duplicates are written once per
        /// occurrence.
        /// </summary>
        private XElement getMitsCheckList(int[] list)
        {
            var lst = new List<XElement>();
            if (list != null)
            {
                foreach (var item in list)
                {
                    lst.Add(new XElement("value", item));
                }
            }

            return new XElement("checkList", lst);
        }

        /// <summary>
        /// Writes three groups from the provider: pervious and impervious, each keyed by tc with a
        /// list of values, and custom, which maps each tc to a single value. Pervious and
        /// impervious entries both use the element name areas, so only their parent element,
        /// pervious or impervious, tells them apart.
        /// </summary>
        private XElement getCustomAreas(SubcatchmentAreaProvider iso)
        {
            var lst = new List<XElement>();
            foreach (var item in iso.GetPerviousAll())
            {
                lst.Add(new XElement("areas",
                    new XAttribute("tc", item.Key),
                    item.Value.Select(c => new XElement("value", c))));
            }
            var lst2 = new List<XElement>();
            foreach (var item in iso.GetImperviousAll())
            {
                lst2.Add(new XElement("areas",
                    new XAttribute("tc", item.Key),
                    item.Value.Select(c => new XElement("value", c))));
            }
            var lst3 = new List<XElement>();
            foreach (var item in iso.GetCustomAll())
            {
                lst3.Add(new XElement("custom",
                    new XAttribute("tc", item.Key),
                    new XAttribute("value", item.Value)));
            }


            // selectedtc and totalArea are root attributes and sit alongside the three groups.
            // Custom entries hold their value in an attribute, whereas the area groups use value
            // child elements.
            return new XElement("SubCatchmentArea",
                new XAttribute("selectedtc", iso.Tc),
                new XAttribute("totalArea", iso.TotalArea),
                new XElement("pervious", lst),
                new XElement("impervious", lst2),
                new XElement("userdefined", lst3)
                );

        }
    }
}
