/*
 * Reads the time-area detention pond section of a saved project XML into the project's shared
 * detPrj_MSMA2_TimeArea object. It loads location and coordinates, ARI choices and fitted rainfall
 * coefficients, pre- and post-development catchment inputs, pond shapes and outlet sizing,
 * progress, and graph display flags. parseDetPondItems_MSMA2_TimeArea writes straight into that
 * object, so State and Location must be read before the steps that depend on them: coefficient
 * loading and the subcatchment providers built from the state's standard-duration computer.
 * ExtractFcProviderCoefficient applies user-fitted coefficients only when their saved state and
 * location match the project's. Required elements are dereferenced directly and throw when absent,
 * while a missing optional element leaves the current value in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALSARIO.Parameters;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.DetPond;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2;
using SubcatchmentAreaProvider = DALSARIO.PondCAD.Engine.DetPond_MSMA2.SubcatchmentAreaProvider;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using static DALSARIO.PondCAD.Engine.IDF_MSMA2.FCDetail;
using DALSARIO.Utilities.Utils;

namespace DALSARIO.PondCAD.Project
{
    public partial class PondProject : IProject
    {

        /// <summary>
        /// The same CoefficientItem instance is given to both the minor and major IDF coefficient
        /// holders, so the two curves share one coefficient set and differ only in their ARI
        /// values.
        /// </summary>
        private static void AssignToProject(IARIIDF_MSMA2 project, ARIValues ariMinor, ARIValues ariMajor, CoefficientItem coeff)
        {
            project.ARIMinor = ariMinor;
            project.MinorIDFCoeff.Coefficients = coeff;
            project.ARIMajor = ariMajor;
            project.MajorIDFCoeff.Coefficients = coeff;
        }

        /// <summary>
        /// Returns without change when root is null. Otherwise every DetPond_MSMA2_TimeArea
        /// descendant, at any depth, is read into the one detPrj_MSMA2_TimeArea object. With
        /// several such elements, later ones overwrite what earlier ones set, and values they omit
        /// remain from earlier elements or from before the call.
        /// </summary>
        private void parseDetPondItems_MSMA2_TimeArea(XElement root)
        {
            if (root == null) return;

            double version;
            double.TryParse(this.Version, out version);
            var detpondElements = root.Descendants("DetPond_MSMA2_TimeArea");
            foreach (var pondItem in detpondElements)
            {
                this.detPrj_MSMA2_TimeArea.State = pondItem.Element("State").Value;
                this.detPrj_MSMA2_TimeArea.Location = pondItem.Element("Location").Value;
                // SetLocation runs only after both properties hold the saved values; later steps
                // here, coefficient loading and the standard-duration lookup, rely on this State
                // and Location.
                this.detPrj_MSMA2_TimeArea.SetLocation(this.detPrj_MSMA2_TimeArea.State, this.detPrj_MSMA2_TimeArea.Location);
                this.detPrj_MSMA2_TimeArea.CatchmentArea = Convert.ToDouble(pondItem.Element("CatchmentArea").Value);

                // Region and each of the six coordinate parts are optional; a missing element
                // keeps the object's current value.
                var element = pondItem.Element("Region");
                if (element != null)
                {
                    detPrj_MSMA2_TimeArea.region = this.ReadRegion(element);
                }

                element = pondItem.Element("LatitudeDeg");
                if (element != null)
                    this.detPrj_MSMA2_TimeArea.LatitudeDeg = Convert.ToDouble(element.Value);

                element = pondItem.Element("LatitudeMin");
                if (element != null)
                    this.detPrj_MSMA2_TimeArea.LatitudeMin = Convert.ToDouble(element.Value);

                element = pondItem.Element("LatitudeSec");
                if (element != null)
                    this.detPrj_MSMA2_TimeArea.LatitudeSec = Convert.ToDouble(element.Value);

                element = pondItem.Element("LongitudeDeg");
                if (element != null)
                    this.detPrj_MSMA2_TimeArea.LongitudeDeg = Convert.ToDouble(element.Value);

                element = pondItem.Element("LongitudeMin");
                if (element != null)
                    this.detPrj_MSMA2_TimeArea.LongitudeMin = Convert.ToDouble(element.Value);

                element = pondItem.Element("LongitudeSec");
                if (element != null)
                    this.detPrj_MSMA2_TimeArea.LongitudeSec = Convert.ToDouble(element.Value);

                // ARI extraction comes before coefficient loading, and the coefficient step
                // receives the provider together with the State and Location already read above.
                ExtractARIMinorMajor(pondItem, this.detPrj_MSMA2_TimeArea);

                ExtractFcProviderCoefficient(pondItem, detPrj_MSMA2_TimeArea.ARI_FCProvider, detPrj_MSMA2_TimeArea.State, detPrj_MSMA2_TimeArea.Location);

                #region PreDev Parameters
                XElement predevElment = pondItem.Element("PreDev");
                // The PreDev element and its FlowPathLength and FlowPathSlope children must exist;
                // the other PreDev values below are optional.
                detPrj_MSMA2_TimeArea.PreDev.FlowPathLength = Convert.ToDouble(predevElment.Element("FlowPathLength").Value);
                detPrj_MSMA2_TimeArea.PreDev.FlowPathSlope = Convert.ToDouble(predevElment.Element("FlowPathSlope").Value);
                if (predevElment.Element("ManningRoughness") != null)
                {
                    this.detPrj_MSMA2_TimeArea.PreDev.ManningRoughness = Convert.ToDouble(predevElment.Element("ManningRoughness").Value);
                }
                // The saved tc goes straight into the _roundedTc field, not through the RoundedTc
                // property.
                element = predevElment.Element("tc");
                if (element != null)
                {
                    this.detPrj_MSMA2_TimeArea.PreDev._roundedTc = Convert.ToDouble(element.Value);
                }
                // The RoundedTc setter receives the stored tc only when no stormDuration element
                // exists; when one exists, its content is not read and the property is not
                // assigned here.
                element = predevElment.Element("stormDuration");
                if (element == null)
                {
                    detPrj_MSMA2_TimeArea.PreDev.RoundedTc = this.detPrj_MSMA2_TimeArea.PreDev._roundedTc;
                }

                if (predevElment.Element("DrainageLength") != null)
                {
                    this.detPrj_MSMA2_TimeArea.PreDev.DrainageLength = Convert.ToDouble(predevElment.Element("DrainageLength").Value);
                }
                if (predevElment.Element("DrainVelocity") != null)
                {
                    this.detPrj_MSMA2_TimeArea.PreDev.DrainVelocity = Convert.ToDouble(predevElment.Element("DrainVelocity").Value);
                }
                var subCatchmentArea = predevElment.Element("SubCatchmentArea");
                if (subCatchmentArea != null)
                {
                    // A present SubCatchmentArea must carry both selectedtc and totalArea
                    // attributes, or reading .Value on the missing attribute throws.
                    double selectedtc = Convert.ToDouble(
                        subCatchmentArea.Attribute("selectedtc").Value);
                    double totalArea = Convert.ToDouble(
                        subCatchmentArea.Attribute("totalArea").Value);

                    // read pervious data
                    element = subCatchmentArea.Element("pervious");
                    // Each areas element maps its tc attribute to the array of its value children
                    // in document order; for example <areas
                    // tc="10"><value>1.5</value><value>2</value></areas> gives perData[10] = {1.5,
                    // 2}. A repeated tc within one section makes Dictionary.Add throw
                    // ArgumentException.
                    Dictionary<double, double[]>  perData = new Dictionary<double, double[]>();
                    if (element != null)
                    {
                        foreach (var areas in element.Elements("areas"))
                        {
                            double tc = Convert.ToDouble(areas.Attribute("tc").Value);
                            List<double> perArea = new List<double>();
                            foreach (XElement value in areas.Elements("value"))
                            {
                                perArea.Add(Convert.ToDouble(value.Value));
                            }
                            perData.Add(tc, perArea.ToArray());
                        }
                    }

                    // read impervious data
                    element = subCatchmentArea.Element("impervious");
                    Dictionary<double, double[]> impData = new Dictionary<double, double[]>();
                    if (element != null)
                    {
                        foreach (var areas in element.Elements("areas"))
                        {
                            double tc = Convert.ToDouble(areas.Attribute("tc").Value);
                            List<double> impArea = new List<double>();
                            foreach (XElement value in areas.Elements("value"))
                            {
                                impArea.Add(Convert.ToDouble(value.Value));
                            }
                            impData.Add(tc, impArea.ToArray());
                        }
                    }

                    // read custom user defined
                    element = subCatchmentArea.Element("userdefined");
                    // userdefined entries map a tc to a flag parsed by Convert.ToBoolean, which
                    // accepts "true" or "false" in any letter case; a duplicate tc throws here as
                    // well.
                    Dictionary<double, bool> customUserDefined = new Dictionary<double, bool>();
                    if (element != null)
                    {
                        foreach (var custom in element.Elements("custom"))
                        {
                            double tc = Convert.ToDouble(
                                custom.Attribute("tc").Value);
                            bool value = Convert.ToBoolean(
                                custom.Attribute("value").Value);
                            customUserDefined.Add(tc, value);
                        }
                    }

                    // Missing sections give empty dictionaries rather than null. The provider is
                    // built with the standard-duration computer for the project's State, which is
                    // why State has to be loaded first.
                    this.detPrj_MSMA2_TimeArea.PreDev.SubAreaProvider = SubcatchmentAreaProvider.Create(StdDuration.StdDurationComputer(this.detPrj_MSMA2_TimeArea.State), selectedtc, totalArea, perData, impData, customUserDefined);
                }
                #endregion
                #region PostDev Parameters
                // PostDev and its five flow-path and drain children are required; CatchmentArea,
                // tc and the flags that follow are optional.
                XElement postDevElement = pondItem.Element("PostDev");
                this.detPrj_MSMA2_TimeArea.PostDev.OverlandFlowPathLength = Convert.ToDouble(postDevElement.Element("OverlandFlowPathLength").Value);
                this.detPrj_MSMA2_TimeArea.PostDev.OverlandSurfaceSlope = Convert.ToDouble(postDevElement.Element("OverlandSurfaceSlope").Value);
                this.detPrj_MSMA2_TimeArea.PostDev.ManningRoughness = Convert.ToDouble(postDevElement.Element("ManningRoughness").Value);
                this.detPrj_MSMA2_TimeArea.PostDev.DrainageLength = Convert.ToDouble(postDevElement.Element("DrainageLength").Value);
                this.detPrj_MSMA2_TimeArea.PostDev.DrainVelocity = Convert.ToDouble(postDevElement.Element("DrainVelocity").Value);

                if ((element = postDevElement.Element("CatchmentArea")) != null)
                    this.detPrj_MSMA2_TimeArea.PostDev.CatchmentArea = Convert.ToDouble(element.Value);

                if ((element = postDevElement.Element("tc")) != null)
                {
                    // As in PreDev, tc is written to the _roundedTc field only; PostDev has no
                    // stormDuration branch, so the RoundedTc property is not assigned here.
                    this.detPrj_MSMA2_TimeArea.PostDev._roundedTc = Convert.ToDouble(element.Value);
                }

                if ((element = postDevElement.Element("NetworkSlopeIsZero")) != null)
                {
                    this.detPrj_MSMA2_TimeArea.PostDev.NetworkSlopeIsZero = Convert.ToBoolean(element.Value);
                }
                if ((element = postDevElement.Element("IsMiTSMode")) != null)
                {
                    // The file's IsMiTSMode element is stored in isL1MitsModified.
                    this.detPrj_MSMA2_TimeArea.PostDev.isL1MitsModified = Convert.ToBoolean(element.Value);
                }
                if ((element = postDevElement.Element("CriticalTc")) != null)
                {
                    double criticalTc = Convert.ToDouble(element.Value);
                    this.detPrj_MSMA2_TimeArea.PostDev.CriticalTime = double.IsNaN(criticalTc) == true ? -1 : criticalTc;
                }

                // An element with no text anywhere inside is skipped, leaving checkedList
                // unchanged. Otherwise each value child must be integer text, since
                // Convert.ToInt32 rejects decimals such as "2.0".
                if ((element = postDevElement.Element("checkList")) != null)
                {
                    if(element.Value != string.Empty)
                    {
                        List<int> checkedList = new List<int>();
                        foreach(var value in element.Elements("value"))
                        {
                            int chk = Convert.ToInt32(value.Value);
                            checkedList.Add(chk);
                        }

                        this.detPrj_MSMA2_TimeArea.PostDev.checkedList = checkedList.ToArray();
                    }
                }

                // Same layout and rules as the PreDev SubCatchmentArea, read into a separate
                // provider for the post-development side.
                var postDevSub = postDevElement.Element("SubCatchmentArea");
                if (postDevSub != null)
                {
                    double selectedtc = Convert.ToDouble(
                        postDevSub.Attribute("selectedtc").Value);
                    double totalArea = Convert.ToDouble(
                        postDevSub.Attribute("totalArea").Value);

                    // read pervious data
                    element = postDevSub.Element("pervious");
                    Dictionary<double, double[]> perData = new Dictionary<double, double[]>();
                    if (element != null)
                    {
                        foreach (var areas in element.Elements("areas"))
                        {
                            double tc = Convert.ToDouble(areas.Attribute("tc").Value);
                            List<double> perArea = new List<double>();
                            foreach (XElement value in areas.Elements("value"))
                            {
                                perArea.Add(Convert.ToDouble(value.Value));
                            }
                            perData.Add(tc, perArea.ToArray());
                        }
                    }

                    // read impervious data
                    element = postDevSub.Element("impervious");
                    Dictionary<double, double[]> impData = new Dictionary<double, double[]>();
                    if (element != null)
                    {
                        foreach (var areas in element.Elements("areas"))
                        {
                            double tc = Convert.ToDouble(areas.Attribute("tc").Value);
                            List<double> impArea = new List<double>();
                            foreach (XElement value in areas.Elements("value"))
                            {
                                impArea.Add(Convert.ToDouble(value.Value));
                            }
                            impData.Add(tc, impArea.ToArray());
                        }
                    }

                    // read custom user defined
                    element = postDevSub.Element("userdefined");
                    Dictionary<double, bool> customUserDefined = new Dictionary<double, bool>();
                    if (element != null)
                    {
                        foreach (var custom in element.Elements("custom"))
                        {
                            double tc = Convert.ToDouble(
                                custom.Attribute("tc").Value);
                            bool value = Convert.ToBoolean(
                                custom.Attribute("value").Value);
                            customUserDefined.Add(tc, value);
                        }
                    }

                    this.detPrj_MSMA2_TimeArea.PostDev.SubAreaProvider = SubcatchmentAreaProvider.Create(StdDuration.StdDurationComputer(this.detPrj_MSMA2_TimeArea.State), selectedtc, totalArea, perData, impData, customUserDefined);
                }
                #endregion
                #region Pond Sizing
                // PondSizing is required. One layout lists every shape under AreaProviders with a
                // Selected attribute; the other stores a single PondType and is handled in the
                // else branch.
                XElement pondSizingElement = pondItem.Element("PondSizing");
                var PondsType = pondSizingElement.Element("AreaProviders");
                if (PondsType != null)
                {
                    // Enum.Parse throws ArgumentException when Selected is neither a
                    // PondDetailingType name nor a number.
                    var pondType = (PondDetailingType)Enum.Parse(typeof(PondDetailingType), PondsType.Attribute("Selected").Value);
                    // The dictionary is cleared so only the saved shapes remain. A null result
                    // from readPondType_MSMA2 is dropped, and two shapes with the same PondType
                    // make Add throw.
                    detPrj_MSMA2_TimeArea.PondSizing.areaProviders.Clear();
                    foreach (var element1 in PondsType.Elements("PondType"))
                    {
                        IPondAreaProvider areaProvider = this.readPondType_MSMA2(element1);
                        if (areaProvider != null)
                        {
                            this.detPrj_MSMA2_TimeArea.PondSizing.areaProviders.Add(areaProvider.PondType, areaProvider);
                        }
                    }
                    // After this check a DetDrain entry is present, as a default DetDrainPond when
                    // the file lists none.
                    if (!this.detPrj_MSMA2_TimeArea.PondSizing.areaProviders.ContainsKey(PondDetailingType.DetDrain))
                    {
                        this.detPrj_MSMA2_TimeArea.PondSizing.areaProviders.Add(PondDetailingType.DetDrain, new DetDrainPond());
                    }
                    // CurrentAreaProvider is set after the dictionary is filled and comes from the
                    // Selected attribute, not from the shapes that were read.
                    detPrj_MSMA2_TimeArea.PondSizing.CurrentAreaProvider = pondType;
                }
                else
                {
                    // With neither AreaProviders nor PondType present, the existing areaProviders
                    // and CurrentAreaProvider stay untouched.
                    element = pondSizingElement.Element("PondType");                    
                    if (element != null)
                    {                        
                        // The single saved shape is kept and the other shapes get defaults. For
                        // example, a saved Rectangular pond yields Rectangular (saved), Irregular
                        // (new) and DetDrain (new), with Rectangular current.
                        IPondAreaProvider areaProvider = this.readPondType_MSMA2(element);
                        detPrj_MSMA2_TimeArea.PondSizing.areaProviders.Clear();
                        detPrj_MSMA2_TimeArea.PondSizing.areaProviders.Add(
                            areaProvider.PondType, areaProvider);
                        if (areaProvider.PondType == PondDetailingType.Rectangular)
                        {
                            detPrj_MSMA2_TimeArea.PondSizing.areaProviders.Add(
                                PondDetailingType.Irregular, new IrregularPond());
                        }
                        else if (areaProvider.PondType == PondDetailingType.Irregular)
                        {
                            detPrj_MSMA2_TimeArea.PondSizing.areaProviders.Add(
                                PondDetailingType.Rectangular, new RectangularPond());
                        }
                        else if (areaProvider.PondType == PondDetailingType.DetDrain)
                        {
                            // The drain basin is already in the dictionary, so both other shapes
                            // are added with defaults.
                            detPrj_MSMA2_TimeArea.PondSizing.areaProviders.Add(
                                PondDetailingType.Rectangular, new RectangularPond());
                            detPrj_MSMA2_TimeArea.PondSizing.areaProviders.Add(
                                PondDetailingType.Irregular, new IrregularPond());
                        }
                        // For a Rectangular or Irregular save, DetDrain is still absent and is
                        // added here; for a DetDrain save the check finds the saved one and adds
                        // nothing.
                        if (!this.detPrj_MSMA2_TimeArea.PondSizing.areaProviders.ContainsKey(PondDetailingType.DetDrain))
                        {
                            this.detPrj_MSMA2_TimeArea.PondSizing.areaProviders.Add(PondDetailingType.DetDrain, new DetDrainPond());
                        }
                        this.detPrj_MSMA2_TimeArea.PondSizing.CurrentAreaProvider = areaProvider.PondType;                        
                    }
                }

                // Each outlet setting below is optional and keeps its current value when absent;
                // orifice types and ARI values are parsed by Enum.Parse from their names or
                // numeric text.
                element = pondSizingElement.Element("minorOrificeType");
                if (element != null)
                {
                    this.detPrj_MSMA2_TimeArea.PondSizing.minorOrificeType = (OrificeType)Enum.Parse(typeof(OrificeType), element.Value);
                }
                // Orifice width, depth, diameter and count must be integer text for
                // Convert.ToInt32, while the head values such as PriOutletHMinor are parsed as
                // doubles.
                element = pondSizingElement.Element("PriOutletOrificeWidthMinor");
                if (element != null)
                    this.detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeWidthMinor = Convert.ToInt32(element.Value);

                element = pondSizingElement.Element("PriOutletOrificeDepthMinor");
                if (element != null)
                    this.detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeDepthMinor = Convert.ToInt32(element.Value);

                element = pondSizingElement.Element("PriOutletOrificeDiaMinor");
                if (element != null)
                    this.detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeDiaMinor = Convert.ToInt32(element.Value);

                element = pondSizingElement.Element("PriOutletOrificeCountMinor");
                if (element != null)
                    this.detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeCountMinor = Convert.ToInt32(element.Value);

                element = pondSizingElement.Element("PriOutletHMinor");
                if (element != null)
                    this.detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_HMinor = Convert.ToDouble(element.Value);

                element = pondSizingElement.Element("PriOutletCDMinor");
                if (element != null)
                {
                    double val = Convert.ToDouble(element.Value);
                }


                // The major primary outlet is read element for element like the minor one, into
                // its own Major fields.
                element = pondSizingElement.Element("majorOrificeType");
                if (element != null)
                {
                    this.detPrj_MSMA2_TimeArea.PondSizing.majorOrificeType = (OrificeType)Enum.Parse(typeof(OrificeType), element.Value);
                }
                element = pondSizingElement.Element("PriOutletOrificeWidthMajor");
                if (element != null)
                    this.detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeWidthMajor = Convert.ToInt32(element.Value);

                element = pondSizingElement.Element("PriOutletOrificeDepthMajor");
                if (element != null)
                    this.detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeDepthMajor = Convert.ToInt32(element.Value);

                element = pondSizingElement.Element("PriOutletOrificeDiaMajor");
                if (element != null)
                    this.detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeDiaMajor = Convert.ToInt32(element.Value);

                element = pondSizingElement.Element("PriOutletOrificeCountMajor");
                if (element != null)
                    this.detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeCountMajor = Convert.ToInt32(element.Value);

                element = pondSizingElement.Element("PriOutletHMajor");
                if (element != null)
                    this.detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_HMajor = Convert.ToDouble(element.Value);

                element = pondSizingElement.Element("PriOutletCDMajor");
                if (element != null)
                {
                    double val = Convert.ToDouble(element.Value);
                }

                // WeirOption is read as an integer and cast, so the file holds the numeric value
                // rather than the member name.
                element = pondSizingElement.Element("SectOutletWeirOption");
                if (element != null) this.detPrj_MSMA2_TimeArea.PondSizing.WeirOption = (WeirOption)Convert.ToInt32(element.Value);
                element = pondSizingElement.Element("SecOutletBaseWeir");
                if (element != null) this.detPrj_MSMA2_TimeArea.PondSizing.BCWeir_Base = Convert.ToDouble(element.Value);
                element = pondSizingElement.Element("SecOutletH");
                if (element != null) this.detPrj_MSMA2_TimeArea.PondSizing.SecOutlet_H = Convert.ToDouble(element.Value);
                element = pondSizingElement.Element("SectOutletSCWeirBase");
                if (element != null) this.detPrj_MSMA2_TimeArea.PondSizing.SCWeir_Base = Convert.ToDouble(element.Value);
                // NEndContraction goes through Convert.ToUInt32, so negative text throws
                // OverflowException.
                element = pondSizingElement.Element("SectOutletSCWeirNEndContraction");
                if (element != null) this.detPrj_MSMA2_TimeArea.PondSizing.SCWeir_NEndContraction = Convert.ToUInt32(element.Value);
                element = pondSizingElement.Element("SectOutletVWeirTheta");
                if (element != null) this.detPrj_MSMA2_TimeArea.PondSizing.VWeir_Theta = Convert.ToDouble(element.Value);
                element = pondSizingElement.Element("SectOutletPWeirA");
                if (element != null) this.detPrj_MSMA2_TimeArea.PondSizing.PWeir_A = Convert.ToDouble(element.Value);
                element = pondSizingElement.Element("SectOutletPWeirB");
                if (element != null) this.detPrj_MSMA2_TimeArea.PondSizing.PWeir_B = Convert.ToDouble(element.Value);
                element = pondSizingElement.Element("SectOutletPWeirY");
                if (element != null) this.detPrj_MSMA2_TimeArea.PondSizing.PWeir_Y = Convert.ToDouble(element.Value);

                // SecOutletARI sits inside PondSizing in the file but is stored on the project
                // object as ARISecondary, not on PondSizing.
                element = pondSizingElement.Element("SecOutletARI");
                if (element != null)
                {
                    this.detPrj_MSMA2_TimeArea.ARISecondary = (ARIValues)Enum.Parse(typeof(ARIValues), element.Value);
                }

                element = pondSizingElement.Element("DesignPriOutletMajor");
                if (element != null)
                {
                    this.detPrj_MSMA2_TimeArea.PondSizing.DesignPrimaryOutletMajor = Convert.ToBoolean(element.Value);
                }
                // ARIBasinOutflowLimit is stored as ARIMinorBasinOutflow.
                element = pondSizingElement.Element("ARIBasinOutflowLimit");
                if (element != null) this.detPrj_MSMA2_TimeArea.PondSizing.ARIMinorBasinOutflow = (ARIValues)Enum.Parse(typeof(ARIValues), element.Value);
                element = pondSizingElement.Element("SecARIPeakInflow");
                if (element != null) this.detPrj_MSMA2_TimeArea.PondSizing.SecondaryPeakInFlow = Convert.ToDouble(element.Value);

                element = pondSizingElement.Element("WaterStartingLevel");
                if (element != null) this.detPrj_MSMA2_TimeArea.PondSizing.WaterStartingLevel = Convert.ToDouble(element.Value);
                #endregion
                #region Project Progress
                element = pondItem.Element("ProjectProgress");
                if (element != null)
                {
                    // Enum.Parse accepts a ProjectStateEnum name or numeric text and throws
                    // ArgumentException for an unknown name.
                    this.detPrj_MSMA2_TimeArea.ProjectProgress = (ProjectStateEnum)Enum.Parse(typeof(ProjectStateEnum), element.Value);
                }
                #endregion Project Progress
                #region ArraySlidePrmts
                // A ShowPoint whose text is exactly "true" or "false" is not read. Otherwise every
                // Points descendant, at any depth, adds one bool in document order, and the array
                // replaces GraphShowPoint even when it ends up empty.
                element = pondItem.Element("ShowPoint");
                if (element != null && element.Value != "true" && element.Value != "false")
                {
                    List<bool> showPoint = new List<bool>();
                    foreach (var value in element.Descendants("Points"))
                    {
                        bool chk = Convert.ToBoolean(value.Value);
                        showPoint.Add(chk);
                    }

                    detPrj_MSMA2_TimeArea.GraphShowPoint = showPoint.ToArray();
                }

                // ShowValue follows the same rules with Values descendants, filling
                // GraphShowValue.
                element = pondItem.Element("ShowValue");
                if (element != null && element.Value != "true" && element.Value != "false")
                {
                    List<bool> showValue = new List<bool>();
                    foreach (var value in element.Descendants("Values"))
                    {
                        bool chk = Convert.ToBoolean(value.Value);
                        showValue.Add(chk);
                    }

                    detPrj_MSMA2_TimeArea.GraphShowValue = showValue.ToArray();
                }
                #endregion ArraySlidePrms

            }
        }

        /// <summary>
        /// The provider's location is set first in every case. Each of the two optional custom
        /// blocks is applied only when its state and location attributes equal the given ones
        /// exactly, using C#'s ordinal, case-sensitive string comparison; otherwise the block is
        /// ignored.
        /// </summary>
        private static void ExtractFcProviderCoefficient(XElement pondItem, FCProvider_MSMA2 fcProvider, string givenState, string givenLocation)
        {
            fcProvider.SetLocation(givenState, givenLocation);
            var element = pondItem.Element("CustomFittedCoefficient");
            if (element != null)
            {
                // Once the element is present, both attributes must exist; a missing one throws
                // NullReferenceException.
                string state = element.Attribute("state").Value;
                string location = element.Attribute("location").Value;
                if (state == givenState && location == givenLocation)
                {
                    // The null-conditional operator makes item null when customfcs is missing.
                    // SingleOrDefault gives null when there is no customfc and throws
                    // InvalidOperationException when there is more than one.
                    var item = element.Element("customfcs")?.Elements("customfc")
                        .SingleOrDefault();
                    if (item != null)
                    {
                        double a = Convert.ToDouble(item.Attribute("a").Value);
                        double b = Convert.ToDouble(item.Attribute("b").Value);
                        double c = Convert.ToDouble(item.Attribute("c").Value);
                        double d = Convert.ToDouble(item.Attribute("d").Value);
                        // This single-set form reads a, b, c and d from attributes and adds that
                        // one set for every ARIValues member.
                        foreach (var ariValue in EnumUtils.GetValues<ARIValues>())
                        {
                            fcProvider.AddUserDefined(ariValue, a, b, c, d, 1);
                        }
                    }
                }
            }
            var element1 = pondItem.Element("CustomFittedCoefficient2");
            if (element1 != null)
            {
                string state = element1.Attribute("state").Value;
                string location = element1.Attribute("location").Value;

                if (state == givenState && location == givenLocation)
                {

                    // The per-ARI form requires customfcs, reads a to d from child elements rather
                    // than attributes, and takes each entry's ARI from its Year attribute. It runs
                    // after the single-set block, so when both match, these calls follow the
                    // shared ones for the same ARI.
                    foreach (var item in element1.Element("customfcs").Elements("customfc"))
                    {
                        var ari = EnumUtils.GetValue<ARIValues>(item.Attribute("Year").Value);
                        double a = Convert.ToDouble(item.Element("a").Value);
                        double b = Convert.ToDouble(item.Element("b").Value);
                        double c = Convert.ToDouble(item.Element("c").Value);
                        double d = Convert.ToDouble(item.Element("d").Value);
                        fcProvider.AddUserDefined(ari, a, b, c, d, 1);
                    }
                }
            }
        }
    }
}
