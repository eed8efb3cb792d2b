/*
 * Turns the in-memory detention-pond design state into LINQ to XML trees, one for the `detPrj`
 * project (element "DetPond") and one for the `detPrj_MSMA2_Rational` project (element
 * "DetPond_MSMA2_Rational"). Each builder reads the project's general inputs, IDF or ARI data,
 * pre- and post-development catchment values and pond sizing values, and nests them under
 * "PreDev", "PostDev" and "PondSizing". Helpers in the same partial class (`getCustomFC`,
 * `getCustomAreas`, `getMitsCheckList`, `saveAreaProviders` and their MSMA2 counterparts) supply
 * some child elements, which are inserted as they are returned. Nothing here changes project
 * state; both methods only read fields and return a new element for the caller to place in the
 * saved file.
 */
using System.Xml.Linq;
using System.Linq;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.DetPond;
using DALSARIO.DraNet.Data;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;

namespace DALSARIO.PondCAD.Project
{
    public partial class PondProject : IProject
    {
        #region Method

        #region DetPond

        /// <summary>
        /// Builds the whole "DetPond" element in one nested constructor call, so child order in the
        /// output is exactly the argument order. `detPrj` and its `PreDev`, `PostDev` and
        /// `PondSizing` members must be non-null, or the property reads throw
        /// `NullReferenceException` before any element is returned.
        /// </summary>
        private XElement getDetPondtems()
        {
            // LINQ to XML enumerates the `Select` sequences at once, so each graph point or value
            // becomes its own "Points" or "Values" child; an empty collection leaves an empty
            // "ShowPoint" or "ShowValue" element. Values such as `ProjectProgress` and the ARI
            // fields are written through `ToString()`, which gives their text form. Plain numbers
            // and bools are passed as objects and written by LINQ to XML in invariant form (for
            // example 0.5 and true). A null content value yields an empty element rather than an
            // error. Several element names differ from their sources: "CustomFd" holds `Fd`, each
            // "tc" holds `_roundedTc`, and "IsMiTSMode" holds `isL1MitsModified`. If
            // `getMitsCheckList` returns null, an empty "checkList" element is written, so
            // "PostDev" always has that child.
            return new XElement("DetPond",
                                  new XElement("ShowPoint", detPrj.GraphShowPoint.Select(x => new XElement("Points", x))),
                                  new XElement("ShowValue", detPrj.GraphShowValue.Select(x => new XElement("Values", x))),
                                  new XElement("ProjectProgress", detPrj.ProjectProgress.ToString()),
                                  new XElement("State", detPrj.State),
                                  new XElement("Location", detPrj.Location),
                                  new XElement("CatchmentArea", detPrj.CatchmentArea),
                                  new XElement("RainfallDepth", detPrj.RainfallDepth),
                                  new XElement("CustomFd", detPrj.Fd),
                                  new XElement("ARIMinor", detPrj.ARIMinor.ToString()),
                                  new XElement("Coeff_aMinor", detPrj.Coeff_aMinor),
                                  new XElement("Coeff_bMinor", detPrj.Coeff_bMinor),
                                  new XElement("Coeff_cMinor", detPrj.Coeff_cMinor),
                                  new XElement("Coeff_dMinor", detPrj.Coeff_dMinor),
                                  new XElement("ARIMajor", detPrj.ARIMajor.ToString()),
                                  new XElement("Coeff_aMajor", detPrj.Coeff_aMajor),
                                  new XElement("Coeff_bMajor", detPrj.Coeff_bMajor),
                                  new XElement("Coeff_cMajor", detPrj.Coeff_cMajor),
                                  new XElement("Coeff_dMajor", detPrj.Coeff_dMajor),
                                  getCustomFC(detPrj.ARI_FCProvider),
                                  new XElement("PreDev",
                                                  new XElement("FlowPathLength", detPrj.PreDev.FlowPathLength),
                                                  new XElement("FlowPathSlope", detPrj.PreDev.FlowPathSlope),
                                                  new XElement("tc", detPrj.PreDev._roundedTc),
                                                  getCustomAreas(detPrj.PreDev.SubAreaProvider)),
                                  new XElement("PostDev",
                                                  new XElement("OverlandFlowPathLength", detPrj.PostDev.OverlandFlowPathLength),
                                                  new XElement("OverlandSurfaceSlope", detPrj.PostDev.OverlandSurfaceSlope),
                                                  new XElement("ManningRoughness", detPrj.PostDev.ManningRoughness),
                                                  new XElement("DrainageLength", detPrj.PostDev.DrainageLength),
                                                  new XElement("DrainVelocity", detPrj.PostDev.DrainVelocity),
                                                  new XElement("CatchmentArea", detPrj.PostDev.CatchmentArea),
                                                  new XElement("tc", detPrj.PostDev._roundedTc),
                                                  new XElement("CriticalTc", detPrj.PostDev.CriticalTime),
                                                  new XElement("NetworkSlopeIsZero", detPrj.PostDev.NetworkSlopeIsZero),
                                                  new XElement("IsMiTSMode", detPrj.PostDev.isL1MitsModified),
                                                  getMitsCheckList(detPrj.PostDev.checkedList)!=null? getMitsCheckList(detPrj.PostDev.checkedList): new XElement("checkList", string.Empty),
                                                    getCustomAreas(detPrj.PostDev.SubAreaProvider)),
                                  new XElement("PondSizing",
                                                  saveAreaProviders(detPrj.PondSizing.CurrentAreaProvider, detPrj.PondSizing.areaProviders),
                                                  new XElement("PriOutletHMinor", detPrj.PondSizing.PriOutlet_HMinor),
                                                  new XElement("PriOutletCdMinor", detPrj.PondSizing.PriOutlet_CdMinor),
                                                  new XElement("minorOrificeType", detPrj.PondSizing.minorOrificeType.ToString()),
                                                  new XElement("PriOutletOrificeWidthMinor", detPrj.PondSizing.PriOutlet_OrificeWidthMinor),
                                                  new XElement("PriOutletOrificeDepthMinor", detPrj.PondSizing.PriOutlet_OrificeDepthMinor),
                                                  new XElement("PriOutletOrificeDiaMinor", detPrj.PondSizing.PriOutlet_OrificeDiaMinor),
                                                  new XElement("PriOutletOrificeCountMinor", detPrj.PondSizing.PriOutlet_OrificeCountMinor),
                                                  new XElement("PriOutletHMajor", detPrj.PondSizing.PriOutlet_HMajor),
                                                  new XElement("PriOutletCdMajor", detPrj.PondSizing.PriOutlet_CdMajor),
                                                  new XElement("majorOrificeType", detPrj.PondSizing.majorOrificeType.ToString()),
                                                  new XElement("PriOutletOrificeWidthMajor", detPrj.PondSizing.PriOutlet_OrificeWidthMajor),
                                                  new XElement("PriOutletOrificeDepthMajor", detPrj.PondSizing.PriOutlet_OrificeDepthMajor),
                                                  new XElement("PriOutletOrificeDiaMajor", detPrj.PondSizing.PriOutlet_OrificeDiaMajor),
                                                  new XElement("PriOutletOrificeCountMajor", detPrj.PondSizing.PriOutlet_OrificeCountMajor),
                                                  new XElement("SecOutletBaseWeir", detPrj.PondSizing.SecOutlet_BaseWeir),
                                                  new XElement("SecOutletH", detPrj.PondSizing.SecOutlet_H),
                                                  new XElement("SecOutletARI", detPrj.PondSizing.SecOutlet_ARI.ToString()),
                                                  new XElement("DesignPriOutletMajor", detPrj.PondSizing.DesignPrimaryOutletMajor.ToString()),
                                                  new XElement("ARIBasinOutflowLimit", detPrj.PondSizing.ARIMinorBasinOutflow.ToString()),
                                                  new XElement("SecARIPeakInflow", detPrj.PondSizing.SecondaryPeakInFlow),
                                                  new XElement("WaterStartingLevel", detPrj.PondSizing.WaterStartingLevel)));
        } 

        /// <summary>
        /// Writes one IDF coefficient set as an element named by `minorMajor` ("Minor", "Major" or
        /// "Secondary" in the caller). The ARI value appears twice: as the element text and as the
        /// "Year" attribute.
        /// </summary>
        private XElement GetIDFCoefficients(IDFCoefficient idfCoefficient, string minorMajor, ARIValues ari)
        {
            // The ARI value is content here, so it becomes the element's text through LINQ to
            // XML's conversion of the object.
            var circle = new XElement(minorMajor, ari);
            // Repeating the ARI as an attribute lets a reader get it with the attribute API
            // instead of parsing the element text.
            circle.Add(new XAttribute("Year", ari));
            // The attribute letters are not the coefficient names. "a" holds `λ`, "b" holds `K`,
            // "c" holds `θ` and "d" holds `ƞ`. Any reader must use this exact mapping, or the
            // coefficients come back in the wrong slots.
            circle.Add(new XAttribute("a", idfCoefficient.Coefficients.λ));
            // Second of the four coefficient attributes; it holds `K`.
            circle.Add(new XAttribute("b", idfCoefficient.Coefficients.K));
            // Third of the four coefficient attributes; it holds `θ`.
            circle.Add(new XAttribute("c", idfCoefficient.Coefficients.θ));
            // Last of the four coefficient attributes; it holds `ƞ`.
            circle.Add(new XAttribute("d", idfCoefficient.Coefficients.ƞ));
            // The returned element is new and unattached, so the caller can add it under "ARI2"
            // without it being cloned.
            return circle;
        }

        /// <summary>
        /// Builds the "DetPond_MSMA2_Rational" element in stages. It starts with the general
        /// inputs, then adds "ARI2", the FC data, "PreDev", "PostDev" and "PondSizing" in that
        /// order, so child order follows the order of the `Add` calls. `detPrj_MSMA2_Rational` and
        /// its sub-objects must be non-null.
        /// </summary>
        private XElement getDetPondtems_MSMA2_Rational()
        {
            // Unlike "DetPond", this header stores a region and a latitude and longitude split
            // into degree, minute and second elements. It stores no rainfall depth or per-ARI
            // "Coeff_" elements; the coefficients go under "ARI2" instead.
            var parentElement= new XElement("DetPond_MSMA2_Rational",
                    new XElement("ShowPoint", detPrj_MSMA2_Rational.GraphShowPoint.Select(x => new XElement("Points", x))),
                    new XElement("ShowValue", detPrj_MSMA2_Rational.GraphShowValue.Select(x => new XElement("Values", x))),
                    new XElement("ProjectProgress", detPrj_MSMA2_Rational.ProjectProgress.ToString()),
                    new XElement("State", detPrj_MSMA2_Rational.State),
                    new XElement("Location", detPrj_MSMA2_Rational.Location),
                    new XElement("CatchmentArea", detPrj_MSMA2_Rational.CatchmentArea),
                    new XElement("Region", detPrj_MSMA2_Rational.region.ToString()),
                    new XElement("LatitudeDeg", detPrj_MSMA2_Rational.LatitudeDeg),
                    new XElement("LatitudeMin", detPrj_MSMA2_Rational.LatitudeMin),
                    new XElement("LatitudeSec", detPrj_MSMA2_Rational.LatitudeSec),
                    new XElement("LongitudeDeg", detPrj_MSMA2_Rational.LongitudeDeg),
                    new XElement("LongitudeMin", detPrj_MSMA2_Rational.LongitudeMin),
                    new XElement("LongitudeSec", detPrj_MSMA2_Rational.LongitudeSec));

            // "ARI2" groups one child per design storm: minor, major and secondary. Each child
            // pairs that storm's ARI with its own IDF coefficient set.
            var childElementARI = new XElement("ARI2");
            // Pairs `MinorIDFCoeff` with `ARIMinor` under the element name "Minor".
            childElementARI.Add(GetIDFCoefficients(detPrj_MSMA2_Rational.MinorIDFCoeff, "Minor", detPrj_MSMA2_Rational.ARIMinor));
            // Pairs `MajorIDFCoeff` with `ARIMajor` under the element name "Major".
            childElementARI.Add(GetIDFCoefficients(detPrj_MSMA2_Rational.MajorIDFCoeff, "Major", detPrj_MSMA2_Rational.ARIMajor));
            // The secondary storm takes its ARI from `ARISecondary`. It is the one IDF entry that
            // has no counterpart in the "DetPond" builder.
            childElementARI.Add(GetIDFCoefficients(detPrj_MSMA2_Rational.SecondaryIDFCoeff, "Secondary", detPrj_MSMA2_Rational.ARISecondary));

            // "ARI2" is attached only after all three storm entries are added, so it sits directly
            // after the header values.
            parentElement.Add(childElementARI);

            // Whatever `getCustomFC_MSMA2` returns is added as the next child. A null return would
            // add nothing, because LINQ to XML ignores null content.
            parentElement.Add(getCustomFC_MSMA2(detPrj_MSMA2_Rational.ARI_FCProvider));

            // "stormDuration" holds `TcComputed` and "tc_Rational" holds `Tc`, so both time values
            // are kept. Beyond what "DetPond" saves, this section also stores the effective minor,
            // major and secondary rational peak flows and the modification factor. The sub-area
            // element comes from `getCustomAreas_MSMA2`, which sits between the duration and
            // "tc_Rational".
            parentElement.Add(new XElement("PreDev",
                                            new XElement("FlowPathLength", detPrj_MSMA2_Rational.PreDev.FlowPathLength),
                                            new XElement("ManningRoughness", detPrj_MSMA2_Rational.PreDev.ManningRoughness),
                                            new XElement("FlowPathSlope", detPrj_MSMA2_Rational.PreDev.FlowPathSlope),
                                            new XElement("stormDuration", detPrj_MSMA2_Rational.PreDev.TcComputed),
                                            getCustomAreas_MSMA2(detPrj_MSMA2_Rational.PreDev.SubAreaProvider),
                                            new XElement("tc_Rational", detPrj_MSMA2_Rational.PreDev.Tc),
                                            new XElement("DrainageLength", detPrj_MSMA2_Rational.PreDev.DrainageLength),
                                            new XElement("DrainVelocity", detPrj_MSMA2_Rational.PreDev.DrainVelocity),
                                            new XElement("MinorPeakFlow", detPrj_MSMA2_Rational.PreDev.EffectiveMinorRationalPeakFlow),
                                            new XElement("MajorPeakFlow", detPrj_MSMA2_Rational.PreDev.EffectiveMajorRationalPeakFlow),
                                            new XElement("SecondaryPeakFlow", detPrj_MSMA2_Rational.PreDev.EffectiveSecondaryRationalPeakFlow),
                                            new XElement("ModificationFactor",detPrj_MSMA2_Rational.PreDev.ModificationFactor)));

            // Mirrors the "PostDev" section of "DetPond" with a few differences. The catchment
            // value comes from `CatchmentAreaMiTSSync`, "CriticalTc" holds
            // `ChoosenCriticalStormDuration`, and "tc_Rational" and "ModificationFactor" are
            // added. The same null check substitutes an empty "checkList" element when
            // `getMitsCheckList` returns null.
            parentElement.Add(new XElement("PostDev",
                                                new XElement("OverlandFlowPathLength", detPrj_MSMA2_Rational.PostDev.OverlandFlowPathLength),
                                                new XElement("OverlandSurfaceSlope", detPrj_MSMA2_Rational.PostDev.OverlandSurfaceSlope),
                                                new XElement("ManningRoughness", detPrj_MSMA2_Rational.PostDev.ManningRoughness),
                                                new XElement("DrainageLength", detPrj_MSMA2_Rational.PostDev.DrainageLength),
                                                new XElement("DrainVelocity", detPrj_MSMA2_Rational.PostDev.DrainVelocity),
                                                new XElement("CatchmentAreaMiTSSync", detPrj_MSMA2_Rational.PostDev.CatchmentAreaMiTSSync),
                                                new XElement("stormDuration", detPrj_MSMA2_Rational.PostDev.TcComputed),
                                                new XElement("CriticalTc", detPrj_MSMA2_Rational.PostDev.ChoosenCriticalStormDuration),
                                                new XElement("NetworkSlopeIsZero", detPrj_MSMA2_Rational.PostDev.NetworkSlopeIsZero),
                                                new XElement("IsMiTSMode", detPrj_MSMA2_Rational.PostDev.isL1MitsModified),
                                                getMitsCheckList(detPrj_MSMA2_Rational.PostDev.checkedList) != null ? getMitsCheckList(detPrj_MSMA2_Rational.PostDev.checkedList) : new XElement("checkList", string.Empty),
                                                getCustomAreas_MSMA2(detPrj_MSMA2_Rational.PostDev.SubAreaProvider),
                                                new XElement("tc_Rational", detPrj_MSMA2_Rational.PostDev.Tc),
                                                new XElement("ModificationFactor", detPrj_MSMA2_Rational.PostDev.ModificationFactor)));

            // `WeirOption` is cast to `int`, so it is saved as its number, while the orifice types
            // are saved by `ToString()`. Parameters for every weir shape are written whichever
            // option is chosen: broad-crested (`BCWeir_Base`), "SC" with base and end
            // contractions, V with its angle, and "P" with A, B and Y. That keeps all shape inputs
            // after a save. This section has no discharge coefficient or secondary peak inflow
            // elements, which "DetPond" writes.
            parentElement.Add(new XElement("PondSizing",
                            saveAreaProviders_MSMA2(detPrj_MSMA2_Rational.PondSizing.CurrentAreaProvider, detPrj_MSMA2_Rational.PondSizing.areaProviders),
                            new XElement("PriOutletHMinor", detPrj_MSMA2_Rational.PondSizing.PriOutlet_HMinor),
                            new XElement("minorOrificeType", detPrj_MSMA2_Rational.PondSizing.minorOrificeType.ToString()),
                            new XElement("PriOutletOrificeWidthMinor", detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeWidthMinor),
                            new XElement("PriOutletOrificeDepthMinor", detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeDepthMinor),
                            new XElement("PriOutletOrificeDiaMinor", detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeDiaMinor),
                            new XElement("PriOutletOrificeCountMinor", detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeCountMinor),
                            new XElement("PriOutletHMajor", detPrj_MSMA2_Rational.PondSizing.PriOutlet_HMajor),
                            new XElement("majorOrificeType", detPrj_MSMA2_Rational.PondSizing.majorOrificeType.ToString()),
                            new XElement("PriOutletOrificeWidthMajor", detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeWidthMajor),
                            new XElement("PriOutletOrificeDepthMajor", detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeDepthMajor),
                            new XElement("PriOutletOrificeDiaMajor", detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeDiaMajor),
                            new XElement("PriOutletOrificeCountMajor", detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeCountMajor),
                            new XElement("SectOutletWeirOption", (int)detPrj_MSMA2_Rational.PondSizing.WeirOption),
                            new XElement("SecOutletBaseWeir", detPrj_MSMA2_Rational.PondSizing.BCWeir_Base),
                            new XElement("SecOutletH", detPrj_MSMA2_Rational.PondSizing.SecOutlet_H),
                            new XElement("SectOutletSCWeirBase", detPrj_MSMA2_Rational.PondSizing.SCWeir_Base),
                            new XElement("SectOutletSCWeirNEndContraction", detPrj_MSMA2_Rational.PondSizing.SCWeir_NEndContraction),
                            new XElement("SectOutletVWeirTheta", detPrj_MSMA2_Rational.PondSizing.VWeir_Theta),
                            new XElement("SectOutletPWeirA", detPrj_MSMA2_Rational.PondSizing.PWeir_A),
                            new XElement("SectOutletPWeirB", detPrj_MSMA2_Rational.PondSizing.PWeir_B),
                            new XElement("SectOutletPWeirY", detPrj_MSMA2_Rational.PondSizing.PWeir_Y),
                            new XElement("DesignPriOutletMajor", detPrj_MSMA2_Rational.PondSizing.DesignPrimaryOutletMajor.ToString()),
                            new XElement("ARIBasinOutflowLimit", detPrj_MSMA2_Rational.PondSizing.ARIMinorBasinOutflow.ToString()),
                            new XElement("WaterStartingLevel", detPrj_MSMA2_Rational.PondSizing.WaterStartingLevel)));
            // Returns the finished tree for the caller to attach. No element is saved or written
            // to a file here.
            return parentElement;
        } 
        #endregion

        #endregion
    }
}
