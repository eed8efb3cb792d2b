/*
 * Builds the two XML subtrees that save the full and simplified detention-pond projects, along
 * with two helpers that store optional rainfall intensities. getOSDItems_MSMA2 reads the
 * osdPrj_MSMA2 field of the partial class. It calls saveCustomRI once for PreDev and once for
 * PostDev, and calls saveSSRCustomRI once for the PondSizing intensity table.
 * getOSDItems_MSMA2_SimplifiedMethod reads osdPrj_MSMA2_SimplifiedMethod instead and does not use
 * either helper. Both builders also pass their detailing area providers to saveAreaProviders with
 * PondDetailingType.Irregular. Neither builder checks the project object or its sections for null,
 * so these must be set before saving.
 */
using System.Xml.Linq;
using System.Linq;
using DALSARIO.PondCAD.Engine;

using System.Xml;
using System;
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Project
{
    public partial class PondProject : IProject
    {


        #region Extension method


        /// <summary>
        /// Builds the OSD_MSMA2 element holding the full-method project: site location, pre- and
        /// post-development catchment data, pond sizing, pond detailing and pipe design. Element
        /// names and nesting form the saved file layout, so renaming, moving or dropping any
        /// element changes what older files contain. PreDev and PostDev reuse the same child names
        /// (tc, ARI, Coeff_a and so on), so each is only unique within its own parent. Enum-like
        /// values such as ProjectProgress and the ARI values are written with ToString, so they are
        /// stored by their text form.
        /// </summary>
        private System.Xml.Linq.XElement getOSDItems_MSMA2()
        {
            // PerviousValue and RunoffCoeff_Perv are written from the same property, and so are
            // ImperviousValue and RunoffCoeff_Impv, so each pair always holds equal values.
            // Coeff_a to Coeff_d store the IDF coefficients λ, K, θ and ƞ in that order, so the
            // mapping between the letter names and the symbols must stay fixed.
            return new XElement("OSD_MSMA2",

                    new XAttribute("OSDType", osdPrj_MSMA2.Type.Type),
                    new XElement("ShowPoint", osdPrj_MSMA2.GraphShowPoint),
                    new XElement("ShowValue", osdPrj_MSMA2.GraphShowValue),
                    new XElement("ProjectProgress", osdPrj_MSMA2.ProjectProgress.ToString()),
                    new XElement("State", osdPrj_MSMA2.State),
                    new XElement("Location", osdPrj_MSMA2.Location),
                    new XElement("LatitudeDeg", osdPrj_MSMA2.LatitudeDeg),
                    new XElement("LatitudeMin", osdPrj_MSMA2.LatitudeMin),
                    new XElement("LatitudeSec", osdPrj_MSMA2.LatitudeSec),
                    new XElement("LongitudeDeg", osdPrj_MSMA2.LongitudeDeg),
                    new XElement("LongitudeMin", osdPrj_MSMA2.LongitudeMin),
                    new XElement("LongitudeSec", osdPrj_MSMA2.LongitudeSec),
                    new XElement("TotalCatchmentArea", osdPrj_MSMA2.CatchmentArea),
                    new XElement("ProceedToOrificeDesign", osdPrj_MSMA2.ProceedToOrificeDesign),

                    new XElement("PreDev",
                        new XElement("FlowPathLength", osdPrj_MSMA2.PreDev.FlowPathLength),
                        new XElement("FlowPathSlope", osdPrj_MSMA2.PreDev.FlowPathSlope),
                        new XElement("tc", osdPrj_MSMA2.PreDev.tc),
                        new XElement("ARI", osdPrj_MSMA2.PreDev.ARI.ToString()),
                        new XElement("Pervious", osdPrj_MSMA2.PreDev.PerviousCatchmentArea),
                        new XElement("PerviousValue", osdPrj_MSMA2.PreDev.RunoffCoeff_Perv),
                        new XElement("PerviousColor", osdPrj_MSMA2.PreDev.IsCustomRunoffCoeff_Pre),
                        new XElement("Impervious", osdPrj_MSMA2.PreDev.ImperviousCatchmentArea),
                        new XElement("ImperviousValue", osdPrj_MSMA2.PreDev.RunoffCoeff_Impv),
                        new XElement("ImperviousColor", osdPrj_MSMA2.PreDev.IsCustomRunoffCoeff_Impv),
                        new XElement("Coeff_a", osdPrj_MSMA2.PreDev.IDFCoefficient.λ),
                        new XElement("Coeff_b", osdPrj_MSMA2.PreDev.IDFCoefficient.K),
                        new XElement("Coeff_c", osdPrj_MSMA2.PreDev.IDFCoefficient.θ),
                        new XElement("Coeff_d", osdPrj_MSMA2.PreDev.IDFCoefficient.ƞ),
                        new XElement("CCF", osdPrj_MSMA2.PreDev.IDFCoefficient.CCF),
                        new XElement("RunoffCoeff_Impv", osdPrj_MSMA2.PreDev.RunoffCoeff_Impv),
                        new XElement("RunoffCoeff_Perv", osdPrj_MSMA2.PreDev.RunoffCoeff_Perv),
                        new XElement("RunoffImpervStatusText", osdPrj_MSMA2.PreDev.RunoffImpervStatusText),
                        new XElement("RunoffPervStatusText", osdPrj_MSMA2.PreDev.RunoffPervStatusText),
                        saveCustomRI(osdPrj_MSMA2.PreDev.userIntensity)
                        ),

                    new XElement("PostDev",
                        new XElement("OverlandFlowPathLength", osdPrj_MSMA2.PostDev.OverlandFlowPathLength),
                        new XElement("OverlandSurfaceSlope", osdPrj_MSMA2.PostDev.OverlandSurfaceSlope),
                        new XElement("ManningRoughness", osdPrj_MSMA2.PostDev.ManningRoughness),
                        new XElement("DrainageLength", osdPrj_MSMA2.PostDev.DrainageLength),
                        new XElement("DrainVelocity", osdPrj_MSMA2.PostDev.DrainVelocity),
                        new XElement("tc", osdPrj_MSMA2.PostDev.tc),
                        new XElement("ARI", osdPrj_MSMA2.PostDev.ARI.ToString()),
                        new XElement("Pervious", osdPrj_MSMA2.PostDev.PerviousCatchmentArea),
                        new XElement("PerviousValue", osdPrj_MSMA2.PostDev.RunoffCoeff_Perv),
                        new XElement("PerviousColor", osdPrj_MSMA2.PostDev.IsCustomRunoffCoeff_Pre),
                        new XElement("Impervious", osdPrj_MSMA2.PostDev.ImperviousCatchmentArea),
                        new XElement("ImperviousValue", osdPrj_MSMA2.PostDev.RunoffCoeff_Impv),
                        new XElement("ImperviousColor", osdPrj_MSMA2.PostDev.IsCustomRunoffCoeff_Impv),
                        new XElement("Coeff_a", osdPrj_MSMA2.PostDev.IDFCoefficient.λ),
                        new XElement("Coeff_b", osdPrj_MSMA2.PostDev.IDFCoefficient.K),
                        new XElement("Coeff_c", osdPrj_MSMA2.PostDev.IDFCoefficient.θ),
                        new XElement("Coeff_d", osdPrj_MSMA2.PostDev.IDFCoefficient.ƞ),
                        new XElement("CCF", osdPrj_MSMA2.PostDev.IDFCoefficient.CCF),
                        new XElement("RunoffCoeff_Impv", osdPrj_MSMA2.PostDev.RunoffCoeff_Impv),
                        new XElement("RunoffCoeff_Perv", osdPrj_MSMA2.PostDev.RunoffCoeff_Perv),
                        new XElement("RunoffImpervStatusText", osdPrj_MSMA2.PostDev.RunoffImpervStatusText),
                        new XElement("RunoffPervStatusText", osdPrj_MSMA2.PostDev.RunoffPervStatusText),
                        saveCustomRI(osdPrj_MSMA2.PostDev.userIntensity),
                        new XElement("InputEnabled", osdPrj_MSMA2.PostDev.InputEnabled)
                    ),

                    new XElement("PondSizing",
                        new XElement("tcs", osdPrj_MSMA2.PondSizing.tcs),
                        new XElement("ARI", osdPrj_MSMA2.PondSizing.SSR_ARI.ToString()),
                        new XElement("PriOutletOrificeSize", osdPrj_MSMA2.PondSizing.PriOutlet_OrificeDia),
                        new XElement("PriOutletNoOfOrifice", osdPrj_MSMA2.PondSizing.PriOutlet_OrificeCount),
                        new XElement("PriOutletH", osdPrj_MSMA2.PondSizing.PriOutlet_H),
                        new XElement("PriOutletCd", osdPrj_MSMA2.PondSizing.PriOutlet_Cd),
                        new XElement("SecOutletARI", osdPrj_MSMA2.PondSizing.SecOutlet_ARI.ToString()),
                        new XElement("SecOutletCbcw", osdPrj_MSMA2.PondSizing.SecOutlet_Cbcw),
                        new XElement("SecOutletH", osdPrj_MSMA2.PondSizing.SecOutlet_H),
                        new XElement("SecOutletBaseWeir", osdPrj_MSMA2.PondSizing.SecOutlet_BaseWeir),
                        saveSSRCustomRI(osdPrj_MSMA2.PondSizing.ssrRI),
                        new XElement("InputEnabled", osdPrj_MSMA2.PondSizing.InputEnabled)
                    ),

                    new XElement("PondDetailing",
                        saveAreaProviders(PondDetailingType.Irregular, osdPrj_MSMA2.PondDetailing.areaProviders),
                        new XElement("DetailingType", osdPrj_MSMA2.PondDetailing.DetailingType),
                        new XElement("Length",osdPrj_MSMA2.PondDetailing.Length),
                        new XElement("Width",osdPrj_MSMA2.PondDetailing.Width),
                        new XElement("Depth",osdPrj_MSMA2.PondDetailing.Depth),
                        new XElement("SideSlope", 
                        new XElement("Numerator",osdPrj_MSMA2.PondDetailing.SideSlope.Numerator),
                        new XElement("Denominator",osdPrj_MSMA2.PondDetailing.SideSlope.Denominator)
                        ),
                       new XElement("Dtop",osdPrj_MSMA2.PondDetailing.Dtop),
                       new XElement("Dbottom",osdPrj_MSMA2.PondDetailing.Dbottom),
                        new XElement("PipeDiameter",osdPrj_MSMA2.PondDetailing.CircularPipeDetailingData.Diameter),
                        new XElement("PipeLength",osdPrj_MSMA2.PondDetailing.CircularPipeDetailingData.Length),
                        new XElement("CircularPipeNos",osdPrj_MSMA2.PondDetailing.CircularPipeDetailingData.Number),
                        new XElement("RectPipeWidth",osdPrj_MSMA2.PondDetailing.RectPipeDetailingData.Width),
                        new XElement("RectPipeHeight",osdPrj_MSMA2.PondDetailing.RectPipeDetailingData.Height),
                        new XElement("RectPipeLength",osdPrj_MSMA2.PondDetailing.RectPipeDetailingData.Length),
                        new XElement("RectPipeNos",osdPrj_MSMA2.PondDetailing.RectPipeDetailingData.Number),
                        new XElement("TDLStart",osdPrj_MSMA2.PondDetailing.DrainDetailingData.TDLStart),
                        new XElement("TDLEnd",osdPrj_MSMA2.PondDetailing.DrainDetailingData.TDLEnd),
                        new XElement("ILStart",osdPrj_MSMA2.PondDetailing.DrainDetailingData.ILStart),
                        new XElement("Gradient",osdPrj_MSMA2.PondDetailing.DrainDetailingData.Gradient),
                        new XElement("DrainLength",osdPrj_MSMA2.PondDetailing.DrainDetailingData.DrainLength),
                        new XElement("DrainWidth",osdPrj_MSMA2.PondDetailing.DrainDetailingData.DrainWidth),
                        new XElement("InputEnabled", osdPrj_MSMA2.PondDetailing.InputEnabled)
                    ),
                    new XElement("PipeDesign",
                        new XElement("PipeSize", osdPrj_MSMA2.PipeDesign.PipeSize),
                        new XElement("PipeGradient", osdPrj_MSMA2.PipeDesign.PipeGradient),
                        new XElement("InputEnabled", osdPrj_MSMA2.PipeDesign.InputEnabled)
                    )
            );
        }
        /// <summary>
        /// Builds the OSD_MSMA2_SimplifiedMethod element for the simplified design method. Unlike
        /// the full method it also stores LocationIndex, and it keeps pervious and impervious areas
        /// under PondSizing instead of in separate development sections. Its pipe data goes under
        /// PipeDischargeDesign rather than PipeDesign, so the two methods cannot share one reader
        /// for that section.
        /// </summary>
        private System.Xml.Linq.XElement getOSDItems_MSMA2_SimplifiedMethod()
        {
            // The PondDetailing block has the same child names and order as in the full method. It
            // is also tagged with PondDetailingType.Irregular when the area providers are saved, so
            // the same detailing layout is written for both methods.
            return new XElement("OSD_MSMA2_SimplifiedMethod",
                                    new XAttribute("OSDType", osdPrj_MSMA2_SimplifiedMethod.Type.Type),
                                    new XElement("ProjectProgress", osdPrj_MSMA2_SimplifiedMethod.ProjectProgress.ToString()),
                                    new XElement("Location", osdPrj_MSMA2_SimplifiedMethod.Location),
                                    new XElement("LocationIndex", osdPrj_MSMA2_SimplifiedMethod.LocationIndex),
                                    new XElement("TotalCatchmentArea", osdPrj_MSMA2_SimplifiedMethod.CatchmentArea),
                                    new XElement("LatitudeDeg", osdPrj_MSMA2_SimplifiedMethod.LatitudeDeg),
                                    new XElement("LatitudeMin", osdPrj_MSMA2_SimplifiedMethod.LatitudeMin),
                                    new XElement("LatitudeSec", osdPrj_MSMA2_SimplifiedMethod.LatitudeSec),
                                    new XElement("LongitudeDeg", osdPrj_MSMA2_SimplifiedMethod.LongitudeDeg),
                                    new XElement("LongitudeMin", osdPrj_MSMA2_SimplifiedMethod.LongitudeMin),
                                    new XElement("LongitudeSec", osdPrj_MSMA2_SimplifiedMethod.LongitudeSec),
                                    new XElement("PondSizing", new XElement("PerviousCatchmentArea", osdPrj_MSMA2_SimplifiedMethod.PondSizing.PerviousCatchmentArea),
                                    new XElement("ImperviousCatchmentArea", osdPrj_MSMA2_SimplifiedMethod.PondSizing.ImperviousCatchmentArea),
                                    new XElement("TerrainType", osdPrj_MSMA2_SimplifiedMethod.PondSizing.TerrainType),
                                    new XElement("InletDia", osdPrj_MSMA2_SimplifiedMethod.PondSizing.InletDia),
                                    new XElement("OutletDia", osdPrj_MSMA2_SimplifiedMethod.PondSizing.OutletDia),
                                    new XElement("WeirArea", osdPrj_MSMA2_SimplifiedMethod.PondSizing.WeirArea),
                                    new XElement("InletDia2", osdPrj_MSMA2_SimplifiedMethod.PondSizing.InletDia2),
                                    new XElement("OutletDia2", osdPrj_MSMA2_SimplifiedMethod.PondSizing.OutletDia2),
                                    new XElement("WeirArea2", osdPrj_MSMA2_SimplifiedMethod.PondSizing.WeirArea2)),
                                    new XElement("PondDetailing",
                                    saveAreaProviders(PondDetailingType.Irregular, osdPrj_MSMA2_SimplifiedMethod.PondDetailing.areaProviders),
                                    new XElement("DetailingType", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.DetailingType),
                                    new XElement("Length", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.Length),
                                    new XElement("Width", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.Width),
                                    new XElement("Depth", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.Depth),
                                    new XElement("SideSlope",
                                    new XElement("Numerator", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.SideSlope.Numerator),
                                    new XElement("Denominator", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.SideSlope.Denominator)),
                                    new XElement("Dtop", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.Dtop),
                                    new XElement("Dbottom", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.Dbottom),
                                    new XElement("PipeDiameter", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.CircularPipeDetailingData.Diameter),
                                    new XElement("PipeLength", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.CircularPipeDetailingData.Length),
                                    new XElement("CircularPipeNos", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.CircularPipeDetailingData.Number),
                                    new XElement("RectPipeWidth", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.RectPipeDetailingData.Width),
                                    new XElement("RectPipeHeight", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.RectPipeDetailingData.Height),
                                    new XElement("RectPipeLength", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.RectPipeDetailingData.Length),
                                    new XElement("RectPipeNos", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.RectPipeDetailingData.Number),
                                    new XElement("TDLStart", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.DrainDetailingData.TDLStart),
                                    new XElement("TDLEnd", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.DrainDetailingData.TDLEnd),
                                    new XElement("ILStart", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.DrainDetailingData.ILStart),
                                    new XElement("Gradient", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.DrainDetailingData.Gradient),
                                    new XElement("DrainLength", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.DrainDetailingData.DrainLength),
                                    new XElement("DrainWidth", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.DrainDetailingData.DrainWidth),
                                    new XElement("InputEnabled", osdPrj_MSMA2_SimplifiedMethod.PondDetailing.InputEnabled)
                                    ),
                                    new XElement("PipeDischargeDesign",
                                    new XElement("InletPipeDia", osdPrj_MSMA2_SimplifiedMethod.PipeDesign.InletPipeDia),
                                    new XElement("InletPipeNo", osdPrj_MSMA2_SimplifiedMethod.PipeDesign.InletPipeNo),
                                    new XElement("H", osdPrj_MSMA2_SimplifiedMethod.PipeDesign.H),
                                    new XElement("OutletPipeDia", osdPrj_MSMA2_SimplifiedMethod.PipeDesign.OutletPipeDia),
                                    new XElement("OutletPipeNo", osdPrj_MSMA2_SimplifiedMethod.PipeDesign.OutletPipeNo),
                                    new XElement("outletType", osdPrj_MSMA2_SimplifiedMethod.PipeDesign.outletType),
                                    new XElement("SecondaryOutletPipeDia", osdPrj_MSMA2_SimplifiedMethod.PipeDesign.SecondaryOutletPipeDia),
                                    new XElement("SecondaryOutletPipeNo", osdPrj_MSMA2_SimplifiedMethod.PipeDesign.SecondaryOutletPipeNo),
                                    new XElement("SecondaryH", osdPrj_MSMA2_SimplifiedMethod.PipeDesign.SecondaryH),
                                    new XElement("WeirWidth", osdPrj_MSMA2_SimplifiedMethod.PipeDesign.WeirWidth),
                                    new XElement("InputEnabled", osdPrj_MSMA2_SimplifiedMethod.PipeDesign.InputEnabled)));
        }

        /// <summary>
        /// Writes an optional user rainfall intensity as a customRI element whose hasvalue
        /// attribute holds the real null state. A null value still writes the number 0 as its
        /// content, so a reader must check hasvalue and not the content, or null and a genuine 0
        /// will look the same. For example, 120.5 becomes hasvalue="true" with 120.5, while null
        /// becomes hasvalue="false" with 0.
        /// </summary>
        private XElement saveCustomRI(double? custom)
        {
            // LINQ to XML writes the bool attribute as lowercase "true" or "false". It writes the
            // double content with XmlConvert, which is culture-invariant, so the decimal separator
            // is always a point whatever the machine locale is. For example, 120.5 is saved as
            // "120.5" even under a culture that uses a comma. A reader must parse this value
            // invariantly as well.
            return new XElement("customRI", new XAttribute("hasvalue", custom.HasValue),
                    custom.HasValue ? custom.Value : 0d);

        }

        /// <summary>
        /// A null dictionary is written as hasvalue="false" with one placeholder customRI of 0 and
        /// no index attribute, so the output never has zero children. A non-null dictionary, even
        /// an empty one, is written as hasvalue="true" with one customRI per entry, each keyed by
        /// an index attribute. For example, {2: 150.5, 5: 98.0} becomes two customRI elements with
        /// index 2 and index 5. A reader must check hasvalue before reading the children, or the
        /// placeholder 0 will be taken as a real intensity.
        /// </summary>
        private XElement saveSSRCustomRI(IDictionary<int, double> custom)
        {
            // The placeholder is wrapped in an array so that both branches of the conditional have
            // the common type IEnumerable<XElement>. The XElement constructor enumerates the
            // Select at once, so the dictionary is read at call time, and later changes to it do
            // not alter the returned element. The children follow the dictionary's enumeration
            // order, which IDictionary does not define. A reader should therefore match entries by
            // their index attribute and not by position.
            return new XElement("SSRcustomRI", new XAttribute("hasvalue", custom != null),
                    custom == null
                    ? new[] { new XElement("customRI", 0) } :
                    custom.Select(x => new XElement("customRI", new XAttribute("index", x.Key), x.Value))
                );
        }



        #endregion


    }
}
