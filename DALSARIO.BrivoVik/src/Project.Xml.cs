using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Parameters;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Junctions;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.BrivoVik
{
    /// <summary>
    /// The project file (.mroad) as Save writes it and Load reads it back. Each save method writes
    /// the elements that the matching parse method reads; points, lines and curves refer to each
    /// other by their index in the road string's lists.
    /// </summary>
    public partial class Project : ObservableObject, Framework.Interface.IProject, IMESCopy<Project>, IMESSerialize
    {
        /// <summary>
        /// Reads a file written by Save into this project. The road strings are read before the
        /// junctions, which refer to them by ID; the analysis result is read from the file beside
        /// it only when withResult is set. A state this version does not know is left as it was.
        /// </summary>
        public void Load(string path, bool withResult)
        {
            // The file is parsed in full before anything is assigned, so a missing or malformed
            // file throws and leaves the project as it was.
            XElement root = XDocument.Load(path).Root;
            var state = root.Attribute("State");
            // A missing State attribute, or a name this version does not know, keeps the current
            // State.
            if (state != null && Enum.TryParse(state.Value, out ProjectStateEnum parsed))
                State = parsed;
            // A missing FileVersion keeps the current Version; a missing FilePath falls back to
            // the path just loaded.
            Version = root.Element("FileVersion")?.Value ?? Version;
            FilePath = root.Element("FilePath")?.Value ?? path;

            // Each section is looked up by name; StringLineProp and DrawingInfo are skipped when
            // absent, keeping their current values.
            parseStringLineProp(root.Element("StringLineProp"));
            parseDrawingInfo(root.Element("DrawingInfo"));
            // This one is handed the root rather than one section, since each road string is its
            // own String element under Road.
            parseRoadItem(root);
            parseSurveyorPoints(root.Element("SurveyorPoints"));
            parseBoundaries(root.Element("Boundaries"));
            // Must stay after parseRoadItem: junctions name their roads only by ID, as
            // saveJunctions writes them.
            parseJunctions(root.Element("Junctions"));
            parseInternalPlatforms(root.Element("Platforms"));

            if (withResult)
                loadResult(path);
        }

        private XElement saveStringLineProp()
        {
            // XmlConvert writes booleans as "true"/"false" whatever the culture, which is what
            // XmlConvert.ToBoolean reads back.
            return new XElement("StringLineProp",
                new XElement("ShowString", XmlConvert.ToString(ShowString)),
                new XElement("ShowContour", XmlConvert.ToString(ShowContour)));
        }

        private void parseStringLineProp(XElement root)
        {
            if (root == null)
                return;
            // Once the section is present both children are required; a missing one throws on
            // .Value.
            ShowString = XmlConvert.ToBoolean(root.Element("ShowString").Value);
            ShowContour = XmlConvert.ToBoolean(root.Element("ShowContour").Value);
        }

        private XElement saveDrawingInfo()
        {
            // One IPTable per key of HorzDetIPTableLocation, with its name and location as
            // attributes.
            return new XElement("DrawingInfo",
                new XElement("Minor", XmlConvert.ToString(Minor)),
                new XElement("Major", XmlConvert.ToString(Major)),
                HorzDetIPTableLocation.Select(kvp => new XElement("IPTable",
                    new XAttribute("key", kvp.Key),
                    new XAttribute("name", kvp.Value.Name),
                    new XAttribute("x", XmlConvert.ToString(kvp.Value.Location.X)),
                    new XAttribute("y", XmlConvert.ToString(kvp.Value.Location.Y)))));
        }

        private void parseDrawingInfo(XElement root)
        {
            if (root == null)
                return;
            Minor = XmlConvert.ToDouble(root.Element("Minor").Value);
            Major = XmlConvert.ToDouble(root.Element("Major").Value);
            // Cleared only when the section exists, so tables of the previous project do not
            // survive a load of one that has them.
            HorzDetIPTableLocation.Clear();
            foreach (var table in root.Elements("IPTable"))
            {
                // AddIPTableDefinition returns the new definition, whose Name is then taken from
                // the file.
                AddIPTableDefinition(table.Attribute("key").Value, new PointD(
                    XmlConvert.ToDouble(table.Attribute("x").Value),
                    XmlConvert.ToDouble(table.Attribute("y").Value))).Name = table.Attribute("name").Value;
            }
        }

        private XElement saveRoadItem()
        {
            return new XElement("Road", RoadStrings.Select(saveRoadString));
        }

        private XElement saveRoadString(RoadString rs)
        {
            // Marks of points and curves are written as empty strings when null, but this mark is
            // left out entirely.
            var str = new XElement("String",
                new XAttribute("id", XmlConvert.ToString(rs.ID)),
                new XAttribute("vertDataVerified", XmlConvert.ToString(rs.vertDataVerified)));
            if (rs.Mark != null)
                str.Add(new XAttribute("mark", rs.Mark));

            // Points go first because lines and curves below store their points as indices into
            // HorzIPPoints; reordering that list changes what the saved indices mean.
            foreach (var p in rs.HorzIPPoints)
            {
                str.Add(new XElement("IPPoint", new XAttribute("Mark", p.Mark ?? string.Empty),
                    new XElement("E", XmlConvert.ToString(p.E)),
                    new XElement("N", XmlConvert.ToString(p.N))));
            }
            foreach (var l in rs.HorzLines)
            {
                str.Add(new XElement("IPLine",
                    new XAttribute("First", XmlConvert.ToString(rs.HorzIPPoints.IndexOf(l.FirstPoint))),
                    new XAttribute("Second", XmlConvert.ToString(rs.HorzIPPoints.IndexOf(l.SecondPoint))),
                    saveDesign(l.DesignStandardID, l.LocationType, l.Category, l.TerrainType),
                    new XElement("UserDesignSpeed", XmlConvert.ToString(l.UserDesignSpeed)),
                    new XElement("CrossfallRateLeft", XmlConvert.ToString(l.CrossfallRateLeft)),
                    new XElement("CrossfallRateRight", XmlConvert.ToString(l.CrossfallRateRight))));
            }
            foreach (var c in rs.HorzCurves)
            {
                str.Add(new XElement("HorzCurve",
                    new XAttribute("First", XmlConvert.ToString(rs.HorzIPPoints.IndexOf(c.FirstPoint))),
                    new XAttribute("Second", XmlConvert.ToString(rs.HorzIPPoints.IndexOf(c.SecondPoint))),
                    new XAttribute("Third", XmlConvert.ToString(rs.HorzIPPoints.IndexOf(c.ThirdPoint))),
                    new XAttribute("Mark", c.Mark ?? string.Empty),
                    saveDesign(c.DesignStandardID, c.LocationType, c.Category, c.TerrainType),
                    new XElement("RateOfIncreaseOfCentripetalAcceleration", XmlConvert.ToString(c.RateOfIncreaseOfCentripetalAcceleration)),
                    new XElement("UserDesignSpeed", XmlConvert.ToString(c.UserDesignSpeed)),
                    new XElement("DesignRadius", XmlConvert.ToString(c.DesignRadius)),
                    new XElement("SuperelevationRate", XmlConvert.ToString(c.SuperElevation.SuperEValue)),
                    new XElement("SuperelevationType", c.SuperElevation.Type.ToString()),
                    new XElement("SpiralLengthIn", XmlConvert.ToString(c.SpiralIn.DefinedLength)),
                    new XElement("SpiralLengthOut", XmlConvert.ToString(c.SpiralOut.DefinedLength)),
                    new XElement("ApplyCurveWidening", XmlConvert.ToString(c.ApplyCurveWidening)),
                    new XElement("UserDefinedCurveWidening", XmlConvert.ToString(c.UserDefinedCurveWidening)),
                    new XElement("CurveWidening", XmlConvert.ToString(c.CurveWidening))));
            }

            // As with the horizontal data, VLine and VCurve refer to VertPoints by index.
            foreach (var p in rs.VertPoints)
            {
                str.Add(new XElement("VPoint", new XAttribute("Mark", p.Mark ?? string.Empty),
                    new XElement("Chainage", XmlConvert.ToString(p.Chainage)),
                    new XElement("Elevation", XmlConvert.ToString(p.Elevation))));
            }
            foreach (var l in rs.VertLines)
            {
                str.Add(new XElement("VLine",
                    new XAttribute("First", XmlConvert.ToString(rs.VertPoints.IndexOf(l.FirstPoint))),
                    new XAttribute("Second", XmlConvert.ToString(rs.VertPoints.IndexOf(l.SecondPoint)))));
            }
            foreach (var c in rs.VertCurves)
            {
                // DesignType may be null; XElement ignores null content, so the curve is then
                // written without design elements.
                var d = c.DesignType;
                str.Add(new XElement("VCurve",
                    new XAttribute("First", XmlConvert.ToString(rs.VertPoints.IndexOf(c.PVI1))),
                    new XAttribute("Second", XmlConvert.ToString(rs.VertPoints.IndexOf(c.PVI2))),
                    new XAttribute("Third", XmlConvert.ToString(rs.VertPoints.IndexOf(c.PVI3))),
                    new XElement("DesignSpeed", XmlConvert.ToString(c.DesignSpeed)),
                    d == null ? null : saveDesign(d.DesignStandardID, d.LocationType, d.Category, d.TerrainType),
                    new XElement("K", XmlConvert.ToString(c.K)),
                    new XElement("VCL", XmlConvert.ToString(c.VCL))));
            }

            // RoadWidthEx is written only when RoadOffsets2 is set; CrossSections below is always
            // written, even when empty.
            if (rs.RoadOffsets2 != null)
            {
                str.Add(new XElement("RoadWidthEx",
                    new XElement("Left", rs.RoadOffsets2.GetLeftOffsets().Select(saveRoadWidthItem)),
                    new XElement("Right", rs.RoadOffsets2.GetRightOffsets().Select(saveRoadWidthItem))));
            }

            str.Add(new XElement("CrossSections", rs.GetCustomCrossSection().Select(cs =>
                new XElement("CustomCrossSection", new XAttribute("chainage", XmlConvert.ToString(cs.Chainage)),
                    new XElement("leftoffset", XmlConvert.ToString(cs.LeftLength)),
                    new XElement("rightoffset", XmlConvert.ToString(cs.RightLength))))));

            // Enums here and in saveDesign are saved by member name, so renaming a member changes
            // what older files contain.
            str.Add(new XElement("IsAnalysedHorizontalAlignment", XmlConvert.ToString(rs.IsAnalysedHorizontalAlignment)),
                new XElement("IsAnalysedRoadWidth", XmlConvert.ToString(rs.IsAnalysedRoadWidth)),
                new XElement("IsAnalysedVerticalAlignment", XmlConvert.ToString(rs.IsAnalysedVerticalAlignment)),
                new XElement("IsAnalysedSuperElevation", XmlConvert.ToString(rs.IsAnalysedSuperElevation)),
                new XElement("GeneralizedWidth", XmlConvert.ToString(rs.GeneralizedWidth)),
                new XElement("ChainageOffset", XmlConvert.ToString(rs.ChainageOffset)),
                new XElement("ShoulderCrossSlope", XmlConvert.ToString(rs.ShoulderCrossSlope)),
                new XElement("DesignVehicle", rs.DesignVehicle.ToString()),
                new XElement("SpiralWideningType", rs.SpiralWideningType.ToString()));
            return str;
        }

        /// <summary>
        /// The terrain is saved as its ID, which is its index in the location's terrain list.
        /// </summary>
        private static IEnumerable<XElement> saveDesign(string designStandardID, TypeOfLocation location, RoadCategory category, AreaTerrainType terrain)
        {
            // DesignStandardID and TerrainType are optional; LocationType and Category are always
            // written.
            if (designStandardID != null)
                yield return new XElement("DesignStandardID", designStandardID);
            yield return new XElement("LocationType", location.ToString());
            yield return new XElement("Category", category.ToString());
            if (terrain != null)
                yield return new XElement("TerrainType", XmlConvert.ToString(terrain.ID));
        }

        private static XElement saveRoadWidthItem(RoadOffsetBaseEx width)
        {
            // The count attribute repeats the number of subrow children.
            return new XElement("RoadWidth",
                new XAttribute("id", width.ID),
                new XAttribute("length", XmlConvert.ToString(width.Length)),
                new XAttribute("laneType", width.Type),
                new XElement("subrows", new XAttribute("count", XmlConvert.ToString(width.SubrowCount)),
                    width.Select(v => new XElement("subrow",
                        new XAttribute("chainage1", XmlConvert.ToString(v.ChainageStart)),
                        new XAttribute("chainage2", XmlConvert.ToString(v.ChainageEnd)),
                        new XAttribute("width1", XmlConvert.ToString(v.OffsetStart)),
                        new XAttribute("width2", XmlConvert.ToString(v.OffsetEnd)),
                        new XAttribute("offsetType", v.offsetType.ToString())))));
        }

        private IEnumerable<XElement> saveSurveyorPoints()
        {
            return SurveyorPoints.List.Select(p => new XElement("SurveyorPoint",
                new XElement("X", XmlConvert.ToString(p.X)),
                new XElement("Y", XmlConvert.ToString(p.Y)),
                new XElement("Z", XmlConvert.ToString(p.Z))));
        }

        private IEnumerable<XElement> saveBoundaries()
        {
            return Boundaries.List.Select(b => new XElement("Boundary",
                new XAttribute("mark", b.Mark ?? string.Empty),
                new XElement("topsoildepth", XmlConvert.ToString(b.TopsoilDepth)),
                new XElement("desiredcutfill", XmlConvert.ToString(b.DesiredCutFill)),
                b.Points.Select(pt => new XElement("point",
                    new XAttribute("X", XmlConvert.ToString(pt.X)),
                    new XAttribute("Y", XmlConvert.ToString(pt.Y))))));
        }

        /// <summary>
        /// Junctions are saved with the assembly-qualified name of their type, which is how
        /// parseJunctions finds the type again; roads are saved by ID.
        /// </summary>
        private IEnumerable<XElement> saveJunctions()
        {
            foreach (var junction in Junctions)
            {
                // The assembly-qualified name includes the assembly name and version, so moving or
                // renaming the class changes what is written.
                var jn = new XElement("Junction",
                    new XAttribute("type", junction.GetType().AssemblyQualifiedName),
                    new XAttribute("mark", junction.Mark ?? string.Empty));
                // Only JunctionT and JunctionX get a body; any other junction type is saved with
                // its type and mark alone.
                if (junction is JunctionT jt)
                {
                    jn.Add(new XElement("LeftOfMajor", XmlConvert.ToString(jt.AtLeftOfMajor)),
                        new XElement("StartOfMinor", XmlConvert.ToString(jt.AtStartOfMinor)),
                        saveLocation(jt.Location),
                        new XElement("MajorRoad", XmlConvert.ToString(jt.MajorRoad.ID)),
                        new XElement("MinorRoad", XmlConvert.ToString(jt.MinorRoad.ID)),
                        new XElement("IntersectionChainage", XmlConvert.ToString(jt.IntersectionChainage)),
                        saveJElem("LeftRadius", jt.LeftRadius),
                        saveJElem("RightRadius", jt.RightRadius));
                }
                else if (junction is JunctionX jx)
                {
                    jn.Add(saveLocation(jx.Location),
                        new XElement("Road1", XmlConvert.ToString(jx.Road1.ID)),
                        new XElement("Road2", XmlConvert.ToString(jx.Road2.ID)),
                        saveJElem("Radius1", jx.Radius1),
                        saveJElem("Radius2", jx.Radius2),
                        saveJElem("Radius3", jx.Radius3),
                        saveJElem("Radius4", jx.Radius4));
                }
                yield return jn;
            }
        }

        private static XElement saveLocation(PointD location)
        {
            return new XElement("Location",
                new XAttribute("x", XmlConvert.ToString(location.X)),
                new XAttribute("y", XmlConvert.ToString(location.Y)));
        }

        private static XElement saveJElem(string name, JunctionElement jelem)
        {
            if (jelem == null)
                return null;
            return new XElement(name,
                new XElement("MainRadius", XmlConvert.ToString(jelem.MainRadius)),
                new XElement("MultiRadius", XmlConvert.ToString(jelem.MultiRadius)),
                new XElement("Radius1", XmlConvert.ToString(jelem.Radius1)),
                new XElement("Radius2", XmlConvert.ToString(jelem.Radius2)),
                new XElement("XFallRate", XmlConvert.ToString(jelem.CrossfallRate)),
                new XElement("WithKerb", XmlConvert.ToString(jelem.WithKerb)));
        }

        private IEnumerable<XElement> saveInternalPlatforms()
        {
            // No platforms gives no elements, not an empty one.
            if (_platforms == null)
                yield break;
            foreach (var kvp in _platforms)
            {
                yield return new XElement("platform", new XAttribute("id", kvp.Key),
                    kvp.Value.Select(p => new XElement("polygon",
                        new XAttribute("count", XmlConvert.ToString(p.Polygon.PtList.Count)),
                        new XAttribute("thickness", XmlConvert.ToString(p.Thickness)),
                        new XAttribute("type", p.PlatformType.ToString()),
                        p.Polygon.PtList.Select(pt => new XElement("point",
                            new XAttribute("x", XmlConvert.ToString(pt.X)),
                            new XAttribute("y", XmlConvert.ToString(pt.Y)),
                            new XAttribute("z", XmlConvert.ToString(pt.Z)))))));
            }
        }
    }
}
