/*
 * Turns project data into XElement trees for saving: subcatchment areas keyed by tc, fitted
 * coefficients from two provider types, and three rainwater-harvesting data sets. Each method
 * reads one provider argument or one rwhPrj field of the partial class and returns a new element
 * built from its current values. The two fitted-coefficient methods return null when the
 * provider's LocationIndex is -1. The methods do not depend on each other and can be called in any
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2;
using DALSARIO.Utilities.Utils;
using System.Data;

namespace DALSARIO.PondCAD.Project
{
    public partial class PondProject : IProject
    {
        #region Functions

        /// <summary>
        /// Builds a SubCatchmentArea element carrying the selected tc and total area as attributes,
        /// with pervious, impervious and userdefined children. Each pervious or impervious entry
        /// maps a tc key to an array of areas and becomes one areas element holding one value
        /// element per array item, in array order. For example, key 10 with {1.5, 2} gives
        /// &lt;areas
        /// tc="10"&gt;&lt;value&gt;1.5&lt;/value&gt;&lt;value&gt;2&lt;/value&gt;&lt;/areas&gt;.
        /// </summary>
        private XElement getCustomAreas_MSMA2(SubcatchmentAreaProvider iso)
        {
            List<XElement> pervious = new List<XElement>();
            // Output order follows whatever order GetPerviousAll enumerates in. An empty result
            // still yields an empty pervious element.
            foreach (KeyValuePair<double, double[]> value in iso.GetPerviousAll())
            {
                pervious.Add(new XElement("areas",
                    new XAttribute("tc", value.Key),
                    value.Value.Select(c => new XElement("value", c))));
            }

            List<XElement> impervious = new List<XElement>();
            foreach (KeyValuePair<double, double[]> value in iso.GetImperviousAll())
            {
                // Uses the same layout as the pervious entries, so both lists can be read back the
                // same way.
                impervious.Add(new XElement("areas",
                    new XAttribute("tc", value.Key),
                    value.Value.Select(c => new XElement("value", c))));
            }
            List<XElement> custom = new List<XElement>();
            foreach (KeyValuePair<double, bool> values in iso.GetCustomAll())
            {
                // Each userdefined entry stores one bool per tc. XAttribute writes it as "true" or
                // "false".
                custom.Add(new XElement("custom", new XAttribute("tc", values.Key), new XAttribute("value", values.Value)));
            }
            return new XElement("SubCatchmentArea",
                new XAttribute("selectedtc", iso.Tc),
                new XAttribute("totalArea", iso.TotalArea),
                new XElement("pervious", pervious),
                new XElement("impervious", impervious),
                new XElement("userdefined", custom));
        }

        /// <summary>
        /// Writes coefficients only for ARIs that were in the provider's original invalid list but
        /// are no longer in its current invalid list.
        /// </summary>
        private XElement getCustomFC(FCProvider fc)
        {
            // With no location selected there is nothing to save, so the caller gets null. If null
            // is passed as content to an XElement, it is ignored.
            if (fc.LocationIndex == -1)
                return null;

            ARIValues[] yearsToChange = fc.GetInvalidARIs();
            // Except removes duplicates as well as the current invalid ARIs. For example, original
            // {A, B, C} and current {B} leave A and C. The query is lazy and is enumerated once,
            // by the loop below.
            var originalValues = fc.GetOriginalInvalidARIs().Except(yearsToChange);
            List<XElement> _customFcs = new List<XElement>();
            double[] param;
            foreach (ARIValues item in originalValues)
            {
                // param must hold at least four items, because indices 0 to 3 become a, b, c and
                // d. A shorter array throws IndexOutOfRangeException.
                fc.GetFC(item, out param);
                // The ARI attribute holds the value returned by ARIHelper.FromARIValue, not the
                // enum name. The MSMA2 variant below writes the enum itself.
                _customFcs.Add(new XElement("customfc",
                    new XAttribute("ARI", ARIHelper.FromARIValue(item)),
                    new XAttribute("a", param[0]),
                    new XAttribute("b", param[1]),
                    new XAttribute("c", param[2]),
                    new XAttribute("d", param[3])));

            }
            // If no ARI qualifies, customfcs is written empty but state and location are still
            // kept.
            return new XElement("CustomFittedCoefficient",
                new XAttribute("state", fc.State),
                new XAttribute("location", fc.Location),
                new XElement("customfcs", _customFcs));
        }
        /// <summary>
        /// Unlike getCustomFC, this writes coefficients for every ARIValues member, whether changed
        /// or not. It stores them as child elements a to d under a distinct root name,
        /// CustomFittedCoefficient2.
        /// </summary>
        private XElement getCustomFC_MSMA2(FCProvider_MSMA2 fc)
        {
            if (fc.LocationIndex == -1)
                return null;
            XElement xEl = new XElement("CustomFittedCoefficient2");
            xEl.Add(new XAttribute("state", fc.State));
            xEl.Add(new XAttribute("location", fc.Location));

            XElement xCustomFCs = new XElement("customfcs");
            XElement xCustomFC;
            double[] param;
            // The order of the customfc elements follows the order EnumUtils.GetValues returns.
            foreach (ARIValues item in EnumUtils.GetValues<ARIValues>())
            {
                xCustomFC = new XElement("customfc");
                // The same four-item requirement on param applies here as in getCustomFC.
                fc.GetFC(item, out param);
                // The enum value is written through its string form, so the attribute holds the
                // member name.
                xCustomFC.Add(new XAttribute("Year", item));
                xCustomFC.Add(new XElement("a", param[0]));
                xCustomFC.Add(new XElement("b", param[1]));
                xCustomFC.Add(new XElement("c", param[2]));
                xCustomFC.Add(new XElement("d", param[3]));
                xCustomFCs.Add(xCustomFC);
            }
            xEl.Add(xCustomFCs);
            return xEl;
        }

        #endregion

        #region RWH

        /// <summary>
        /// Snapshots rwhPrj into an RWH element. List properties become repeated child elements,
        /// and enum-typed progress and tank type are written with ToString. Rectangular and
        /// circular tank dimensions are both written whatever TypeOfTank holds, so both shapes'
        /// values survive a save.
        /// </summary>
        private XElement getRWHItems()
        {
            return new XElement("RWH",
                new XElement("ShowPoint", rwhPrj.GraphShowPoint.Select(x => new XElement("Points", x))),
                new XElement("ShowValue", rwhPrj.GraphShowValue.Select(x => new XElement("Values", x))),
                new XElement("ProjectProgress", rwhPrj.ProjectProgress.ToString()),
                new XElement("AvgMonthlyRainfallData", rwhPrj.AvgMonthlyRainfallData.Select(x => new XElement("RainfallData", x))),
                new XElement("RoofFootprint", rwhPrj.RoofFootprint),
                new XElement("RoofRCC", rwhPrj.RoofRCC),
                new XElement("ImpPavementCA", rwhPrj.ImpPavementCA),
                new XElement("ImpPavementRCC", rwhPrj.ImpPavementRCC),
                new XElement("LandscapeCA", rwhPrj.LandscapeCA),
                new XElement("LandscapeRCC", rwhPrj.LandscapeRCC),
                new XElement("HarvestedRainfallCalculated", rwhPrj.HarvestedRainfallCalculated),
                new XElement("AvgDaysPerMonth", rwhPrj.AvgDaysPerMonth),
                new XElement("IndoorWaterDemand",
                    rwhPrj.Indoor.Select(x =>
                        new XElement("Appliance",
                            new XAttribute("name", x.Appliance),
                            new XAttribute("unit", x.Unit),
                            new XAttribute("avgwaterused", x.AvgWaterUsed),
                            new XElement("Frequency", x.Frequency)))
                ),
                new XElement("OutdoorWaterDemand",
                    rwhPrj.Outdoor.Select(x =>
                        new XElement("Appliance",
                            new XAttribute("name", x.Appliance),
                            new XAttribute("unit", x.Unit),
                            new XAttribute("avgwaterused", x.AvgWaterUsed),
                            new XElement("Frequency", x.Frequency)))
                ),
                new XElement("RequiredTankStorageCalculated", rwhPrj.RequiredTankStorageCalculated),
                new XElement("TypeOfTank", rwhPrj.TypeOfTank.ToString()),
                new XElement("RectLength", rwhPrj.Length),
                new XElement("RectWidth", rwhPrj.Width),
                new XElement("RectDepth", rwhPrj.DepthRect),
                new XElement("RectNos", rwhPrj.NosRect),
                new XElement("CircDiameterTop", rwhPrj.Dtop),
                new XElement("CircDiameterBottom", rwhPrj.Dbottom),
                new XElement("CircDepth", rwhPrj.DepthCircular),
                new XElement("CircNos", rwhPrj.NosCircular)
                );
        }
        #endregion

        #region RWH_MSMA2_WaterBalance

        /// <summary>
        /// Produces the same child layout as getRWHItems, read from rwhPrj_MSMA2_WaterBalance. Only
        /// the root name RWH_MSMA2_WaterBalance tells the two apart in the saved output.
        /// </summary>
        private XElement getRWHItems_MSMA2_WaterBalance()
        {
            return new XElement("RWH_MSMA2_WaterBalance",
                new XElement("ShowPoint", rwhPrj_MSMA2_WaterBalance.GraphShowPoint.Select(x => new XElement("Points", x))),
                new XElement("ShowValue", rwhPrj_MSMA2_WaterBalance.GraphShowValue.Select(x => new XElement("Values", x))),
                new XElement("ProjectProgress", rwhPrj_MSMA2_WaterBalance.ProjectProgress.ToString()),
                new XElement("AvgMonthlyRainfallData", rwhPrj_MSMA2_WaterBalance.AvgMonthlyRainfallData.Select(x => new XElement("RainfallData", x))),
                new XElement("RoofFootprint", rwhPrj_MSMA2_WaterBalance.RoofFootprint),
                new XElement("RoofRCC", rwhPrj_MSMA2_WaterBalance.RoofRCC),
                new XElement("ImpPavementCA", rwhPrj_MSMA2_WaterBalance.ImpPavementCA),
                new XElement("ImpPavementRCC", rwhPrj_MSMA2_WaterBalance.ImpPavementRCC),
                new XElement("LandscapeCA", rwhPrj_MSMA2_WaterBalance.LandscapeCA),
                new XElement("LandscapeRCC", rwhPrj_MSMA2_WaterBalance.LandscapeRCC),
                new XElement("HarvestedRainfallCalculated", rwhPrj_MSMA2_WaterBalance.HarvestedRainfallCalculated),
                new XElement("AvgDaysPerMonth", rwhPrj_MSMA2_WaterBalance.AvgDaysPerMonth),
                new XElement("IndoorWaterDemand",
                    rwhPrj_MSMA2_WaterBalance.Indoor.Select(x =>
                        new XElement("Appliance",
                            new XAttribute("name", x.Appliance),
                            new XAttribute("unit", x.Unit),
                            new XAttribute("avgwaterused", x.AvgWaterUsed),
                            new XElement("Frequency", x.Frequency)))
                ),
                new XElement("OutdoorWaterDemand",
                    rwhPrj_MSMA2_WaterBalance.Outdoor.Select(x =>
                        new XElement("Appliance",
                            new XAttribute("name", x.Appliance),
                            new XAttribute("unit", x.Unit),
                            new XAttribute("avgwaterused", x.AvgWaterUsed),
                            new XElement("Frequency", x.Frequency)))
                ),
                new XElement("RequiredTankStorageCalculated", rwhPrj_MSMA2_WaterBalance.RequiredTankStorageCalculated),
                new XElement("TypeOfTank", rwhPrj_MSMA2_WaterBalance.TypeOfTank.ToString()),
                new XElement("RectLength", rwhPrj_MSMA2_WaterBalance.Length),
                new XElement("RectWidth", rwhPrj_MSMA2_WaterBalance.Width),
                new XElement("RectDepth", rwhPrj_MSMA2_WaterBalance.DepthRect),
                new XElement("RectNos", rwhPrj_MSMA2_WaterBalance.NosRect),
                new XElement("CircDiameterTop", rwhPrj_MSMA2_WaterBalance.Dtop),
                new XElement("CircDiameterBottom", rwhPrj_MSMA2_WaterBalance.Dbottom),
                new XElement("CircDepth", rwhPrj_MSMA2_WaterBalance.DepthCircular),
                new XElement("CircNos", rwhPrj_MSMA2_WaterBalance.NosCircular)
                );
        }

        #endregion
        #region MSMA2
        /// <summary>
        /// Writes a narrower set than the other two RWH methods. It has no graph points or values
        /// and no runoff coefficient or catchment areas, and it omits HarvestedRainfallCalculated
        /// and RequiredTankStorageCalculated. It adds the rainfall table index, per-capita demand,
        /// total capita and yearly and annual demand.
        /// </summary>
        private XElement getRWHItems_MSMA2()
        {
            return new XElement("RWH_MSMA2",
                new XElement("ProjectProgress", rwhPrj_MSMA2.ProjectProgress.ToString()),
                new XElement("RainfallTableSelectedIndex", rwhPrj_MSMA2.RainfallTableSelectedIndex),
                new XElement("Name", rwhPrj_MSMA2.Location),
                new XElement("WaterDemandPerCapita", rwhPrj_MSMA2.WaterDemandPerCapita),
                new XElement("TotalCapita", rwhPrj_MSMA2.TotalCapita),
                new XElement("AvgMonthlyRainfallData", rwhPrj_MSMA2.AvgMonthlyRainfallData.Select(x => new XElement("RainfallData", x))),
                new XElement("RoofFootprint", rwhPrj_MSMA2.RoofFootprint),
                new XElement("AvgDaysPerMonth", rwhPrj_MSMA2.AvgDaysPerMonth),
                new XElement("IndoorWaterDemand",
                    rwhPrj_MSMA2.Indoor.Select(x =>
                        new XElement("Appliance",
                            new XAttribute("name", x.Appliance),
                            new XAttribute("unit", x.Unit),
                            new XAttribute("avgwaterused", x.AvgWaterUsed),
                            new XElement("Frequency", x.Frequency)))
                ),
                new XElement("OutdoorWaterDemand",
                    rwhPrj_MSMA2.Outdoor.Select(x =>
                        new XElement("Appliance",
                            new XAttribute("name", x.Appliance),
                            new XAttribute("unit", x.Unit),
                            new XAttribute("avgwaterused", x.AvgWaterUsed),
                            new XElement("Frequency", x.Frequency)))
                ),
                new XElement("AvgYearlyWaterDemand", rwhPrj_MSMA2.AvgYearlyWaterDemand),
                new XElement("AnnualWaterDemand", rwhPrj_MSMA2.AnnualWaterDemand),
                new XElement("TypeOfTank", rwhPrj_MSMA2.TypeOfTank.ToString()),
                new XElement("RectLength", rwhPrj_MSMA2.Length),
                new XElement("RectWidth", rwhPrj_MSMA2.Width),
                new XElement("RectDepth", rwhPrj_MSMA2.DepthRect),
                new XElement("RectNos", rwhPrj_MSMA2.NosRect),
                new XElement("CircDiameterTop", rwhPrj_MSMA2.Dtop),
                new XElement("CircDiameterBottom", rwhPrj_MSMA2.Dbottom),
                new XElement("CircDepth", rwhPrj_MSMA2.DepthCircular),
                new XElement("CircNos", rwhPrj_MSMA2.NosCircular)                
                );
        }


        #endregion
    }
}
