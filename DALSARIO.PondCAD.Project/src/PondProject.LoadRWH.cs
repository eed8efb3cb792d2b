/*
 * Restores rain water harvesting settings from a project XML tree into three fields of the partial
 * PondProject: rwhPrj, rwhPrj_MSMA2_WaterBalance and rwhPrj_MSMA2. Each parse method walks every
 * descendant element with its exact tag name and overwrites the matching field in place, so when a
 * tree holds several such elements the last one in document order wins. The first two methods read
 * the same layout and require most of their elements, while the MSMA2 method requires only a few
 * and leaves absent values untouched. None of them returns a status; a missing required element or
 * a badly formed value throws out of the loop after earlier assignments have already been made.
 */
using DALSARIO.DraNet.Data;
using DALSARIO.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DALSARIO.PondCAD.Project
{
    public partial class PondProject : IProject
    {
        /// <summary>
        /// Fills rwhPrj from RWH elements. Required elements are read through Element(...).Value,
        /// which throws NullReferenceException when the element is absent. Optional ones are
        /// guarded by null checks, and when they are missing the field keeps its earlier value
        /// rather than being reset.
        /// </summary>
        private void parseRWHItems(XElement root)
        {
            // Descendants matches the exact name, so RWH_MSMA2 and RWH_MSMA2_WaterBalance elements
            // are not picked up here; the other two methods handle them.
            foreach (XElement hvst in root.Descendants("RWH"))
            {
                // Months are collected in document order from the RainfallData children of any
                // AvgMonthlyRainfallData below this element, and the count is taken as found:
                // twelve entries give a twelve-element array, and none give an empty one.
                List<double> avgMonthlyRainfallData = new List<double>();
                foreach (XElement d in hvst.Descendants("AvgMonthlyRainfallData").Elements("RainfallData"))
                {
                    double avgRainfall = Convert.ToDouble(d.Value);
                    avgMonthlyRainfallData.Add(avgRainfall);
                }
                // The new array replaces the previous one outright instead of being merged with
                // it.
                rwhPrj.AvgMonthlyRainfallData = avgMonthlyRainfallData.ToArray();
                // These seven values are required: a missing element makes Element return null,
                // and the .Value access then throws.
                rwhPrj.RoofFootprint = Convert.ToDouble(hvst.Element("RoofFootprint").Value);
                rwhPrj.RoofRCC = Convert.ToDouble(hvst.Element("RoofRCC").Value);
                rwhPrj.ImpPavementCA = Convert.ToDouble(hvst.Element("ImpPavementCA").Value);
                rwhPrj.ImpPavementRCC = Convert.ToDouble(hvst.Element("ImpPavementRCC").Value);
                rwhPrj.LandscapeCA = Convert.ToDouble(hvst.Element("LandscapeCA").Value);
                rwhPrj.LandscapeRCC = Convert.ToDouble(hvst.Element("LandscapeRCC").Value);
                rwhPrj.AvgDaysPerMonth = Convert.ToDouble(hvst.Element("AvgDaysPerMonth").Value);
                // Optional flag; when it is absent, the flag keeps whatever value rwhPrj already
                // had.
                XElement temp = hvst.Element("HarvestedRainfallCalculated");
                if (temp != null)
                {
                    rwhPrj.HarvestedRainfallCalculated = Convert.ToBoolean(temp.Value);
                }
                // Clearing first stops appliances from a previously loaded project, or from an
                // earlier RWH element in the same tree, from piling up in the list.
                rwhPrj.Indoor.Clear();
                // Each Appliance needs name, unit and avgwaterused attributes plus a Frequency
                // child, and a missing one throws. Entries are appended in document order, so two
                // Appliance elements give a two-item Indoor list.
                foreach (XElement appliance in hvst.Descendants("IndoorWaterDemand").Elements("Appliance"))
                {
                    WaterUsagePerAppliance usg = new WaterUsagePerAppliance();
                    usg.Appliance = appliance.Attribute("name").Value;
                    usg.Unit = appliance.Attribute("unit").Value;
                    // avgwaterused is an attribute, while Frequency is read from a child element;
                    // both are parsed as doubles.
                    usg.AvgWaterUsed = Convert.ToDouble(appliance.Attribute("avgwaterused").Value);
                    usg.Frequency = Convert.ToDouble(appliance.Element("Frequency").Value);
                    rwhPrj.Indoor.Add(usg);
                }
                // Same parsing as the indoor list, written to Outdoor after clearing it.
                rwhPrj.Outdoor.Clear();
                foreach (XElement appliance in hvst.Descendants("OutdoorWaterDemand").Elements("Appliance"))
                {
                    WaterUsagePerAppliance usg = new WaterUsagePerAppliance();
                    usg.Appliance = appliance.Attribute("name").Value;
                    usg.Unit = appliance.Attribute("unit").Value;
                    usg.AvgWaterUsed = Convert.ToDouble(appliance.Attribute("avgwaterused").Value);
                    usg.Frequency = Convert.ToDouble(appliance.Element("Frequency").Value);
                    rwhPrj.Outdoor.Add(usg);
                }
                temp = hvst.Element("RequiredTankStorageCalculated");
                if (temp != null)
                {
                    rwhPrj.RequiredTankStorageCalculated = Convert.ToBoolean(temp.Value);
                }
                // Enum.Parse matches member names case-sensitively and also accepts a numeric
                // string. Any other text throws ArgumentException.
                rwhPrj.TypeOfTank = (DALSARIO.PondCAD.Engine.RWHDetailingType)Enum.Parse(typeof(DALSARIO.PondCAD.Engine.RWHDetailingType), hvst.Element("TypeOfTank").Value);
                rwhPrj.Length = Convert.ToDouble(hvst.Element("RectLength").Value);
                rwhPrj.Width = Convert.ToDouble(hvst.Element("RectWidth").Value);
                rwhPrj.DepthRect = Convert.ToDouble(hvst.Element("RectDepth").Value);
                // Convert.ToInt32 rejects fractional text such as 2.5 with a FormatException
                // rather than rounding it.
                rwhPrj.NosRect = Convert.ToInt32(hvst.Element("RectNos").Value);
                rwhPrj.DepthCircular = Convert.ToDouble(hvst.Element("CircDepth").Value);
                rwhPrj.NosCircular = Convert.ToInt32(hvst.Element("CircNos").Value);
                // Diameter resolution: a CircDiameterTop element sets only Dtop. Without it, a
                // single CircDiameter sets both diameters, and that element is then required.
                // Example: CircDiameter 2.0 with no top gives Dtop 2.0 and Dbottom 2.0 before the
                // bottom check below.
                temp = hvst.Element("CircDiameterTop");
                if (temp != null)
                {
                    rwhPrj.Dtop = Convert.ToDouble(temp.Value);
                }
                else
                {
                    rwhPrj.Dtop = rwhPrj.Dbottom = Convert.ToDouble(hvst.Element("CircDiameter").Value);
                }
                // A CircDiameterBottom element overrides Dbottom; for instance, 1.5 here after
                // CircDiameter 2.0 leaves Dtop 2.0 and Dbottom 1.5. When CircDiameterTop exists
                // and this element does not, Dbottom keeps its earlier value.
                temp = hvst.Element("CircDiameterBottom");
                if (temp != null)
                {
                    rwhPrj.Dbottom = Convert.ToDouble(temp.Value);
                }
                // ProjectProgress is optional, but its text must name a ProjectStateEnum member or
                // Enum.Parse throws.
                temp = hvst.Element("ProjectProgress");
                if (temp != null)
                {
                    rwhPrj.ProjectProgress = (ProjectStateEnum)System.Enum.Parse(typeof(ProjectStateEnum), temp.Value);
                }

                temp = hvst.Element("TypeOfTank");
                if (temp != null)
                {
                    rwhPrj.TypeOfTank = (DALSARIO.PondCAD.Engine.RWHDetailingType)System.Enum.Parse(typeof(DALSARIO.PondCAD.Engine.RWHDetailingType), temp.Value);
                }
                temp = hvst.Element("RectLength");
                if (temp != null)
                {
                    rwhPrj.Length = Convert.ToDouble(temp.Value);
                }
                temp = hvst.Element("RectWidth");
                if (temp != null)
                {
                    rwhPrj.Width = Convert.ToDouble(temp.Value);
                }
                temp = hvst.Element("RectDepth");
                if (temp != null)
                {
                    rwhPrj.DepthRect = Convert.ToDouble(temp.Value);
                }
                temp = hvst.Element("RectNos");
                if (temp != null)
                {
                    rwhPrj.NosRect = Convert.ToInt32(temp.Value);
                }
                temp = hvst.Element("CircDepth");
                if (temp != null)
                {
                    rwhPrj.DepthCircular = Convert.ToDouble(hvst.Element("CircDepth").Value);
                }
                temp = hvst.Element("CircNos");
                if (temp != null)
                {
                    rwhPrj.NosCircular = Convert.ToInt32(hvst.Element("CircNos").Value);
                }
                temp = hvst.Element("CircDiameterTop");
                if (temp != null)
                {
                    rwhPrj.Dtop = Convert.ToDouble(temp.Value);
                }
                else
                {
                    rwhPrj.Dtop = rwhPrj.Dbottom = Convert.ToDouble(hvst.Element("CircDiameter").Value);
                }
                temp = hvst.Element("CircDiameterBottom");
                if (temp != null)
                {
                    rwhPrj.Dbottom = Convert.ToDouble(temp.Value);
                }
                temp = hvst.Element("ProjectProgress");
                if (temp != null)
                {
                    rwhPrj.ProjectProgress = (ProjectStateEnum)System.Enum.Parse(typeof(ProjectStateEnum), temp.Value);
                }
                // ShowPoint holds either a plain true/false or a wrapper of Points children.
                // XElement.Value concatenates the text of all descendants, so
                // <Points>true</Points><Points>false</Points> yields truefalse, passes the test
                // and becomes [true, false]. A plain true or false is skipped, leaving
                // GraphShowPoint as it was. So is a wrapper with a single Points child, whose
                // joined text is exactly true or false.
                temp = hvst.Element("ShowPoint");
                if (temp != null && (temp.Value != "true" && temp.Value != "false"))
                {
                    List<bool> showPoint = new List<bool>();
                    foreach (XElement d in temp.Descendants("Points"))
                    {
                        // Convert.ToBoolean accepts true or false in any letter case and throws
                        // FormatException on other text.
                        bool b = Convert.ToBoolean(d.Value);
                        showPoint.Add(b);
                    }
                    rwhPrj.GraphShowPoint = showPoint.ToArray();
                }
                // Same rule as ShowPoint, with Values children filling GraphShowValue.
                temp = hvst.Element("ShowValue");
                if (temp != null && (temp.Value != "true" && temp.Value != "false"))
                {
                    List<bool> showValue = new List<bool>();
                    foreach (XElement d in temp.Descendants("Values"))
                    {
                        bool b = Convert.ToBoolean(d.Value);
                        showValue.Add(b);
                    }
                    rwhPrj.GraphShowValue = showValue.ToArray();
                }
            }
        }

        /// <summary>
        /// Same layout and required elements as parseRWHItems, written to rwhPrj_MSMA2_WaterBalance
        /// instead of rwhPrj. A change to that XML format needs matching edits in both methods.
        /// </summary>
        private void parseRWHItems_MSMA2_WaterBalance(XElement root)
        {
            // Exact-name match, so this loop does not see RWH or RWH_MSMA2 elements.
            foreach (XElement hvst in root.Descendants("RWH_MSMA2_WaterBalance"))
            {
                List<double> avgMonthlyRainfallData = new List<double>();
                foreach (XElement d in hvst.Descendants("AvgMonthlyRainfallData").Elements("RainfallData"))
                {
                    double avgRainfall = Convert.ToDouble(d.Value);
                    avgMonthlyRainfallData.Add(avgRainfall);
                }
                rwhPrj_MSMA2_WaterBalance.AvgMonthlyRainfallData = avgMonthlyRainfallData.ToArray();
                rwhPrj_MSMA2_WaterBalance.RoofFootprint = Convert.ToDouble(hvst.Element("RoofFootprint").Value);
                rwhPrj_MSMA2_WaterBalance.RoofRCC = Convert.ToDouble(hvst.Element("RoofRCC").Value);
                rwhPrj_MSMA2_WaterBalance.ImpPavementCA = Convert.ToDouble(hvst.Element("ImpPavementCA").Value);
                rwhPrj_MSMA2_WaterBalance.ImpPavementRCC = Convert.ToDouble(hvst.Element("ImpPavementRCC").Value);
                rwhPrj_MSMA2_WaterBalance.LandscapeCA = Convert.ToDouble(hvst.Element("LandscapeCA").Value);
                rwhPrj_MSMA2_WaterBalance.LandscapeRCC = Convert.ToDouble(hvst.Element("LandscapeRCC").Value);
                rwhPrj_MSMA2_WaterBalance.AvgDaysPerMonth = Convert.ToDouble(hvst.Element("AvgDaysPerMonth").Value);
                XElement temp = hvst.Element("HarvestedRainfallCalculated");
                if (temp != null)
                {
                    rwhPrj_MSMA2_WaterBalance.HarvestedRainfallCalculated = Convert.ToBoolean(temp.Value);
                }
                // Cleared for the same reason as in parseRWHItems: appliances from an earlier load
                // must not remain in the list.
                rwhPrj_MSMA2_WaterBalance.Indoor.Clear();
                foreach (XElement appliance in hvst.Descendants("IndoorWaterDemand").Elements("Appliance"))
                {
                    WaterUsagePerAppliance usg = new WaterUsagePerAppliance();
                    usg.Appliance = appliance.Attribute("name").Value;
                    usg.Unit = appliance.Attribute("unit").Value;
                    usg.AvgWaterUsed = Convert.ToDouble(appliance.Attribute("avgwaterused").Value);
                    usg.Frequency = Convert.ToDouble(appliance.Element("Frequency").Value);
                    rwhPrj_MSMA2_WaterBalance.Indoor.Add(usg);
                }
                // Outdoor appliances follow the same attribute and Frequency rules as the indoor
                // ones.
                rwhPrj_MSMA2_WaterBalance.Outdoor.Clear();
                foreach (XElement appliance in hvst.Descendants("OutdoorWaterDemand").Elements("Appliance"))
                {
                    WaterUsagePerAppliance usg = new WaterUsagePerAppliance();
                    usg.Appliance = appliance.Attribute("name").Value;
                    usg.Unit = appliance.Attribute("unit").Value;
                    usg.AvgWaterUsed = Convert.ToDouble(appliance.Attribute("avgwaterused").Value);
                    usg.Frequency = Convert.ToDouble(appliance.Element("Frequency").Value);
                    rwhPrj_MSMA2_WaterBalance.Outdoor.Add(usg);
                }
                temp = hvst.Element("RequiredTankStorageCalculated");
                if (temp != null)
                {
                    rwhPrj_MSMA2_WaterBalance.RequiredTankStorageCalculated = Convert.ToBoolean(temp.Value);
                }
                // Required in this method: a missing TypeOfTank, RectLength, RectWidth, RectDepth,
                // RectNos, CircDepth or CircNos element throws.
                rwhPrj_MSMA2_WaterBalance.TypeOfTank = (DALSARIO.PondCAD.Engine.RWHDetailingType)Enum.Parse(typeof(DALSARIO.PondCAD.Engine.RWHDetailingType), hvst.Element("TypeOfTank").Value);
                rwhPrj_MSMA2_WaterBalance.Length = Convert.ToDouble(hvst.Element("RectLength").Value);
                rwhPrj_MSMA2_WaterBalance.Width = Convert.ToDouble(hvst.Element("RectWidth").Value);
                rwhPrj_MSMA2_WaterBalance.DepthRect = Convert.ToDouble(hvst.Element("RectDepth").Value);
                rwhPrj_MSMA2_WaterBalance.NosRect = Convert.ToInt32(hvst.Element("RectNos").Value);
                rwhPrj_MSMA2_WaterBalance.DepthCircular = Convert.ToDouble(hvst.Element("CircDepth").Value);
                rwhPrj_MSMA2_WaterBalance.NosCircular = Convert.ToInt32(hvst.Element("CircNos").Value);
                // Same diameter resolution as in parseRWHItems: a top value alone sets Dtop,
                // otherwise a required CircDiameter sets both diameters, and a bottom value then
                // overrides Dbottom.
                temp = hvst.Element("CircDiameterTop");
                if (temp != null)
                {
                    rwhPrj_MSMA2_WaterBalance.Dtop = Convert.ToDouble(temp.Value);
                }
                else
                {
                    rwhPrj_MSMA2_WaterBalance.Dtop = rwhPrj_MSMA2_WaterBalance.Dbottom = Convert.ToDouble(hvst.Element("CircDiameter").Value);
                }
                temp = hvst.Element("CircDiameterBottom");
                if (temp != null)
                {
                    rwhPrj_MSMA2_WaterBalance.Dbottom = Convert.ToDouble(temp.Value);
                }
                temp = hvst.Element("ProjectProgress");
                if (temp != null)
                {
                    rwhPrj_MSMA2_WaterBalance.ProjectProgress = (ProjectStateEnum)System.Enum.Parse(typeof(ProjectStateEnum), temp.Value);
                }

                temp = hvst.Element("TypeOfTank");
                if (temp != null)
                {
                    rwhPrj_MSMA2_WaterBalance.TypeOfTank = (DALSARIO.PondCAD.Engine.RWHDetailingType)System.Enum.Parse(typeof(DALSARIO.PondCAD.Engine.RWHDetailingType), temp.Value);
                }
                temp = hvst.Element("RectLength");
                if (temp != null)
                {
                    rwhPrj_MSMA2_WaterBalance.Length = Convert.ToDouble(temp.Value);
                }
                temp = hvst.Element("RectWidth");
                if (temp != null)
                {
                    rwhPrj_MSMA2_WaterBalance.Width = Convert.ToDouble(temp.Value);
                }
                temp = hvst.Element("RectDepth");
                if (temp != null)
                {
                    rwhPrj_MSMA2_WaterBalance.DepthRect = Convert.ToDouble(temp.Value);
                }
                temp = hvst.Element("RectNos");
                if (temp != null)
                {
                    rwhPrj_MSMA2_WaterBalance.NosRect = Convert.ToInt32(temp.Value);
                }
                temp = hvst.Element("CircDepth");
                if (temp != null)
                {
                    rwhPrj_MSMA2_WaterBalance.DepthCircular = Convert.ToDouble(hvst.Element("CircDepth").Value);
                }
                temp = hvst.Element("CircNos");
                if (temp != null)
                {
                    rwhPrj_MSMA2_WaterBalance.NosCircular = Convert.ToInt32(hvst.Element("CircNos").Value);
                }
                temp = hvst.Element("CircDiameterTop");
                if (temp != null)
                {
                    rwhPrj_MSMA2_WaterBalance.Dtop = Convert.ToDouble(temp.Value);
                }
                else
                {
                    rwhPrj_MSMA2_WaterBalance.Dtop = rwhPrj_MSMA2_WaterBalance.Dbottom = Convert.ToDouble(hvst.Element("CircDiameter").Value);
                }
                temp = hvst.Element("CircDiameterBottom");
                if (temp != null)
                {
                    rwhPrj_MSMA2_WaterBalance.Dbottom = Convert.ToDouble(temp.Value);
                }
                temp = hvst.Element("ProjectProgress");
                if (temp != null)
                {
                    rwhPrj_MSMA2_WaterBalance.ProjectProgress = (ProjectStateEnum)System.Enum.Parse(typeof(ProjectStateEnum), temp.Value);
                }
                // Parsed only when the element wraps Points children whose joined text is not
                // exactly true or false; otherwise GraphShowPoint keeps its value.
                temp = hvst.Element("ShowPoint");
                if (temp != null && (temp.Value != "true" && temp.Value != "false"))
                {
                    List<bool> showPoint = new List<bool>();
                    foreach (XElement d in temp.Descendants("Points"))
                    {
                        bool b = Convert.ToBoolean(d.Value);
                        showPoint.Add(b);
                    }
                    rwhPrj_MSMA2_WaterBalance.GraphShowPoint = showPoint.ToArray();
                }
                // Same test for ShowValue; its Values children fill GraphShowValue in document
                // order.
                temp = hvst.Element("ShowValue");
                if (temp != null && (temp.Value != "true" && temp.Value != "false"))
                {
                    List<bool> showValue = new List<bool>();
                    foreach (XElement d in temp.Descendants("Values"))
                    {
                        bool b = Convert.ToBoolean(d.Value);
                        showValue.Add(b);
                    }
                    rwhPrj_MSMA2_WaterBalance.GraphShowValue = showValue.ToArray();
                }
            }
        }

        /// <summary>
        /// Fills rwhPrj_MSMA2 from RWH_MSMA2 elements. Unlike the two methods above, it requires
        /// only RoofFootprint, AvgDaysPerMonth and the appliance data, and every other value is
        /// guarded and keeps its earlier state when absent. It reads no RoofRCC, pavement,
        /// landscape, ShowPoint or ShowValue elements.
        /// </summary>
        private void parseRWHItems_MSMA2(XElement root)
        {
            // Descendants matches this exact name only, so RWH_MSMA2_WaterBalance elements go to
            // their own method.
            foreach (XElement hvst in root.Descendants("RWH_MSMA2"))
            {
                List<double> avgMonthlyRainfallData = new List<double>();
                foreach (XElement d in hvst.Descendants("AvgMonthlyRainfallData").Elements("RainfallData"))
                {
                    double avgRainfall = Convert.ToDouble(d.Value);
                    avgMonthlyRainfallData.Add(avgRainfall);
                }
                rwhPrj_MSMA2.AvgMonthlyRainfallData = avgMonthlyRainfallData.ToArray();
                rwhPrj_MSMA2.RoofFootprint = Convert.ToDouble(hvst.Element("RoofFootprint").Value);
                // Only these two scalars are required here; a missing element throws
                // NullReferenceException.
                rwhPrj_MSMA2.AvgDaysPerMonth = Convert.ToDouble(hvst.Element("AvgDaysPerMonth").Value);
                // Indoor and Outdoor are cleared before refilling, so the lists reflect only the
                // last RWH_MSMA2 element read.
                rwhPrj_MSMA2.Indoor.Clear();
                foreach (XElement appliance in hvst.Descendants("IndoorWaterDemand").Elements("Appliance"))
                {
                    WaterUsagePerAppliance usg = new WaterUsagePerAppliance();
                    usg.Appliance = appliance.Attribute("name").Value;
                    usg.Unit = appliance.Attribute("unit").Value;
                    usg.AvgWaterUsed = Convert.ToDouble(appliance.Attribute("avgwaterused").Value);
                    usg.Frequency = Convert.ToDouble(appliance.Element("Frequency").Value);
                    rwhPrj_MSMA2.Indoor.Add(usg);
                }
                rwhPrj_MSMA2.Outdoor.Clear();
                foreach (XElement appliance in hvst.Descendants("OutdoorWaterDemand").Elements("Appliance"))
                {
                    WaterUsagePerAppliance usg = new WaterUsagePerAppliance();
                    usg.Appliance = appliance.Attribute("name").Value;
                    usg.Unit = appliance.Attribute("unit").Value;
                    usg.AvgWaterUsed = Convert.ToDouble(appliance.Attribute("avgwaterused").Value);
                    usg.Frequency = Convert.ToDouble(appliance.Element("Frequency").Value);
                    rwhPrj_MSMA2.Outdoor.Add(usg);
                }
                // From here on, each element is optional and is applied only when present.
                XElement temp = hvst.Element("AvgYearlyWaterDemand");
                if (temp != null)
                {
                    rwhPrj_MSMA2.AvgYearlyWaterDemand = Convert.ToDouble(temp.Value);
                }
                temp = hvst.Element("AnnualWaterDemand");
                if (temp != null)
                {
                    rwhPrj_MSMA2.AnnualWaterDemand = Convert.ToDouble(temp.Value);
                }
                // Convert.ToInt32 throws on fractional or non-numeric text, even though the
                // element itself is optional.
                temp = hvst.Element("RainfallTableSelectedIndex");
                if (temp != null)
                {
                    rwhPrj_MSMA2.RainfallTableSelectedIndex = Convert.ToInt32(temp.Value);
                }
                // The Name element is stored as Location; Convert.ToString on a string returns
                // that same text.
                temp = hvst.Element("Name");
                if (temp != null)
                {
                    rwhPrj_MSMA2.Location = Convert.ToString(temp.Value);
                }
                temp = hvst.Element("WaterDemandPerCapita");
                if (temp != null)
                {
                    rwhPrj_MSMA2.WaterDemandPerCapita = Convert.ToDouble(temp.Value);
                }
                temp = hvst.Element("TotalCapita");
                if (temp != null)
                {
                    rwhPrj_MSMA2.TotalCapita = Convert.ToDouble(temp.Value);
                }
                // Tank shape and sizes are optional here, unlike in the methods above, but
                // Enum.Parse still throws on text that names no RWHDetailingType member.
                temp = hvst.Element("TypeOfTank");
                if (temp != null)
                {
                    rwhPrj_MSMA2.TypeOfTank = (DALSARIO.PondCAD.Engine.RWHDetailingType)Enum.Parse(typeof(DALSARIO.PondCAD.Engine.RWHDetailingType), temp.Value);
                }
                temp = hvst.Element("RectLength");
                if (temp != null)
                {
                    rwhPrj_MSMA2.Length = Convert.ToDouble(temp.Value);
                }
                temp = hvst.Element("RectWidth");
                if (temp != null)
                {
                    rwhPrj_MSMA2.Width = Convert.ToDouble(temp.Value);
                }
                temp = hvst.Element("RectDepth");
                if (temp != null)
                {
                    rwhPrj_MSMA2.DepthRect = Convert.ToDouble(temp.Value);
                }
                temp = hvst.Element("RectNos");
                if (temp != null)
                {
                    rwhPrj_MSMA2.NosRect = Convert.ToInt32(temp.Value);
                }
                temp = hvst.Element("CircDepth");
                if (temp != null)
                {
                    rwhPrj_MSMA2.DepthCircular = Convert.ToDouble(hvst.Element("CircDepth").Value);
                }
                temp = hvst.Element("CircNos");
                if (temp != null)
                {
                    rwhPrj_MSMA2.NosCircular = Convert.ToInt32(hvst.Element("CircNos").Value);
                }
                // Diameter fallback in which even CircDiameter is optional. With neither a top
                // value nor CircDiameter present, Dtop and Dbottom keep their earlier values.
                // CircDiameterBottom then overrides Dbottom when present. Example: CircDiameterTop
                // 1.8 alone sets Dtop to 1.8 and leaves Dbottom untouched.
                temp = hvst.Element("CircDiameterTop");
                if (temp != null)
                {
                    rwhPrj_MSMA2.Dtop = Convert.ToDouble(temp.Value);
                }
                else
                {
                    temp = hvst.Element("CircDiameter");
                    if (temp != null)
                    {
                        rwhPrj_MSMA2.Dtop = rwhPrj_MSMA2.Dbottom = Convert.ToDouble(temp.Value);
                    }
                }
                temp = hvst.Element("CircDiameterBottom");
                if (temp != null)
                {
                    rwhPrj_MSMA2.Dbottom = Convert.ToDouble(temp.Value);
                }
                // Progress is read last; as elsewhere, an unknown ProjectStateEnum name throws
                // ArgumentException after the earlier fields have already been assigned.
                temp = hvst.Element("ProjectProgress");
                if (temp != null)
                {
                    rwhPrj_MSMA2.ProjectProgress = (ProjectStateEnum)System.Enum.Parse(typeof(ProjectStateEnum), temp.Value);
                }
               
            }
        }
    }
}
