/*
 * Loads the MSMA2 simplified-method OSD settings from a project XML tree into the shared
 * osdPrj_MSMA2_SimplifiedMethod object of this partial PondProject class. For each
 * OSD_MSMA2_SimplifiedMethod element it fills, in order, the above/below-ground type, location,
 * pond sizing, pond detailing, pipe discharge design and project progress. Each element overwrites
 * the same object, so when several are found the last one in document order decides the values.
 * Optional child elements are skipped when absent and keep whatever the object already held, while
 * the OSDType attribute, Location, LocationIndex, PondSizing and PondDetailing must exist or the
 * load throws. The numeric Version property decides how the side slope is stored, and readPondType
 * turns each pond type element into an area provider.
 */
namespace DALSARIO.PondCAD.Project
{
    using DALSARIO.Parameters;
    using DALSARIO.PondCAD.Engine;
    using DALSARIO.PondCAD.Engine.DetPond;
    using DALSARIO.PondCAD.Engine.OSD_Simplified;
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    public partial class PondProject : IProject
    {
        /// <summary>
        /// Reads every matching OSD element under root into osdPrj_MSMA2_SimplifiedMethod; a null
        /// root leaves the object unchanged, and malformed or missing required data surfaces as an
        /// exception from the XML or conversion calls.
        /// </summary>
        private void parseOSDItems_MSMA2_SimplifiedMethod(XElement root)
        {
            double v;
            double.TryParse(Version, out v);

            if (root == null)
            {
                return;
            }

            // Descendants searches the whole subtree at any depth, not just direct children; with
            // no match the loop body never runs and nothing is changed.
            IEnumerable<XElement> osds = root.Descendants("OSD_MSMA2_SimplifiedMethod");
            foreach (XElement osdEle in osds)
            {
                // Enum.Parse is case-sensitive here and also accepts numeric text; a missing
                // OSDType attribute throws NullReferenceException, and an unknown name throws
                // ArgumentException.
                OSDType osdType = (OSDType)Enum.Parse(typeof(OSDType), osdEle.Attribute("OSDType").Value);

                // Only Above maps to AboveGround; every other OSDType value is stored as
                // BelowGround.
                if (osdType == OSDType.Above)
                    osdPrj_MSMA2_SimplifiedMethod.Type = PondProject.AboveGround;
                else
                    osdPrj_MSMA2_SimplifiedMethod.Type = PondProject.BelowGround;

                #region collect location
                // Location and LocationIndex are required: Element returns null when a child is
                // absent, so reading Value throws, and LocationIndex must be integer text or
                // Convert.ToInt32 throws FormatException.
                osdPrj_MSMA2_SimplifiedMethod.Location = osdEle.Element("Location").Value;
                osdPrj_MSMA2_SimplifiedMethod.LocationIndex = Convert.ToInt32(osdEle.Element("LocationIndex").Value);

                // From here on each optional field follows one pattern: if the element is present
                // its text is converted and stored, otherwise the field keeps its previous value
                // rather than being reset.
                XElement ele = osdEle.Element("TotalCatchmentArea");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.CatchmentArea = Convert.ToDouble(ele.Value);

                ele = osdEle.Element("LatitudeDeg");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.LatitudeDeg = Convert.ToDouble(ele.Value);

                ele = osdEle.Element("LatitudeMin");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.LatitudeMin = Convert.ToDouble(ele.Value);

                ele = osdEle.Element("LatitudeSec");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.LatitudeSec = Convert.ToDouble(ele.Value);

                ele = osdEle.Element("LongitudeDeg");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.LongitudeDeg = Convert.ToDouble(ele.Value);

                ele = osdEle.Element("LongitudeMin");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.LongitudeMin = Convert.ToDouble(ele.Value);

                ele = osdEle.Element("LongitudeSec");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.LongitudeSec = Convert.ToDouble(ele.Value);
                #endregion

                #region collect pond sizing data
                // PondSizing is required; if it is missing, sizingEle is null and the first
                // Element call on it throws NullReferenceException.
                XElement sizingEle = osdEle.Element("PondSizing");

                ele = sizingEle.Element("PerviousCatchmentArea");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondSizing.PerviousCatchmentArea = Convert.ToDouble(ele.Value);

                ele = sizingEle.Element("ImperviousCatchmentArea");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondSizing.ImperviousCatchmentArea = Convert.ToDouble(ele.Value);

                ele = sizingEle.Element("TerrainType");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondSizing.TerrainType = (Terrain)Enum.Parse(typeof(Terrain), ele.Value);

                ele = sizingEle.Element("InletDia");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondSizing.InletDia = Convert.ToDouble(ele.Value);

                ele = sizingEle.Element("OutletDia");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondSizing.OutletDia = Convert.ToDouble(ele.Value);

                ele = sizingEle.Element("WeirArea");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondSizing.WeirArea = Convert.ToDouble(ele.Value);

                ele = sizingEle.Element("InletDia2");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondSizing.InletDia2 = Convert.ToDouble(ele.Value);

                ele = sizingEle.Element("OutletDia2");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondSizing.OutletDia2 = Convert.ToDouble(ele.Value);

                ele = sizingEle.Element("WeirArea2");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondSizing.WeirArea2 = Convert.ToDouble(ele.Value);
                #endregion

                #region collect pond detailing data
                // PondDetailing is required in the same way as PondSizing.
                XElement detailingEle = osdEle.Element("PondDetailing");

                // Newer files keep all pond shapes under AreaProviders, and the Selected attribute
                // must name a valid PondDetailingType or Enum.Parse throws.
                XElement potentialPond = detailingEle.Element("AreaProviders");
                if (potentialPond != null)
                {
                    PondDetailingType selectedPondType = (PondDetailingType)Enum.Parse(typeof(PondDetailingType),
                        potentialPond.Attribute("Selected").Value);

                    // Clearing first keeps providers from an earlier load out of the rebuilt set;
                    // each provider is stored under its own PondType key, and a null result from
                    // readPondType is skipped.
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.areaProviders.Clear();
                    IEnumerable<XElement> pondTypes = potentialPond.Elements("PondType");
                    foreach (XElement pondTypeEle in pondTypes)
                    {
                        IPondAreaProvider pondType = readPondType(pondTypeEle);
                        if (pondType != null)
                        {
                            osdPrj_MSMA2_SimplifiedMethod.PondDetailing.areaProviders.Add(pondType.PondType, pondType);
                        }
                    }
                }
                else // legacy file
                {
                    // Legacy layout with a single PondType element directly under PondDetailing;
                    // if neither this nor AreaProviders exists, the providers set is left as it
                    // was.
                    XElement ptEle = detailingEle.Element("PondType");
                    if (ptEle != null)
                    {
                        IPondAreaProvider pondType = readPondType(ptEle);
                        osdPrj_MSMA2_SimplifiedMethod.PondDetailing.areaProviders.Clear();
                        osdPrj_MSMA2_SimplifiedMethod.PondDetailing.areaProviders.Add(pondType.PondType, pondType);
                        // A legacy rectangular pond also gets a default IrregularPond provider, so
                        // both shapes are available after loading.
                        if (pondType.PondType == PondDetailingType.Rectangular)
                        {
                            osdPrj_MSMA2_SimplifiedMethod.PondDetailing.areaProviders.Add(PondDetailingType.Irregular, new IrregularPond());
                        }
                    }
                }

                // DetailingType is read after the providers and is optional; when absent the
                // previously set type stays.
                XElement detailingEle2 = detailingEle.Element("DetailingType");
                if (detailingEle2 != null)
                {
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.DetailingType = (PondDetailingType)Enum.Parse(typeof(PondDetailingType), detailingEle2.Value);
                }

                ele = detailingEle.Element("Length");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.Length = Convert.ToDouble(ele.Value);

                ele = detailingEle.Element("Width");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.Width = Convert.ToDouble(ele.Value);

                ele = detailingEle.Element("Depth");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.Depth = Convert.ToDouble(ele.Value);

                ele = detailingEle.Element("SideSlope");
                if (ele != null)
                {
                    // Files before version 3.50 store the slope as one number s meaning 1:s, so
                    // text "2" becomes Numerator 1 and Denominator 2; newer files need both
                    // Numerator and Denominator children, or reading Value throws.
                    if (v < 3.50)
                    {
                        double s = Convert.ToDouble(ele.Value);
                        osdPrj_MSMA2_SimplifiedMethod.PondDetailing.SideSlope.Numerator = 1;
                        osdPrj_MSMA2_SimplifiedMethod.PondDetailing.SideSlope.Denominator = s;
                    }
                    else
                    {
                        double n = Convert.ToDouble(ele.Element("Numerator").Value);
                        double d = Convert.ToDouble(ele.Element("Denominator").Value);

                        osdPrj_MSMA2_SimplifiedMethod.PondDetailing.SideSlope.Numerator = n;
                        osdPrj_MSMA2_SimplifiedMethod.PondDetailing.SideSlope.Denominator = d;
                    }
                }

                ele = detailingEle.Element("Dtop");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.Dtop = Convert.ToDouble(ele.Value);

                ele = detailingEle.Element("Dbottom");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.Dbottom = Convert.ToDouble(ele.Value);

                ele = detailingEle.Element("Volume");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.Volume = Convert.ToDouble(ele.Value);

                // Circular and rectangular pipe counts are parsed with Convert.ToUInt32, which
                // throws OverflowException for negative text such as "-1".
                ele = detailingEle.Element("PipeLength");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.CircularPipeDetailingData.Length = Convert.ToDouble(ele.Value);

                ele = detailingEle.Element("PipeDiameter");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.CircularPipeDetailingData.Diameter = Convert.ToDouble(ele.Value);

                ele = detailingEle.Element("CircularPipeNos");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.CircularPipeDetailingData.Number = Convert.ToUInt32(ele.Value);

                ele = detailingEle.Element("RectPipeWidth");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.RectPipeDetailingData.Width = Convert.ToDouble(ele.Value);

                ele = detailingEle.Element("RectPipeHeight");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.RectPipeDetailingData.Height = Convert.ToDouble(ele.Value);

                ele = detailingEle.Element("RectPipeLength");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.RectPipeDetailingData.Length = Convert.ToDouble(ele.Value);

                ele = detailingEle.Element("RectPipeNos");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.RectPipeDetailingData.Number = Convert.ToUInt32(ele.Value);

                // The drain values fill DrainDetailingData; each is optional and converted
                // independently.
                ele = detailingEle.Element("TDLStart");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.DrainDetailingData.TDLStart = Convert.ToDouble(ele.Value);

                ele = detailingEle.Element("TDLEnd");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.DrainDetailingData.TDLEnd = Convert.ToDouble(ele.Value);

                ele = detailingEle.Element("ILStart");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.DrainDetailingData.ILStart = Convert.ToDouble(ele.Value);

                // Gradient is parsed as an integer, so decimal text like "1.5" throws
                // FormatException instead of being rounded.
                ele = detailingEle.Element("Gradient");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.DrainDetailingData.Gradient = Convert.ToInt32(ele.Value);

                ele = detailingEle.Element("DrainLength");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.DrainDetailingData.DrainLength = Convert.ToDouble(ele.Value);

                ele = detailingEle.Element("DrainWidth");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.DrainDetailingData.DrainWidth = Convert.ToDouble(ele.Value);

                // Convert.ToBoolean accepts "True" or "False" in any letter case and throws
                // FormatException for other text such as "1".
                ele = detailingEle.Element("InputEnabled");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.PondDetailing.InputEnabled = Convert.ToBoolean(ele.Value);
                #endregion

                #region collect pipe design data
                // The whole PipeDischargeDesign block is optional; when it is missing every pipe
                // design value keeps its previous setting.
                XElement pipeDesignEle = osdEle.Element("PipeDischargeDesign");

                if (pipeDesignEle != null)
                {
                    // Pipe diameters and pipe counts are integers, while H, SecondaryH and
                    // WeirWidth are read as doubles.
                    ele = pipeDesignEle.Element("InletPipeDia");
                    if (ele != null)
                        osdPrj_MSMA2_SimplifiedMethod.PipeDesign.InletPipeDia = Convert.ToInt32(ele.Value);

                    ele = pipeDesignEle.Element("InletPipeNo");
                    if (ele != null)
                        osdPrj_MSMA2_SimplifiedMethod.PipeDesign.InletPipeNo = Convert.ToInt32(ele.Value);

                    ele = pipeDesignEle.Element("H");
                    if (ele != null)
                        osdPrj_MSMA2_SimplifiedMethod.PipeDesign.H = Convert.ToDouble(ele.Value);

                    ele = pipeDesignEle.Element("OutletPipeDia");
                    if (ele != null)
                        osdPrj_MSMA2_SimplifiedMethod.PipeDesign.OutletPipeDia = Convert.ToInt32(ele.Value);

                    ele = pipeDesignEle.Element("OutletPipeNo");
                    if (ele != null)
                        osdPrj_MSMA2_SimplifiedMethod.PipeDesign.OutletPipeNo = Convert.ToInt32(ele.Value);

                    // XML names are case-sensitive, so this lowercase outletType element name must
                    // match exactly or the outlet type is silently left unchanged.
                    ele = pipeDesignEle.Element("outletType");
                    if (ele != null)
                        osdPrj_MSMA2_SimplifiedMethod.PipeDesign.outletType = (OutletType)Enum.Parse(typeof(OutletType), ele.Value);

                    ele = pipeDesignEle.Element("SecondaryOutletPipeDia");
                    if (ele != null)
                        osdPrj_MSMA2_SimplifiedMethod.PipeDesign.SecondaryOutletPipeDia = Convert.ToInt32(ele.Value);

                    ele = pipeDesignEle.Element("SecondaryOutletPipeNo");
                    if (ele != null)
                        osdPrj_MSMA2_SimplifiedMethod.PipeDesign.SecondaryOutletPipeNo = Convert.ToInt32(ele.Value);

                    ele = pipeDesignEle.Element("SecondaryH");
                    if (ele != null)
                        osdPrj_MSMA2_SimplifiedMethod.PipeDesign.SecondaryH = Convert.ToDouble(ele.Value);

                    ele = pipeDesignEle.Element("WeirWidth");
                    if (ele != null)
                        osdPrj_MSMA2_SimplifiedMethod.PipeDesign.WeirWidth = Convert.ToDouble(ele.Value);

                    ele = pipeDesignEle.Element("InputEnabled");
                    if (ele != null)
                        osdPrj_MSMA2_SimplifiedMethod.PipeDesign.InputEnabled = Convert.ToBoolean(ele.Value);
                }
                #endregion

                // Progress must be read before the check that follows, because when it is Drain or
                // Pond both PipeDesign and PondDetailing InputEnabled are forced true, overriding
                // any false values read above.
                ele = osdEle.Element("ProjectProgress");
                if (ele != null)
                    osdPrj_MSMA2_SimplifiedMethod.ProjectProgress = (ProjectStateEnum)Enum.Parse(
                        typeof(ProjectStateEnum), ele.Value);

                // for MSMA2 Simplified Method, input is always enabled once the project is started
                if (osdPrj_MSMA2_SimplifiedMethod.ProjectProgress == ProjectStateEnum.Drain
                    || osdPrj_MSMA2_SimplifiedMethod.ProjectProgress == ProjectStateEnum.Pond)
                    osdPrj_MSMA2_SimplifiedMethod.PipeDesign.InputEnabled =
                        osdPrj_MSMA2_SimplifiedMethod.PondDetailing.InputEnabled = true;
            }
        }
    }
}
