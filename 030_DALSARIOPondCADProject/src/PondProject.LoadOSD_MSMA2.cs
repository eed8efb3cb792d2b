namespace DALSARIO.PondCAD.Project
{
    using DraNet.Data;
    using DALSARIO.Dranet.DranetEngine;
    using DALSARIO.Parameters;
    using DALSARIO.PondCAD.Engine;
    using DALSARIO.PondCAD.Engine.DetPond;
    using DALSARIO.PondCAD.Engine.IDF_MSMA2;
    using System;
    using System.Collections.Generic;
    using System.IO.Compression;
    using System.Xml.Linq;

    public partial class PondProject : IProject
      {
        #region Methods


        #region MSMA 2


     

        /// <summary>
        /// Reads every OSD_MSMA2 element under root into osdPrj_MSMA2, then applies the CCF
        /// correction to the pre- and post-development rainfall coefficients. Each element
        /// overwrites the same project object, so with several elements the last one wins. Optional
        /// elements that are absent leave the current value of the property untouched.
        /// </summary>
        private void parseOSDItems_MSMA2(XElement root)
        {
            double ver = 0;
            // If Version does not parse, ver stays 0. That sends the side slope down the pre-3.5
            // single-number path.
            double.TryParse(this.Version, out ver);
            // A null root returns before the CCF correction, so the coefficients are not corrected
            // on this path.
            if(root==null)return;
            var projects = root.Descendants("OSD_MSMA2");
            foreach (XElement xProject in projects)
            {
                // The OSDType attribute is required. Enum.Parse throws on a name that is not an
                // OSDType member. Only Above maps to AboveGround, and every other member maps to
                // BelowGround.
                if (((OSDType)Enum.Parse(typeof(OSDType), xProject.Attribute("OSDType").Value)) == OSDType.Above)
                    this.osdPrj_MSMA2.Type = AboveGround;
                else
                    this.osdPrj_MSMA2.Type = BelowGround;

                this.osdPrj_MSMA2.State = xProject.Element("State").Value;
                this.osdPrj_MSMA2.Location = xProject.Element("Location").Value;
                // SetLocation must run after both State and Location have been read, since it
                // takes them together.
                this.osdPrj_MSMA2.SetLocation(this.osdPrj_MSMA2.State, this.osdPrj_MSMA2.Location);
                var latitudeDeg = xProject.Element("LatitudeDeg");
                if (latitudeDeg!=null) this.osdPrj_MSMA2.LatitudeDeg = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = xProject.Element("LatitudeMin");
                if (latitudeDeg != null) this.osdPrj_MSMA2.LatitudeMin = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = xProject.Element("LatitudeSec");
                if (latitudeDeg != null) this.osdPrj_MSMA2.LatitudeSec = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = xProject.Element("LongitudeDeg");
                if (latitudeDeg != null) this.osdPrj_MSMA2.LongitudeDeg = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = xProject.Element("LongitudeMin");
                if (latitudeDeg != null) this.osdPrj_MSMA2.LongitudeMin = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = xProject.Element("LongitudeSec");
                if (latitudeDeg != null) this.osdPrj_MSMA2.LongitudeSec = Convert.ToDouble(latitudeDeg.Value);


                latitudeDeg = xProject.Element("TotalCatchmentArea");
                if (latitudeDeg != null) this.osdPrj_MSMA2.CatchmentArea = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = xProject.Element("ProceedToOrificeDesign");
                if (latitudeDeg != null) this.osdPrj_MSMA2.ProceedToOrificeDesign = Convert.ToBoolean(latitudeDeg.Value);

               

                #region PreDev
                var preDev = xProject.Element("PreDev");

                // FlowPathLength and FlowPathSlope are required, as is the PreDev element itself.
                // A missing one throws NullReferenceException and aborts the load.
                this.osdPrj_MSMA2.PreDev.FlowPathLength = Convert.ToDouble(preDev.Element("FlowPathLength").Value);
                this.osdPrj_MSMA2.PreDev.FlowPathSlope = Convert.ToDouble(preDev.Element("FlowPathSlope").Value);
                latitudeDeg = preDev.Element("tc");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PreDev.tc = Convert.ToDouble(latitudeDeg.Value);

                var ele = preDev.Element("ARI");
                if (ele != null) this.osdPrj_MSMA2.PreDev.ARI = (ARIValues)Enum.Parse(typeof(ARIValues), ele.Value);

                latitudeDeg = preDev.Element("Pervious");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PreDev.PerviousCatchmentArea = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = preDev.Element("PerviousValue");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PreDev.RunoffCoeff_Perv = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = preDev.Element("RunoffPervStatusText");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PreDev.RunoffPervStatusText = Convert.ToString(latitudeDeg.Value);

                latitudeDeg = preDev.Element("PerviousColor");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PreDev.IsCustomRunoffCoeff_Pre = Convert.ToBoolean(latitudeDeg.Value);

                latitudeDeg = preDev.Element("Impervious");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PreDev.ImperviousCatchmentArea = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = preDev.Element("ImperviousValue");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PreDev.RunoffCoeff_Impv = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = preDev.Element("RunoffImpervStatusText");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PreDev.RunoffImpervStatusText = Convert.ToString(latitudeDeg.Value);

                latitudeDeg = preDev.Element("ImperviousColor");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PreDev.IsCustomRunoffCoeff_Impv = Convert.ToBoolean(latitudeDeg.Value);

                // Absent Coeff_a to Coeff_d or CCF entries fall back to 1. This happens before
                // customRI is read, so a custom intensity does not replace the coefficients.
                ExtractIDFCoefficient(preDev, this.osdPrj_MSMA2.PreDev.IDFCoefficient);

                latitudeDeg = preDev.Element("customRI");
                if(latitudeDeg!=null)
                {
                    // When customRI is present, the user intensity is reset to null, and only
                    // hasvalue="true" restores a number. When the element is absent, the previous
                    // value is kept.
                    this.osdPrj_MSMA2.PreDev.userIntensity = null;
                    var attFN = latitudeDeg.Attribute("hasvalue");
                    if (attFN != null && Convert.ToBoolean(attFN.Value))
                    {
                        this.osdPrj_MSMA2.PreDev.userIntensity = Convert.ToDouble(latitudeDeg.Value);
                    }
                }
               
                #endregion



                #region PostDev

                var postDev = xProject.Element("PostDev");

                // These five PostDev elements are required, as is PostDev itself. A missing one
                // throws NullReferenceException.
                this.osdPrj_MSMA2.PostDev.OverlandFlowPathLength = Convert.ToDouble(postDev.Element("OverlandFlowPathLength").Value);
                this.osdPrj_MSMA2.PostDev.OverlandSurfaceSlope = Convert.ToDouble(postDev.Element("OverlandSurfaceSlope").Value);
                this.osdPrj_MSMA2.PostDev.ManningRoughness = Convert.ToDouble(postDev.Element("ManningRoughness").Value);
                this.osdPrj_MSMA2.PostDev.DrainageLength = Convert.ToDouble(postDev.Element("DrainageLength").Value);
                this.osdPrj_MSMA2.PostDev.DrainVelocity = Convert.ToDouble(postDev.Element("DrainVelocity").Value);

                latitudeDeg = postDev.Element("tc");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PostDev.tc = Convert.ToDouble(latitudeDeg.Value);

                ele = postDev.Element("ARI");
                if (ele != null) this.osdPrj_MSMA2.PostDev.ARI = (ARIValues)Enum.Parse(typeof(ARIValues), ele.Value);

                latitudeDeg = postDev.Element("Pervious");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PostDev.PerviousCatchmentArea = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = postDev.Element("PerviousValue");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PostDev.RunoffCoeff_Perv = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = postDev.Element("RunoffPervStatusText");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PostDev.RunoffPervStatusText = Convert.ToString(latitudeDeg.Value);

                latitudeDeg = postDev.Element("PerviousColor");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PostDev.IsCustomRunoffCoeff_Pre = Convert.ToBoolean(latitudeDeg.Value);

                latitudeDeg = postDev.Element("Impervious");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PostDev.ImperviousCatchmentArea = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = postDev.Element("ImperviousValue");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PostDev.RunoffCoeff_Impv = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = postDev.Element("RunoffImpervStatusText");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PostDev.RunoffImpervStatusText = Convert.ToString(latitudeDeg.Value);

                latitudeDeg = postDev.Element("ImperviousColor");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PostDev.IsCustomRunoffCoeff_Impv = Convert.ToBoolean(latitudeDeg.Value);

                ExtractIDFCoefficient(postDev,this.osdPrj_MSMA2.PostDev.IDFCoefficient);

                latitudeDeg = postDev.Element("customRI");
                if (latitudeDeg != null)
                {
                    this.osdPrj_MSMA2.PostDev.userIntensity = null;
                    var attFN = latitudeDeg.Attribute("hasvalue");
                    if (attFN != null && Convert.ToBoolean(attFN.Value))
                    {
                        this.osdPrj_MSMA2.PostDev.userIntensity = Convert.ToDouble(latitudeDeg.Value);
                    }
                }

                latitudeDeg = postDev.Element("InputEnabled");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PostDev.InputEnabled = Convert.ToBoolean(latitudeDeg.Value);

                #endregion


              


                #region PondSizing

                var pondSizing = xProject.Element("PondSizing");
                // PondSizing and tcs are required. The other sizing fields are optional.
                this.osdPrj_MSMA2.PondSizing.tcs= Convert.ToDouble(pondSizing.Element("tcs").Value);

                ele = pondSizing.Element("ARI");
                if (ele != null) this.osdPrj_MSMA2.PondSizing.SSR_ARI = (ARIValues)Enum.Parse(typeof(ARIValues), ele.Value);


                latitudeDeg = pondSizing.Element("PriOutletOrificeSize");
                // Convert.ToInt32 on a string throws FormatException for a decimal such as
                // "150.5", so the orifice size and count must be stored as whole numbers.
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondSizing.PriOutlet_OrificeDia = Convert.ToInt32(latitudeDeg.Value);

                latitudeDeg = pondSizing.Element("PriOutletNoOfOrifice");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondSizing.PriOutlet_OrificeCount = Convert.ToInt32(latitudeDeg.Value);

                latitudeDeg = pondSizing.Element("PriOutletH");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondSizing.PriOutlet_H = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = pondSizing.Element("PriOutletCd");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondSizing.PriOutlet_Cd = Convert.ToDouble(latitudeDeg.Value);

                ele = pondSizing.Element("SecOutletARI");
                if (ele != null) this.osdPrj_MSMA2.PondSizing.SecOutlet_ARI = (ARIValues)Enum.Parse(typeof(ARIValues), ele.Value);

                latitudeDeg = pondSizing.Element("SecOutletCbcw");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondSizing.SecOutlet_Cbcw = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = pondSizing.Element("SecOutletH");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondSizing.SecOutlet_H = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = pondSizing.Element("SecOutletBaseWeir");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondSizing.SecOutlet_BaseWeir = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = pondSizing.Element("SSRcustomRI");
                if (latitudeDeg != null)
                {
                    // When SSRcustomRI is present, it clears ssrRI first. A new table is built
                    // only when hasvalue is true.
                    this.osdPrj_MSMA2.PondSizing.ssrRI = null;
                    var attFN = latitudeDeg.Attribute("hasvalue");
                    if (attFN != null && Convert.ToBoolean(attFN.Value))
                    {
                        this.osdPrj_MSMA2.PondSizing.ssrRI = new Dictionary<int, double>();
                        foreach (var eleCustRI in latitudeDeg.Elements("customRI"))
                        {
                            int index = Convert.ToInt32(eleCustRI.Attribute("index").Value);
                            double rivalue = Convert.ToDouble(eleCustRI.Value);
                            // Add throws ArgumentException if two customRI children carry the same
                            // index.
                            this.osdPrj_MSMA2.PondSizing.ssrRI.Add(index, rivalue);
                        }
                    }
                }

                latitudeDeg = pondSizing.Element("InputEnabled");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondSizing.InputEnabled = Convert.ToBoolean(latitudeDeg.Value);


                #endregion

                #region PondDetailing

                // PondDetailing is required, and it is dereferenced on the next line.
                var pondDetailing = xProject.Element("PondDetailing");

                var areaProviders=pondDetailing.Element("AreaProviders");

                // In the layout with AreaProviders, the provider list is cleared and rebuilt from
                // each PondType child. Enum.Parse throws if Selected is not a PondDetailingType
                // name.
                if (areaProviders != null)
                {
                    var selected = ((PondDetailingType)Enum.Parse(typeof(PondDetailingType), areaProviders.Attribute("Selected").Value));

                    this.osdPrj_MSMA2.PondDetailing.areaProviders.Clear();

                    foreach (var pondType in areaProviders.Elements("PondType"))
                    {
                        var apro = this.readPondType(pondType);
                        // Entries that readPondType returns as null are skipped. Dictionary.Add
                        // throws if two entries share the same PondType.
                        if (apro != null)
                        {
                            this.osdPrj_MSMA2.PondDetailing.areaProviders.Add(apro.PondType,apro);
                        }
                    }
                }
                else
                {
                    // This is the layout without AreaProviders: a single PondType replaces all
                    // providers. A Regular pond also gets an empty IrregularPond under Equations,
                    // so both providers exist afterwards.
                    var pondType = pondDetailing.Element("PondType");
                    if (pondType != null)
                    {
                        var apro = this.readPondType(pondType);
                        this.osdPrj_MSMA2.PondDetailing.areaProviders.Clear();
                        this.osdPrj_MSMA2.PondDetailing.areaProviders.Add(apro.PondType, apro);
                        if(apro.PondType == PondDetailingType.Rectangular)
                        {
                            this.osdPrj_MSMA2.PondDetailing.areaProviders.Add(PondDetailingType.Irregular, new IrregularPond());
                        }
                    }
                }

                // DetailingType is read separately from the AreaProviders Selected attribute.
                var ele2 = pondDetailing.Element("DetailingType");

                if (ele2 != null)
                {
                    this.osdPrj_MSMA2.PondDetailing.DetailingType = ((PondDetailingType)Enum.Parse(typeof(PondDetailingType), ele2.Value));
                }

                latitudeDeg = pondDetailing.Element("Length");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondDetailing.Length = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = pondDetailing.Element("Width");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondDetailing.Width = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = pondDetailing.Element("Depth");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondDetailing.Depth = Convert.ToDouble(latitudeDeg.Value);


                latitudeDeg = pondDetailing.Element("SideSlope");
                if (latitudeDeg != null)
                {
                    // Files older than 3.5 store the side slope as a single number, which is read
                    // as the ratio 1:n. For example, a stored "2" becomes Numerator 1 and
                    // Denominator 2. Newer files store Numerator and Denominator as child
                    // elements.
                    if (ver < 3.5)
                    {
                        var temp = Convert.ToDouble(latitudeDeg.Value);
                        this.osdPrj_MSMA2.PondDetailing.SideSlope.Numerator = 1;
                        this.osdPrj_MSMA2.PondDetailing.SideSlope.Denominator = temp;
                    }
                    else
                    {
                        var numerator = Convert.ToDouble(latitudeDeg.Element("Numerator").Value);
                        var denominator = Convert.ToDouble(latitudeDeg.Element("Denominator").Value);
                        this.osdPrj_MSMA2.PondDetailing.SideSlope.Numerator = numerator;
                        this.osdPrj_MSMA2.PondDetailing.SideSlope.Denominator = denominator;
                    }
                }

                latitudeDeg = pondDetailing.Element("Dtop");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondDetailing.Dtop = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = pondDetailing.Element("Dbottom");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondDetailing.Dbottom = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = pondDetailing.Element("Volume");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondDetailing.Volume = Convert.ToDouble(latitudeDeg.Value);

                //CircularPipeDetailing
                latitudeDeg = pondDetailing.Element("PipeLength");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondDetailing.CircularPipeDetailingData.Length = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = pondDetailing.Element("CircularPipeNos");
                // Convert.ToUInt32 throws OverflowException for a negative count.
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondDetailing.CircularPipeDetailingData.Number = Convert.ToUInt32(latitudeDeg.Value);

                latitudeDeg = pondDetailing.Element("PipeDiameter");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondDetailing.CircularPipeDetailingData.Diameter = Convert.ToDouble(latitudeDeg.Value);

                //RectangularPipeDetailing
                latitudeDeg = pondDetailing.Element("RectPipeWidth");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondDetailing.RectPipeDetailingData.Width = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = pondDetailing.Element("RectPipeHeight");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondDetailing.RectPipeDetailingData.Height = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = pondDetailing.Element("RectPipeLength");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondDetailing.RectPipeDetailingData.Length = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = pondDetailing.Element("RectPipeNos");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondDetailing.RectPipeDetailingData.Number = Convert.ToUInt32(latitudeDeg.Value);

                //DrainDetailing
                latitudeDeg = pondDetailing.Element("TDLStart");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondDetailing.DrainDetailingData.TDLStart = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = pondDetailing.Element("TDLEnd");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondDetailing.DrainDetailingData.TDLEnd = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = pondDetailing.Element("ILStart");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondDetailing.DrainDetailingData.ILStart = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = pondDetailing.Element("Gradient");
                // Gradient is parsed as an integer, so a stored fraction throws FormatException.
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondDetailing.DrainDetailingData.Gradient = Convert.ToInt32(latitudeDeg.Value);

                latitudeDeg = pondDetailing.Element("DrainLength");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondDetailing.DrainDetailingData.DrainLength = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = pondDetailing.Element("DrainWidth");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondDetailing.DrainDetailingData.DrainWidth = Convert.ToDouble(latitudeDeg.Value);

                latitudeDeg = pondDetailing.Element("InputEnabled");
                if (latitudeDeg != null) this.osdPrj_MSMA2.PondDetailing.InputEnabled = Convert.ToBoolean(latitudeDeg.Value);


                #endregion

                #region PipeDesign

                var pipeDesign = xProject.Element("PipeDesign");

                // PipeDesign is optional. Without it, the pipe size, gradient and input flag keep
                // their current values.
                if (pipeDesign != null)
                {
                    latitudeDeg = pipeDesign.Element("PipeSize");
                    if (latitudeDeg != null) this.osdPrj_MSMA2.PipeDesign.PipeSize = Convert.ToInt32(latitudeDeg.Value);

                    latitudeDeg = pipeDesign.Element("PipeGradient");
                    if (latitudeDeg != null) this.osdPrj_MSMA2.PipeDesign.PipeGradient = Convert.ToInt32(latitudeDeg.Value);

                    latitudeDeg = pipeDesign.Element("InputEnabled");
                    if (latitudeDeg != null) this.osdPrj_MSMA2.PipeDesign.InputEnabled = Convert.ToBoolean(latitudeDeg.Value);
                }

                #endregion


                latitudeDeg = xProject.Element("ProjectProgress");
                // Enum.Parse throws if ProjectProgress is not a ProjectStateEnum name.
                if (latitudeDeg != null) this.osdPrj_MSMA2.ProjectProgress =(ProjectStateEnum) Enum.Parse(typeof(ProjectStateEnum),latitudeDeg.Value);
                // This must come after every InputEnabled flag has been read. At the PondSizing or
                // PondDetailing stage it forces the post-development, sizing, detailing and pipe
                // inputs back on, overriding the saved flags.
                if (this.osdPrj_MSMA2.ProjectProgress == ProjectStateEnum.PondDetailing || this.osdPrj_MSMA2.ProjectProgress == ProjectStateEnum.PondSizing)
                {
                    var pipeDesign2 = this.osdPrj_MSMA2.PipeDesign;
                    var pondDetailing2 = this.osdPrj_MSMA2.PondDetailing;
                    this.osdPrj_MSMA2.PondSizing.InputEnabled = this.osdPrj_MSMA2.PostDev.InputEnabled = pondDetailing2.InputEnabled = pipeDesign2.InputEnabled = true;
                }

                latitudeDeg = xProject.Element("ShowPoint");
                if (latitudeDeg != null) this.osdPrj_MSMA2.GraphShowPoint = Convert.ToBoolean(latitudeDeg.Value);

                latitudeDeg = xProject.Element("ShowValue");
                if (latitudeDeg != null) this.osdPrj_MSMA2.GraphShowValue = Convert.ToBoolean(latitudeDeg.Value);
            }
            // This runs once, after the loop, using the final ARI and LocationIndex. It must
            // follow ExtractIDFCoefficient and SetLocation, because it works on the values they
            // set. It also runs when root holds no OSD_MSMA2 element, and then corrects whatever
            // coefficients the project already held.
            CorrectionUtils.CCFCorrection(this.osdPrj_MSMA2.PreDev.IDFCoefficient, this.osdPrj_MSMA2.PreDev.ARI, osdPrj_MSMA2.LocationIndex);
          CorrectionUtils.CCFCorrection(this.osdPrj_MSMA2.PostDev.IDFCoefficient, this.osdPrj_MSMA2.PostDev.ARI, osdPrj_MSMA2.LocationIndex);
        }

        /// <summary>
        /// Builds a CoefficientItem from Coeff_a, Coeff_b, Coeff_c, Coeff_d and CCF under xElement,
        /// using 1 for each one that is missing. The whole Coefficients value is replaced, never
        /// merged. For example, with only Coeff_a = 50 present, the item becomes (50, 1, 1, 1, 1).
        /// </summary>
        private static void ExtractIDFCoefficient(XElement xElement, IDFCoefficient idfCoefficient)
        {
            double aVal, bVal, cVal, dVal, cc;
            XElement latitudeDeg;
            latitudeDeg = xElement.Element("Coeff_a");
            aVal = latitudeDeg != null ? Convert.ToDouble(latitudeDeg.Value) : 1;

            latitudeDeg = xElement.Element("Coeff_b");
            bVal = latitudeDeg != null ? Convert.ToDouble(latitudeDeg.Value) : 1;

            latitudeDeg = xElement.Element("Coeff_c");
            cVal = latitudeDeg != null ? Convert.ToDouble(latitudeDeg.Value) : 1;

            latitudeDeg = xElement.Element("Coeff_d");
            dVal = latitudeDeg != null ? Convert.ToDouble(latitudeDeg.Value) : 1;

            latitudeDeg = xElement.Element("CCF");
            cc = latitudeDeg != null ? Convert.ToDouble(latitudeDeg.Value) : 1;

            idfCoefficient.Coefficients = new FCDetail.CoefficientItem(aVal, bVal, cVal, dVal, cc);

        }

        

        #endregion
        #endregion
    }
}
