/*
 * Holds one project's per-module calculation objects and turns their current values into LINQ to
 * XML element trees, one tree per module section. The constructor hands its parameter objects
 * straight to PopulateMembers. The get methods then read the fields with no null checks, so those
 * fields must be assigned before any element is built, or a NullReferenceException follows. The
 * OSD tree is the largest: it nests pre- and post-development inputs, pond sizing, pond detailing
 * and pipe design, and passes custom intensity and area data to helper methods.
 * GetTypeOfGroundLevel is a separate static lookup from the OSD type enum to a ground-level value.
 */
using System;
using System.Xml.Linq;

using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;

namespace DALSARIO.PondCAD.Project
{
    public partial class PondProject : IProject
    {
        /// <summary>
        /// Each field holds the state of one calculation module. getIDFItems reads idfPrj and
        /// getOSDItems reads osdPrj directly, so both must be non-null when those methods run.
        /// </summary>
        private BaseIDFProject idfPrj;
        private BaseOSDProject osdPrj;
        private BaseOSDProject_MSMA2 osdPrj_MSMA2;
        private BaseOSDProject_MSMA2_SimplifiedMethod osdPrj_MSMA2_SimplifiedMethod;
        private BaseRWHProject rwhPrj;
        private BaseRWHProject_MSMA2 rwhPrj_MSMA2;
        /// <summary>
        /// Declared without an access modifier, which in C# makes it private like the fields around
        /// it.
        /// </summary>
        BaseRWHProject_MSMA2_WaterBalance rwhPrj_MSMA2_WaterBalance;

        private DetPondProject detPrj;
        private DetPondProject_MSMA2_Rational detPrj_MSMA2_Rational;
        private DetPondProject_MSMA2_TimeArea detPrj_MSMA2_TimeArea;

        private SedBasinProject sedPrj;
        private SedBasinProject_MSMA2 sedPrj_MSMA2;

        /// <summary>
        /// Every new instance starts with "3.5", and the public setter lets any caller replace it.
        /// </summary>
        public string Version { get; set; } = "3.5";

        /// <summary>
        /// The method is static, so AboveGround and BelowGround are read as static members of the
        /// class; no PondProject instance is needed for the lookup.
        /// </summary>
        public static OSDGroundLevel GetTypeOfGroundLevel(OSDType type)
        {
            switch (type)
            {
                // For example, OSDType.Above selects AboveGround and OSDType.Below selects
                // BelowGround.
                case OSDType.Above: return AboveGround; 
                case OSDType.Below: return BelowGround;
                // Any other value, such as an integer cast to OSDType that matches neither named
                // member, gets null, so callers must check the result before use.
                default: return null;
            }
        }

        #region "Constructor"
        /// <summary>
        /// All setup is handed to PopulateMembers, so the module fields are assigned there and not
        /// by field initialisers; in this declaration only Version has an initial value.
        /// </summary>
        public PondProject(ParaIDF idfParam, ParaSedBasin sedBasinParam, 
                           ParaOSD pondCADOSD)
        {
            PopulateMembers(idfParam, sedBasinParam, 
                            pondCADOSD);
        }

        #endregion



        #region "Auxillary Methods"

        /// <summary>
        /// Writes the general IDF settings under an "IDF" root. Element names and properties do not
        /// match one to one: "CustomFd" receives idfPrj.Fd and "Fd" receives idfPrj.OriginalFd.
        /// "UseCustomRainfallDepth" and "UseCustomFD" carry the CustomRainfallDepth and CustomFD
        /// values. Any code that reads this element back has to follow the same pairing, or the
        /// custom and original factors swap.
        /// </summary>
        private XElement getIDFItems()
        {

            // ProjectProgress and ARI are converted with their own ToString. The other values are
            // handed to XElement as objects, which LINQ to XML formats itself: a bool becomes the
            // text "true" or "false", and numbers use invariant formatting.
            return new XElement("IDF",
                    new XElement("StormDuration", idfPrj.StormDuration),
                    new XElement("ProjectProgress", idfPrj.ProjectProgress.ToString()),
                    new XElement("ARI", idfPrj.ARI.ToString()),
                    new XElement("State", idfPrj.State),
                    new XElement("Location", idfPrj.Location),
                    new XElement("RainfallDepth", idfPrj.RainfallDepth),
                    new XElement("OriginalRainfallDepth", idfPrj.OriginalRainfallDepth),
                    new XElement("UseCustomRainfallDepth", idfPrj.CustomRainfallDepth),
                    new XElement("CustomFd", idfPrj.Fd),
                    new XElement("UseCustomFD", idfPrj.CustomFD),
                    new XElement("Fd", idfPrj.OriginalFd));

        }

        /// <summary>
        /// Builds the MSMA2 form of the IDF settings from IDFProject_MSMA2 instead of the idfPrj
        /// field. It sits under its own "IDF_MSMA2" root, so its children do not mix with those of
        /// the "IDF" element.
        /// </summary>
        private XElement getIDFItems_MSMA2()
        {
            // The site is stored twice, once as LocationIndex and once as State and Location text.
            // The coordinates take six separate elements for degrees, minutes and seconds. The
            // "StormDuration" element holds the StormDurationHours value.
            return new XElement("IDF_MSMA2",
                    new XElement("StormDuration", IDFProject_MSMA2.StormDurationHours),
                    new XElement("ProjectProgress", IDFProject_MSMA2.ProjectProgress.ToString()),
                    new XElement("ARI", IDFProject_MSMA2.ARI.ToString()),
                    new XElement("LocationIndex", IDFProject_MSMA2.LocationIndex),
                    new XElement("State", IDFProject_MSMA2.State),
                    new XElement("Location", IDFProject_MSMA2.Location),
                    new XElement("LatitudeDeg", IDFProject_MSMA2.LatitudeDeg),
                    new XElement("LatitudeMin", IDFProject_MSMA2.LatitudeMin),
                    new XElement("LatitudeSec", IDFProject_MSMA2.LatitudeSec),
                    new XElement("LongitudeDeg", IDFProject_MSMA2.LongitudeDeg),
                    new XElement("LongitudeMin", IDFProject_MSMA2.LongitudeMin),
                    new XElement("LongitudeSec", IDFProject_MSMA2.LongitudeSec)
                    );

        }

        /// <summary>
        /// Serialises osdPrj into an "OSD" tree whose ground type is written as an attribute, not
        /// as a child element. PreDev and PostDev share most child names, but only PreDev writes
        /// OriginalRainfallDepth, the custom-depth flag and the Fd pair, and only PostDev writes
        /// InputEnabled. The "PerviousColor" and "ImperviousColor" elements hold the
        /// IsCustomRunoffCoeff flags, and PondSizing's "ARI" holds SSR_ARI. PondDetailing writes
        /// the circular pipe, rectangular pipe and drain data whatever DetailingType is, and it
        /// passes Irregular to saveAreaProviders.
        /// </summary>
        private XElement getOSDItems()
        {
            //  create a new XML element

            return new XElement("OSD",
                   new XAttribute("OSDType", osdPrj.Type.Type),  // OSDType, Above or Below Ground
                   new XElement("ShowPoint", osdPrj.GraphShowPoint),
                   new XElement("ShowValue", osdPrj.GraphShowValue),
                   new XElement("ProjectProgress", osdPrj.ProjectProgress.ToString()),
                   new XElement("State", osdPrj.State),
                   new XElement("Location", osdPrj.Location),
                   new XElement("TotalCatchmentArea", osdPrj.CatchmentArea),

                   new XElement("PreDev",
                           new XElement("FlowPathLength", osdPrj.PreDev.FlowPathLength),
                           new XElement("FlowPathSlope", osdPrj.PreDev.FlowPathSlope),
                           new XElement("tc", osdPrj.PreDev.tc),
                           new XElement("ARI", osdPrj.PreDev.ARI.ToString()),
                           new XElement("RainfallDepth", osdPrj.PreDev.RainfallDepth),
                           new XElement("OriginalRainfallDepth", osdPrj.PreDev.OriginalRainfallDepth),
                           new XElement("UseCustomRainfallDepth", osdPrj.PreDev.CustomRainfallDepth),                           
                           new XElement("RCCImpv", osdPrj.PreDev.RCCImpv.ToString()),
                           new XElement("RCCGraphTypeImp", osdPrj.PreDev.RCCGraphTypeImp.ToString()),
                           new XElement("RCCPerv", osdPrj.PreDev.RCCPerv.ToString()),
                           new XElement("RCCGraphTypePerv", osdPrj.PreDev.RCCGraphTypePerv.ToString()),
                           new XElement("Pervious", osdPrj.PreDev.PerviousCatchmentArea),
                           new XElement("PerviousValue", osdPrj.PreDev.RunoffCoeff_Perv),
                           new XElement("PerviousColor", osdPrj.PreDev.IsCustomRunoffCoeff_Pre),
                           new XElement("Impervious", osdPrj.PreDev.ImperviousCatchmentArea),
                           new XElement("ImperviousValue", osdPrj.PreDev.RunoffCoeff_Impv),
                           new XElement("ImperviousColor", osdPrj.PreDev.IsCustomRunoffCoeff_Impv),
                           new XElement("Coeff_a", osdPrj.PreDev.Coeff_a),
                           new XElement("Coeff_b", osdPrj.PreDev.Coeff_b),
                           new XElement("Coeff_c", osdPrj.PreDev.Coeff_c),
                           new XElement("Coeff_d", osdPrj.PreDev.Coeff_d),
                           new XElement("CustomCoefficient", osdPrj.PreDev.CustomCoefficient),
                           new XElement("CustomFd", osdPrj.PreDev.Fd),
                           new XElement("UseCustomFd", osdPrj.PreDev.CustomFD),
                           saveCustomRI(osdPrj.PreDev.userIntensity)
                    ),

                   new XElement("PostDev",
                           new XElement("OverlandFlowPathLength", osdPrj.PostDev.OverlandFlowPathLength),
                           new XElement("OverlandSurfaceSlope", osdPrj.PostDev.OverlandSurfaceSlope),
                           new XElement("ManningRoughness", osdPrj.PostDev.ManningRoughness),
                           new XElement("DrainageLength", osdPrj.PostDev.DrainageLength),
                           new XElement("DrainVelocity", osdPrj.PostDev.DrainVelocity),
                           new XElement("tc", osdPrj.PostDev.tc),
                           new XElement("ARI", osdPrj.PostDev.ARI.ToString()),
                           new XElement("RainfallDepth", osdPrj.PostDev.RainfallDepth),
                           new XElement("RCCImpv", osdPrj.PostDev.RCCImpv.ToString()),
                           new XElement("RCCGraphTypeImp", osdPrj.PostDev.RCCGraphTypeImp.ToString()),
                           new XElement("RCCPerv", osdPrj.PostDev.RCCPerv.ToString()),
                           new XElement("RCCGraphTypePerv", osdPrj.PostDev.RCCGraphTypePerv.ToString()),
                           new XElement("Pervious", osdPrj.PostDev.PerviousCatchmentArea),
                           new XElement("PerviousValue", osdPrj.PostDev.RunoffCoeff_Perv),
                           new XElement("PerviousColor", osdPrj.PostDev.IsCustomRunoffCoeff_Pre),
                           new XElement("Impervious", osdPrj.PostDev.ImperviousCatchmentArea),
                           new XElement("ImperviousValue", osdPrj.PostDev.RunoffCoeff_Impv),
                           new XElement("ImperviousColor", osdPrj.PostDev.IsCustomRunoffCoeff_Impv),
                           new XElement("Coeff_a", osdPrj.PostDev.Coeff_a),
                           new XElement("Coeff_b", osdPrj.PostDev.Coeff_b),
                           new XElement("Coeff_c", osdPrj.PostDev.Coeff_c),
                           new XElement("Coeff_d", osdPrj.PostDev.Coeff_d),
                           new XElement("CustomCoefficient", osdPrj.PostDev.CustomCoefficient),
                           saveCustomRI(osdPrj.PostDev.userIntensity),
                           new XElement("InputEnabled", osdPrj.PostDev.InputEnabled)
                    ),

                   new XElement("PondSizing",
                           new XElement("tcs", osdPrj.PondSizing.tcs),
                           new XElement("ARI", osdPrj.PondSizing.SSR_ARI.ToString()),                           
                           new XElement("PriOutletOrificeSize", osdPrj.PondSizing.PriOutlet_OrificeDia),
                           new XElement("PriOutletNoOfOrifice", osdPrj.PondSizing.PriOutlet_OrificeCount),
                           new XElement("PriOutletH", osdPrj.PondSizing.PriOutlet_H),
                           new XElement("PriOutletCd", osdPrj.PondSizing.PriOutlet_Cd),
                           new XElement("SecOutletARI", osdPrj.PondSizing.SecOutlet_ARI.ToString()),
                           new XElement("SecOutletCbcw", osdPrj.PondSizing.SecOutlet_Cbcw),
                           new XElement("SecOutletH", osdPrj.PondSizing.SecOutlet_H),
                           new XElement("SecOutletBaseWeir", osdPrj.PondSizing.SecOutlet_BaseWeir),
                           saveSSRCustomRI(osdPrj.PondSizing.ssrRI),
                           new XElement("InputEnabled", osdPrj.PondSizing.InputEnabled)
                           ),

                   new XElement("PondDetailing",                          
                           saveAreaProviders(PondDetailingType.Irregular, osdPrj.PondDetailing.areaProviders),
                           new XElement("DetailingType", osdPrj.PondDetailing.DetailingType),
                           new XElement("Length", osdPrj.PondDetailing.Length),
                           new XElement("Width", osdPrj.PondDetailing.Width),
                           new XElement("Depth", osdPrj.PondDetailing.Depth),
                           new XElement("SideSlope", 
                               new XElement("Numerator", osdPrj.PondDetailing.SideSlope.Numerator),
                               new XElement("Denominator", osdPrj.PondDetailing.SideSlope.Denominator)
                               ),
                           new XElement("Dtop", osdPrj.PondDetailing.Dtop),
                           new XElement("Dbottom", osdPrj.PondDetailing.Dbottom),
                           new XElement("PipeDiameter", osdPrj.PondDetailing.CircularPipeDetailingData.Diameter),
                           new XElement("PipeLength", osdPrj.PondDetailing.CircularPipeDetailingData.Length),
                           new XElement("CircularPipeNos", osdPrj.PondDetailing.CircularPipeDetailingData.Number),
                           new XElement("RectPipeWidth", osdPrj.PondDetailing.RectPipeDetailingData.Width),
                           new XElement("RectPipeHeight", osdPrj.PondDetailing.RectPipeDetailingData.Height),
                           new XElement("RectPipeLength", osdPrj.PondDetailing.RectPipeDetailingData.Length),
                           new XElement("RectPipeNos", osdPrj.PondDetailing.RectPipeDetailingData.Number),
                           new XElement("TDLStart", osdPrj.PondDetailing.DrainDetailingData.TDLStart),
                           new XElement("TDLEnd", osdPrj.PondDetailing.DrainDetailingData.TDLEnd),
                           new XElement("ILStart", osdPrj.PondDetailing.DrainDetailingData.ILStart),
                           new XElement("Gradient", osdPrj.PondDetailing.DrainDetailingData.Gradient),
                           new XElement("DrainLength", osdPrj.PondDetailing.DrainDetailingData.DrainLength),
                           new XElement("DrainWidth", osdPrj.PondDetailing.DrainDetailingData.DrainWidth),
                           new XElement("InputEnabled", osdPrj.PondDetailing.InputEnabled)
                           
                        ),

                   new XElement("PipeDesign", 
                           new XElement("PipeSize", osdPrj.PipeDesign.PipeSize),
                           new XElement("PipeGradient", osdPrj.PipeDesign.PipeGradient),
                           new XElement("InputEnabled", osdPrj.PipeDesign.InputEnabled)
                        )
            );
        }
        #endregion
    }
}
