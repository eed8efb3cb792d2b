/*
 * Restores the Rational and TimeArea detention-pond models from a saved XML project. Each
 * DetPond_MSMA2 element under the given root is read field by field, and nearly every value is
 * written to both models, so they start from the same inputs. Reading follows a fixed order:
 * location and catchment, then IDF coefficients and any custom fitted coefficients, then pre- and
 * post-development data with their subcatchment area tables, then pond geometry and outlet
 * settings, and finally project progress. Optional elements are checked for null, and when absent
 * they leave a model's current value unchanged. Required elements are used without a check, so a
 * missing one throws partway through, after earlier fields have already been written. Several
 * branches choose between older and newer file layouts, based on which elements exist or on the
 * numeric project Version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.DetPond;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2;
using SubcatchmentAreaProvider = DALSARIO.PondCAD.Engine.DetPond_MSMA2.SubcatchmentAreaProvider;
using DALSARIO.PondCAD.Engine.IDF_MSMA2;
using DALSARIO.Parameters;
using System.Xml.Linq;
using DALSARIO.Utilities.Utils;

namespace DALSARIO.PondCAD.Project
{
    public partial class PondProject : IProject
    {
        #region Option4

        /// <summary>
        /// Reads every DetPond_MSMA2 block into the two existing models detPrj_MSMA2_Rational and
        /// detPrj_MSMA2_TimeArea, changing them in place rather than building new ones. The
        /// Obsolete attribute makes the compiler warn at each call site. Nothing is returned, so a
        /// failure shows up only as an exception thrown partway through, and the models are then
        /// left partly updated.
        /// </summary>
        [Obsolete("Cater for old Rational Method project")]
        void parseDetPondItems_MSMA2(XElement root)
        {
            // A null root leaves both models untouched. A root with no DetPond_MSMA2 descendants
            // also changes nothing, because the loop body never runs.
            if (root == null)
                return;
            // buildnumber is used only to pick the pond side-slope format further down. If
            // double.TryParse can't read Version as a single number, for example when it holds
            // more than one dot, buildnumber stays 0, and 0 selects the pre-3.5 branch there.
            double buildnumber;
            double.TryParse(Version, out buildnumber);
            // Descendants searches the whole subtree, not just direct children. Every match writes
            // into the same two models, so with several DetPond_MSMA2 elements the values from the
            // last one remain, apart from optional fields that only an earlier block supplied.
            foreach (var detPond_MSMA2subroot in root.Descendants("DetPond_MSMA2"))
            {
                // State and Location are both required: if either element is missing, a
                // NullReferenceException is thrown here before anything else in the block is set.
                detPrj_MSMA2_Rational.State = detPond_MSMA2subroot.Element("State").Value;
                detPrj_MSMA2_TimeArea.State = detPond_MSMA2subroot.Element("State").Value;
                detPrj_MSMA2_Rational.Location = detPond_MSMA2subroot.Element("Location").Value;
                detPrj_MSMA2_TimeArea.Location = detPond_MSMA2subroot.Element("Location").Value;
                // SetLocation receives the State and Location assigned just above, so those
                // assignments must run before it.
                detPrj_MSMA2_Rational.SetLocation(detPrj_MSMA2_Rational.State, detPrj_MSMA2_Rational.Location);
                detPrj_MSMA2_TimeArea.SetLocation(detPrj_MSMA2_TimeArea.State, detPrj_MSMA2_TimeArea.Location);
                detPrj_MSMA2_Rational.CatchmentArea
                    = Convert.ToDouble(detPond_MSMA2subroot.Element("CatchmentArea").Value);
                detPrj_MSMA2_TimeArea.CatchmentArea
                    = Convert.ToDouble(detPond_MSMA2subroot.Element("CatchmentArea").Value);

                var regionElement = detPond_MSMA2subroot.Element("Region");
                if (regionElement != null)
                {
                    // ReadRegion is called once per model, instead of one result being assigned to
                    // both.
                    detPrj_MSMA2_Rational.region = ReadRegion(regionElement);
                    detPrj_MSMA2_TimeArea.region = ReadRegion(regionElement);
                }

                // The six latitude and longitude parts are each optional and read independently: a
                // file holding only LatitudeDeg updates that one value and leaves the other five
                // as they were on the model.
                var element = detPond_MSMA2subroot.Element("LatitudeDeg");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.LatitudeDeg = Convert.ToDouble(element.Value);
                    detPrj_MSMA2_TimeArea.LatitudeDeg = Convert.ToDouble(element.Value);
                }
                element = detPond_MSMA2subroot.Element("LatitudeMin");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.LatitudeMin = Convert.ToDouble(element.Value);
                    detPrj_MSMA2_TimeArea.LatitudeMin = Convert.ToDouble(element.Value);
                }
                element = detPond_MSMA2subroot.Element("LatitudeSec");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.LatitudeSec = Convert.ToDouble(element.Value);
                    detPrj_MSMA2_TimeArea.LatitudeSec = Convert.ToDouble(element.Value);
                }
                element = detPond_MSMA2subroot.Element("LongitudeDeg");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.LongitudeDeg = Convert.ToDouble(element.Value);
                    detPrj_MSMA2_TimeArea.LongitudeDeg = Convert.ToDouble(element.Value);
                }
                element = detPond_MSMA2subroot.Element("LongitudeMin");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.LongitudeMin = Convert.ToDouble(element.Value);
                    detPrj_MSMA2_TimeArea.LongitudeMin = Convert.ToDouble(element.Value);
                }
                element = detPond_MSMA2subroot.Element("LongitudeSec");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.LongitudeSec = Convert.ToDouble(element.Value);
                    detPrj_MSMA2_TimeArea.LongitudeSec = Convert.ToDouble(element.Value);
                }

                // The presence of ARIMinor switches on the whole coefficient block. Once it
                // exists, Coeff_a to Coeff_d and ARIMajor are required, and Enum.Parse throws
                // ArgumentException for any name that is not an ARIValues member, matching
                // case-sensitively. The variable is reused as a cursor over each coefficient
                // element in turn.
                var ARIMinorStr = detPond_MSMA2subroot.Element("ARIMinor");
                if (ARIMinorStr != null)
                {
                    var ARIMinor = (ARIValues)Enum.Parse(typeof(ARIValues), ARIMinorStr.Value);

                    ARIMinorStr = detPond_MSMA2subroot.Element("Coeff_a");
                    double construct_1 = Convert.ToDouble(ARIMinorStr.Value);
                    ARIMinorStr = detPond_MSMA2subroot.Element("Coeff_b");
                    double construct_2 = Convert.ToDouble(ARIMinorStr.Value);
                    ARIMinorStr = detPond_MSMA2subroot.Element("Coeff_c");
                    double construct_3 = Convert.ToDouble(ARIMinorStr.Value);
                    ARIMinorStr = detPond_MSMA2subroot.Element("Coeff_d");
                    double construct_4 = Convert.ToDouble(ARIMinorStr.Value);
                    // CCF is the only optional coefficient: without it construct_5 stays 1.0, so a
                    // file carrying only a to d gives CoefficientItem(a, b, c, d, 1.0).
                    ARIMinorStr = detPond_MSMA2subroot.Element("CCF");
                    double construct_5 = 1.0;
                    if (ARIMinorStr != null)
                        construct_5 = Convert.ToDouble(ARIMinorStr.Value);
                    var ARIMajorStr = detPond_MSMA2subroot.Element("ARIMajor");
                    var ARIMajor = (ARIValues)Enum.Parse(typeof(ARIValues), ARIMajorStr.Value);
                    // One CoefficientItem instance is passed to both AssignToProject calls, so
                    // both models receive the same object reference.
                    var coeff = new DALSARIO.PondCAD.Engine.IDF_MSMA2.FCDetail.CoefficientItem(construct_1, construct_2, construct_3, construct_4, construct_5);
                    AssignToProject(detPrj_MSMA2_Rational, ARIMinor, ARIMajor, coeff);
                    AssignToProject(detPrj_MSMA2_TimeArea, ARIMinor, ARIMajor, coeff);
                }

                // The coefficient provider's location is set on both models whether or not the
                // ARIMinor block ran, using the State and Location read at the top of this block.
                detPrj_MSMA2_Rational.ARI_FCProvider.SetLocation(detPrj_MSMA2_Rational.State, detPrj_MSMA2_Rational.Location);
                detPrj_MSMA2_TimeArea.ARI_FCProvider.SetLocation(detPrj_MSMA2_TimeArea.State, detPrj_MSMA2_TimeArea.Location);

                // Custom fitted coefficients reach a model only when this element's state and
                // location attributes equal that model's State and Location. Once the element
                // exists, both attributes are required. Each customfc row is registered against
                // every ARIValues member with a CCF of 1.0, so two rows produce two AddUserDefined
                // calls per ARI value for each matching model.
                var CustomFittedCoefficientInputElement = detPond_MSMA2subroot.Element("CustomFittedCoefficient");
                if (CustomFittedCoefficientInputElement != null)
                {
                    string state = string.Empty; string location = string.Empty;

                    state = CustomFittedCoefficientInputElement.Attribute("state").Value;
                    location = CustomFittedCoefficientInputElement.Attribute("location").Value;

                    // String equality here is ordinal and case-sensitive, so state or location
                    // text that differs only in case leaves this model's coefficients unchanged.
                    if (state == detPrj_MSMA2_Rational.State && location == detPrj_MSMA2_Rational.Location)
                    {
                        var CustomFittedCoefficientElement = CustomFittedCoefficientInputElement.Element("customfcs");
                        if (CustomFittedCoefficientElement != null)
                        {
                            var cusfcs = CustomFittedCoefficientElement.Elements("customfc");
                            foreach (var cusfc in cusfcs)
                            {
                                double a = Convert.ToDouble(cusfc.Attribute("a").Value);
                                double b = Convert.ToDouble(cusfc.Attribute("b").Value);
                                double c = Convert.ToDouble(cusfc.Attribute("c").Value);
                                double d = Convert.ToDouble(cusfc.Attribute("d").Value);

                                foreach (var _ari in EnumUtils.GetValues<ARIValues>())
                                    detPrj_MSMA2_Rational.ARI_FCProvider.AddUserDefined(_ari, a, b, c, d, 1.0);
                            }
                        }
                    }
                    // The TimeArea model gets the same custom coefficients through its own
                    // provider, after the same comparison against its own State and Location.
                    if (state == detPrj_MSMA2_TimeArea.State && location == detPrj_MSMA2_TimeArea.Location)
                    {
                        var CustomFittedCoefficientElement = CustomFittedCoefficientInputElement.Element("customfcs");
                        if (CustomFittedCoefficientElement != null)
                        {
                            var cusfcs = CustomFittedCoefficientElement.Elements("customfc");
                            foreach (var cusfc in cusfcs)
                            {
                                double a = Convert.ToDouble(cusfc.Attribute("a").Value);
                                double b = Convert.ToDouble(cusfc.Attribute("b").Value);
                                double c = Convert.ToDouble(cusfc.Attribute("c").Value);
                                double d = Convert.ToDouble(cusfc.Attribute("d").Value);

                                foreach (var _ari in EnumUtils.GetValues<ARIValues>())
                                    detPrj_MSMA2_TimeArea.ARI_FCProvider.AddUserDefined(_ari, a, b, c, d, 1.0);
                            }
                        }
                    }
                }

                // PreDev must exist, because the next line dereferences it. ManningRoughness is
                // optional and goes to both models. DrainageLength and DrainVelocity are optional
                // and reach only the Rational model. FlowPathLength and FlowPathSlope are
                // required.
                var PreDevElement = detPond_MSMA2subroot.Element("PreDev");
                if (PreDevElement.Element("ManningRoughness") != null)
                {
                    detPrj_MSMA2_Rational.PreDev.ManningRoughness
                        = Convert.ToDouble(PreDevElement.Element("ManningRoughness").Value);
                    detPrj_MSMA2_TimeArea.PreDev.ManningRoughness
                        = Convert.ToDouble(PreDevElement.Element("ManningRoughness").Value);
                }
                if (PreDevElement.Element("DrainageLength") != null)
                    detPrj_MSMA2_Rational.PreDev.DrainageLength
                        = Convert.ToDouble(PreDevElement.Element("DrainageLength").Value);
                if (PreDevElement.Element("DrainVelocity") != null)
                    detPrj_MSMA2_Rational.PreDev.DrainVelocity
                        = Convert.ToDouble(PreDevElement.Element("DrainVelocity").Value);
                detPrj_MSMA2_Rational.PreDev.FlowPathLength = Convert.ToDouble(PreDevElement.Element("FlowPathLength").Value);
                detPrj_MSMA2_TimeArea.PreDev.FlowPathLength = Convert.ToDouble(PreDevElement.Element("FlowPathLength").Value);
                detPrj_MSMA2_Rational.PreDev.FlowPathSlope = Convert.ToDouble(PreDevElement.Element("FlowPathSlope").Value);
                detPrj_MSMA2_TimeArea.PreDev.FlowPathSlope = Convert.ToDouble(PreDevElement.Element("FlowPathSlope").Value);
                // An old-style tc value is written straight into the TimeArea backing field
                // _roundedTc, bypassing the RoundedTc property.
                element = PreDevElement.Element("tc");
                if (element != null)
                {
//Cater for old design
detPrj_MSMA2_TimeArea.PreDev._roundedTc = Convert.ToDouble(element.Value);
                }
                // For files without stormDuration, _roundedTc is then pushed through the RoundedTc
                // property, so its setter runs with the restored value. If tc was also absent, the
                // value pushed is whatever _roundedTc already held.
                element = PreDevElement.Element("stormDuration");
                if (element == null)
                    detPrj_MSMA2_TimeArea.PreDev.RoundedTc = detPrj_MSMA2_TimeArea.PreDev._roundedTc;
                //Cater for old design
                var subareaelement = PreDevElement.Element("SubCatchmentArea");
                // An optional subcatchment table rebuilds the PreDev area provider, and its
                // selectedtc and totalArea attributes are required. Pervious and impervious areas
                // are keyed by their tc attribute, with the value children kept in document order.
                // The userdefined section maps each tc to a flag. Dictionary.Add throws
                // ArgumentException if two entries in one section share a tc, compared as exact
                // doubles.
                if (subareaelement != null)
                {
                    var selectedtc = Convert.ToDouble(subareaelement.Attribute("selectedtc").Value);
                    var totalArea = Convert.ToDouble(subareaelement.Attribute("totalArea").Value);
                    element = subareaelement.Element("pervious");
                    var perviousdict = new Dictionary<double, double[]>();
                    if (element != null)
                    {
                        var elements = element.Elements("areas");
                        foreach (var item in elements)
                        {
                            var tc = Convert.ToDouble(item.Attribute("tc").Value);
                            var values = new List<double>();
                            foreach (var value in item.Elements("value"))
                                values.Add(Convert.ToDouble(value.Value));
                            perviousdict.Add(tc, values.ToArray());
                        }
                    }
                    element = subareaelement.Element("impervious");
                    var imperviousdict = new Dictionary<double, double[]>();
                    if (element != null)
                    {
                        var elements = element.Elements("areas");
                        foreach (var item in elements)
                        {
                            var tc = Convert.ToDouble(item.Attribute("tc").Value);
                            var values = new List<double>();
                            foreach (var value in item.Elements("value"))
                                values.Add(Convert.ToDouble(value.Value));
                            imperviousdict.Add(tc, values.ToArray());
                        }
                    }
                    element = subareaelement.Element("userdefined");
                    var customdict = new Dictionary<double, bool>();
                    if (element != null)
                    {
                        var elements = element.Elements("custom");
                        foreach (var item in elements)
                        {
                            var tc = Convert.ToDouble(item.Attribute("tc").Value);
                            var value = Convert.ToBoolean(item.Attribute("value").Value);
                            customdict.Add(tc, value);
                        }
                    }
                    // Both models are built from the same three dictionary instances. The duration
                    // computer comes from each model's own State.
                    detPrj_MSMA2_Rational.PreDev.SubAreaProvider
                        = SubcatchmentAreaProvider.Create(
                            StdDuration.StdDurationComputer(detPrj_MSMA2_Rational.State),
                            selectedtc, totalArea, perviousdict, imperviousdict, customdict);
                    detPrj_MSMA2_TimeArea.PreDev.SubAreaProvider
                        = SubcatchmentAreaProvider.Create(
                            StdDuration.StdDurationComputer(detPrj_MSMA2_TimeArea.State),
                            selectedtc, totalArea, perviousdict, imperviousdict, customdict);
                }
                // tc_Rational, when present, sets Tc on the Rational model only.
                element = PreDevElement.Element("tc_Rational");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.PreDev.Tc = Convert.ToDouble(element.Value);
                }
                // PostDev and its six flow-path values are required and copied to both models. A
                // missing child throws NullReferenceException.
                var PostDevElement = detPond_MSMA2subroot.Element("PostDev");
                detPrj_MSMA2_Rational.PostDev.OverlandFlowPathLength
                    = Convert.ToDouble(PostDevElement.Element("OverlandFlowPathLength").Value);
                detPrj_MSMA2_TimeArea.PostDev.OverlandFlowPathLength
                    = Convert.ToDouble(PostDevElement.Element("OverlandFlowPathLength").Value);
                detPrj_MSMA2_Rational.PostDev.OverlandSurfaceSlope
                    = Convert.ToDouble(PostDevElement.Element("OverlandSurfaceSlope").Value);
                detPrj_MSMA2_TimeArea.PostDev.OverlandSurfaceSlope
                    = Convert.ToDouble(PostDevElement.Element("OverlandSurfaceSlope").Value);
                detPrj_MSMA2_Rational.PostDev.ManningRoughness
                    = Convert.ToDouble(PostDevElement.Element("ManningRoughness").Value);
                detPrj_MSMA2_TimeArea.PostDev.ManningRoughness
                    = Convert.ToDouble(PostDevElement.Element("ManningRoughness").Value);
                detPrj_MSMA2_Rational.PostDev.DrainageLength
                    = Convert.ToDouble(PostDevElement.Element("DrainageLength").Value);
                detPrj_MSMA2_TimeArea.PostDev.DrainageLength
                    = Convert.ToDouble(PostDevElement.Element("DrainageLength").Value);
                detPrj_MSMA2_Rational.PostDev.DrainVelocity
                    = Convert.ToDouble(PostDevElement.Element("DrainVelocity").Value);
                detPrj_MSMA2_TimeArea.PostDev.DrainVelocity
                    = Convert.ToDouble(PostDevElement.Element("DrainVelocity").Value);
                // CatchmentArea under PostDev is optional and affects only the TimeArea model.
                element = PostDevElement.Element("CatchmentArea");
                if (element != null)
                {
                    detPrj_MSMA2_TimeArea.PostDev.CatchmentArea
                        = Convert.ToDouble(element.Value);
                }
                // As with PreDev, a legacy tc fills the TimeArea backing field. The stormDuration
                // check below decides whether that value is pushed through RoundedTc.
                element = PostDevElement.Element("tc");
                if (element != null)
                {
//Cater for old design
detPrj_MSMA2_TimeArea.PostDev._roundedTc = Convert.ToDouble(element.Value);
                }
                //Cater for <=v3.5.3
                element = PostDevElement.Element("NetworkSlopeIsZero");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.PostDev.NetworkSlopeIsZero = Convert.ToBoolean(element.Value);
                    detPrj_MSMA2_TimeArea.PostDev.NetworkSlopeIsZero = Convert.ToBoolean(element.Value);
                }
                //Cater for <=v3.6.0
                element = PostDevElement.Element("IsMiTSMode");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.PostDev.isL1MitsModified = Convert.ToBoolean(element.Value);
                    detPrj_MSMA2_TimeArea.PostDev.isL1MitsModified = Convert.ToBoolean(element.Value);
                }
                element = PostDevElement.Element("stormDuration");
                if (element == null)
                    detPrj_MSMA2_TimeArea.PostDev.RoundedTc = detPrj_MSMA2_TimeArea.PostDev._roundedTc;
                element = PostDevElement.Element("CriticalTc");
                if (element != null)
                {
                    var constr = Convert.ToDouble(element.Value);
                    detPrj_MSMA2_Rational.PostDev.ChoosenCriticalStormDuration = double.IsNaN(constr) ? -1.0 : constr;
                    detPrj_MSMA2_TimeArea.PostDev.CriticalTime = double.IsNaN(constr) ? -1.0 : constr;
                }
                // An element with no text content, such as an empty checkList, is skipped and
                // leaves checkedList unchanged. Otherwise each value child is parsed as Int32, and
                // each model receives its own array from a separate ToArray call.
                element = PostDevElement.Element("checkList");
                if (element != null && element.Value != string.Empty)
                {
                    var clist = new List<int>();
                    var elements = element.Elements("value");
                    foreach (var item in elements)
                    {
                        var value = Convert.ToInt32(item.Value);
                        clist.Add(value);
                    }
                    detPrj_MSMA2_Rational.PostDev.checkedList = clist.ToArray();
                    detPrj_MSMA2_TimeArea.PostDev.checkedList = clist.ToArray();
                }
                // The PostDev subcatchment table is read the same way as the PreDev one and
                // assigned to the PostDev area providers of both models.
                subareaelement = PostDevElement.Element("SubCatchmentArea");
                if (subareaelement != null)
                {
                    var selectedtc = Convert.ToDouble(subareaelement.Attribute("selectedtc").Value);
                    var totalArea = Convert.ToDouble(subareaelement.Attribute("totalArea").Value);
                    element = subareaelement.Element("pervious");
                    var perviousdict = new Dictionary<double, double[]>();
                    if (element != null)
                    {
                        var elements = element.Elements("areas");
                        foreach (var item in elements)
                        {
                            var tc = Convert.ToDouble(item.Attribute("tc").Value);
                            var values = new List<double>();
                            foreach (var value in item.Elements("value"))
                                values.Add(Convert.ToDouble(value.Value));
                            perviousdict.Add(tc, values.ToArray());
                        }
                    }
                    element = subareaelement.Element("impervious");
                    var imperviousdict = new Dictionary<double, double[]>();
                    if (element != null)
                    {
                        var elements = element.Elements("areas");
                        foreach (var item in elements)
                        {
                            var tc = Convert.ToDouble(item.Attribute("tc").Value);
                            var values = new List<double>();
                            foreach (var value in item.Elements("value"))
                                values.Add(Convert.ToDouble(value.Value));
                            imperviousdict.Add(tc, values.ToArray());
                        }
                    }
                    element = subareaelement.Element("userdefined");
                    var customdict = new Dictionary<double, bool>();
                    if (element != null)
                    {
                        var elements = element.Elements("custom");
                        foreach (var item in elements)
                        {
                            var tc = Convert.ToDouble(item.Attribute("tc").Value);
                            var value = Convert.ToBoolean(item.Attribute("value").Value);
                            customdict.Add(tc, value);
                        }
                    }
                    detPrj_MSMA2_Rational.PostDev.SubAreaProvider
                        = SubcatchmentAreaProvider.Create(
                            StdDuration.StdDurationComputer(detPrj_MSMA2_Rational.State),
                            selectedtc, totalArea, perviousdict, imperviousdict, customdict);
                    detPrj_MSMA2_TimeArea.PostDev.SubAreaProvider
                        = SubcatchmentAreaProvider.Create(
                            StdDuration.StdDurationComputer(detPrj_MSMA2_TimeArea.State),
                            selectedtc, totalArea, perviousdict, imperviousdict, customdict);
                }
                element = PostDevElement.Element("tc_Rational");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.PostDev.Tc = Convert.ToDouble(element.Value);
                }
                // PondSizing is required, since the code below dereferences it without a check.
                var ponddes = detPond_MSMA2subroot.Element("PondSizing");

                // The newer layout lists pond types under AreaProviders, with a Selected attribute
                // naming the active one. Selected is parsed first, so an unknown name throws
                // before either collection is cleared. For each type, each model then gets fresh
                // provider objects built from the XML. The object returned by readPondType_MSMA2
                // is used only to learn the type.
                element = ponddes.Element("AreaProviders");
                if (element != null)
                {
                    var selectedAreaProvider = (PondDetailingType)Enum.Parse(
                        typeof(PondDetailingType),
                        element.Attribute("Selected").Value);
                    detPrj_MSMA2_Rational.PondSizing.areaProviders.Clear();
                    detPrj_MSMA2_TimeArea.PondSizing.areaProviders.Clear();
                    var providerelements = element.Elements("PondType");
                    foreach (var item in providerelements)
                    {
                        var provider = readPondType_MSMA2(item);
                        if (provider != null)
                        {
                            // Each rectangular dimension is optional; a missing one keeps whatever
                            // a new RectangularPond holds. Separate R and T objects keep the two
                            // models from sharing one pond instance.
                            if (provider.PondType == PondDetailingType.Rectangular)
                            {
                                var rectR = new RectangularPond();
                                var rectT = new RectangularPond();
                                var element_1 = item.Element("PondLength");
                                if (element_1 != null)
                                {
                                    rectR.Length = Convert.ToDouble(element_1.Value);
                                    rectT.Length = Convert.ToDouble(element_1.Value);
                                }
                                element_1 = item.Element("PondWidth");
                                if (element_1 != null)
                                {
                                    rectR.Width = Convert.ToDouble(element_1.Value);
                                    rectT.Width = Convert.ToDouble(element_1.Value);
                                }
                                element_1 = item.Element("PondDepth");
                                if (element_1 != null)
                                {
                                    rectR.PondDepth = Convert.ToDouble(element_1.Value);
                                    rectT.PondDepth = Convert.ToDouble(element_1.Value);
                                }
                                element_1 = item.Element("PondInvertLevel");
                                if (element_1 != null)
                                {
                                    rectR.PondInvertLevel = Convert.ToDouble(element_1.Value);
                                    rectT.PondInvertLevel = Convert.ToDouble(element_1.Value);
                                }
                                element_1 = item.Element("PondSideSlope");
                                if (element_1 != null)
                                {
                                    // Before build 3.5 the side slope was a single number, read as
                                    // the denominator over a numerator of 1, so text 3 gives
                                    // Numerator 1 and Denominator 3 on both ponds. From 3.5 on,
                                    // the Numerator and Denominator child elements are both
                                    // required.
                                    if (buildnumber < 3.5)
                                    {
                                        var denominator = Convert.ToDouble(element_1.Value);
                                        rectR.PondSideSlope.Numerator = 1.0;
                                        rectR.PondSideSlope.Denominator = denominator;
                                        rectT.PondSideSlope.Numerator = 1.0;
                                        rectT.PondSideSlope.Denominator = denominator;
                                    }
                                    else
                                    {
                                        var numerator = Convert.ToDouble(element_1.Element("Numerator").Value);
                                        var denominator = Convert.ToDouble(element_1.Element("Denominator").Value);
                                        rectR.PondSideSlope.Numerator = numerator;
                                        rectR.PondSideSlope.Denominator = denominator;
                                        rectT.PondSideSlope.Numerator = numerator;
                                        rectT.PondSideSlope.Denominator = denominator;
                                    }
                                }
                                detPrj_MSMA2_Rational.PondSizing.areaProviders.Add(rectR.PondType, rectR);
                                detPrj_MSMA2_TimeArea.PondSizing.areaProviders.Add(rectT.PondType, rectT);
                            }
                            else if (provider.PondType == PondDetailingType.Irregular)
                            {
                                // An irregular pond is added to the collections only when its
                                // Areas element exists. Without it, this type is absent from both
                                // models' providers, even though its depth and invert level were
                                // read.
                                var rekenirrR = new IrregularPond();
                                var rekenirrT = new IrregularPond();
                                var element_1 = item.Element("PondDepth");
                                if (element_1 != null)
                                {
                                    rekenirrR.PondDepth = Convert.ToDouble(element_1.Value);
                                    rekenirrT.PondDepth = Convert.ToDouble(element_1.Value);
                                }
                                element_1 = item.Element("PondInvertLevel");
                                if (element_1 != null)
                                {
                                    rekenirrR.PondInvertLevel = Convert.ToDouble(element_1.Value);
                                    rekenirrT.PondInvertLevel = Convert.ToDouble(element_1.Value);
                                }
                                element_1 = item.Element("Areas");
                                if (element_1 != null)
                                {
                                    var depths = new List<double>();
                                    var areas = new List<double>();
                                    var areaelements = element_1.Elements("area");
                                    foreach (var areaelement in areaelements)
                                    {
                                        // Each area element supplies an invdepth and area pair.
                                        // The pairs are kept in document order in two parallel
                                        // arrays of equal length, and SetValues gets a separate
                                        // copy for each model.
                                        var depth = Convert.ToDouble(areaelement.Attribute("invdepth").Value);
                                        var area = Convert.ToDouble(areaelement.Attribute("area").Value);
                                        depths.Add(depth);
                                        areas.Add(area);
                                    }
                                    rekenirrR.SetValues(depths.ToArray(), areas.ToArray());
                                    rekenirrT.SetValues(depths.ToArray(), areas.ToArray());
                                    detPrj_MSMA2_Rational.PondSizing.areaProviders.Add(rekenirrR.PondType, rekenirrR);
                                    detPrj_MSMA2_TimeArea.PondSizing.areaProviders.Add(rekenirrT.PondType, rekenirrT);
                                }
                            }
                        }
                    }
                    // CurrentAreaProvider is set to Selected even when no provider of that type
                    // was added above.
                    detPrj_MSMA2_Rational.PondSizing.CurrentAreaProvider = selectedAreaProvider;
                    detPrj_MSMA2_TimeArea.PondSizing.CurrentAreaProvider = selectedAreaProvider;
                }
                else
                {
                    element = ponddes.Element("PondType");
                    if (element != null)
                    {
                        // In the legacy single-PondType format, the element is read once per model,
                        // so each model gets its own provider object, as in the AreaProviders path.
                        var provider = readPondType_MSMA2(element);
                        // The providers are cleared and the type read from the file is added. Then
                        // the other type is added as a new blank object, so a Rectangular file
                        // ends with its Rectangular provider from the XML plus an empty
                        // IrregularPond. A type that is neither of the two ends up with only the
                        // one provider.
                        detPrj_MSMA2_Rational.PondSizing.areaProviders.Clear();
                        detPrj_MSMA2_TimeArea.PondSizing.areaProviders.Clear();
                        detPrj_MSMA2_Rational.PondSizing.areaProviders.Add(provider.PondType, provider);
                        detPrj_MSMA2_TimeArea.PondSizing.areaProviders.Add(provider.PondType, readPondType_MSMA2(element));
                        if (provider.PondType == PondDetailingType.Rectangular)
                        {
                            detPrj_MSMA2_Rational.PondSizing.areaProviders.Add(
                                PondDetailingType.Irregular, new IrregularPond());
                            detPrj_MSMA2_TimeArea.PondSizing.areaProviders.Add(
                                PondDetailingType.Irregular, new IrregularPond());
                        }
                        else if (provider.PondType == PondDetailingType.Irregular)
                        {
                            detPrj_MSMA2_Rational.PondSizing.areaProviders.Add(
                                PondDetailingType.Rectangular, new RectangularPond());
                            detPrj_MSMA2_TimeArea.PondSizing.areaProviders.Add(
                                PondDetailingType.Rectangular, new RectangularPond());
                        }
                        detPrj_MSMA2_Rational.PondSizing.CurrentAreaProvider = provider.PondType;
                        detPrj_MSMA2_TimeArea.PondSizing.CurrentAreaProvider = provider.PondType;
                    }
                }
                // Each outlet setting from here on is optional and written identically to both
                // models. Orifice width, depth, diameter and count go through Convert.ToInt32,
                // which throws FormatException on text such as 250.5. The H heights are parsed as
                // doubles.
                element = ponddes.Element("minorOrificeType");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.PondSizing.minorOrificeType =
                        (OrificeType)Enum.Parse(typeof(OrificeType), element.Value);
                    detPrj_MSMA2_TimeArea.PondSizing.minorOrificeType =
                        (OrificeType)Enum.Parse(typeof(OrificeType), element.Value);
                }
                element = ponddes.Element("PriOutletOrificeWidthMinor");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeWidthMinor = Convert.ToInt32(element.Value);
                    detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeWidthMinor = Convert.ToInt32(element.Value);
                }
                element = ponddes.Element("PriOutletOrificeDepthMinor");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeDepthMinor = Convert.ToInt32(element.Value);
                    detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeDepthMinor = Convert.ToInt32(element.Value);
                }
                element = ponddes.Element("PriOutletOrificeDiaMinor");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeDiaMinor = Convert.ToInt32(element.Value);
                    detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeDiaMinor = Convert.ToInt32(element.Value);
                }
                element = ponddes.Element("PriOutletOrificeCountMinor");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeCountMinor = Convert.ToInt32(element.Value);
                    detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeCountMinor = Convert.ToInt32(element.Value);
                }
                element = ponddes.Element("PriOutletHMinor");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.PondSizing.PriOutlet_HMinor = Convert.ToDouble(element.Value);
                    detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_HMinor = Convert.ToDouble(element.Value);
                }
                element = ponddes.Element("PriOutletCDMinor");
                if (element != null)
                {
                    var dummy = Convert.ToDouble(element.Value);
                    var dummy1 = Convert.ToDouble(element.Value);
                }
                // Major orifice settings mirror the minor ones: the type is parsed with
                // Enum.Parse, geometry as Int32 and head as double.
                element = ponddes.Element("majorOrificeType");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.PondSizing.majorOrificeType =
                         (OrificeType)Enum.Parse(typeof(OrificeType), element.Value);
                    detPrj_MSMA2_TimeArea.PondSizing.majorOrificeType =
                         (OrificeType)Enum.Parse(typeof(OrificeType), element.Value);
                }
                element = ponddes.Element("PriOutletOrificeWidthMajor");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeWidthMajor = Convert.ToInt32(element.Value);
                    detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeWidthMajor = Convert.ToInt32(element.Value);
                }
                element = ponddes.Element("PriOutletOrificeDepthMajor");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeDepthMajor = Convert.ToInt32(element.Value);
                    detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeDepthMajor = Convert.ToInt32(element.Value);
                }
                element = ponddes.Element("PriOutletOrificeDiaMajor");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeDiaMajor = Convert.ToInt32(element.Value);
                    detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeDiaMajor = Convert.ToInt32(element.Value);
                }
                element = ponddes.Element("PriOutletOrificeCountMajor");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.PondSizing.PriOutlet_OrificeCountMajor = Convert.ToInt32(element.Value);
                    detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_OrificeCountMajor = Convert.ToInt32(element.Value);
                }
                element = ponddes.Element("PriOutletHMajor");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.PondSizing.PriOutlet_HMajor = Convert.ToDouble(element.Value);
                    detPrj_MSMA2_TimeArea.PondSizing.PriOutlet_HMajor = Convert.ToDouble(element.Value);
                }
                element = ponddes.Element("PriOutletCDMajor");
                if (element != null)
                {
                    var dummy = Convert.ToDouble(element.Value);
                    var dummy1 = Convert.ToDouble(element.Value);
                }
                element = ponddes.Element("SecOutletBaseWeir");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.PondSizing.BCWeir_Base = Convert.ToDouble(element.Value);
                    detPrj_MSMA2_TimeArea.PondSizing.BCWeir_Base = Convert.ToDouble(element.Value);
                }
                element = ponddes.Element("SecOutletH");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.PondSizing.SecOutlet_H = Convert.ToDouble(element.Value);
                    detPrj_MSMA2_TimeArea.PondSizing.SecOutlet_H = Convert.ToDouble(element.Value);
                }
                // The secondary outlet ARI is stored on each model itself rather than on its
                // PondSizing.
                element = ponddes.Element("SecOutletARI");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.ARISecondary = (ARIValues)Enum.Parse(typeof(ARIValues), element.Value);
                    detPrj_MSMA2_TimeArea.ARISecondary = (ARIValues)Enum.Parse(typeof(ARIValues), element.Value);
                }
                element = ponddes.Element("DesignPriOutletMajor");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.PondSizing.DesignPrimaryOutletMajor = Convert.ToBoolean(element.Value);
                    detPrj_MSMA2_TimeArea.PondSizing.DesignPrimaryOutletMajor = Convert.ToBoolean(element.Value);
                }
                element = ponddes.Element("ARIBasinOutflowLimit");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.PondSizing.ARIMinorBasinOutflow = (ARIValues)Enum.Parse(typeof(ARIValues), element.Value);
                    detPrj_MSMA2_TimeArea.PondSizing.ARIMinorBasinOutflow = (ARIValues)Enum.Parse(typeof(ARIValues), element.Value);
                }
                // Only the TimeArea model stores the secondary peak inflow.
                element = ponddes.Element("SecARIPeakInflow");
                if (element != null)
                {
                    var dummy = Convert.ToDouble(element.Value);
                    detPrj_MSMA2_TimeArea.PondSizing.SecondaryPeakInFlow = Convert.ToDouble(element.Value);
                }

                // ProjectProgress is read last and is optional. An unknown ProjectStateEnum name
                // throws ArgumentException after every other field of this block has already been
                // applied.
                element = detPond_MSMA2subroot.Element("ProjectProgress");
                if (element != null)
                {
                    detPrj_MSMA2_Rational.ProjectProgress = (ProjectStateEnum)Enum.Parse(typeof(ProjectStateEnum), element.Value);
                    detPrj_MSMA2_TimeArea.ProjectProgress = (ProjectStateEnum)Enum.Parse(typeof(ProjectStateEnum), element.Value);
                }
            }
        }
    #endregion
    }
}
