/*
 * Reads each OSD_MSMA2 element found under a saved project's XML root and copies its values into
 * the shared osdPrj_MSMA2 object, one section at a time: outlet type and location, catchment,
 * PreDev, PostDev, PondSizing, PondDetailing, PipeDesign, then progress and graph flags. Most
 * elements are optional and, when absent, leave the current value alone, but some sections and
 * fields are read without a null check and throw if missing. The SideSlope layout depends on the
 * project Version. After the loop, both IDF coefficient sets, filled by ExtractIDFCoefficient, are
 * passed to CorrectionUtils.CCFCorrection.
 */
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
        /// Every matching OSD_MSMA2 descendant writes into the same osdPrj_MSMA2, so with several
        /// such elements the later one overwrites whatever fields it contains. A null root returns
        /// before the CCF correction, but a root with no OSD_MSMA2 elements still reaches it.
        /// </summary>
        private void parseOSDItems_MSMA2(XElement root)
        {
            // ver stays 0 when Version does not parse as a double, which sends SideSlope down the
            // old single-number branch. Version "3.5" takes the Numerator/Denominator branch;
            // "3.4" or an unparsable string takes the old one.
            double ver = 0;
            double.TryParse(this.Version, out ver);
            if(root==null)return;
            var projects = root.Descendants("OSD_MSMA2");
            foreach (XElement xProject in projects)
            {
                // A missing OSDType attribute makes .Value throw, and an unknown name makes
                // Enum.Parse throw; any parsed value other than Above selects BelowGround.
                if (((OSDType)Enum.Parse(typeof(OSDType), xProject.Attribute("OSDType").Value)) == OSDType.Above)
                    this.osdPrj_MSMA2.Type = AboveGround;
                else
                    this.osdPrj_MSMA2.Type = BelowGround;

                // State and Location are required elements; SetLocation is called only after both
                // have been assigned, and receives them as its arguments.
                this.osdPrj_MSMA2.State = xProject.Element("State").Value;
                this.osdPrj_MSMA2.Location = xProject.Element("Location").Value;
                this.osdPrj_MSMA2.SetLocation(this.osdPrj_MSMA2.State, this.osdPrj_MSMA2.Location);
                var element = xProject.Element("LatitudeDeg");
                if (element!=null) this.osdPrj_MSMA2.LatitudeDeg = Convert.ToDouble(element.Value);

                element = xProject.Element("LatitudeMin");
                if (element != null) this.osdPrj_MSMA2.LatitudeMin = Convert.ToDouble(element.Value);

                element = xProject.Element("LatitudeSec");
                if (element != null) this.osdPrj_MSMA2.LatitudeSec = Convert.ToDouble(element.Value);

                element = xProject.Element("LongitudeDeg");
                if (element != null) this.osdPrj_MSMA2.LongitudeDeg = Convert.ToDouble(element.Value);

                element = xProject.Element("LongitudeMin");
                if (element != null) this.osdPrj_MSMA2.LongitudeMin = Convert.ToDouble(element.Value);

                element = xProject.Element("LongitudeSec");
                if (element != null) this.osdPrj_MSMA2.LongitudeSec = Convert.ToDouble(element.Value);


                element = xProject.Element("TotalCatchmentArea");
                if (element != null) this.osdPrj_MSMA2.CatchmentArea = Convert.ToDouble(element.Value);

                element = xProject.Element("ProceedToOrificeDesign");
                // Convert.ToBoolean accepts only "True" or "False", ignoring case; any other text
                // throws FormatException.
                if (element != null) this.osdPrj_MSMA2.ProceedToOrificeDesign = Convert.ToBoolean(element.Value);

               

                #region PreDev
                // PreDev is read without a null check, as are FlowPathLength and FlowPathSlope, so
                // a file lacking any of them throws here.
                var preDev = xProject.Element("PreDev");

                this.osdPrj_MSMA2.PreDev.FlowPathLength = Convert.ToDouble(preDev.Element("FlowPathLength").Value);
                this.osdPrj_MSMA2.PreDev.FlowPathSlope = Convert.ToDouble(preDev.Element("FlowPathSlope").Value);
                element = preDev.Element("tc");
                if (element != null) this.osdPrj_MSMA2.PreDev.tc = Convert.ToDouble(element.Value);

                var ele = preDev.Element("ARI");
                // ARI must hold an ARIValues member name, or a number, for Enum.Parse to succeed.
                if (ele != null) this.osdPrj_MSMA2.PreDev.ARI = (ARIValues)Enum.Parse(typeof(ARIValues), ele.Value);

                element = preDev.Element("Pervious");
                if (element != null) this.osdPrj_MSMA2.PreDev.PerviousCatchmentArea = Convert.ToDouble(element.Value);

                element = preDev.Element("PerviousValue");
                if (element != null) this.osdPrj_MSMA2.PreDev.RunoffCoeff_Perv = Convert.ToDouble(element.Value);

                element = preDev.Element("RunoffPervStatusText");
                if (element != null) this.osdPrj_MSMA2.PreDev.RunoffPervStatusText = Convert.ToString(element.Value);

                element = preDev.Element("PerviousColor");
                // The element named PerviousColor is read as a boolean into
                // IsCustomRunoffCoeff_Pre; ImperviousColor below is read the same way into
                // IsCustomRunoffCoeff_Impv.
                if (element != null) this.osdPrj_MSMA2.PreDev.IsCustomRunoffCoeff_Pre = Convert.ToBoolean(element.Value);

                element = preDev.Element("Impervious");
                if (element != null) this.osdPrj_MSMA2.PreDev.ImperviousCatchmentArea = Convert.ToDouble(element.Value);

                element = preDev.Element("ImperviousValue");
                if (element != null) this.osdPrj_MSMA2.PreDev.RunoffCoeff_Impv = Convert.ToDouble(element.Value);

                element = preDev.Element("RunoffImpervStatusText");
                if (element != null) this.osdPrj_MSMA2.PreDev.RunoffImpervStatusText = Convert.ToString(element.Value);

                element = preDev.Element("ImperviousColor");
                if (element != null) this.osdPrj_MSMA2.PreDev.IsCustomRunoffCoeff_Impv = Convert.ToBoolean(element.Value);

                // Replaces the coefficients on the existing PreDev IDFCoefficient object; any
                // coefficient element missing under PreDev becomes 1.
                ExtractIDFCoefficient(preDev, this.osdPrj_MSMA2.PreDev.IDFCoefficient);

                element = preDev.Element("customRI");
                // When customRI is present, userIntensity is first reset to null and is only set
                // when the hasvalue attribute reads true. For example, <customRI
                // hasvalue="false">12</customRI> leaves it null. If customRI is absent, the prior
                // value is kept.
                if(element!=null)
                {
                    this.osdPrj_MSMA2.PreDev.userIntensity = null;
                    var attFN = element.Attribute("hasvalue");
                    if (attFN != null && Convert.ToBoolean(attFN.Value))
                    {
                        this.osdPrj_MSMA2.PreDev.userIntensity = Convert.ToDouble(element.Value);
                    }
                }
               
                #endregion



                #region PostDev

                // PostDev and its five flow-path elements are read without null checks, so each is
                // required.
                var postDev = xProject.Element("PostDev");

                this.osdPrj_MSMA2.PostDev.OverlandFlowPathLength = Convert.ToDouble(postDev.Element("OverlandFlowPathLength").Value);
                this.osdPrj_MSMA2.PostDev.OverlandSurfaceSlope = Convert.ToDouble(postDev.Element("OverlandSurfaceSlope").Value);
                this.osdPrj_MSMA2.PostDev.ManningRoughness = Convert.ToDouble(postDev.Element("ManningRoughness").Value);
                this.osdPrj_MSMA2.PostDev.DrainageLength = Convert.ToDouble(postDev.Element("DrainageLength").Value);
                this.osdPrj_MSMA2.PostDev.DrainVelocity = Convert.ToDouble(postDev.Element("DrainVelocity").Value);

                element = postDev.Element("tc");
                // From here the optional PostDev fields follow the same pattern as PreDev, where a
                // missing element keeps the current value.
                if (element != null) this.osdPrj_MSMA2.PostDev.tc = Convert.ToDouble(element.Value);

                ele = postDev.Element("ARI");
                if (ele != null) this.osdPrj_MSMA2.PostDev.ARI = (ARIValues)Enum.Parse(typeof(ARIValues), ele.Value);

                element = postDev.Element("Pervious");
                if (element != null) this.osdPrj_MSMA2.PostDev.PerviousCatchmentArea = Convert.ToDouble(element.Value);

                element = postDev.Element("PerviousValue");
                if (element != null) this.osdPrj_MSMA2.PostDev.RunoffCoeff_Perv = Convert.ToDouble(element.Value);

                element = postDev.Element("RunoffPervStatusText");
                if (element != null) this.osdPrj_MSMA2.PostDev.RunoffPervStatusText = Convert.ToString(element.Value);

                element = postDev.Element("PerviousColor");
                if (element != null) this.osdPrj_MSMA2.PostDev.IsCustomRunoffCoeff_Pre = Convert.ToBoolean(element.Value);

                element = postDev.Element("Impervious");
                if (element != null) this.osdPrj_MSMA2.PostDev.ImperviousCatchmentArea = Convert.ToDouble(element.Value);

                element = postDev.Element("ImperviousValue");
                if (element != null) this.osdPrj_MSMA2.PostDev.RunoffCoeff_Impv = Convert.ToDouble(element.Value);

                element = postDev.Element("RunoffImpervStatusText");
                if (element != null) this.osdPrj_MSMA2.PostDev.RunoffImpervStatusText = Convert.ToString(element.Value);

                element = postDev.Element("ImperviousColor");
                if (element != null) this.osdPrj_MSMA2.PostDev.IsCustomRunoffCoeff_Impv = Convert.ToBoolean(element.Value);

                // Fills PostDev's own IDFCoefficient object, so pre- and post-development
                // coefficients stay separate.
                ExtractIDFCoefficient(postDev,this.osdPrj_MSMA2.PostDev.IDFCoefficient);

                element = postDev.Element("customRI");
                // Uses the same reset-then-set rule as PreDev: a present element clears
                // userIntensity, and only hasvalue="true" gives it a value.
                if (element != null)
                {
                    this.osdPrj_MSMA2.PostDev.userIntensity = null;
                    var attFN = element.Attribute("hasvalue");
                    if (attFN != null && Convert.ToBoolean(attFN.Value))
                    {
                        this.osdPrj_MSMA2.PostDev.userIntensity = Convert.ToDouble(element.Value);
                    }
                }

                element = postDev.Element("InputEnabled");
                // This flag may be overridden to true further down, depending on ProjectProgress.
                if (element != null) this.osdPrj_MSMA2.PostDev.InputEnabled = Convert.ToBoolean(element.Value);

                #endregion


              


                #region PondSizing

                // PondSizing and its tcs element are required; a missing one throws.
                var pondSizing = xProject.Element("PondSizing");
                this.osdPrj_MSMA2.PondSizing.tcs= Convert.ToDouble(pondSizing.Element("tcs").Value);

                ele = pondSizing.Element("ARI");
                // The SSR_ARI property is loaded from an element simply named ARI.
                if (ele != null) this.osdPrj_MSMA2.PondSizing.SSR_ARI = (ARIValues)Enum.Parse(typeof(ARIValues), ele.Value);


                element = pondSizing.Element("PriOutletOrificeSize");
                // Orifice size and count use Convert.ToInt32, so text such as "12.5" throws
                // FormatException instead of rounding.
                if (element != null) this.osdPrj_MSMA2.PondSizing.PriOutlet_OrificeDia = Convert.ToInt32(element.Value);

                element = pondSizing.Element("PriOutletNoOfOrifice");
                if (element != null) this.osdPrj_MSMA2.PondSizing.PriOutlet_OrificeCount = Convert.ToInt32(element.Value);

                element = pondSizing.Element("PriOutletH");
                if (element != null) this.osdPrj_MSMA2.PondSizing.PriOutlet_H = Convert.ToDouble(element.Value);

                element = pondSizing.Element("PriOutletCd");
                if (element != null) this.osdPrj_MSMA2.PondSizing.PriOutlet_Cd = Convert.ToDouble(element.Value);

                ele = pondSizing.Element("SecOutletARI");
                if (ele != null) this.osdPrj_MSMA2.PondSizing.SecOutlet_ARI = (ARIValues)Enum.Parse(typeof(ARIValues), ele.Value);

                element = pondSizing.Element("SecOutletCbcw");
                if (element != null) this.osdPrj_MSMA2.PondSizing.SecOutlet_Cbcw = Convert.ToDouble(element.Value);

                element = pondSizing.Element("SecOutletH");
                if (element != null) this.osdPrj_MSMA2.PondSizing.SecOutlet_H = Convert.ToDouble(element.Value);

                element = pondSizing.Element("SecOutletBaseWeir");
                if (element != null) this.osdPrj_MSMA2.PondSizing.SecOutlet_BaseWeir = Convert.ToDouble(element.Value);

                element = pondSizing.Element("SSRcustomRI");
                // Same reset rule as customRI. With hasvalue true, a fresh dictionary is built
                // from the child customRI elements, keyed by their index attribute. A missing
                // index attribute throws, and a repeated index makes Dictionary.Add throw
                // ArgumentException.
                if (element != null)
                {
                    this.osdPrj_MSMA2.PondSizing.ssrRI = null;
                    var attFN = element.Attribute("hasvalue");
                    if (attFN != null && Convert.ToBoolean(attFN.Value))
                    {
                        this.osdPrj_MSMA2.PondSizing.ssrRI = new Dictionary<int, double>();
                        foreach (var eleCustRI in element.Elements("customRI"))
                        {
                            int index = Convert.ToInt32(eleCustRI.Attribute("index").Value);
                            double rivalue = Convert.ToDouble(eleCustRI.Value);
                            this.osdPrj_MSMA2.PondSizing.ssrRI.Add(index, rivalue);
                        }
                    }
                }

                element = pondSizing.Element("InputEnabled");
                // This can also be forced to true later by the ProjectProgress check.
                if (element != null) this.osdPrj_MSMA2.PondSizing.InputEnabled = Convert.ToBoolean(element.Value);


                #endregion

                #region PondDetailing

                // PondDetailing is required; only its children are checked for null.
                var pondDetailing = xProject.Element("PondDetailing");

                var areaProviders=pondDetailing.Element("AreaProviders");

                if (areaProviders != null)
                {
                    var selected = ((PondDetailingType)Enum.Parse(typeof(PondDetailingType), areaProviders.Attribute("Selected").Value));

                    this.osdPrj_MSMA2.PondDetailing.areaProviders.Clear();

                    foreach (var pondType in areaProviders.Elements("PondType"))
                    {
                        var apro = this.readPondType(pondType);
                        if (apro != null)
                        {
                            this.osdPrj_MSMA2.PondDetailing.areaProviders.Add(apro.PondType,apro);
                        }
                    }
                }
                else
                {
                    // The single-PondType layout replaces the map with that one provider. A
                    // Rectangular provider also gets a new IrregularPond under Irregular, so both
                    // shapes are available. With no PondType element, the map is left as it was.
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

                var ele2 = pondDetailing.Element("DetailingType");

                if (ele2 != null)
                {
                    // DetailingType must parse as a PondDetailingType name; when the element is
                    // absent, the current detailing type is kept.
                    this.osdPrj_MSMA2.PondDetailing.DetailingType = ((PondDetailingType)Enum.Parse(typeof(PondDetailingType), ele2.Value));
                }

                element = pondDetailing.Element("Length");
                // Length, Width and Depth are each optional and keep their current values when
                // absent.
                if (element != null) this.osdPrj_MSMA2.PondDetailing.Length = Convert.ToDouble(element.Value);

                element = pondDetailing.Element("Width");
                if (element != null) this.osdPrj_MSMA2.PondDetailing.Width = Convert.ToDouble(element.Value);

                element = pondDetailing.Element("Depth");
                if (element != null) this.osdPrj_MSMA2.PondDetailing.Depth = Convert.ToDouble(element.Value);


                element = pondDetailing.Element("SideSlope");
                // For ver < 3.5 the element text is one number, used as the denominator with
                // numerator 1, so "3" becomes 1:3. Otherwise the Numerator and Denominator child
                // elements are both required.
                if (element != null)
                {
                    if (ver < 3.5)
                    {
                        var denominator = Convert.ToDouble(element.Value);
                        this.osdPrj_MSMA2.PondDetailing.SideSlope.Numerator = 1;
                        this.osdPrj_MSMA2.PondDetailing.SideSlope.Denominator = denominator;
                    }
                    else
                    {
                        var numerator = Convert.ToDouble(element.Element("Numerator").Value);
                        var denominator = Convert.ToDouble(element.Element("Denominator").Value);
                        this.osdPrj_MSMA2.PondDetailing.SideSlope.Numerator = numerator;
                        this.osdPrj_MSMA2.PondDetailing.SideSlope.Denominator = denominator;
                    }
                }

                element = pondDetailing.Element("Dtop");
                // Dtop, Dbottom and Volume are optional; a missing element keeps the value already
                // on PondDetailing.
                if (element != null) this.osdPrj_MSMA2.PondDetailing.Dtop = Convert.ToDouble(element.Value);

                element = pondDetailing.Element("Dbottom");
                if (element != null) this.osdPrj_MSMA2.PondDetailing.Dbottom = Convert.ToDouble(element.Value);

                element = pondDetailing.Element("Volume");
                if (element != null) this.osdPrj_MSMA2.PondDetailing.Volume = Convert.ToDouble(element.Value);

                //CircularPipeDetailing
                element = pondDetailing.Element("PipeLength");
                // Length, Number and Diameter are all stored on CircularPipeDetailingData,
                // separate from the pond's own dimensions above.
                if (element != null) this.osdPrj_MSMA2.PondDetailing.CircularPipeDetailingData.Length = Convert.ToDouble(element.Value);

                element = pondDetailing.Element("CircularPipeNos");
                // The pipe count uses Convert.ToUInt32, so "-1" throws OverflowException and "2.0"
                // throws FormatException.
                if (element != null) this.osdPrj_MSMA2.PondDetailing.CircularPipeDetailingData.Number = Convert.ToUInt32(element.Value);

                element = pondDetailing.Element("PipeDiameter");
                if (element != null) this.osdPrj_MSMA2.PondDetailing.CircularPipeDetailingData.Diameter = Convert.ToDouble(element.Value);

                //RectangularPipeDetailing
                element = pondDetailing.Element("RectPipeWidth");
                // These fields fill RectPipeDetailingData, separate from the circular-pipe data;
                // each element is optional.
                if (element != null) this.osdPrj_MSMA2.PondDetailing.RectPipeDetailingData.Width = Convert.ToDouble(element.Value);

                element = pondDetailing.Element("RectPipeHeight");
                if (element != null) this.osdPrj_MSMA2.PondDetailing.RectPipeDetailingData.Height = Convert.ToDouble(element.Value);

                element = pondDetailing.Element("RectPipeLength");
                if (element != null) this.osdPrj_MSMA2.PondDetailing.RectPipeDetailingData.Length = Convert.ToDouble(element.Value);

                element = pondDetailing.Element("RectPipeNos");
                // Like the circular count, the number of rectangular pipes must be a non-negative
                // whole number.
                if (element != null) this.osdPrj_MSMA2.PondDetailing.RectPipeDetailingData.Number = Convert.ToUInt32(element.Value);

                //DrainDetailing
                element = pondDetailing.Element("TDLStart");
                // The drain fields fill DrainDetailingData; each element is optional.
                if (element != null) this.osdPrj_MSMA2.PondDetailing.DrainDetailingData.TDLStart = Convert.ToDouble(element.Value);

                element = pondDetailing.Element("TDLEnd");
                if (element != null) this.osdPrj_MSMA2.PondDetailing.DrainDetailingData.TDLEnd = Convert.ToDouble(element.Value);

                element = pondDetailing.Element("ILStart");
                if (element != null) this.osdPrj_MSMA2.PondDetailing.DrainDetailingData.ILStart = Convert.ToDouble(element.Value);

                element = pondDetailing.Element("Gradient");
                // Gradient is parsed as an Int32, so a fractional value in the file throws.
                if (element != null) this.osdPrj_MSMA2.PondDetailing.DrainDetailingData.Gradient = Convert.ToInt32(element.Value);

                element = pondDetailing.Element("DrainLength");
                if (element != null) this.osdPrj_MSMA2.PondDetailing.DrainDetailingData.DrainLength = Convert.ToDouble(element.Value);

                element = pondDetailing.Element("DrainWidth");
                if (element != null) this.osdPrj_MSMA2.PondDetailing.DrainDetailingData.DrainWidth = Convert.ToDouble(element.Value);

                element = pondDetailing.Element("InputEnabled");
                if (element != null) this.osdPrj_MSMA2.PondDetailing.InputEnabled = Convert.ToBoolean(element.Value);


                #endregion

                #region PipeDesign

                // The whole PipeDesign section is optional; when it is absent, all PipeDesign
                // values stay unchanged.
                var pipeDesign = xProject.Element("PipeDesign");

                if (pipeDesign != null)
                {
                    element = pipeDesign.Element("PipeSize");
                    if (element != null) this.osdPrj_MSMA2.PipeDesign.PipeSize = Convert.ToInt32(element.Value);

                    element = pipeDesign.Element("PipeGradient");
                    if (element != null) this.osdPrj_MSMA2.PipeDesign.PipeGradient = Convert.ToInt32(element.Value);

                    element = pipeDesign.Element("InputEnabled");
                    if (element != null) this.osdPrj_MSMA2.PipeDesign.InputEnabled = Convert.ToBoolean(element.Value);
                }

                #endregion


                element = xProject.Element("ProjectProgress");
                // When ProjectProgress is absent, the check below uses whatever value osdPrj_MSMA2
                // already held.
                if (element != null) this.osdPrj_MSMA2.ProjectProgress =(ProjectStateEnum) Enum.Parse(typeof(ProjectStateEnum),element.Value);
                if (this.osdPrj_MSMA2.ProjectProgress == ProjectStateEnum.PondDetailing || this.osdPrj_MSMA2.ProjectProgress == ProjectStateEnum.PondSizing)
                {
                    var pipeDesign2 = this.osdPrj_MSMA2.PipeDesign;
                    var pondDetailing2 = this.osdPrj_MSMA2.PondDetailing;
                    this.osdPrj_MSMA2.PondSizing.InputEnabled = this.osdPrj_MSMA2.PostDev.InputEnabled = pondDetailing2.InputEnabled = pipeDesign2.InputEnabled = true;
                }

                element = xProject.Element("ShowPoint");
                // ShowPoint and ShowValue are optional graph display flags; each keeps its current
                // value when absent.
                if (element != null) this.osdPrj_MSMA2.GraphShowPoint = Convert.ToBoolean(element.Value);

                element = xProject.Element("ShowValue");
                if (element != null) this.osdPrj_MSMA2.GraphShowValue = Convert.ToBoolean(element.Value);
            }
            // Runs once after the loop, so it uses the ARI and LocationIndex left by the last
            // OSD_MSMA2 element read, or the current ones if none was read. It is applied to
            // PreDev and PostDev separately, each with its own ARI.
            CorrectionUtils.CCFCorrection(this.osdPrj_MSMA2.PreDev.IDFCoefficient, this.osdPrj_MSMA2.PreDev.ARI, osdPrj_MSMA2.LocationIndex);
          CorrectionUtils.CCFCorrection(this.osdPrj_MSMA2.PostDev.IDFCoefficient, this.osdPrj_MSMA2.PostDev.ARI, osdPrj_MSMA2.LocationIndex);
        }

        private static void ExtractIDFCoefficient(XElement xElement, IDFCoefficient idfCoefficient)
        {
            double aVal, bVal, cVal, dVal, cc;
            XElement element;
            element = xElement.Element("Coeff_a");
            aVal = element != null ? Convert.ToDouble(element.Value) : 1;

            element = xElement.Element("Coeff_b");
            bVal = element != null ? Convert.ToDouble(element.Value) : 1;

            element = xElement.Element("Coeff_c");
            cVal = element != null ? Convert.ToDouble(element.Value) : 1;

            element = xElement.Element("Coeff_d");
            dVal = element != null ? Convert.ToDouble(element.Value) : 1;

            element = xElement.Element("CCF");
            cc = element != null ? Convert.ToDouble(element.Value) : 1;

            // Assigns a newly built CoefficientItem to Coefficients in place of the previous item,
            // rather than editing fields one at a time.
            idfCoefficient.Coefficients = new FCDetail.CoefficientItem(aVal, bVal, cVal, dVal, cc);

        }

        

        #endregion
        #endregion
    }
}
