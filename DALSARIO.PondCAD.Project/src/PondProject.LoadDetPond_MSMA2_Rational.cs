/*
 * Reads a rational-method detention pond project from an XML tree into the shared
 * detPrj_MSMA2_Rational object, overwriting its fields in place. parseDetPondItems_MSMA2_Rational
 * walks each DetPond_MSMA2_Rational element in document order. It reads site and location first,
 * then storm return periods and IDF coefficients through ExtractARIMinorMajor and
 * ParseIDFCoeffcients, then the pre- and post-development catchments, pond sizing and outlets, and
 * finally progress and graph flags. The order matters because SetLocation, the frequency-factor
 * lookup and both sub-catchment providers take the State value, so State must be assigned before
 * them. Required elements throw when absent, while most optional ones leave the existing value
 * untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALSARIO.PondCAD.Engine;
using System.IO;
using DALSARIO.PondCAD.Engine.IDF;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using FCDetail = DALSARIO.PondCAD.Engine.IDF_MSMA2.FCDetail;
using DALSARIO.Utilities.Utils;
using DALSARIO.PondCAD.Engine.DetPond;
using DALSARIO.Parameters; 
using DALSARIO.PondCAD.Engine.DetPond_MSMA2;
using SubcatchmentAreaProvider = DALSARIO.PondCAD.Engine.DetPond_MSMA2.SubcatchmentAreaProvider;
namespace DALSARIO.PondCAD.Project
{
	public partial class PondProject : IProject 
	{
        #region Import/DataExchange

        private void parseDetPondItems_MSMA2_Rational(XElement root)
        {
            if (root == null) return;
            XElement element;
            bool num1 = double.TryParse(Version, out double total);
            foreach (XElement elementName in root.Descendants("DetPond_MSMA2_Rational"))
            {
                // State and Location are mandatory. Element returns null for a missing child, and
                // reading its Value then throws, which aborts the load partway with earlier fields
                // already overwritten.
                detPrj_MSMA2_Rational.State = elementName.Element("State").Value;
                detPrj_MSMA2_Rational.Location = elementName.Element("Location").Value;
                // Called only after both properties are assigned, so it receives the pair read
                // from this element.
                detPrj_MSMA2_Rational.SetLocation(detPrj_MSMA2_Rational.State, detPrj_MSMA2_Rational.Location);
                // CatchmentArea is required. The region and latitude/longitude parts after it are
                // optional, and a missing one keeps whatever value the project already had.
                detPrj_MSMA2_Rational.CatchmentArea = Convert.ToDouble(elementName.Element("CatchmentArea").Value);
                if ((element = elementName.Element("Region")) != null) detPrj_MSMA2_Rational.region = ReadRegion(element);
                if ((element = elementName.Element("LatitudeDeg")) != null) detPrj_MSMA2_Rational.LatitudeDeg = Convert.ToDouble(element.Value);
                if ((element = elementName.Element("LatitudeMin")) != null) detPrj_MSMA2_Rational.LatitudeMin = Convert.ToDouble(element.Value);
                if ((element = elementName.Element("LatitudeSec")) != null) detPrj_MSMA2_Rational.LatitudeSec = Convert.ToDouble(element.Value);
                if ((element = elementName.Element("LongitudeDeg")) != null) detPrj_MSMA2_Rational.LongitudeDeg = Convert.ToDouble(element.Value);
                if ((element = elementName.Element("LongitudeMin")) != null) detPrj_MSMA2_Rational.LongitudeMin = Convert.ToDouble(element.Value);
                if ((element = elementName.Element("LongitudeSec")) != null) detPrj_MSMA2_Rational.LongitudeSec = Convert.ToDouble(element.Value);

                // Storm years and IDF coefficients are read first. The frequency-factor
                // coefficients are then read with the State and Location just loaded.
                ExtractARIMinorMajor(elementName, detPrj_MSMA2_Rational);
                ExtractFcProviderCoefficient(elementName, detPrj_MSMA2_Rational.ARI_FCProvider, detPrj_MSMA2_Rational.State, detPrj_MSMA2_Rational.Location);

                // PreDev must exist, as must its FlowPathLength and FlowPathSlope.
                // ManningRoughness, DrainageLength and DrainVelocity are optional.
                var predevEle = elementName.Element("PreDev");
                detPrj_MSMA2_Rational.PreDev.FlowPathLength = Convert.ToDouble(predevEle.Element("FlowPathLength").Value);
                if (predevEle.Element("ManningRoughness") != null) 
                    detPrj_MSMA2_Rational.PreDev.ManningRoughness = Convert.ToDouble(predevEle.Element("ManningRoughness").Value);
                detPrj_MSMA2_Rational.PreDev.FlowPathSlope = Convert.ToDouble(predevEle.Element("FlowPathSlope").Value);
                if (predevEle.Element("DrainageLength") != null) detPrj_MSMA2_Rational.PreDev.DrainageLength = Convert.ToDouble(predevEle.Element("DrainageLength").Value);
                if (predevEle.Element("DrainVelocity") != null) detPrj_MSMA2_Rational.PreDev.DrainVelocity = Convert.ToDouble(predevEle.Element("DrainVelocity").Value);
                // When SubCatchmentArea is present, its selectedtc and totalArea attributes are
                // required. Without it the PreDev sub-area provider is not replaced.
                XElement element2 = predevEle.Element("SubCatchmentArea");
                if (element2 != null)
                {
                    double selectedTc = Convert.ToDouble(element2.Attribute("selectedtc").Value);
                    double totalArea = Convert.ToDouble(element2.Attribute("totalArea").Value);

                    element = element2.Element("pervious");
                    // Maps each tc attribute to its value children in document order. For example,
                    // areas tc="10" holding values 1.5 and 2.0 gives predevPervious[10] = {1.5,
                    // 2.0}. Dictionary.Add throws ArgumentException if two areas share a tc, and
                    // an areas element with no values yields an empty array.
                    Dictionary<double, double[]> predevPervious = new Dictionary<double, double[]>();
                    if (element != null)
                    {
                        foreach (XElement areaItem in element.Elements("areas"))
                        {
                            var tc = Convert.ToDouble(areaItem.Attribute("tc").Value);
                            double[] values = null;
                            List<double> tmpValues = new List<double>();
                            foreach (XElement valueItem in areaItem.Elements("value"))
                            {
                                tmpValues.Add(Convert.ToDouble(valueItem.Value));
                            }
                            values = tmpValues.ToArray();
                            predevPervious.Add(tc, values);
                        }                       
                    }
                   
                    element = element2.Element("impervious");
                    // Same layout as the pervious table. A missing impervious element leaves an
                    // empty dictionary rather than null, so Create always receives three
                    // dictionaries.
                    Dictionary<double, double[]> predevImpervious = new Dictionary<double, double[]>();
                    if (element != null)
                    {
                        foreach (XElement areasItem in element.Elements("areas"))
                        {
                            double tc = Convert.ToDouble(areasItem.Attribute("tc").Value);
                            List<double> listArea = new List<double>();
                            foreach (XElement valueItem in areasItem.Elements("value"))
                            {
                                listArea.Add(Convert.ToDouble(valueItem.Value));
                            }
                            predevImpervious.Add(tc, listArea.ToArray());
                        }
                    }

                    element = element2.Element("userdefined");
                    // Flags per tc, read from custom elements. The value attribute goes through
                    // Convert.ToBoolean, so only true or false, in any letter case, is accepted.
                    Dictionary<double, bool> userdefined = new Dictionary<double, bool>();
                    if (element != null)
                    {
                        foreach (XElement customItem in element.Elements("custom"))
                        {
                            var tc = Convert.ToDouble(customItem.Attribute("tc").Value);
                            var value = Convert.ToBoolean(customItem.Attribute("value").Value);
                            userdefined.Add(tc, value);
                        }
                    }

                    // The standard-duration computer is chosen from State, so this provider
                    // depends on State having been read at the top of the loop.
                    detPrj_MSMA2_Rational.PreDev.SubAreaProvider = SubcatchmentAreaProvider.Create(
                        StdDuration.StdDurationComputer(detPrj_MSMA2_Rational.State),
                        selectedTc, totalArea, predevPervious, predevImpervious, userdefined);
                }

                // Tc, the three peak flows and the modification factor are taken as stored when
                // present. Absent ones keep the current PreDev values.
                if ((element = predevEle.Element("tc_Rational")) != null) detPrj_MSMA2_Rational.PreDev.Tc = Convert.ToDouble(element.Value);
                if ((element = predevEle.Element("MinorPeakFlow")) != null) detPrj_MSMA2_Rational.PreDev.EffectiveMinorRationalPeakFlow = Convert.ToDouble(element.Value);
                if ((element = predevEle.Element("MajorPeakFlow")) != null) detPrj_MSMA2_Rational.PreDev.EffectiveMajorRationalPeakFlow = Convert.ToDouble(element.Value);
                if ((element = predevEle.Element("SecondaryPeakFlow")) != null) detPrj_MSMA2_Rational.PreDev.EffectiveSecondaryRationalPeakFlow = Convert.ToDouble(element.Value);
                if ((element = predevEle.Element("ModificationFactor")) != null) detPrj_MSMA2_Rational.PreDev.ModificationFactor = Convert.ToDouble(element.Value);

                // PostDev and its five flow-path and drain fields are required, unlike the
                // matching optional PreDev ones.
                var postdevEle = elementName.Element("PostDev");
                detPrj_MSMA2_Rational.PostDev.OverlandFlowPathLength = Convert.ToDouble(postdevEle.Element("OverlandFlowPathLength").Value);
                detPrj_MSMA2_Rational.PostDev.OverlandSurfaceSlope = Convert.ToDouble(postdevEle.Element("OverlandSurfaceSlope").Value);
                detPrj_MSMA2_Rational.PostDev.ManningRoughness = Convert.ToDouble(postdevEle.Element("ManningRoughness").Value);
                detPrj_MSMA2_Rational.PostDev.DrainageLength = Convert.ToDouble(postdevEle.Element("DrainageLength").Value);
                detPrj_MSMA2_Rational.PostDev.DrainVelocity = Convert.ToDouble(postdevEle.Element("DrainVelocity").Value);
                if ((element = postdevEle.Element("CatchmentAreaMiTSSync")) != null) detPrj_MSMA2_Rational.PostDev.CatchmentAreaMiTSSync = Convert.ToDouble(element.Value);
                if ((element = postdevEle.Element("NetworkSlopeIsZero")) != null) detPrj_MSMA2_Rational.PostDev.NetworkSlopeIsZero = Convert.ToBoolean(element.Value);
                // The element named IsMiTSMode fills isL1MitsModified; the XML name and the
                // property name differ.
                if ((element = postdevEle.Element("IsMiTSMode")) != null) detPrj_MSMA2_Rational.PostDev.isL1MitsModified = Convert.ToBoolean(element.Value);
                if ((element = postdevEle.Element("CriticalTc")) != null)
                {
                    var criticalTc = Convert.ToDouble(element.Value);
                    // A stored NaN is turned into -1, so this load never puts NaN into
                    // ChoosenCriticalStormDuration. For example, NaN becomes -1 while 30 stays 30.
                    detPrj_MSMA2_Rational.PostDev.ChoosenCriticalStormDuration = (double.IsNaN(criticalTc)) ? -1 : criticalTc;
                }
                if ((element = postdevEle.Element("checkList")) != null)
                {
                    // XElement.Value concatenates all descendant text, so a checkList with no text
                    // anywhere is skipped and the previous checkedList kept. Otherwise each value
                    // child must be an integer; a decimal such as 2.5 makes Convert.ToInt32 throw
                    // FormatException.
                    if (element.Value != string.Empty)
                    {
                        List<int> listArea = new List<int>();
                        foreach (XElement checkItem in element.Elements("value"))
                        {
                            int num = Convert.ToInt32(checkItem.Value);
                            listArea.Add(num);
                        }
                        detPrj_MSMA2_Rational.PostDev.checkedList = listArea.ToArray();
                    }
                }
                // Post-development sub-catchment areas use the same XML layout and rules as the
                // PreDev block above, including the exception on a repeated tc.
                element2 = postdevEle.Element("SubCatchmentArea");
                if (element2 != null)
                {
                    double selectedTc = Convert.ToDouble(element2.Attribute("selectedtc").Value);
                    double totalArea = Convert.ToDouble(element2.Attribute("totalArea").Value);

                    element = element2.Element("pervious");
                    Dictionary<double, double[]> postDevPervious = new Dictionary<double, double[]>();
                    if (element != null)
                    {
                        foreach (XElement areaItem in element.Elements("areas"))
                        {
                            var tc = Convert.ToDouble(areaItem.Attribute("tc").Value);
                            double[] values = null;
                            List<double> tmpValues = new List<double>();
                            foreach (XElement valueItem in areaItem.Elements("value"))
                            {
                                tmpValues.Add(Convert.ToDouble(valueItem.Value));
                            }
                            values = tmpValues.ToArray();
                            postDevPervious.Add(tc, values);
                        }
                    }

                    element = element2.Element("impervious");
                    Dictionary<double, double[]> postDevImpervious = new Dictionary<double, double[]>();
                    if (element != null)
                    {
                        foreach (XElement areasItem in element.Elements("areas"))
                        {
                            double tc = Convert.ToDouble(areasItem.Attribute("tc").Value);
                            List<double> listArea = new List<double>();
                            foreach (XElement valueItem in areasItem.Elements("value"))
                            {
                                listArea.Add(Convert.ToDouble(valueItem.Value));
                            }
                            postDevImpervious.Add(tc, listArea.ToArray());
                        }
                    }

                    element = element2.Element("userdefined");
                    Dictionary<double, bool> userdefined = new Dictionary<double, bool>();
                    if (element != null)
                    {
                        foreach (XElement customItem in element.Elements("custom"))
                        {
                            var tc = Convert.ToDouble(customItem.Attribute("tc").Value);
                            var value = Convert.ToBoolean(customItem.Attribute("value").Value);
                            userdefined.Add(tc, value);
                        }
                    }

                    // Built with the same State-based duration computer as the PreDev provider,
                    // from the post-development tables.
                    detPrj_MSMA2_Rational.PostDev.SubAreaProvider = SubcatchmentAreaProvider.Create(
                        StdDuration.StdDurationComputer(detPrj_MSMA2_Rational.State),
                        selectedTc, totalArea, postDevPervious, postDevImpervious, userdefined);
                }
                
                // Optional; a missing tc_Rational or ModificationFactor keeps the existing PostDev
                // value.
                if ((element = postdevEle.Element("tc_Rational")) != null) detPrj_MSMA2_Rational.PostDev.Tc = Convert.ToDouble(element.Value);
                if ((element = postdevEle.Element("ModificationFactor")) != null) detPrj_MSMA2_Rational.PostDev.ModificationFactor = Convert.ToDouble(element.Value);

                // PondSizing is required. Area providers come in two layouts: AreaProviders, which
                // lists several PondType children and a Selected one, or a single PondType. If
                // neither is present the existing providers are kept.
                var pondSize = elementName.Element("PondSizing");
                if ((element = pondSize.Element("AreaProviders")) != null)
                {
                    PondDetailingType type;
                    // Enum.Parse throws ArgumentException for a Selected name not defined in
                    // PondDetailingType; it also accepts a numeric string.
                    type = (PondDetailingType)Enum.Parse(typeof(PondDetailingType), element.Attribute("Selected").Value);
                    // The table is cleared before refilling so providers from an earlier load do
                    // not survive. A null result from readPondType_MSMA2 is skipped, and two
                    // PondType entries of the same type make Dictionary.Add throw.
                    detPrj_MSMA2_Rational.PondSizing.areaProviders.Clear();
                    foreach (var provider in element.Elements("PondType"))
                    {
                        IPondAreaProvider pondType = readPondType_MSMA2(provider);
                        if (pondType != null)
                        {
                            detPrj_MSMA2_Rational.PondSizing.areaProviders.Add(pondType.PondType, pondType);
                        }
                    }
                    // it is mandatory to have ID Detail
                    if (!(detPrj_MSMA2_Rational.PondSizing.areaProviders.ContainsKey(PondDetailingType.DetDrain)))
                    {
                        // ID is always present after loading: whichever providers were read, a
                        // missing ID entry gets a default DetDrainPond so later lookups by
                        // PondDetailingType.DetDrain cannot fail.
                        detPrj_MSMA2_Rational.PondSizing.areaProviders.Add(PondDetailingType.DetDrain, new DetDrainPond());
                    }
                    // CurrentAreaProvider is set from Selected whether or not a provider of that
                    // type was read.
                    detPrj_MSMA2_Rational.PondSizing.CurrentAreaProvider = type;
                }
                else if ((element = pondSize.Element("PondType")) != null)
                {
                    // In the single-PondType layout, the read provider becomes current and its
                    // Rectangular or Irregular counterpart is added as a new default object. For
                    // example, a saved Irregular pond yields Irregular (loaded), Rectangular (new)
                    // and DetDrain (new). A saved DetDrain pond yields only the DetDrain entry.
                    IPondAreaProvider pondType = readPondType_MSMA2(element);
                    detPrj_MSMA2_Rational.PondSizing.areaProviders.Clear();
                    detPrj_MSMA2_Rational.PondSizing.areaProviders.Add(pondType.PondType, pondType);
                    if (pondType.PondType == PondDetailingType.Rectangular)
                        detPrj_MSMA2_Rational.PondSizing.areaProviders.Add(
                                PondDetailingType.Irregular, new IrregularPond());
                    else if (pondType.PondType == PondDetailingType.Irregular)
                        detPrj_MSMA2_Rational.PondSizing.areaProviders.Add(
                                PondDetailingType.Rectangular, new RectangularPond());

                    // As in the AreaProviders branch, a default DetDrain entry is added when the
                    // single pond read was of another type.
                    if (!(detPrj_MSMA2_Rational.PondSizing.areaProviders.ContainsKey(PondDetailingType.DetDrain)))
                    {
                        detPrj_MSMA2_Rational.PondSizing.areaProviders.Add(PondDetailingType.DetDrain, new DetDrainPond());
                    }

                    detPrj_MSMA2_Rational.PondSizing.CurrentAreaProvider = pondType.PondType;
                }

                //normalize pondsizing
                if ((element = pondSize.Element("minorOrificeType")) != null)
                    detPrj_MSMA2_Rational.PondSizing.minorOrificeType = (OrificeType)Enum.Parse(typeof(OrificeType), element.Value);

                // Orifice sizes are parsed as Int32, so a saved value such as 150.5 throws
                // FormatException instead of being rounded.
                if ((element = pondSize.Element("PriOutletOrificeWidthMinor")) != null)
                    detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeWidthMinor = Convert.ToInt32(element.Value);
                if ((element = pondSize.Element("PriOutletOrificeDepthMinor")) != null)
                    detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeDepthMinor = Convert.ToInt32(element.Value);
                if ((element = pondSize.Element("PriOutletOrificeDiaMinor")) != null)
                    detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeDiaMinor = Convert.ToInt32(element.Value);
                if ((element = pondSize.Element("PriOutletOrificeCountMinor")) != null)
                    detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeCountMinor = Convert.ToInt32(element.Value);
                // Heads are read as doubles, unlike the integer orifice dimensions.
                if ((element = pondSize.Element("PriOutletHMinor")) != null)
                    detPrj_MSMA2_Rational.PondSizing.PriOutlet_HMinor = Convert.ToDouble(element.Value);
                if ((element = pondSize.Element("PriOutletCDMinor")) != null)
                    Convert.ToDouble(element.Value);
                // The major-storm orifice fields mirror the minor ones, with the same Int32 rule
                // for sizes and the same Enum.Parse rule for the type.
                if ((element = pondSize.Element("majorOrificeType")) != null)
                    detPrj_MSMA2_Rational.PondSizing.majorOrificeType = (OrificeType)Enum.Parse(typeof(OrificeType), element.Value);
                if ((element = pondSize.Element("PriOutletOrificeWidthMajor")) != null)
                    detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeWidthMajor = Convert.ToInt32(element.Value);
                if ((element = pondSize.Element("PriOutletOrificeDepthMajor")) != null)
                    detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeDepthMajor = Convert.ToInt32(element.Value);
                if ((element = pondSize.Element("PriOutletOrificeDiaMajor")) != null)
                    detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeDiaMajor = Convert.ToInt32(element.Value);
                if ((element = pondSize.Element("PriOutletOrificeCountMajor")) != null)
                    detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeCountMajor = Convert.ToInt32(element.Value);
                if ((element = pondSize.Element("PriOutletHMajor")) != null)
                    detPrj_MSMA2_Rational.PondSizing.PriOutlet_HMajor = Convert.ToDouble(element.Value);
                if ((element = pondSize.Element("PriOutletCDMajor")) != null)
                    Convert.ToDouble(element.Value);

                
                // The stored integer is cast straight to WeirOption. A value like 2 becomes
                // (WeirOption)2 without any check that such a member exists.
                if ((element = pondSize.Element("SectOutletWeirOption")) != null)
                    detPrj_MSMA2_Rational.PondSizing.WeirOption = (WeirOption)Convert.ToInt32(element.Value);
                if ((element = pondSize.Element("SecOutletBaseWeir")) != null)
                    detPrj_MSMA2_Rational.PondSizing.BCWeir_Base = Convert.ToDouble(element.Value);
                if ((element = pondSize.Element("SecOutletH")) != null)
                    detPrj_MSMA2_Rational.PondSizing.SecOutlet_H = Convert.ToDouble(element.Value);
                if ((element = pondSize.Element("SectOutletSCWeirBase")) != null)
                    detPrj_MSMA2_Rational.PondSizing.SCWeir_Base = Convert.ToDouble(element.Value);
                // Convert.ToUInt32 throws OverflowException for a negative count such as -1.
                if ((element = pondSize.Element("SectOutletSCWeirNEndContraction")) != null)
                    detPrj_MSMA2_Rational.PondSizing.SCWeir_NEndContraction = Convert.ToUInt32(element.Value);
                if ((element = pondSize.Element("SectOutletVWeirTheta")) != null)
                    detPrj_MSMA2_Rational.PondSizing.VWeir_Theta = Convert.ToDouble(element.Value);
                if ((element = pondSize.Element("SectOutletPWeirA")) != null)
                    detPrj_MSMA2_Rational.PondSizing.PWeir_A = Convert.ToDouble(element.Value);
                if ((element = pondSize.Element("SectOutletPWeirB")) != null)
                    detPrj_MSMA2_Rational.PondSizing.PWeir_B = Convert.ToDouble(element.Value);
                if ((element = pondSize.Element("SectOutletPWeirY")) != null)
                    detPrj_MSMA2_Rational.PondSizing.PWeir_Y = Convert.ToDouble(element.Value);

                // SecOutletARI sets ARISecondary on the project itself, not on PondSizing. Because
                // it runs after ExtractARIMinorMajor, it overrides the Secondary year read from
                // ARI2 and leaves SecondaryIDFCoeff as loaded.
                if ((element = pondSize.Element("SecOutletARI")) != null)
                    detPrj_MSMA2_Rational.ARISecondary = (ARIValues)Enum.Parse(typeof(ARIValues), element.Value);
                if ((element = pondSize.Element("DesignPriOutletMajor")) != null)
                    detPrj_MSMA2_Rational.PondSizing.DesignPrimaryOutletMajor = Convert.ToBoolean(element.Value);
                // ARIBasinOutflowLimit must name an ARIValues member; it sets ARIMinorBasinOutflow
                // on PondSizing.
                if ((element = pondSize.Element("ARIBasinOutflowLimit")) != null)
                    detPrj_MSMA2_Rational.PondSizing.ARIMinorBasinOutflow = (ARIValues)Enum.Parse(typeof(ARIValues), element.Value);
                element = pondSize.Element("PipeSize");
                // WaterStartingLevel is optional; without it the current starting level stays.
                if ((element = pondSize.Element("WaterStartingLevel")) != null)
                {
                    detPrj_MSMA2_Rational.PondSizing.WaterStartingLevel = Convert.ToDouble(element.Value);
                }

                // ProjectProgress must name a ProjectStateEnum member, or Enum.Parse throws.
                if ((element = elementName.Element("ProjectProgress")) != null)
                    detPrj_MSMA2_Rational.ProjectProgress = (ProjectStateEnum)Enum.Parse(typeof(ProjectStateEnum), element.Value);

                // The plain true or false form is skipped and the current GraphShowPoint kept; any
                // other content is read as a list. Value joins descendant text, so Points children
                // true and false give the text truefalse, which passes the test and produces
                // {true, false}. An empty ShowPoint element also passes the test and assigns an
                // empty array.
                if ((element = elementName.Element("ShowPoint")) != null && (element.Value != "true") && (element.Value != "false"))
                {
                    List<bool> listArea = new List<bool>();
                    // Descendants finds Points elements at any depth, not only direct children.
                    foreach (XElement pointItem in element.Descendants("Points"))
                    {
                        var num = Convert.ToBoolean(pointItem.Value);
                        listArea.Add(num);
                    }
                    detPrj_MSMA2_Rational.GraphShowPoint = listArea.ToArray();
                }
                // ShowValue follows the same rule as ShowPoint, reading Values descendants into
                // GraphShowValue.
                if ((element = elementName.Element("ShowValue")) != null && (element.Value != "true") && (element.Value != "false"))
                {
                    List<bool> listArea = new List<bool>();
                    foreach (XElement valueItem in element.Descendants("Values"))
                    {
                        var num = Convert.ToBoolean(valueItem.Value);
                        listArea.Add(num);
                    }
                    detPrj_MSMA2_Rational.GraphShowValue = listArea.ToArray();
                }
            }

        }

		/// <summary>
		/// Reads storm return periods and IDF coefficients into project from one of two layouts.
		/// The legacy layout has ARIMinor, Coeff_a to Coeff_d and ARIMajor as siblings. The ARI2
		/// layout is checked afterwards, so if both exist ARI2 wins. With neither, the project's
		/// ARI values and coefficients are not changed.
		/// </summary>
		static void ExtractARIMinorMajor(XElement pondItem, IARIIDF_MSMA2 project)
		{
			XElement element;
			if ((element = pondItem.Element("ARIMinor")) != null)
			{
				project.ARIMinor = (ARIValues)Enum.Parse(typeof(ARIValues), element.Value);

				// Once ARIMinor is present, the four coefficients and ARIMajor are required. A
				// missing one leaves element null, and reading Value throws.
				element = pondItem.Element("Coeff_a");
				var a = Convert.ToDouble(element.Value);
				element = pondItem.Element("Coeff_b");
				var b = Convert.ToDouble(element.Value);
				element = pondItem.Element("Coeff_c");
				var c = Convert.ToDouble(element.Value);
				element = pondItem.Element("Coeff_d");
				var d = Convert.ToDouble(element.Value);
				// The fifth coefficient has no element in this layout and is fixed at 1.0,
				// matching ParseIDFCoeffcients.
				var e = 1.0;

				element = pondItem.Element("ARIMajor");
				project.ARIMajor = (ARIValues)Enum.Parse(typeof(ARIValues), element.Value);
				// Both storms receive the same a to d values, in two separate CoefficientItem
				// instances. These are written into the existing MinorIDFCoeff and MajorIDFCoeff
				// objects instead of replacing them, unlike the ARI2 branch.
				project.MinorIDFCoeff.Coefficients = new FCDetail.CoefficientItem(a, b, c, d, e);
				project.MajorIDFCoeff.Coefficients = new FCDetail.CoefficientItem(a, b, c, d, e);
			}

			// Each of Minor, Major and Secondary under ARI2 replaces both the year and the whole
			// IDFCoefficient object. Within this method, the secondary storm is set only by this
			// layout.
			if ((element = pondItem.Element("ARI2")) != null)
			{
				// step 1 : find the minor, major & secondary
				var minorTuple = ParseIDFCoeffcients(element, "Minor");
				project.ARIMinor = minorTuple.Item1;
				project.MinorIDFCoeff = minorTuple.Item2;

				var majorTuple = ParseIDFCoeffcients(element, "Major");
				project.ARIMajor = majorTuple.Item1;
				project.MajorIDFCoeff = majorTuple.Item2;

				var secondaryTuple = ParseIDFCoeffcients(element, "Secondary");
				project.ARISecondary = secondaryTuple.Item1;
				project.SecondaryIDFCoeff = secondaryTuple.Item2;
			}
		}
		/// <summary>
		/// Reads one storm child of root, such as Minor, and returns its ARI year with a new
		/// IDFCoefficient. For example, a=1.2 b=0.3 c=0.5 d=0.1 gives CoefficientItem(1.2, 0.3,
		/// 0.5, 0.1, 1.0). When the child exists, Year and a to d are all required; a missing
		/// attribute throws when its Value is read.
		/// </summary>
		static Tuple<ARIValues, IDFCoefficient> ParseIDFCoeffcients(XElement root, string minorOrMajor)
		{
			var element = root.Element(minorOrMajor);
			// A missing Minor, Major or Secondary child yields default(ARIValues) with a default
			// IDFCoefficient instead of throwing, so a file may omit the secondary storm.
			if (element == null)
			{
				return new Tuple<ARIValues, IDFCoefficient>(default(ARIValues), new IDFCoefficient());
			}

			// The Year text is turned into ARIValues by the GetValue extension, not by the
			// Enum.Parse used in the legacy layout.
			var ari = element.Attribute("Year").Value.GetValue<ARIValues>();
			var a = Convert.ToDouble(element.Attribute("a").Value);
			var b = Convert.ToDouble(element.Attribute("b").Value);
			var c = Convert.ToDouble(element.Attribute("c").Value);
			var d = Convert.ToDouble(element.Attribute("d").Value);
			var idfCoeff = new IDFCoefficient() { Coefficients = new FCDetail.CoefficientItem(a, b, c, d, 1.0) };
			return new Tuple<ARIValues, IDFCoefficient>(ari, idfCoeff);
		}




        #endregion Import/DataExchange
    }
}
