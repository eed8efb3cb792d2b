/*
 * Reads detention-pond design data from an XML project tree into the detPrj object that this
 * PondProject part works on. parseDetPondItems visits every DetPond element and fills detPrj in a
 * fixed order: location and rainfall coefficients, fitted coefficients, pre-development inputs,
 * post-development inputs, pond sizing and outlets, project progress, graph visibility flags, and
 * finally the water starting level. Most elements are optional and are read only when present, so
 * missing ones leave the current values on detPrj untouched. A few elements are read without a
 * null check, so the load stops with an exception when one of them is absent. ReadRegion converts
 * element text to a Region value and falls back to Region.Unknown on any failure.
 */
namespace DALSARIO.PondCAD.Project {
    using DALSARIO.Parameters;
    using DALSARIO.PondCAD.Engine;
    using DALSARIO.PondCAD.Engine.DetPond;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    public partial class PondProject : IProject {

        private void parseDetPondItems(XElement root) {
            // A null root leaves detPrj exactly as it was.
            if (root == null) return;

            double version = 0.0;
            double.TryParse(this.Version, out version);

            // Reused for each optional lookup. Each read tests it against null before using its
            // Value.
            XElement elemHolder;        //  initial
            XElement elemSubArea;
            // Descendants matches DetPond elements at any depth below root, not only its direct
            // children.
            foreach (XElement elem in root.Descendants("DetPond")) {
                #region location
                // State, Location and CatchmentArea are required: if one is missing, Element
                // returns null and reading .Value throws before anything later is read.
                detPrj.State = elem.Element("State").Value;
                detPrj.Location = elem.Element("Location").Value;
                // Runs only after both State and Location are assigned, so it sees the loaded
                // pair. The stored rainfall and coefficient values below are assigned after it, so
                // they are the final writes to those properties in this method.
                detPrj.SetLocation(detPrj.State, detPrj.Location, true);
                detPrj.CatchmentArea = Convert.ToDouble(elem.Element("CatchmentArea").Value);
                elemHolder = elem.Element("RainfallDepth");
                if (elemHolder != null) detPrj.RainfallDepth = Convert.ToDouble(elemHolder.Value);
                elemHolder = elem.Element("CustomFd");
                if (elemHolder != null) detPrj.Fd = Convert.ToDouble(elemHolder.Value);
                elemHolder = elem.Element("ARIMinor");
                // Enum.Parse is case-sensitive here and throws on a name that ARIValues does not
                // define.
                if(elemHolder != null) detPrj.ARIMinor = (ARIValues)System.Enum.Parse(typeof(ARIValues), elemHolder.Value);
                elemHolder = elem.Element("Coeff_aMinor");
                if(elemHolder != null) detPrj.Coeff_aMinor = Convert.ToDouble(elemHolder.Value);
                elemHolder = elem.Element("Coeff_bMinor");
                if (elemHolder != null) detPrj.Coeff_bMinor = Convert.ToDouble(elemHolder.Value);
                elemHolder = elem.Element("Coeff_cMinor");
                if (elemHolder != null) detPrj.Coeff_cMinor = Convert.ToDouble(elemHolder.Value);
                elemHolder = elem.Element("Coeff_dMinor");
                if (elemHolder != null) detPrj.Coeff_dMinor = Convert.ToDouble(elemHolder.Value);
                elemHolder = elem.Element("ARIMajor");
                if (elemHolder != null) detPrj.ARIMajor = (ARIValues)System.Enum.Parse(typeof(ARIValues), elemHolder.Value);
                elemHolder = elem.Element("Coeff_aMajor");
                if (elemHolder != null) detPrj.Coeff_aMajor = Convert.ToDouble(elemHolder.Value);
                elemHolder = elem.Element("Coeff_bMajor");
                if (elemHolder != null) detPrj.Coeff_bMajor = Convert.ToDouble(elemHolder.Value);
                elemHolder = elem.Element("Coeff_cMajor");
                if (elemHolder != null) detPrj.Coeff_cMajor = Convert.ToDouble(elemHolder.Value);
                elemHolder = elem.Element("Coeff_dMajor");
                if (elemHolder != null) detPrj.Coeff_dMajor = Convert.ToDouble(elemHolder.Value);
                #endregion location

                #region fitted coefficients, setup the State/Location
                // The fitted-coefficient provider gets the same State/Location and UpdateFC runs
                // before any custom coefficients are added. User-defined entries are therefore
                // registered after the location-based setup.
                detPrj.ARI_FCProvider.SetLocation(detPrj.State, detPrj.Location, true);
                detPrj.UpdateFC();

                // customfitted FC
                elemHolder = elem.Element("CustomFittedCoefficient");
                // Custom coefficients are applied only when the saved state and location
                // attributes equal detPrj's current pair. For example, a block saved for another
                // location is skipped entirely and adds nothing.
                if (elemHolder != null) {
                    string localName = string.Empty;
                    string localLocation = string.Empty;
                    // Once CustomFittedCoefficient is present, both the state and location
                    // attributes are required, and a missing one throws.
                    localName = elemHolder.Attribute("state").Value;
                    localLocation = elemHolder.Attribute("location").Value;
                    if (localName == detPrj.State && localLocation == detPrj.Location) {
                        elemHolder = elemHolder.Element("customfcs");
                        if (elemHolder != null) {
                            foreach (XElement localChild in elemHolder.Elements("customfc")) {
                                // The ARI attribute is converted with ARIHelper.ToARIValue rather
                                // than the Enum.Parse call used for ARIMinor and ARIMajor.
                                ARIValues ari = ARIHelper.ToARIValue(localChild.Attribute("ARI").Value);
                                double localA = Convert.ToDouble(localChild.Attribute("a").Value);
                                double localB = Convert.ToDouble(localChild.Attribute("b").Value);
                                double localC = Convert.ToDouble(localChild.Attribute("c").Value);
                                double localD = Convert.ToDouble(localChild.Attribute("d").Value);
                                // Each customfc element registers one user-defined set of a, b, c
                                // and d coefficients for its ARI. All four attributes are
                                // required.
                                detPrj.ARI_FCProvider.AddUserDefined(ari, localA, localB, localC, localD);
                            }
                        }
                    }
                }
                #endregion fitted coefficients

                #region PreDev
                // PreDev and its FlowPathLength and FlowPathSlope children are required.
                XElement elemPreDev = elem.Element("PreDev");
                detPrj.PreDev.FlowPathLength = Convert.ToDouble(elemPreDev.Element("FlowPathLength").Value);
                detPrj.PreDev.FlowPathSlope = Convert.ToDouble(elemPreDev.Element("FlowPathSlope").Value);
                elemHolder = elemPreDev.Element("tc");
                // Assigns the _roundedTc field directly rather than through a property.
                if (elemHolder != null) detPrj.PreDev._roundedTc = Convert.ToDouble(elemHolder.Value);

                // custom subarea
                elemSubArea = elemPreDev.Element("SubCatchmentArea");
                // SubCatchmentArea is optional. Without it, PreDev.SubAreaProvider keeps whatever
                // it held before.
                if (elemSubArea != null) {
                    double tc = Convert.ToDouble(elemSubArea.Attribute("selectedtc").Value);
                    double totalArea = Convert.ToDouble(elemSubArea.Attribute("totalArea").Value);
                    elemHolder = elemSubArea.Element("pervious");
                    // Keyed by the tc attribute. Dictionary.Add throws on a repeated key, so two
                    // areas elements with the same tc stop the load.
                    var customSubAreaPervious = new Dictionary<double, double[]>();
                    if (elemHolder != null) {
                        foreach (XElement localChild in elemHolder.Elements("areas")) {
                            double v1 = Convert.ToDouble(localChild.Attribute("tc").Value);
                            var values = new List<double>();
                            foreach (XElement elemValue in localChild.Elements("value")) {
                                values.Add(Convert.ToDouble(elemValue.Value));
                            }
                            // Keeps the value elements in document order. For example, value 1.2
                            // then 3.4 gives the array [1.2, 3.4] under that tc.
                            customSubAreaPervious.Add(v1, values.ToArray());
                        }
                    }

                    elemHolder = elemSubArea.Element("impervious");
                    // Built the same way as the pervious map. An absent impervious element yields
                    // an empty dictionary rather than null.
                    var customSubAreaImpervious = new Dictionary<double, double[]>();
                    if (elemHolder != null) {
                        foreach (XElement localChild in elemHolder.Elements("areas")) {
                            double v1 = Convert.ToDouble(localChild.Attribute("tc").Value);
                            var values = new List<double>();
                            foreach (XElement elemValue in localChild.Elements("value")) {
                                values.Add(Convert.ToDouble(elemValue.Value));
                            }
                            customSubAreaImpervious.Add(v1, values.ToArray());
                        }
                    }

                    elemHolder = elemSubArea.Element("userdefined");
                    // Holds one boolean per tc from the custom elements. A repeated tc throws, as
                    // in the area maps.
                    var customSubAreaStatus = new Dictionary<double, bool>();
                    if (elemHolder != null) {
                        foreach (XElement localChild in elemHolder.Elements("custom")) {
                            double v1 = Convert.ToDouble(localChild.Attribute("tc").Value);
                            bool v2 = Convert.ToBoolean(localChild.Attribute("value").Value);
                            customSubAreaStatus.Add(v1, v2);
                        }
                    }
                    // The provider is rebuilt from the selected tc, the total area and the three
                    // maps. Each map is always non-null here, though it may be empty.
                    detPrj.PreDev.SubAreaProvider = SubcatchmentAreaProvider.Create(tc, totalArea, customSubAreaPervious, customSubAreaImpervious, customSubAreaStatus);
                }
                #endregion PreDev

                #region PostDev
                // PostDev and its five flow-path, roughness, drainage and velocity children are
                // required.
                XElement elemPostDev = elem.Element("PostDev");
                detPrj.PostDev.OverlandFlowPathLength = Convert.ToDouble(elemPostDev.Element("OverlandFlowPathLength").Value);
                detPrj.PostDev.OverlandSurfaceSlope = Convert.ToDouble(elemPostDev.Element("OverlandSurfaceSlope").Value);
                detPrj.PostDev.ManningRoughness = Convert.ToDouble(elemPostDev.Element("ManningRoughness").Value);
                detPrj.PostDev.DrainageLength = Convert.ToDouble(elemPostDev.Element("DrainageLength").Value);
                detPrj.PostDev.DrainVelocity = Convert.ToDouble(elemPostDev.Element("DrainVelocity").Value);
                elemHolder = elemPostDev.Element("CatchmentArea");
                if (elemHolder != null) detPrj.PostDev.CatchmentArea = Convert.ToDouble(elemHolder.Value);
                elemHolder = elemPostDev.Element("tc");
                if (elemHolder != null) detPrj.PostDev._roundedTc = Convert.ToDouble(elemHolder.Value);
                elemHolder = elemPostDev.Element("NetworkSlopeIsZero");
                if (elemHolder != null) detPrj.PostDev.NetworkSlopeIsZero = Convert.ToBoolean(elemHolder.Value);
                elemHolder = elemPostDev.Element("IsMiTSMode");
                // The IsMiTSMode element feeds the isL1MitsModified field.
                if (elemHolder != null) detPrj.PostDev.isL1MitsModified = Convert.ToBoolean(elemHolder.Value);
                elemHolder = elemPostDev.Element("CriticalTc");
                if (elemHolder != null) {
                    double convertValue = Convert.ToDouble(elemHolder.Value);
                    // A stored NaN or 0 becomes -1, and any other number is kept. For example, "0"
                    // gives -1 and "12.5" gives 12.5.
                    detPrj.PostDev.CriticalTime = (double.IsNaN(convertValue) || convertValue == 0) ? -1 : convertValue;
                }
                elemHolder = elemPostDev.Element("checkList");
                if (elemHolder != null) {
                    // Value joins all text inside checkList. An empty element such as <checkList/>
                    // therefore leaves checkedList unchanged instead of clearing it.
                    if (elemHolder.Value != string.Empty) {
                        List<int> checkList = new List<int>();
                        foreach (XElement item in elemHolder.Elements("value")) {
                            int convertValue = Convert.ToInt32(item.Value);
                            checkList.Add(convertValue);
                        }
                        // Replaces the whole array with the value elements in document order.
                        detPrj.PostDev.checkedList = checkList.ToArray();
                    }
                }
                // custom subarea
                elemSubArea = elemPostDev.Element("SubCatchmentArea");
                // Same parsing as the PreDev sub-area block, but the result goes to
                // PostDev.SubAreaProvider.
                if (elemSubArea != null) {
                    double tc = Convert.ToDouble(elemSubArea.Attribute("selectedtc").Value);
                    double totalArea = Convert.ToDouble(elemSubArea.Attribute("totalArea").Value);
                    elemHolder = elemSubArea.Element("pervious");
                    var customSubAreaPervious = new Dictionary<double, double[]>();
                    if (elemHolder != null) {
                        foreach (XElement localChild in elemHolder.Elements("areas")) {
                            double v1 = Convert.ToDouble(localChild.Attribute("tc").Value);
                            var values = new List<double>();
                            foreach (XElement elemValue in localChild.Elements("value")) {
                                values.Add(Convert.ToDouble(elemValue.Value));
                            }
                            customSubAreaPervious.Add(v1, values.ToArray());
                        }
                    }

                    elemHolder = elemSubArea.Element("impervious");
                    var customSubAreaImpervious = new Dictionary<double, double[]>();
                    if (elemHolder != null) {
                        foreach (XElement localChild in elemHolder.Elements("areas")) {
                            double v1 = Convert.ToDouble(localChild.Attribute("tc").Value);
                            var values = new List<double>();
                            foreach (XElement elemValue in localChild.Elements("value")) {
                                values.Add(Convert.ToDouble(elemValue.Value));
                            }
                            customSubAreaImpervious.Add(v1, values.ToArray());
                        }
                    }

                    elemHolder = elemSubArea.Element("userdefined");
                    var customSubAreaStatus = new Dictionary<double, bool>();
                    if (elemHolder != null) {
                        foreach (XElement localChild in elemHolder.Elements("custom")) {
                            double v1 = Convert.ToDouble(localChild.Attribute("tc").Value);
                            bool v2 = Convert.ToBoolean(localChild.Attribute("value").Value);
                            customSubAreaStatus.Add(v1, v2);
                        }
                    }
                    detPrj.PostDev.SubAreaProvider = SubcatchmentAreaProvider.Create(tc, totalArea, customSubAreaPervious, customSubAreaImpervious, customSubAreaStatus);
                }
                #endregion PostDev

                #region Pond Sizing
                // PondSizing is required. Its absence makes the Element calls below throw.
                XElement elemPondSizing = elem.Element("PondSizing");

                // area provider
                elemHolder = elemPondSizing.Element("AreaProviders");
                if (elemHolder != null) {
                    // The selected type is parsed before the dictionary is cleared, so an unknown
                    // name throws while the existing providers are still in place.
                    var selected = (PondDetailingType)Enum.Parse(typeof(PondDetailingType), elemHolder.Attribute("Selected").Value);

                    // Clearing first means only the stored pond types and the DetDrain default
                    // remain. Add throws if two PondType elements give the same type.
                    detPrj.PondSizing.areaProviders.Clear();
                    foreach (XElement localChild in elemHolder.Elements("PondType")) {
                        var pondTmp = readPondType(localChild);
                        // A null result from readPondType is skipped, so that element adds no
                        // provider.
                        if (pondTmp != null) {
                            detPrj.PondSizing.areaProviders.Add(pondTmp.PondType, pondTmp);
                        }
                    }

                    // Detention Basin(Drain) must also be available in existing files.
                    if (!detPrj.PondSizing.areaProviders.ContainsKey(PondDetailingType.DetDrain)) {
                        // Adds a default DetDrainPond only when no stored entry supplied that
                        // type.
                        detPrj.PondSizing.areaProviders.Add(PondDetailingType.DetDrain, new DetDrainPond());
                    }

                    // Assigned after the dictionary is complete.
                    detPrj.PondSizing.CurrentAreaProvider = selected;
                } else {
                    // With no AreaProviders element, a single PondType element is read. The other
                    // of the rectangular and irregular models (both, for a drain basin) is added as
                    // a fresh default, so both can still be chosen.
                    elemHolder = elemPondSizing.Element("PondType");
                    // With neither AreaProviders nor PondType present, areaProviders and
                    // CurrentAreaProvider are left unchanged.
                    if (elemHolder != null) {
                        var pondTmp = readPondType(elemHolder);
                        detPrj.PondSizing.areaProviders.Clear();
                        detPrj.PondSizing.areaProviders.Add(pondTmp.PondType, pondTmp);
                        // For example, a stored Rectangular pond ends with the loaded Rectangular,
                        // a new Irregular and a new DetDrain, and Rectangular selected.
                        if (pondTmp.PondType == PondDetailingType.Rectangular) {
                            detPrj.PondSizing.areaProviders.Add(PondDetailingType.Irregular, new IrregularPond());
                        } else if (pondTmp.PondType == PondDetailingType.Irregular) {
                            detPrj.PondSizing.areaProviders.Add(PondDetailingType.Rectangular, new RectangularPond());
                        } else if (pondTmp.PondType == PondDetailingType.DetDrain) {
                            // A stored DetDrain gets fresh Rectangular and Irregular defaults. Its
                            // own entry already satisfies the DetDrain check below.
                            detPrj.PondSizing.areaProviders.Add(PondDetailingType.Rectangular, new RectangularPond());
                            detPrj.PondSizing.areaProviders.Add(PondDetailingType.Irregular, new IrregularPond());
                        }

                        // Detention Basin(Drain) must also be available in existing files.
                        if (!detPrj.PondSizing.areaProviders.ContainsKey(PondDetailingType.DetDrain)) {
                            detPrj.PondSizing.areaProviders.Add(PondDetailingType.DetDrain, new DetDrainPond());
                        }

                        // The single stored type becomes the current provider.
                        detPrj.PondSizing.CurrentAreaProvider = pondTmp.PondType;
                    }

                }

                //  minor pond detail defines
                elemHolder = elemPondSizing.Element("minorOrificeType");
                // The orifice width, depth, diameter and count below are parsed with
                // Convert.ToInt32, so stored text such as "0.5" throws a FormatException. H and Cd
                // are parsed as doubles.
                if(elemHolder != null) detPrj.PondSizing.minorOrificeType = (OrificeType)Enum.Parse(typeof(OrificeType), elemHolder.Value);
                elemHolder = elemPondSizing.Element("PriOutletOrificeWidthMinor");
                if (elemHolder != null) detPrj.PondSizing.PriOutlet_OrificeWidthMinor = Convert.ToInt32(elemHolder.Value);
                elemHolder = elemPondSizing.Element("PriOutletOrificeDepthMinor");
                if (elemHolder != null) detPrj.PondSizing.PriOutlet_OrificeDepthMinor = Convert.ToInt32(elemHolder.Value);
                elemHolder = elemPondSizing.Element("PriOutletOrificeDiaMinor");
                if (elemHolder != null) detPrj.PondSizing.PriOutlet_OrificeDiaMinor = Convert.ToInt32(elemHolder.Value);
                elemHolder = elemPondSizing.Element("PriOutletOrificeCountMinor");
                if (elemHolder != null) detPrj.PondSizing.PriOutlet_OrificeCountMinor = Convert.ToInt32(elemHolder.Value);
                elemHolder = elemPondSizing.Element("PriOutletHMinor");
                if (elemHolder != null) detPrj.PondSizing.PriOutlet_HMinor = Convert.ToDouble(elemHolder.Value);
                elemHolder = elemPondSizing.Element("PriOutletCDMinor");
                if (elemHolder != null) detPrj.PondSizing.PriOutlet_CdMinor = Convert.ToDouble(elemHolder.Value);

                //  major pond detail defines
                elemHolder = elemPondSizing.Element("majorOrificeType");
                // The major-event fields mirror the minor ones above, with the same integer and
                // double split.
                if (elemHolder != null) detPrj.PondSizing.majorOrificeType = (OrificeType)Enum.Parse(typeof(OrificeType), elemHolder.Value);
                elemHolder = elemPondSizing.Element("PriOutletOrificeWidthMajor");
                if (elemHolder != null) detPrj.PondSizing.PriOutlet_OrificeWidthMajor = Convert.ToInt32(elemHolder.Value);
                elemHolder = elemPondSizing.Element("PriOutletOrificeDepthMajor");
                if (elemHolder != null) detPrj.PondSizing.PriOutlet_OrificeDepthMajor = Convert.ToInt32(elemHolder.Value);
                elemHolder = elemPondSizing.Element("PriOutletOrificeDiaMajor");
                if (elemHolder != null) detPrj.PondSizing.PriOutlet_OrificeDiaMajor = Convert.ToInt32(elemHolder.Value);
                elemHolder = elemPondSizing.Element("PriOutletOrificeCountMajor");
                if (elemHolder != null) detPrj.PondSizing.PriOutlet_OrificeCountMajor = Convert.ToInt32(elemHolder.Value);
                elemHolder = elemPondSizing.Element("PriOutletHMajor");
                if (elemHolder != null) detPrj.PondSizing.PriOutlet_HMajor = Convert.ToDouble(elemHolder.Value);
                elemHolder = elemPondSizing.Element("PriOutletCDMajor");
                if (elemHolder != null) detPrj.PondSizing.PriOutlet_CdMajor = Convert.ToDouble(elemHolder.Value);

                elemHolder = elemPondSizing.Element("SecOutletBaseWeir");
                if (elemHolder != null) detPrj.PondSizing.SecOutlet_BaseWeir = Convert.ToDouble(elemHolder.Value);
                elemHolder = elemPondSizing.Element("SecOutletH");
                if (elemHolder != null) detPrj.PondSizing.SecOutlet_H = Convert.ToDouble(elemHolder.Value);
                elemHolder = elemPondSizing.Element("SecOutletARI");
                if (elemHolder != null) {
                    // _isDeserializing is set to true only for the SecOutlet_ARI assignment and is
                    // reset straight afterwards.
                    detPrj.PondSizing._isDeserializing = true;
                    detPrj.PondSizing.SecOutlet_ARI = (ARIValues)System.Enum.Parse(typeof(ARIValues), elemHolder.Value);
                    detPrj.PondSizing._isDeserializing = false;
                }


                elemHolder = elemPondSizing.Element("DesignPriOutletMajor");
                // DesignPriOutletMajor controls whether the primary outlet is also designed for
                // the major event. When it is absent, the current value is kept.
                if (elemHolder != null) detPrj.PondSizing.DesignPrimaryOutletMajor = Convert.ToBoolean(elemHolder.Value);

                elemHolder = elemPondSizing.Element("ARIBasinOutflowLimit");
                // The element name differs from the property it sets: ARIBasinOutflowLimit is
                // stored in ARIMinorBasinOutflow.
                if (elemHolder != null) detPrj.PondSizing.ARIMinorBasinOutflow = (ARIValues)Enum.Parse(typeof(ARIValues), elemHolder.Value);

                elemHolder = elemPondSizing.Element("SecARIPeakInFlow");
                if (elemHolder != null) detPrj.PondSizing.SecondaryPeakInFlow = Convert.ToDouble(elemHolder.Value);
                #endregion Pond Sizing

                #region Project Progress
                elemHolder = elem.Element("ProjectProgress");
                // Enum.Parse throws on a name that ProjectStateEnum does not define.
                if (elemHolder != null) detPrj.ProjectProgress = (ProjectStateEnum)Enum.Parse(typeof(ProjectStateEnum), elemHolder.Value);
                #endregion Project Progress

                #region Basin's Graph: include showPoint and showValue
                elemHolder = elem.Element("ShowPoint");
                // A bare "true" or "false" text is skipped, and only a list of Points children is
                // read. For example, two Points holding true and false give the Value "truefalse",
                // which passes the test and yields [true, false]. A single Points child holding
                // true gives the Value "true" and is skipped.
                if (elemHolder != null && elemHolder.Value != "true"  && elemHolder.Value != "false") {
                    var pointVisibility = new List<bool>();
                    // Descendants collects Points elements at any depth, in document order.
                    foreach (var item in elemHolder.Descendants("Points")) {
                        var point = Convert.ToBoolean(item.Value);
                        pointVisibility.Add(point);
                    }

                    detPrj.GraphShowPoint = pointVisibility.ToArray();
                }

                elemHolder = elem.Element("ShowValue");
                // Same rule as ShowPoint, reading Values elements into GraphShowValue.
                if (elemHolder != null && elemHolder.Value != "true" && elemHolder.Value != "false") {
                    var showVisibility = new List<bool>();
                    foreach (var item in elemHolder.Descendants("Values")) {
                        var visibility = Convert.ToBoolean(item.Value);
                        showVisibility.Add(visibility);
                    }

                    detPrj.GraphShowValue = showVisibility.ToArray();
                }
                #endregion Basin's Graph: include showPoint and showValue

                //  water start level at pond detail modeloutflow
                elemHolder = elemPondSizing.Element("WaterStartingLevel");
                if (elemHolder != null) {
                    detPrj.PondSizing.WaterStartingLevel = Convert.ToDouble(elemHolder.Value);
                }
            }
        }

        /// <summary>
        /// Converts the element's text to a Region through EnumUtils.GetValue. The bare catch
        /// returns Region.Unknown for any exception. That includes a null elemHolder, whose .Value
        /// access throws, and text that names no Region.
        /// </summary>
        private DALSARIO.PondCAD.Engine.DetPond_MSMA2.Region ReadRegion(XElement elemHolder) {
            try {
                return Utilities.Utils.EnumUtils.GetValue<DALSARIO.PondCAD.Engine.DetPond_MSMA2.Region>(elemHolder.Value);
            } catch {
                return DALSARIO.PondCAD.Engine.DetPond_MSMA2.Region.Unknown;
            }
        }
    }
}
