/*
 * Exposes a project's calculation sub-projects and descriptive details, and rebuilds parts of a
 * project from parsed XML. parseSedBasinItems_MSMA2 copies each SedBasin_MSMA2 element onto the
 * single shared sedPrj_MSMA2 object, section by section (requirements, sizing, outlet). It then
 * passes the loaded rainfall coefficients to CorrectionUtils.CCFCorrection. readPondType and
 * readPondType_MSMA2 build and return a new RectangularPond, DetDrainPond or IrregularPond, chosen
 * by the element's Type attribute. The two pond readers parse the Version property to decide how
 * side slopes are stored, so Version must be set from the file before they run. Most child
 * elements are optional and simply not assigned when absent, while malformed text makes the
 * Convert and Enum.Parse calls throw.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Collections.Generic;
using Microsoft.Win32;

//Helper
//End Helper

using DALSARIO.Parameters;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.OSD;
using DALSARIO.PondCAD.Engine.RWH;
using DALSARIO.PondCAD.Engine.DetPond;

namespace DALSARIO.PondCAD.Project
{
    public partial class PondProject : IProject
    {
        /// <summary>
        /// This and the sub-project properties below are getter-only views over private fields:
        /// each read returns the stored reference unchanged, and callers cannot replace it through
        /// the property.
        /// </summary>
        public IIDFProject IDFProject
        {
            get
            {
                return this.idfPrj;
            }
        }

        /// <summary>
        /// Unlike its neighbours this is an auto-property with a private setter, so only code
        /// inside PondProject can assign it, and it stays null until that happens.
        /// </summary>
        public IIDFProject_MSMA2 IDFProject_MSMA2 { get; private set; }

        public IOSDProject OSDProject
        {
            get
            {
                return this.osdPrj;
            }
        }

        public IOSDProject_MSMA2 OSDProject_MSMA2
        {
            get
            {
                return this.osdPrj_MSMA2;
            }
        }

        public IOSDProject_MSMA2_SimplifiedMethod OSDProject_MSMA2_SimplifiedMethod
        {
            get
            {
                return this.osdPrj_MSMA2_SimplifiedMethod;
            }
        }

        public IRWHProject RWHProject
        {
            get
            {
                return this.rwhPrj;
            }
        }

        public IRWHProject_MSMA2_WaterBalance RWHProject_MSMA2_WaterBalance
        {
            get
            {
                return this.rwhPrj_MSMA2_WaterBalance;
            }
        }

        public IRWHProject_MSMA2 RWHProject_MSMA2
        {
            get
            {
                return this.rwhPrj_MSMA2;
            }
        }

        public IDetPondProject DetPondProject
        {
            get
            {
                return this.detPrj;
            }
        }

        /// <summary>
        /// Both MSMA2 detention-pond variants follow the same getter-only pattern, returning their
        /// private fields.
        /// </summary>
        public IDetPondProject_MSMA2_TimeArea DetPondProject_MSMA2_TimeArea { get { return this.detPrj_MSMA2_TimeArea; } }

        public IDetPondProject_MSMA2_Rational DetPondProject_MSMA2_Rational { get { return this.detPrj_MSMA2_Rational; } }

        public ISedBasinProject SedBasinProject
        {
            get
            {
                return this.sedPrj;
            }
        }

        /// <summary>
        /// Returns the same object that parseSedBasinItems_MSMA2 fills, so values loaded there are
        /// visible through this property at once.
        /// </summary>
        public ISedBasinProject_MSMA2 SedBasinProject_MSMA2
        {
            get { return this.sedPrj_MSMA2; }
        }

        
        // File extensions
        public static readonly string projectFileExt = ".pcad";
        /// <summary>
        /// Both extensions include the leading dot, the same form Path.GetExtension returns, so
        /// they can be compared with it or appended to a base name directly.
        /// </summary>
        public static readonly string settingsFileExt = ".param";

        
        // details as set in the IProject interface
        public string Name
        {
            get; set;
        }

        /// <summary>
        /// These descriptive strings are stored exactly as given, with no validation or trimming,
        /// and are null until assigned.
        /// </summary>
        public string Description
        {
            get; set;
        }

        public string DesignBy
        {
            get; set;
        }

        public string Comment
        {
            get; set;
        }

        /// <summary>
        /// Holds whatever identifier the caller sets; nothing here checks that it refers to an
        /// existing item.
        /// </summary>
        public string CurrentSelectedItem
        {
            get; set;
        }


        // predefined parameters
        public static readonly OSDGroundLevel AboveGround = new OSDGroundLevel { Type = OSDType.Above, PSDCalc = new AboveGroudStoragePSDCalc(), SSRCalc = new AboveGroundSSRCalc() }; // type for Above Ground OSD
        /// <summary>
        /// AboveGround and BelowGround are static, so every PondProject shares these two instances
        /// and the calculator objects inside them; any state those calculators keep is shared
        /// across projects as well.
        /// </summary>
        public static readonly OSDGroundLevel BelowGround = new OSDGroundLevel { Type = OSDType.Below, PSDCalc = new BelowGroudStoragePSDCalc(), SSRCalc = new BelowGroundSSRCalc() }; // type for Below Ground OSD

        /// <summary>
        /// Dry and Wet are single shared Basin instances; readonly stops the fields from being
        /// reassigned but not the referenced objects from being changed.
        /// </summary>
        public static readonly Basin Dry = new Basin { Type = BasinType.Dry }; // type for Dry basin
        public static readonly Basin Wet = new Basin { Type = BasinType.Wet }; // type for Wet basin

        /// <summary>
        /// The pond readers treat a project Version of 3.5 or higher as using the nested side-slope
        /// format, which is the value held here.
        /// </summary>
        private static string CurrentFileVersion = "3.5";

        /// <summary>
        /// Reads every matching element into the one sedPrj_MSMA2 object rather than creating new
        /// objects. With several SedBasin_MSMA2 elements in a file, each field ends with the value
        /// from the last element that contains it, and earlier values survive only where later
        /// elements omit that field. A null root returns at once and leaves the project unchanged.
        /// </summary>
        private void parseSedBasinItems_MSMA2(XElement root)
        {
            if (root == null) return;

            double projectVersion;
            double.TryParse(Version, out projectVersion);

            // Descendants also finds nested matches, not just direct children, and yields them in
            // document order; if there are none the loop never runs.
            foreach (XElement item in root.Descendants("SedBasin_MSMA2"))
            {

                // Enum.Parse accepts a BasinType member name (case-sensitive) or its numeric text;
                // a missing SedBasinType attribute or an unknown name throws and ends the load at
                // this element.
                BasinType type = (BasinType)Enum.Parse(typeof(BasinType), item.Attribute("SedBasinType").Value);
                // Only Dry stays Dry; every other parsed value sets the type to Wet.
                if (type == BasinType.Dry) 
                {
                    sedPrj_MSMA2.Type = BasinType.Dry;
                }
                else
                { 
                    sedPrj_MSMA2.Type = BasinType.Wet;
                }

                //Location
                XElement reader = item.Element("State");
                if (reader != null) sedPrj_MSMA2.State = Convert.ToString(reader.Value);

                reader = item.Element("Location");
                if (reader != null) sedPrj_MSMA2.Location = Convert.ToString(reader.Value);

                // LocationIndex must be whole-number text such as "4", because Convert.ToInt32
                // rejects "4.0" with a FormatException; the value read here is later passed to
                // CCFCorrection at the end of the iteration.
                reader = item.Element("LocationIndex");
                if (reader != null) sedPrj_MSMA2.LocationIndex = Convert.ToInt32(reader.Value);


                //Catchment Area
                reader = item.Element("CatchmentArea");
                if (reader != null) sedPrj_MSMA2.CatchAreaBasinRequirement = Convert.ToDouble(reader.Value);

                //Reading Basin requirement
                XElement element_BasinRequirements = item.Element("BasinRequirement");

                // BasinRequirement, and likewise BasinSizing and Outlet below, are used without a
                // null check, so every SedBasin_MSMA2 element needs all three sections even if
                // their children are empty.
                reader = element_BasinRequirements.Element("LBasinRequirement");
                if (reader != null) sedPrj_MSMA2.Requirement.LBasinRequirement = Convert.ToDouble(reader.Value);

                reader = element_BasinRequirements.Element("SBasinRequirement");
                if (reader != null) sedPrj_MSMA2.Requirement.SBasinRequirement = Convert.ToDouble(reader.Value);

                reader = element_BasinRequirements.Element("NBasinRequirement");
                if (reader != null) sedPrj_MSMA2.Requirement.NBasinRequirement = Convert.ToDouble(reader.Value);

                reader = element_BasinRequirements.Element("NBasinRequirementManualInput");
                // Convert.ToBoolean accepts only "True" or "False" in any letter case, with
                // surrounding whitespace ignored; text such as "1" or "yes" throws.
                if (reader != null) sedPrj_MSMA2.Requirement.NBasinRequirementManualInput = Convert.ToBoolean(reader.Value);

                reader = element_BasinRequirements.Element("TtotalBasinRequirement");
                if (reader != null) sedPrj_MSMA2.Requirement.TtotalBasinRequirement = Convert.ToDouble(reader.Value);

                reader = element_BasinRequirements.Element("StormDuration");
                if (reader != null) sedPrj_MSMA2.Requirement.StormDuration = Convert.ToDouble(reader.Value);

                reader = element_BasinRequirements.Element("RequiredSurfaceAreaArea");
                if (reader != null) sedPrj_MSMA2.Requirement.RequiredSurfaceAreaArea = Convert.ToDouble(reader.Value);

                reader = element_BasinRequirements.Element("RequiredSurfaceAreaAreaWet");
                if (reader != null) sedPrj_MSMA2.Requirement.RequiredSurfaceAreaAreaWet = Convert.ToDouble(reader.Value);

                reader = element_BasinRequirements.Element("RequiredSurfaceArea");
                if (reader != null) sedPrj_MSMA2.Requirement.RequiredSurfaceArea = Convert.ToDouble(reader.Value);

                reader = element_BasinRequirements.Element("RequiredSurfaceAreaWet");
                if (reader != null) sedPrj_MSMA2.Requirement.RequiredSurfaceAreaWet = Convert.ToDouble(reader.Value);

                reader = element_BasinRequirements.Element("RequiredTotalBasinVolumeArea");
                if (reader != null) sedPrj_MSMA2.Requirement.RequiredTotalBasinVolumeArea = Convert.ToDouble(reader.Value);
                
                reader = element_BasinRequirements.Element("RequiredTotalBasinVolume");
                if (reader != null) sedPrj_MSMA2.Requirement.RequiredTotalBasinVolume = Convert.ToDouble(reader.Value);

                reader = element_BasinRequirements.Element("RequiredSettlingZoneVolume");
                if (reader != null) sedPrj_MSMA2.Requirement.RequiredSettlingZoneVolume = Convert.ToDouble(reader.Value);

                reader = element_BasinRequirements.Element("RequiredSedimentStorageZoneVolume");
                if (reader != null) sedPrj_MSMA2.Requirement.RequiredSedimentStorageZoneVolume = Convert.ToDouble(reader.Value);

                // LINQ to XML matches element names exactly, so the lower-case names
                // siteRunOffPotential and designStorm must stay as written for existing files to
                // keep loading.
                reader = element_BasinRequirements.Element("siteRunOffPotential");
                if (reader != null) sedPrj_MSMA2.Requirement.SiteRunOffPotential = Convert.ToString(reader.Value);

                reader = element_BasinRequirements.Element("designStorm");
                if (reader != null) sedPrj_MSMA2.Requirement.DesignStorm = Convert.ToDouble(reader.Value);

                reader = element_BasinRequirements.Element("RequiredSettlingZoneVolumeAreaWet");
                if (reader != null) sedPrj_MSMA2.Requirement.RequiredSettlingZoneVolumeAreaWet = Convert.ToDouble(reader.Value);

                reader = element_BasinRequirements.Element("RequiredTotalBasinVolumeAreaWet");
                if (reader != null) sedPrj_MSMA2.Requirement.RequiredTotalBasinVolumeAreaWet = Convert.ToDouble(reader.Value);

                reader = element_BasinRequirements.Element("RequiredTotalBasinVolumeWet");
                if (reader != null) sedPrj_MSMA2.Requirement.RequiredTotalBasinVolumeWet = Convert.ToDouble(reader.Value);

                reader = element_BasinRequirements.Element("RequiredSettlingZoneVolumeWet");
                if (reader != null) sedPrj_MSMA2.Requirement.RequiredSettlingZoneVolumeWet = Convert.ToDouble(reader.Value);

                reader = element_BasinRequirements.Element("RequiredSedimentStorageZoneVolumeWet");
                if (reader != null) sedPrj_MSMA2.Requirement.RequiredSedimentStorageZoneVolumeWet = Convert.ToDouble(reader.Value);

                //Basin Sizing
                XElement element_BasinSizing = item.Element("BasinSizing");

                // The dry and wet sizing values are all read whatever Type was parsed above, so a
                // Dry basin still keeps any wet values stored in the file.
                reader = element_BasinSizing.Element("SettlingZoneDepthDry");
                if (reader != null) sedPrj_MSMA2.Sizing.SettlingZoneDepthDry = Convert.ToDouble(reader.Value);

                reader = element_BasinSizing.Element("WidthDry");
                if (reader != null) sedPrj_MSMA2.Sizing.WidthDry = Convert.ToDouble(reader.Value);

                reader = element_BasinSizing.Element("LengthDry");
                if (reader != null) sedPrj_MSMA2.Sizing.LengthDry = Convert.ToDouble(reader.Value);

                reader = element_BasinSizing.Element("AverageSurfaceAreaDry");
                if (reader != null) sedPrj_MSMA2.Sizing.AverageSurfaceAreaDry = Convert.ToDouble(reader.Value);

                reader = element_BasinSizing.Element("txtL1Y1Dry");
                if (reader != null) sedPrj_MSMA2.Sizing.txtL1Y1Dry = Convert.ToDouble(reader.Value);

                reader = element_BasinSizing.Element("txtL1W1Dry");
                if (reader != null) sedPrj_MSMA2.Sizing.txtL1W1Dry = Convert.ToDouble(reader.Value);


                // These names mix letter case ("SettlingDepthwet", "txtL1Y1wet", "txtL1w1Wet");
                // the exact spelling is what the lookup matches.
                reader = element_BasinSizing.Element("SettlingDepthwet");
                if (reader != null) sedPrj_MSMA2.Sizing.SettlingDepthwet= Convert.ToDouble(reader.Value);

                reader = element_BasinSizing.Element("WidthWet");
                if (reader != null) sedPrj_MSMA2.Sizing.WidthWet = Convert.ToDouble(reader.Value);

                reader = element_BasinSizing.Element("LengthWet");
                if (reader != null) sedPrj_MSMA2.Sizing.LengthWet = Convert.ToDouble(reader.Value);

                reader = element_BasinSizing.Element("txtL1Y1wet");
                if (reader != null) sedPrj_MSMA2.Sizing.txtL1Y1wet = Convert.ToDouble(reader.Value);

                reader = element_BasinSizing.Element("txtL1w1Wet");
                if (reader != null) sedPrj_MSMA2.Sizing.txtL1w1Wet = Convert.ToDouble(reader.Value);

                reader = element_BasinSizing.Element("SideSlope");
                // SideSlope is read as an integer, so a stored value like "2.5" throws a
                // FormatException instead of being rounded.
                if (reader != null) sedPrj_MSMA2.Sizing.SideSlope = Convert.ToInt32(reader.Value);

                reader = element_BasinSizing.Element("SedimentStorageDepthY2");
                if (reader != null) sedPrj_MSMA2.Sizing.SedimentStorageDepthY2 = Convert.ToDouble(reader.Value);

                reader = element_BasinSizing.Element("SedimentStorageZoneVolumeBasinSizing");
                if (reader != null) sedPrj_MSMA2.Sizing.SedimentStorageZoneVolumeBasinSizing = Convert.ToDouble(reader.Value);

                reader = element_BasinSizing.Element("TopWidthBasinSizing");
                if (reader != null) sedPrj_MSMA2.Sizing.TopWidthBasinSizing = Convert.ToDouble(reader.Value);

                reader = element_BasinSizing.Element("TopLengthBasinSizing");
                if (reader != null) sedPrj_MSMA2.Sizing.TopLengthBasinSizing = Convert.ToDouble(reader.Value);

                reader = element_BasinSizing.Element("BottomWidthBasinSizing");
                if (reader != null) sedPrj_MSMA2.Sizing.BottomWidthBasinSizing = Convert.ToDouble(reader.Value);

                reader = element_BasinSizing.Element("BottomLengthBasinSizing");
                if (reader != null) sedPrj_MSMA2.Sizing.BottomLengthBasinSizing = Convert.ToDouble(reader.Value);



                //Outlet Design
                XElement element_OutletDesign = item.Element("Outlet");

                reader = element_OutletDesign.Element("AverageSurfaceAreaOutletPipe");
                if (reader != null) sedPrj_MSMA2.Outlet.AverageSurfaceAreaOutletPipe = Convert.ToDouble(reader.Value);

                reader = element_OutletDesign.Element("OutletRiserDiameterOutletDesign");
                // The riser diameter, the head and the orifice diameter and counts below are
                // integers too, with the same rule for fractional text.
                if (reader != null) sedPrj_MSMA2.Outlet.OutletRiserDiameterOutletDesign = Convert.ToInt32(reader.Value);

                reader = element_OutletDesign.Element("RiserPipeHeadMM");
                // The element RiserPipeHeadMM fills RiserPipeHead_mm; element and property names
                // differ, so this line is the only link between them.
                if (reader != null) sedPrj_MSMA2.Outlet.RiserPipeHead_mm = Convert.ToInt32(reader.Value);
                
                reader = element_OutletDesign.Element("OrificeAreaOutletDesign");
                if (reader != null) sedPrj_MSMA2.Outlet.OrificeAreaOutletDesign = Convert.ToDouble(reader.Value);

                reader = element_OutletDesign.Element("DiameterOfEachOrifice");
                if (reader != null) sedPrj_MSMA2.Outlet.DiameterOfEachOrifice = Convert.ToInt32(reader.Value);

                reader = element_OutletDesign.Element("AreaOfEachOrificeOutletDesign");
                if (reader != null) sedPrj_MSMA2.Outlet.AreaOfEachOrificeOutletDesign = Convert.ToDouble(reader.Value);

                reader = element_OutletDesign.Element("NoOfOrifice");
                if (reader != null) sedPrj_MSMA2.Outlet.NoOfOrifice = Convert.ToInt32(reader.Value);

                reader = element_OutletDesign.Element("NoOfOrificeHintOutletDesign");
                if (reader != null) sedPrj_MSMA2.Outlet.NoOfOrificeHintOutletDesign = Convert.ToInt32(reader.Value);


                reader = element_OutletDesign.Element("ImperviousEmergencySpillway");
                if (reader != null) sedPrj_MSMA2.Outlet.ImperviousEmergencySpillway = Convert.ToDouble(reader.Value);

                reader = element_OutletDesign.Element("PerviousEmergencySpillway");
                if (reader != null) sedPrj_MSMA2.Outlet.PerviousEmergencySpillway = Convert.ToDouble(reader.Value);

                reader = element_OutletDesign.Element("RCCImpv");
                if (reader != null) sedPrj_MSMA2.Outlet.RCCImpv = Convert.ToDouble(reader.Value);

                reader = element_OutletDesign.Element("RCCPerv");
                if (reader != null) sedPrj_MSMA2.Outlet.RCCPerv = Convert.ToDouble(reader.Value);

                reader = element_OutletDesign.Element("RCCGraphTypeImp");
                // The RCC graph type texts are stored unchanged in the ...Text properties.
                if (reader != null) sedPrj_MSMA2.Outlet.RCCGraphTypeImpText = Convert.ToString(reader.Value);

                reader = element_OutletDesign.Element("RCCGraphTypePerv");
                if (reader != null) sedPrj_MSMA2.Outlet.RCCGraphTypePervText = Convert.ToString(reader.Value);

                reader = element_OutletDesign.Element("CoeffAEmergencySpillway");
                // Unlike the other fields, the four emergency-spillway coefficients fall back to 0
                // when absent, because all four are then combined into a new coefficient item. A
                // file lacking all of them therefore yields a set of zeros rather than keeping the
                // coefficients held before.
                double a   = reader != null ? Convert.ToDouble(reader.Value) : 0;

                reader = element_OutletDesign.Element("CoeffBEmergencySpillway");
                double b = reader != null ? Convert.ToDouble(reader.Value) : 0;

                reader = element_OutletDesign.Element("CoeffCEmergencySpillway");
                double c = reader != null ? Convert.ToDouble(reader.Value) : 0;

                reader = element_OutletDesign.Element("CoeffDEmergencySpillway");
                double d = reader != null ? Convert.ToDouble(reader.Value) : 0;


                // Replaces the whole Coefficients object each iteration instead of editing the
                // existing one; the IDFCoefficient holding it is what CCFCorrection receives at
                // the end of the loop body.
                sedPrj_MSMA2.Outlet.IDFCoefficient.Coefficients = new Engine.IDF_MSMA2.FCDetail.CoefficientItem(a, b, c, d,1);

                reader = element_OutletDesign.Element("RainfallIntensityEmergencySpillway");
                // The element RainfallIntensityEmergencySpillway fills RainfallIntensity.
                if (reader != null) sedPrj_MSMA2.Outlet.RainfallIntensity = Convert.ToDouble(reader.Value);

                reader = element_OutletDesign.Element("CImperviousEmergencySpillway");
                if (reader != null) sedPrj_MSMA2.Outlet.CImperviousEmergencySpillway = Convert.ToDouble(reader.Value);

                reader = element_OutletDesign.Element("CPerviousEmergencySpillway");
                if (reader != null) sedPrj_MSMA2.Outlet.CPerviousEmergencySpillway = Convert.ToDouble(reader.Value);

                reader = element_OutletDesign.Element("BaseWidthOutletDesign");
                // The file names BaseWidthOutletDesign and EffectiveHeadOutletDesign map onto
                // SpillwayWidthOutletDesign and SpillwayHeadOutletDesign.
                if (reader != null) sedPrj_MSMA2.Outlet.SpillwayWidthOutletDesign = Convert.ToDouble(reader.Value);

                reader = element_OutletDesign.Element("EffectiveHeadOutletDesign");
                if (reader != null) sedPrj_MSMA2.Outlet.SpillwayHeadOutletDesign = Convert.ToDouble(reader.Value);

                reader = element_OutletDesign.Element("SpillwayDischargeCapacityOutletDesign");
                if (reader != null) sedPrj_MSMA2.Outlet.SpillwayDischargeCapacityOutletDesign = Convert.ToDouble(reader.Value);

                reader = element_OutletDesign.Element("WetOutletPipeEnabled");
                // Uses the same True/False rule as NBasinRequirementManualInput.
                if (reader != null) sedPrj_MSMA2.Outlet.WetOutletPipeEnabled = Convert.ToBoolean(reader.Value);

                reader = element_OutletDesign.Element("Csp");
                if (reader != null) sedPrj_MSMA2.Outlet.Csp = Convert.ToDouble(reader.Value);
       

                //project project settings
                reader = item.Element("ProjectProgress");
                // Accepts a ProjectStateEnum name or number; a missing element leaves the state
                // unchanged, and an unknown name throws.
                if (reader != null) sedPrj_MSMA2.ProjectProgress = (ProjectStateEnum)Enum.Parse(typeof(ProjectStateEnum), reader.Value);

                // Runs last in each iteration, so it receives the LocationIndex and coefficient
                // item loaded above, together with OutletDesign_MSMA2.ari. If LocationIndex was
                // absent from this element, the value sedPrj_MSMA2 already held is used.
                CorrectionUtils.CCFCorrection(sedPrj_MSMA2.Outlet.IDFCoefficient, OutletDesign_MSMA2.ari, sedPrj_MSMA2.LocationIndex);
            }
        }

        /// <summary>
        /// Builds a fresh pond geometry object from an element whose Type attribute names a
        /// PondDetailingType. Fields absent from the element keep the new object's constructor
        /// defaults. The result is null for any PondDetailingType other than the three handled, and
        /// the call throws when Type is missing or is not a member name.
        /// </summary>
        private IPondAreaProvider readPondType(XElement item)
        {
            double projectVersion;
            // A missing or unparseable Version leaves projectVersion at 0, which sends side slopes
            // through the single-number branch below.
            double.TryParse(Version, out projectVersion);

            PondDetailingType type = (PondDetailingType)Enum.Parse(typeof(PondDetailingType), item.Attribute("Type").Value);

            if (type == PondDetailingType.Rectangular)
            {
                RectangularPond rect = new RectangularPond();

                XElement reader = item.Element("PondLength");
                if (reader != null) rect.Length = Convert.ToDouble(reader.Value);

                reader = item.Element("PondWidth");
                if (reader != null) rect.Width = Convert.ToDouble(reader.Value);

                reader = item.Element("PondDepth");
                if (reader != null) rect.PondDepth = Convert.ToDouble(reader.Value);

                reader = item.Element("PondInvertLevel");
                if (reader != null) rect.PondInvertLevel = Convert.ToDouble(reader.Value);

                reader = item.Element("PondSideSlope");
                if (reader != null)
                {
                    // Files before 3.5 store the slope as one number s, read as the ratio 1:s; for
                    // example "3" gives Numerator 1 and Denominator 3.
                    if (projectVersion < 3.5)
                    {
                        double sideSlope = Convert.ToDouble(reader.Value);
                        rect.PondSideSlope.Numerator = 1d;
                        rect.PondSideSlope.Denominator = sideSlope;
                    }
                    else
                    {
                        // From 3.5 on the slope is two child elements, and each ends up in the
                        // property of the same name; for example a Numerator of 1 and a
                        // Denominator of 2 give 1:2. Both children are required here, and a
                        // missing one throws.
                        double Denominator = Convert.ToDouble(reader.Element("Numerator").Value);
                        double Numerator = Convert.ToDouble(reader.Element("Denominator").Value);
                        rect.PondSideSlope.Numerator = Denominator;
                        rect.PondSideSlope.Denominator = Numerator;
                    }
                }

                return rect;
            }
            else if (type == PondDetailingType.DetDrain)
            {
                DetDrainPond detDrain = new DetDrainPond();

                XElement reader = item.Element("PondDepth");
                if (reader != null) detDrain.PondDepth = Convert.ToDouble(reader.Value);

                reader = item.Element("PondInvertLevel");
                if (reader != null) detDrain.PondInvertLevel = Convert.ToDouble(reader.Value);

                reader = item.Element("DrainLength");
                if (reader != null) detDrain.DrainLength = Convert.ToDouble(reader.Value);

                reader = item.Element("DrainWidth");
                if (reader != null) detDrain.DrainWidth = Convert.ToDouble(reader.Value);

                reader = item.Element("StartGL");
                if (reader != null) detDrain.StartGL = Convert.ToDouble(reader.Value);

                reader = item.Element("EndGL");
                if (reader != null) detDrain.EndGL = Convert.ToDouble(reader.Value);

                reader = item.Element("StartIL");
                if (reader != null) detDrain.StartIL = Convert.ToDouble(reader.Value);

                reader = item.Element("Gradient");
                // Gradient is read as an integer, so fractional text throws.
                if (reader != null) detDrain.Gradient = Convert.ToInt32(reader.Value);

                reader = item.Element("Areas");
                // Each area child supplies one depth/area pair. The pairs keep document order and
                // go to SetValues as two arrays of equal length. An Areas element with no area
                // children passes two empty arrays, while a missing Areas element skips SetValues
                // entirely. A missing invdepth or area attribute throws.
                if (reader != null)
                {
                    List<double> invertdepths = new List<double>();
                    List<double> areas = new List<double>();
                    foreach (XElement area in reader.Elements("area"))
                    {
                        // read properties
                        double invdepth = Convert.ToDouble(area.Attribute("invdepth").Value);
                        double farea = Convert.ToDouble(area.Attribute("area").Value);

                        invertdepths.Add(invdepth);
                        areas.Add(farea);
                    }

                    detDrain.SetValues(invertdepths.ToArray(), areas.ToArray());
                }

                return detDrain;
            }
            else if (type == PondDetailingType.Irregular)
            {
                IrregularPond detIrr = new IrregularPond();

                XElement reader = item.Element("PondDepth");
                if (reader != null) detIrr.PondDepth = Convert.ToDouble(reader.Value);

                reader = item.Element("PondInvertLevel");
                if (reader != null) detIrr.PondInvertLevel = Convert.ToDouble(reader.Value);

                // Irregular ponds use the same depth/area table format as DetDrain ponds, without
                // the drain dimensions or levels.
                reader = item.Element("Areas");
                if (reader != null)
                {
                    List<double> invertdepths = new List<double>();
                    List<double> areas = new List<double>();
                    foreach (XElement area in reader.Elements("area"))
                    {
                        // read properties
                        double invdepth = Convert.ToDouble(area.Attribute("invdepth").Value);
                        double farea = Convert.ToDouble(area.Attribute("area").Value);

                        invertdepths.Add(invdepth);
                        areas.Add(farea);
                    }

                    detIrr.SetValues(invertdepths.ToArray(), areas.ToArray());
                }

                return detIrr;
            }

            // Reached only for a PondDetailingType outside the three handled above, so callers
            // must be ready for null.
            return null;
        }

        /// <summary>
        /// Produces the same object and the same field values as readPondType for any given
        /// element, field for field; only local variable names in the side-slope branch differ.
        /// </summary>
        private IPondAreaProvider readPondType_MSMA2(XElement item)
        {
            double projectVersion;
            double.TryParse(Version, out projectVersion);

            PondDetailingType type = (PondDetailingType)Enum.Parse(typeof(PondDetailingType), item.Attribute("Type").Value);

            if (type == PondDetailingType.Rectangular)
            {
                RectangularPond rect = new RectangularPond();

                XElement reader = item.Element("PondLength");
                if (reader != null) rect.Length = Convert.ToDouble(reader.Value);

                reader = item.Element("PondWidth");
                if (reader != null) rect.Width = Convert.ToDouble(reader.Value);

                reader = item.Element("PondDepth");
                if (reader != null) rect.PondDepth = Convert.ToDouble(reader.Value);

                reader = item.Element("PondInvertLevel");
                if (reader != null) rect.PondInvertLevel = Convert.ToDouble(reader.Value);

                reader = item.Element("PondSideSlope");
                if (reader != null)
                {
                    // Uses the same 3.5 threshold as readPondType: one number s becomes the ratio
                    // 1:s.
                    if (projectVersion < 3.5)
                    {
                        double sideSlope = Convert.ToDouble(reader.Value);
                        rect.PondSideSlope.Numerator = 1d;
                        rect.PondSideSlope.Denominator = sideSlope;
                    }
                    else
                    {
                        // Nested form: the Numerator and Denominator children are copied directly,
                        // and both must be present.
                        double numerator = Convert.ToDouble(reader.Element("Numerator").Value);
                        double denominator = Convert.ToDouble(reader.Element("Denominator").Value);
                        rect.PondSideSlope.Numerator = numerator;
                        rect.PondSideSlope.Denominator = denominator;
                    }
                }

                return rect;
            }
            else if (type == PondDetailingType.DetDrain)
            {
                DetDrainPond detDrain = new DetDrainPond();

                XElement reader = item.Element("PondDepth");
                if (reader != null) detDrain.PondDepth = Convert.ToDouble(reader.Value);

                reader = item.Element("PondInvertLevel");
                if (reader != null) detDrain.PondInvertLevel = Convert.ToDouble(reader.Value);

                reader = item.Element("DrainLength");
                if (reader != null) detDrain.DrainLength = Convert.ToDouble(reader.Value);

                reader = item.Element("DrainWidth");
                if (reader != null) detDrain.DrainWidth = Convert.ToDouble(reader.Value);

                reader = item.Element("StartGL");
                if (reader != null) detDrain.StartGL = Convert.ToDouble(reader.Value);

                reader = item.Element("EndGL");
                if (reader != null) detDrain.EndGL = Convert.ToDouble(reader.Value);

                reader = item.Element("StartIL");
                if (reader != null) detDrain.StartIL = Convert.ToDouble(reader.Value);

                reader = item.Element("Gradient");
                if (reader != null) detDrain.Gradient = Convert.ToInt32(reader.Value);

                // Reads the same depth/area table as readPondType, paired in document order and
                // passed to SetValues as equal-length arrays.
                reader = item.Element("Areas");
                if (reader != null)
                {
                    List<double> invertdepths = new List<double>();
                    List<double> areas = new List<double>();
                    foreach (XElement area in reader.Elements("area"))
                    {
                        // read properties
                        double invdepth = Convert.ToDouble(area.Attribute("invdepth").Value);
                        double farea = Convert.ToDouble(area.Attribute("area").Value);

                        invertdepths.Add(invdepth);
                        areas.Add(farea);
                    }

                    detDrain.SetValues(invertdepths.ToArray(), areas.ToArray());
                }

                return detDrain;
            }
            else if (type == PondDetailingType.Irregular)
            {
                IrregularPond detIrr = new IrregularPond();

                XElement reader = item.Element("PondDepth");
                if (reader != null) detIrr.PondDepth = Convert.ToDouble(reader.Value);

                reader = item.Element("PondInvertLevel");
                if (reader != null) detIrr.PondInvertLevel = Convert.ToDouble(reader.Value);

                reader = item.Element("Areas");
                if (reader != null)
                {
                    List<double> invertdepths = new List<double>();
                    List<double> areas = new List<double>();
                    foreach (XElement area in reader.Elements("area"))
                    {
                        // read properties
                        double invdepth = Convert.ToDouble(area.Attribute("invdepth").Value);
                        double farea = Convert.ToDouble(area.Attribute("area").Value);

                        invertdepths.Add(invdepth);
                        areas.Add(farea);
                    }

                    detIrr.SetValues(invertdepths.ToArray(), areas.ToArray());
                }

                return detIrr;
            }

            // Null for any other PondDetailingType, exactly as in readPondType.
            return null;
        }
    }
}
