/*
 * Rebuilds the project's road strings from a saved XML tree, replacing whatever RoadStrings held
 * before. parseRoadItem walks every String element under every Road element. For each one it
 * restores the horizontal points, lines and curves, then the vertical points, lines and curves.
 * Only after that does it hand the String element to parseRoadWidth2 and to the superelevation and
 * cross-section parsers. parseRoadWidth2 reads the RoadWidthEx layout when present and otherwise
 * falls back to parseCompatibilityRoadWidth, which reads the flat RoadOffset list through
 * parseRoadWidth and regroups it into a RoadOffsetsEx. Lines and curves name their points by
 * position in the point lists just filled, so the order of point elements in each String decides
 * which points they join.
 */
using DALSARIO.Framework;
using DALSARIO.Framework.Interface;
using DALSARIO.Library.Mvvm;
using DALSARIO.RenviTra.Engine;
using DALSARIO.OutputBase;
using DALSARIO.Parameters;
using DALSARIO.Parameters.Road;
using static DALSARIO.Parameters.Road.CurveWideningData;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using Engine = DALSARIO.RenviTra.Engine;
using Superelevation = DALSARIO.RenviTra.Engine.Superelevation;

namespace DALSARIO.BrivoVik
{
    public partial class Project : ObservableObject, Framework.Interface.IProject, IMESCopy<Project>, IMESSerialize
    {
        /// <summary>
        /// Builds one RoadString per String element and adds it to RoadStrings only once it is
        /// fully parsed, so a throw partway through leaves the earlier strings loaded and drops the
        /// current one. Required attributes and elements are read through .Value without checks, so
        /// a missing one ends the load with a NullReferenceException.
        /// </summary>
        private void parseRoadItem(XElement root)
        {
            // Clearing first makes each call replace the loaded strings instead of appending to
            // them.
            RoadStrings.Clear();
            // parse Road
            foreach (var road2 in root.Descendants("Road"))
            {
                // parse road strings
                foreach (var roadString in road2.Descendants("String"))
                {
                    // parse road string
                    int ID = XmlConvert.ToInt32(roadString.Attribute("id").Value);
                    // The id attribute is required and goes through XmlConvert, so a missing
                    // attribute or non-integer text throws before any geometry is read.
                    RoadString rdString = new RoadString(ID, this.RoadProject);
                    #region HorizontalAlignment
                    var att = roadString.Attribute("mark");
                    if (att != null)
                    {
                        rdString.Mark = att.Value;
                    }
                    else
                    {
                        // An absent mark is stored as null explicitly rather than left to the
                        // constructor.
                        rdString.Mark = null;
                    }
                    // vertDataVerified is set only when present; otherwise the RoadString keeps
                    // the value its constructor gave.
                    att = roadString.Attribute("vertDataVerified");
                    if (att != null)
                    {
                        rdString.vertDataVerified = XmlConvert.ToBoolean(att.Value);
                    }
                    // Average Median Width
                    var x = roadString.Element("MedianWidth");
                    // horizontal alignment IPPoints
                    foreach (var ip in roadString.Descendants("IPPoint"))
                    {
                        // Points are appended in document order, and that order is what the First,
                        // Second and Third indices of lines and curves refer to: the first IPPoint
                        // element is index 0, the second is index 1.
                        IPPoint p = new IPPoint();
                        p.Mark = ip.Attribute("Mark").Value;
                        p.E = XmlConvert.ToDouble(ip.Element("E").Value);
                        p.N = XmlConvert.ToDouble(ip.Element("N").Value);
                        rdString.HorzIPPoints.Add(p);
                    }
                    // horizontal alignment IPLine
                    foreach (var line in roadString.Descendants("IPLine"))
                    {
                        // First and Second are positions in HorzIPPoints, not IDs; -1 marks an
                        // unset end and equal indices would make a zero-length line, so both cases
                        // are skipped.
                        int i = XmlConvert.ToInt32(line.Attribute("First").Value);
                        int j = XmlConvert.ToInt32(line.Attribute("Second").Value);
                        if (i == -1 || j == -1 || i == j)
                        {
                            continue;
                        }
                        var l = new ConstructionLine(this.RoadProject);
                        l.FirstPoint = rdString.HorzIPPoints[i];
                        l.SecondPoint = rdString.HorzIPPoints[j];
                        x = line.Element("DesignStandardID");
                        if (x != null)
                        {
                            l.DesignStandardID = x.Value;
                        }
                        x = line.Element("LocationType");
                        if (x != null)
                        {
                            // Enum.Parse takes the member name as text, so an unknown name throws
                            // ArgumentException and stops the load.
                            l.LocationType = (TypeOfLocation)Enum.Parse(typeof(TypeOfLocation), x.Value);
                        }
                        else
                        {
                            // Without a saved LocationType the type is inferred from the design
                            // standard: an ID starting with "R", such as "R1", gives Urban, and
                            // any other ID gives Rural.
                            if (l.DesignStandardID.StartsWith("R")) l.LocationType = TypeOfLocation.Urban;
                            else l.LocationType = TypeOfLocation.Rural;
                        }
                        x = line.Element("Category");
                        if (x != null)
                        {
                            l.Category = (RoadCategory)Enum.Parse(typeof(RoadCategory), x.Value);
                        }
                        x = line.Element("TerrainType");
                        if (x != null)
                        {
                            // TerrainType is saved as an index into the terrain list for the
                            // location type, which is why LocationType is settled before this
                            // step; with Rural and a stored 2, the third rural terrain is chosen.
                            l.TerrainType = RoadProject.TerrainList.GetTerrains(l.LocationType)[XmlConvert.ToInt32(x.Value)];
                        }
                        x = line.Element("UserDesignSpeed");
                        if (x != null)
                        {
                            l.UserDesignSpeed = XmlConvert.ToInt32(x.Value);
                        }
                        // A single SuperelevationRate element is negated onto both sides, so a
                        // stored 0.04 gives left and right crossfall of -0.04; only when it is
                        // missing are the separate left and right rates read.
                        x = line.Element("SuperelevationRate");
                        if (x != null)
                        {
                            double b = XmlConvert.ToDouble(x.Value);
                            l.CrossfallRateLeft = l.CrossfallRateRight = -b;
                        }
                        else
                        {
                            x = line.Element("CrossfallRateLeft");
                            if (x != null)
                            {
                                l.CrossfallRateLeft = XmlConvert.ToDouble(x.Value);
                            }
                            x = line.Element("CrossfallRateRight");
                            if (x != null)
                            {
                                l.CrossfallRateRight = XmlConvert.ToDouble(x.Value);
                            }
                        }
                        // A line is added even when none of its optional elements are present,
                        // keeping its construction defaults for those properties.
                        rdString.HorzLines.Add(l);
                    }
                    // horizontal alignment HorzCurves
                    foreach (var curve in roadString.Descendants("HorzCurve"))
                    {
                        // Curves are parsed after all lines so that their incoming and outgoing
                        // legs can reuse the line objects already in HorzLines.
                        int firstID = XmlConvert.ToInt32(curve.Attribute("First").Value);
                        int secondID = XmlConvert.ToInt32(curve.Attribute("Second").Value);
                        int thirdID = XmlConvert.ToInt32(curve.Attribute("Third").Value);
                        // Unlike lines, curves are not skipped for repeated indices; only -1 on
                        // any of the three points skips the curve.
                        if (firstID == -1 || secondID == -1 || thirdID == -1)
                        {
                            continue;
                        }
                        HorzCurve c = new HorzCurve(rdString, this.RoadProject);
                        c.Mark = curve.Attribute("Mark").Value;
                        // The incoming leg is the existing line running from the First point to
                        // the Second point; SingleOrDefault throws if two lines share that pair
                        // and returns null when none does.
                        var l = rdString.HorzLines.SingleOrDefault(l2 => l2.FirstPoint == rdString.HorzIPPoints[firstID] && l2.SecondPoint == rdString.HorzIPPoints[secondID]);
                        if (l == null)
                        {
                            // With no matching line, a separate ConstructionLine is made for this
                            // curve only; it is not added to HorzLines.
                            c.LineIn = new ConstructionLine(
                                rdString.HorzIPPoints[firstID],
                                rdString.HorzIPPoints[secondID],
                                this.RoadProject
                                );
                        }
                        else
                        {
                            c.LineIn = l;
                        }
                        // Same lookup for the outgoing leg, from the Second point to the Third, so
                        // the middle point is shared by both legs.
                        var l1 = rdString.HorzLines.SingleOrDefault(l2 => l2.FirstPoint == rdString.HorzIPPoints[secondID] && l2.SecondPoint == rdString.HorzIPPoints[thirdID]);
                        if (l1 == null)
                        {
                            c.LineOut = new ConstructionLine(
                                rdString.HorzIPPoints[secondID],
                                rdString.HorzIPPoints[thirdID],
                                this.RoadProject
                                );
                        }
                        else
                        {
                            c.LineOut = l1;
                        }
                        x = curve.Element("DesignStandardID");
                        if (x != null)
                        {
                            c.DesignStandardID = x.Value;
                        }
                        x = curve.Element("LocationType");
                        if (x != null)
                        {
                            c.LocationType = (TypeOfLocation)Enum.Parse(typeof(TypeOfLocation), x.Value);
                        }
                        else
                        {
                            if (c.DesignStandardID.StartsWith("R")) c.LocationType = TypeOfLocation.Urban;
                            else c.LocationType = TypeOfLocation.Rural;
                        }
                        x = curve.Element("Category");
                        if (x != null)
                        {
                            c.Category = (RoadCategory)Enum.Parse(typeof(RoadCategory), x.Value);
                        }
                        x = curve.Element("TerrainType");
                        if (x != null)
                        {
                            // As for lines, the terrain index is resolved against the list for the
                            // curve's LocationType, which was set just above.
                            c.TerrainType = RoadProject.TerrainList.GetTerrains(c.LocationType)[XmlConvert.ToInt32(x.Value)];
                        }
                        x = curve.Element("RateOfIncreaseOfCentripetalAcceleration");
                        if (x != null)
                        {
                            c.RateOfIncreaseOfCentripetalAcceleration = XmlConvert.ToDouble(x.Value);
                        }
                        x = curve.Element("UserDesignSpeed");
                        if (x != null)
                        {
                            c.UserDesignSpeed = XmlConvert.ToInt32(x.Value);
                        }
                        x = curve.Element("DesignRadius");
                        if (x != null)
                        {
                            c.DesignRadius = XmlConvert.ToDouble(x.Value);
                        }
                        // Unlike on lines, a curve's SuperelevationRate is stored unchanged in
                        // SuperElevation.SuperEValue with no sign flip, and its kind is restored
                        // separately from SuperelevationType.
                        x = curve.Element("SuperelevationRate");
                        if (x != null)
                        {
                            c.SuperElevation.SuperEValue = XmlConvert.ToDouble(x.Value);
                        }
                        x = curve.Element("SuperelevationType");
                        if (x != null)
                        {
                            c.SuperElevation.Type = (Superelevation.SuperelevationValueType)Enum.Parse(typeof(Superelevation.SuperelevationValueType), x.Value);
                        }
                        // Spiral lengths set DefinedLength on the in and out spirals; absent
                        // elements leave the spirals as HorzCurve built them.
                        x = curve.Element("SpiralLengthIn");
                        if (x != null)
                        {
                            c.SpiralIn.DefinedLength = XmlConvert.ToDouble(x.Value);
                        }
                        x = curve.Element("SpiralLengthOut");
                        if (x != null)
                        {
                            c.SpiralOut.DefinedLength = XmlConvert.ToDouble(x.Value);
                        }
                        // The three widening elements are independent of one another: each is
                        // applied only when present.
                        x = curve.Element("ApplyCurveWidening");
                        if (x != null)
                        {
                            c.ApplyCurveWidening = XmlConvert.ToBoolean(x.Value);
                        }
                        x = curve.Element("UserDefinedCurveWidening");
                        if (x != null)
                        {
                            c.UserDefinedCurveWidening = XmlConvert.ToBoolean(x.Value);
                        }
                        x = curve.Element("CurveWidening");
                        if (x != null)
                        {
                            c.CurveWidening = XmlConvert.ToDouble(x.Value);
                        }
                        rdString.HorzCurves.Add(c);
                    }
                    #endregion
                    #region VerticalAlignment
                    // vertical alignment points
                    foreach (var ip in roadString.Descendants("VPoint"))
                    {
                        // Vertical points are indexed by document order in the same way as
                        // horizontal points, and Chainage and Elevation are both required.
                        VerticalPoint p = new VerticalPoint();
                        p.Mark = ip.Attribute("Mark").Value;
                        p.Chainage = XmlConvert.ToDouble(ip.Element("Chainage").Value);
                        p.Elevation = XmlConvert.ToDouble(ip.Element("Elevation").Value);
                        rdString.VertPoints.Add(p);
                    }
                    // vertical alignment lines
                    foreach (var line in roadString.Descendants("VLine"))
                    {
                        int i = XmlConvert.ToInt32(line.Attribute("First").Value);
                        int j = XmlConvert.ToInt32(line.Attribute("Second").Value);
                        // Vertical line indices are range-checked against VertPoints, so -1 or any
                        // index past the end drops the line silently instead of throwing; equal
                        // indices are allowed here.
                        if (i >= 0 && i < rdString.VertPoints.Count && j >= 0 && j < rdString.VertPoints.Count)
                        {
                            rdString.VertLines.Add(new ElevationLine()
                            {
                                FirstPoint = rdString.VertPoints[i],
                                SecondPoint = rdString.VertPoints[j],
                            });
                        }
                    }
                    // vertical alignment curves
                    foreach (var curve in roadString.Descendants("VCurve"))
                    {
                        int i = XmlConvert.ToInt32(curve.Attribute("First").Value);
                        int j = XmlConvert.ToInt32(curve.Attribute("Second").Value);
                        int k = XmlConvert.ToInt32(curve.Attribute("Third").Value);
                        // A curve is kept only when all three indices fall inside VertPoints; with
                        // 3 points, for example, indices 0, 1 and 3 drop the curve.
                        if (i >= 0 && i < rdString.VertPoints.Count && j >= 0 && j < rdString.VertPoints.Count && k >= 0 && k < rdString.VertPoints.Count)
                        {
                            var c = new VertCurve(this.RoadProject);
                            c.PVI1 = rdString.VertPoints[i];
                            c.PVI2 = rdString.VertPoints[j];
                            c.PVI3 = rdString.VertPoints[k];
                            // DesignSpeed is required for every curve that passes the range check.
                            c.DesignSpeed = XmlConvert.ToInt32(curve.Element("DesignSpeed").Value);
                            x = curve.Element("Category");

                            // A design type is restored only when a Category element exists;
                            // otherwise the curve keeps the DesignType that VertCurve was built
                            // with.
                            if (x?.Value != null)
                            {
                                // The initial instance gives the fallback below a LocationType to
                                // read when the saved design type cannot be built.
                                var designT = new Engine.Standards.DesignType();
                                try
                                {
                                    // A failure in any of these reads lands in the catch below: a
                                    // missing LocationType, Category, DesignStandardID or
                                    // TerrainType element, an unknown enum name, or a terrain
                                    // index outside the list.
                                    var locationType = (TypeOfLocation)Enum.Parse(typeof(TypeOfLocation), curve.Element("LocationType").Value);
                                    designT = new Engine.Standards.DesignType()
                                    {
                                        Category = (RoadCategory)Enum.Parse(typeof(RoadCategory), curve.Element("Category").Value),
                                        DesignStandardID = curve.Element("DesignStandardID").Value,
                                        LocationType = locationType,
                                        TerrainType = RoadProject.TerrainList.GetTerrains(locationType)[XmlConvert.ToInt32(curve.Element("TerrainType").Value)]
                                    };
                                }
                                catch
                                {
                                    // The fallback values are fixed: Expressway under standard
                                    // "R1", Urban, and the first terrain of the list.
                                    designT = new Engine.Standards.DesignType()
                                    {
                                        Category = RoadCategory.Expressway,
                                        DesignStandardID = "R1",
                                        LocationType = TypeOfLocation.Urban,
                                        TerrainType = RoadProject.TerrainList.GetTerrains(designT.LocationType)[0]
                                    };
                                }

                                c.DesignType = designT;
                            }

                            double K;
                            double VCL;

                            // K and VCL start at 0, so a curve saved without either element ends
                            // up with K of 0 and a VCL computed from that.
                            K = 0.0;
                            VCL = 0.0;

                            x = curve.Element("K");
                            if (x != null)
                            {
                                K = XmlConvert.ToDouble(x.Value);
                            }
                            x = curve.Element("VCL");
                            if (x != null)
                            {
                                VCL = XmlConvert.ToDouble(x.Value);
                            }
                            else
                            {
                                // Without a saved VCL, the length is derived from K by the curve
                                // itself; a saved VCL is passed on unchanged and not compared with
                                // K.
                                VCL = c.CalcVCL(K);
                            }
                            c.SetK_VCL(K, VCL);
                            rdString.VertCurves.Add(c);
                        }
                    }
                    #endregion

                    // Widths are parsed after the alignment lists are filled, and the width
                    // parsers take default and closing chainages from rdString.GetLength.
                    parseRoadWidth2(roadString, rdString);

                    // Every SuperElevations element under the String, nested ones included, is
                    // passed to parseSuperE with the same RoadString; CrossSections elements are
                    // handled the same way below.
                    foreach (var SuperE in roadString.Descendants("SuperElevations"))
                    {
                        parseSuperE(SuperE, rdString);
                    }

                    foreach (var CrossSections in roadString.Descendants("CrossSections"))
                    {
                        parseCrossSections(CrossSections, rdString);
                    }

                    // The analysis flags are read only when present, so a missing flag keeps the
                    // RoadString's own value.
                    x = roadString.Element("IsAnalysedHorizontalAlignment");
                    if (x != null)
                        rdString.IsAnalysedHorizontalAlignment = XmlConvert.ToBoolean(x.Value);

                    x = roadString.Element("IsAnalysedRoadWidth");
                    if (x != null)
                        rdString.IsAnalysedRoadWidth = XmlConvert.ToBoolean(x.Value);

                    x = roadString.Element("IsAnalysedVerticalAlignment");
                    if (x != null)
                        rdString.IsAnalysedVerticalAlignment = XmlConvert.ToBoolean(x.Value);

                    x = roadString.Element("IsAnalysedSuperElevation");
                    if (x != null)
                        rdString.IsAnalysedSuperElevation = XmlConvert.ToBoolean(x.Value);

                    // A missing GeneralizedWidth falls back to the project's default road width.
                    x = roadString.Element("GeneralizedWidth");
                    if (x != null)
                        rdString.GeneralizedWidth = XmlConvert.ToDouble(x.Value);
                    else
                        rdString.GeneralizedWidth = Parameter.RoadDesign.DefaultRoadWidth;

                    // ChainageOffset is read as an integer, so a saved value with a fractional
                    // part makes XmlConvert.ToInt32 throw.
                    x = roadString.Element("ChainageOffset");
                    if (x != null)
                        rdString.ChainageOffset = XmlConvert.ToInt32(x.Value);

                    // The default slope is divided by 100 while a saved value is used unchanged,
                    // so the code reads the parameter as a percentage and the file value as a
                    // fraction: a parameter of 4 gives 0.04.
                    x = roadString.Element("ShoulderCrossSlope");
                    if (x != null)
                        rdString.ShoulderCrossSlope = XmlConvert.ToDouble(x.Value);
                    else
                        rdString.ShoulderCrossSlope = Parameter.RoadDesign.DefaultShoulderCrossSlope / 100.0;

                    x = roadString.Element("DesignVehicle");
                    if (x != null)
                        rdString.DesignVehicle = (VehicleType)Enum.Parse(typeof(VehicleType), x.Value);

                    x = roadString.Element("SpiralWideningType");
                    if (x != null)
                        rdString.SpiralWideningType = (RoadString.SpiralCurveWidening)Enum.Parse(typeof(RoadString.SpiralCurveWidening), x.Value);

                    // The string is added only after all its parts, including widths and sections,
                    // have been read.
                    RoadStrings.Add(rdString);
                }
            }
        }


        /// <summary>
        /// Reads every RoadOffset element under root into a RoadOffsets list in two passes. The
        /// first pass creates each offset from the class name in its type attribute, and the second
        /// links each offset to the one whose ID equals its reference text. Because links are
        /// resolved only after all offsets exist, an offset may refer to one listed after it.
        /// </summary>
        private RoadOffsets parseRoadWidth(XElement root, RoadString rdstring)
        {
            // Holds each new offset with its reference ID text until every offset exists.
            Dictionary<IRoadOffset, string> dictionaryRef = new Dictionary<IRoadOffset, string>();
            RoadOffsets rdOffsets = new RoadOffsets();
            foreach (var rdoffset in root.Descendants("RoadOffset"))
            {
                string offsetID = rdoffset.Attribute("id").Value;
                double offsetValue = XmlConvert.ToDouble(rdoffset.Attribute("offset").Value);
                // laneType is optional and defaults to the carriageway ID.
                string leveltype = rdoffset.Attribute("laneType") != null ? rdoffset.Attribute("laneType").Value : RoadOffsetBase.CarriageWayID;
                string offsetClass = rdoffset.Attribute("type").Value;
                // reference is a required element; its text is an ID that is resolved in the
                // second pass.
                string refOffsetID = rdoffset.Element("reference").Value;
                double ratio = 1.0;
                if (rdoffset.Element("ratio") != null)
                    ratio = XmlConvert.ToDouble(rdoffset.Element("ratio").Value);
                double chainage_start = 0.0;
                if (rdoffset.Element("chainage_start") != null)
                    chainage_start = XmlConvert.ToDouble(rdoffset.Element("chainage_start").Value);
                // offset_start comes from the offset element, while the offset attribute above
                // sets Offset; offset2 gives offset_end, and both default to 0.
                double offset_start = rdoffset.Element("offset") != null ? XmlConvert.ToDouble(rdoffset.Element("offset").Value) : 0;
                // A missing chainage_end means the offset runs to the string's current length.
                double chainage_end = rdoffset.Element("chainage_end") != null ? XmlConvert.ToDouble(rdoffset.Element("chainage_end").Value) : rdstring.GetLength();
                double offset_end = rdoffset.Element("offset2") != null ? XmlConvert.ToDouble(rdoffset.Element("offset2").Value) : 0;

                // The type attribute holds a type name for Type.GetType; a name that does not
                // resolve, an abstract type, or one that does not implement IRoadOffset is
                // rejected with an XmlException before any instance is created.
                Type offsetClassType = Type.GetType(offsetClass);
                if (offsetClassType == null || offsetClassType.IsAbstract || !typeof(IRoadOffset).IsAssignableFrom(offsetClassType))
                {
                    throw new XmlException("Unsupported road offset type: " + offsetClass);
                }
                // CreateInstance needs a public parameterless constructor on the named type.
                IRoadOffset roadOffset = Activator.
                    CreateInstance(offsetClassType) as IRoadOffset;
                roadOffset.ID = offsetID;
                roadOffset.Offset = offsetValue;
                roadOffset.Type = leveltype;
                (roadOffset as RoadOffset)?.SetRoadLength(chainage_end);
                (roadOffset as RoadOffset).ChainageStart = chainage_start;
                (roadOffset as RoadOffset).ChainageEnd = chainage_end;
                (roadOffset as RoadOffset).OffsetStart = offset_start;
                (roadOffset as RoadOffset).OffsetEnd = offset_end;
                // offsetType is optional; when absent, OffsetType keeps its constructor value.
                if (rdoffset.Element("offsetType") != null)
                {
                    string offsetType = rdoffset.Element("offsetType").Value;
                    (roadOffset as RoadOffset).OffsetType = (CurveOffsetType)Enum.Parse(typeof(CurveOffsetType), offsetType);
                }

                // Each prop element sets one numeric entry by key, so a repeated key overwrites
                // the earlier value.
                foreach (var prop in rdoffset.Descendants("prop"))
                {
                    string key = prop.Attribute("key").Value;
                    double value = XmlConvert.ToDouble(prop.Attribute("value").Value);
                    roadOffset.Properties[key] = value;
                }
                rdOffsets.Add(roadOffset);
                dictionaryRef.Add(roadOffset, refOffsetID);
            }
            if (rdOffsets.Count > 0)
            {
                foreach (var item in dictionaryRef)
                {
                    // Find Reference
                    var pa = rdOffsets.Find(l => l.ID == item.Value);
                    // The reference is looked up by ID among the offsets just parsed, and several
                    // offsets may share one reference.
                    item.Key.Ref = pa;
                }
            }

            return rdOffsets;
        }

        /// <summary>
        /// Reads the older RoadWidths layout and turns its flat offsets into a RoadOffsetsEx
        /// grouped by ID, then stores it as the string's RoadOffsets2. When the String has no
        /// RoadWidths element it does nothing, leaving RoadOffsets2 as it was.
        /// </summary>
        private void parseCompatibilityRoadWidth(XElement root, RoadString rdstring)
        {
            // parse RoadWidth
            XElement roadWidth = root.Element("RoadWidths");
            // if no RoadWidth, return
            if (roadWidth == null)
            {
                return;
            }
            // COMPATIBILITY WITH ORIGINAL ROAD WIDTH
            RoadOffsetsEx exRoadOffsets = new RoadOffsetsEx();
            var rdOffsets = parseRoadWidth(roadWidth, rdstring);
            double rdLen = rdstring.GetLength();
            foreach (var item in rdOffsets)
            {
                // Offsets that share an ID are merged: the first one creates a group and each
                // later one adds a row to it.
                var target = exRoadOffsets[item.ID];
                double value = item.Width();
                RoadOffsetDirection roDirent;
                // The side comes from the sign of Offset: negative goes Left, zero or positive
                // goes Right, so -3.5 is placed left.
                if (item.Offset < 0)
                {
                    roDirent = RoadOffsetDirection.Left;
                }
                else
                {
                    roDirent = RoadOffsetDirection.Right;
                }
                if (target != null)
                {
                    // A later offset with a known ID adds one subrow and copies its chainage range
                    // and offsets into it; its own lane type and side are not used in that case.
                    target.AddSubrow(1);
                    target.Last().ChainageStart = ((item as RoadOffset).ChainageStart);
                    target.Last().ChainageEnd = ((item as RoadOffset).ChainageEnd);
                    // Offsets are stored as magnitudes because the side already carries the sign:
                    // -3.5 is kept as 3.5.
                    target.Last().OffsetStart = Math.Abs(((item as RoadOffset).OffsetStart));
                    target.Last().OffsetEnd = Math.Abs(((item as RoadOffset).OffsetEnd));
                    target.Last().offsetType = ((item as RoadOffset).OffsetType);
                }
                else
                {
                    // The lane type picks the group kind: median, shoulder, Misc as verge, and any
                    // other type, including the carriageway default, as carriageway. Each new
                    // group gets the full string length, the item's Width() and one row.
                    if (item.Type == RoadOffsetBase.MedianID)
                    {
                        target = exRoadOffsets.AddMedian(roDirent, item.ID, rdLen, value, 1);
                    }
                    else if (item.Type == RoadOffsetBase.ShoulderID)
                    {
                        target = exRoadOffsets.AddShoulder(roDirent, item.ID, rdLen, value, 1);
                    }
                    else if (item.Type == RoadOffsetBase.MiscID)
                    {
                        target = exRoadOffsets.AddVerge(roDirent, item.ID, rdLen, value, 1);
                    }
                    else
                    {
                        target = exRoadOffsets.AddCarriageway(roDirent, item.ID, rdLen, value, 1);
                    }
                    // set start and end offsets
                    target[0].ChainageStart = ((item as RoadOffset).ChainageStart);
                    // The new group's first row receives the same chainage range and offset
                    // magnitudes that a later subrow would.
                    target[0].ChainageEnd = ((item as RoadOffset).ChainageEnd);
                    target[0].OffsetStart = Math.Abs(((item as RoadOffset).OffsetStart));
                    target[0].OffsetEnd = Math.Abs(((item as RoadOffset).OffsetEnd));
                    target[0].offsetType = ((item as RoadOffset).OffsetType);
                }
            }
            rdstring.RoadOffsets2 = exRoadOffsets;
        }

        /// <summary>
        /// Restores the string's widths from the RoadWidthEx element, or from the older layout when
        /// that element is missing. In the RoadWidthEx path it then closes each group at the
        /// string's length.
        /// </summary>
        private void parseRoadWidth2(XElement root, RoadString rdstring)
        {
            // A null root returns with RoadOffsets2 unchanged.
            if (root == null)
            {
                return;
            }
            var rdWidthEx = root.Element("RoadWidthEx");
            if (rdWidthEx == null)
            {
                parseCompatibilityRoadWidth(root, rdstring);
                return;
            }
            RoadOffsetsEx rdOffsets = new RoadOffsetsEx();

            RoadOffsetDirection roDirent = RoadOffsetDirection.Left;
            var rdWidthLeft = rdWidthEx.Elements("Left");
            if (rdWidthLeft != null)
            {
                roDirent = RoadOffsetDirection.Left;
                // Each RoadWidth element is parsed into one set of rows; its first row is forced
                // to start at chainage 0 before SerializationHelper adds the set to the left side.
                foreach (var item in rdWidthLeft.Descendants("RoadWidth"))
                {
                    var rdOffset = parseRoadWidthItems(item);
                    rdOffset.First().ChainageStart = 0;
                    RoadOffsetsEx.SerializationHelper(rdOffsets, rdOffset, roDirent);
                }
            }
            // The same variable is reused for the Right elements, which are handled the same way
            // with direction Right.
            rdWidthLeft = rdWidthEx.Elements("Right");
            if (rdWidthLeft != null)
            {
                roDirent = RoadOffsetDirection.Right;
                foreach (var item in rdWidthLeft.Descendants("RoadWidth"))
                {
                    var rdOffset = parseRoadWidthItems(item);
                    rdOffset.First().ChainageStart = 0;
                    RoadOffsetsEx.SerializationHelper(rdOffsets, rdOffset, roDirent);
                }
            }
            // Assigned before the closing pass; the loop below changes rows of this same object.
            rdstring.RoadOffsets2 = rdOffsets;

            // The last row of every group is extended to the string's length, whatever end was
            // saved: for a string of length 1200, each final ChainageEnd becomes 1200. ToList
            // takes a snapshot of the groups before their rows are changed.
            foreach (var item in rdOffsets.ToList())
            {
                item.Last().ChainageEnd = rdstring.GetLength();
            }

        }
    }
}
