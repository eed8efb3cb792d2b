/*
 * Builds the road platform polygons, resolves overlaps between them and exports them, and also
 * saves and loads the project in binary and XML form. enumerateBasicPlatforms fills _platforms
 * with one list per detail-able road string, keyed by Mark; arrangePlatforms then reads those
 * lists, so it must run afterwards or its indexer throws. arrangePlatforms orders the lists into
 * groups and adds junction groups. trimPlatforms resolves overlaps between the groups, and a
 * per-group quadtree maps each resulting polygon back to the type and thickness of its source
 * platform. Serialize writes a layout tagged 7, and Deserialize reads it through a chain in which
 * each version reads the fields of the one before it and then its own, so the write order must
 * match that chain exactly.
 */
using DALSARIO.BaseFramework;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWEngine;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.Framework.Interface;
using DALSARIO.Framework.Project;
using DALSARIO.Geometry;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using DALSARIO.Library.Mvvm;
using DALSARIO.RenviTra.Engine;
using DALSARIO.RenviTra.Engine.Junctions;
using DALSARIO.Parameters;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace DALSARIO.BrivoVik
{
    public partial class Project : ObservableObject, IProject, IMESCopy<Project>, IMESSerialize
    {
        /// <summary>
        /// Trim each platform that uses lower precedence material in a junction (such as a detail's platform
        /// covering the strings' platform or the trimming to be removed later for the adjust-identical string)
        /// is trimmed with all its greater precedence material (such as the type / string / RoadOverlap),
		/// We also remove those that are indeed ovelapping themselves instead of just being connected on line segments alone
        /// </summary>
        void trimPlatforms(List<List<RoadPlatform>> allPlatforms, out List<List<RoadPlatform>> nonOverlappingPlatforms)
        {
            // The solver receives only the polygons, nested by group index. A group's position in
            // allPlatforms is its index, which the callback below compares.
            var nopolys = new GenerateNonOverlapPolys2(allPlatforms.Select(l => l.Select(rp => rp.Polygon).ToList()).ToList())
            {
                // Gets a sequence of (group index, polygon) candidates and returns one group
                // index. A CarriageWay candidate is replaced only by a Junction candidate. Any
                // other type is replaced by a CarriageWay or Junction candidate. In every other
                // case only the index drops to the lower one, and the tracked type stays the same.
                // Example: (2, CarriageWay), (0, some other type), (1, Junction) gives index 0
                // first, then a switch to Junction, so it returns 1.
                ChooseMeshAlgorithm = (tuple =>
                {
                    var currentnum = tuple.First().Item1;
                    // Single throws unless exactly one platform in that group has a Polygon equal
                    // under == to the candidate polygon.
                    var currentPlatform = allPlatforms[currentnum].Single(p => p.Polygon == tuple.First().Item2).PlatformType;

                    foreach (var option in tuple.Skip(1))
                    {
                        var optionOType = allPlatforms[option.Item1].Single(p => p.Polygon == option.Item2).PlatformType;

                        // All three comparisons test CarriageWay, so this branch runs only when
                        // the tracked type is CarriageWay.
                        if (currentPlatform == RoadPlatform.Type.CarriageWay
								|| currentPlatform == RoadPlatform.Type.CarriageWay
								|| currentPlatform == RoadPlatform.Type.CarriageWay)
                        {
                            if(optionOType == RoadPlatform.Type.Junction)
                            {
                                currentPlatform = optionOType;
                                currentnum = option.Item1;
                            }
                            //Always trim lower index
                            else
                            {
                                currentnum = Math.Min(option.Item1, currentnum);
                            }
                            continue;
                        }
                        else
                        {
                            if(optionOType == RoadPlatform.Type.CarriageWay
                                || optionOType == RoadPlatform.Type.CarriageWay
                                || optionOType == RoadPlatform.Type.CarriageWay
                                || optionOType == RoadPlatform.Type.Junction)
                            {
                                currentPlatform = optionOType;
                                currentnum = option.Item1;
                                continue;
                            }

                            //Always trim lower index
                            currentnum = Math.Min(option.Item1, currentnum);
                            continue;

                        }
                    }
                    return currentnum;
                })
            };
            // The code below treats output group i as coming from input group i, so
            // platformTrees[i] must line up with nonOverlapPolys[i].
            var nonOverlapPolys = nopolys.Compute();


            var platformTrees = new List<QuadTree<PlatformQuadObject>>();
            // Each group gets its own tree, so a trimmed polygon is matched only against platforms
            // from its own group.
            foreach (var l in allPlatforms)
            {
                var tree = new QuadTree<PlatformQuadObject>(new Tuple<double, double>(10.0, 10.0), 50);
                foreach (var rp in l)
                {
                    tree.Insert(new PlatformQuadObject(rp));
                }
                platformTrees.Add(tree);
            }

            // Trimmed polygons lose their platform data, so each one takes its type and thickness
            // from the original platform that contains it.
            nonOverlappingPlatforms = nonOverlapPolys.Select((l, i) => l.Select(p =>
                {
                    var rp = FindOriginalPlatform(platformTrees[i], p);
                    return new RoadPlatform(p, rp.PlatformType, rp.Thickness);
                }).ToList()).ToList();
            nonOverlappingPlatforms = RemoveRedundantPoints(nonOverlappingPlatforms);
        }


        /// <summary>
        /// Queries the tree with the polygon's bounding rectangle and returns the first candidate
        /// whose polygon contains it. If none contains it, it falls back to the first object of the
        /// first node, which throws if that node holds no objects.
        /// </summary>
        private RoadPlatform FindOriginalPlatform(QuadTree<PlatformQuadObject> list, Polygon3D p)
        {
            // Cast to PolygonD, the type whose RectBound and Contains are used in the lookup.
            var t = (PolygonD)p;
            foreach (var o in list.Query(t.RectBound()))
            {
                if (o.Poly.Contains(t))
                    return o.Platform;
            }
            return list.GetAllNodes().First().Objects.First().Platform;

        }






        /// <summary>
        /// Fills two parallel lists: allPlatforms[k] holds the platforms whose ID is allIDs[k], so
        /// a group's position sets the index that trimPlatforms compares.
        /// </summary>
        void arrangePlatforms(out List<List<RoadPlatform>> allPlatforms, out List<string> allIDs)
        {
            IList<bool[]> t = null;

            var junctionsOrdered = new List<JunctionT>(Junctions.Count);
            // Moves the parent chain of each junction in front of it. Example: for [A, B] where
            // B.MinorRoad equals A.MajorRoad, A is added first, then B is found as the parent and
            // inserted at 0, giving [B, A]. At i = 1, B is already present and is skipped.
            for (var i = 0; i < Junctions.Count; i++)
            {
                var j = Junctions[i];
                if (junctionsOrdered.Contains(j))
                    continue;

                var jT = j as JunctionT;
                junctionsOrdered.Add(jT);

                JunctionT parentJunction = null;

                // checkedJunctions stops the walk when parents form a cycle. Without it the while
                // loop would never end.
                var checkedJunctions = new HashSet<JunctionT> { jT };
                // The parent search always starts after the outer index i, not after the position
                // of the current parent.
                while ((parentJunction = getParentJunction(jT, i)) != null && !checkedJunctions.Contains(parentJunction))
                {
                    if (!junctionsOrdered.Contains(jT)) junctionsOrdered.Insert(i, jT);
                    jT = parentJunction;
                    checkedJunctions.Add(jT);
                }
                if (!junctionsOrdered.Contains(jT)) junctionsOrdered.Insert(i, jT);
            }

            allPlatforms = new List<List<RoadPlatform>>();
            allIDs = new List<string>();
            foreach (var oj in junctionsOrdered)
            {
                // Each road Mark is added at most once, and only for detail-able roads, which are
                // the keys enumerateBasicPlatforms stores.
                if (!allIDs.Contains(oj.MajorRoad.Mark) && oj.MajorRoad.CanDoVerticalDetailing)
                {
                    allPlatforms.Add(_platforms[oj.MajorRoad.Mark]);
                    allIDs.Add(oj.MajorRoad.Mark);
                }

                if (!allIDs.Contains(oj.MinorRoad.Mark) && oj.MinorRoad.CanDoVerticalDetailing)
                {
                    allPlatforms.Add(_platforms[oj.MinorRoad.Mark]);
                    allIDs.Add(oj.MinorRoad.Mark);
                }
            }

            // Strings not on any junction follow, in dictionary enumeration order, so they get
            // higher group indices than junction roads.
            foreach (var kvp in _platforms)
            {
                if (!allIDs.Contains(kvp.Key))
                {
                    allPlatforms.Add(kvp.Value);
                    allIDs.Add(kvp.Key);
                }
            }

            // The foreach cast throws on any junction that is not a JunctionT. Junction groups use
            // the junction Mark as ID and drop pieces of area 0.1 or less.
            foreach (JunctionT jt in Junctions)
            {
                if (jt.MinorRoad.CanDoVerticalDetailing)
                {
                    var junctionPlatforms = JunctionManager.GenJunctionTPlatforms(jt, true, out t)
                    .Where(x => x.Polygon.Area() > 0.1).ToList();
                    allPlatforms.Add(junctionPlatforms);
                    allIDs.Add(jt.Mark);
                }

            }
        }

        /// <summary>
        /// Returns the first junction after currIndex whose minor road is currJunction's major
        /// road, or null if there is none.
        /// </summary>
        JunctionT getParentJunction(JunctionT currJunction, int currIndex)
        {
            for (var i = currIndex + 1; i < Junctions.Count; i++)
            {
                var otherJunction = Junctions[i] as JunctionT;
                if (currJunction.MajorRoad == otherJunction.MinorRoad)
                {
                    return otherJunction;
                }
            }
            return default;
        }


        /// <summary>
        /// Because of Conditional("DEBUG"), calls and their argument expressions are removed from
        /// non-DEBUG builds.
        /// </summary>
        [Conditional("DEBUG")]
        static void CheckConsistency(List<List<Polygon3D>> polys)
        {
            for (var i = 0; i < polys.Count; i++)
            {
            }
        }

        [Conditional("DEBUG")]
        static void CheckConsistency(List<PolygonD> polys)
        {
            CGAPINet.CGAPIInteropWrapper.OverlappedPolygons(polys);
        }


        /// <summary>
        /// Dictionary.Add throws on a repeated Mark, so _platforms must not already hold these keys
        /// when this runs. Pieces with area 0.1 or less are dropped.
        /// </summary>
        void enumerateBasicPlatforms()
        {
            foreach (var rs in RoadStrings)
            {
                if (rs.CanDoVerticalDetailing)
                {
                    var l = rs.Get2DPlatformEx(0, false, true).Where(x => x.Polygon.Area() > 0.1).ToList();
                    _platforms.Add(rs.Mark, l);
                }
            }
        }

        /// <summary>
        /// Hidden from editor completion. Returns an empty dictionary instead of null when nothing
        /// has been generated, and a new list of polygons per key.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IDictionary<string, List<Polygon3D>> GetRawPlatformsPoly()
        {
            if (_platforms == null)
                return new Dictionary<string, List<Polygon3D>>();
            return _platforms.ToDictionary(p => p.Key, p => p.Value.Select(pl => pl.Polygon).ToList());
        }
        /// <summary>
        /// Returns null only for a totally empty project, and an empty list when no platforms
        /// exist.
        /// </summary>
        public IList<DataSharing.RenviTra.RoadPlatform> Export3DPlatform(bool ZinMeter)
        {
            if (IsTotallyEmptyProject)
                return null;

            var Platforms = new List<DataSharing.RenviTra.RoadPlatform>();
            if (_platforms != null)
                convertToRoadPlatform(_platforms, Platforms);
            return Platforms;
        }


        /// <summary>
        /// Emits one record per (Mark, thickness) pair, with IDs counting up across all marks.
        /// Example: A with thicknesses 0.2, 0.2 and 0.3, then B with 0.2, gives IDs 0 (A, two
        /// polygons), 1 (A, 0.3) and 2 (B, 0.2).
        /// </summary>
        void convertToRoadPlatform(IDictionary<string, List<RoadPlatform>> input, List<DataSharing.RenviTra.RoadPlatform> dc)
        {
            var id = 0;
            foreach (var kvp in input)
            {
                var name = kvp.Key;
                foreach (var kvpp in kvp.Value.GroupBy(p => p.Thickness))
                {
                    var panels = new List<bool[]>();
                    foreach (var p in kvpp)
                    {
                        // Each polygon gets an all-true flag array, one entry per element the
                        // polygon enumerates.
                        panels.Add(Enumerable.Repeat(true, p.Polygon.Count()).ToArray());
                    }
                    dc.Add(new DataSharing.RenviTra.RoadPlatform(id, name, kvpp.Select(p => p.Polygon).ToList(), panels, kvpp.First().Thickness));
                    id++;
                }

            }
        }

        /// <summary>
        /// Tries prefix plus the list count first. If that is taken it counts up from count + 1,
        /// and never tries lower numbers. Example: "J" with J0 and J2 tries J2, which is taken,
        /// then returns J3. An empty list gives prefix + "0".
        /// </summary>
        public static string getNextUniqueMark(string prefix, IList<INamedEntity> namedList)
        {
            var num = namedList.Count;
            var mark = prefix + num.ToString();

            if (namedList.Where(ip => ip.Mark == mark).Count() > 0)
            {
                var current = namedList.Count + 1;

                while (true)
                {
                    mark = prefix + current.ToString();
                    if (namedList.Where(ip => ip.Mark == mark).Count() == 0)
                        break;

                    current++;
                }
            }
            return mark;
        }

        /// <summary>
        /// An existing entry with the same id is replaced, never duplicated. The new entry is named
        /// by the id.
        /// </summary>
        public HorzIPTableLocation AddIPTableDefinition(string id, PointD location)
        {
            var res = new HorzIPTableLocation(id) { Location = location };
            if (HorzDetIPTableLocation.ContainsKey(id))
                HorzDetIPTableLocation[id] = res;
            else
                HorzDetIPTableLocation.Add(id, res);
            return res;
        }

        public void TrimIPTableDefinition(IEnumerable<string> names)
        {
            // The keys are copied into an array first so the dictionary is not changed while it is
            // being enumerated.
            var all = HorzDetIPTableLocation.Keys.Except(names).ToArray();
            foreach (var k in all)
            {
                HorzDetIPTableLocation.Remove(k);
            }
        }

        public void ResetIPTableDefinition()
        {
            HorzDetIPTableLocation.Clear();
        }

        /// <summary>
        /// Runs lazily. For each junction that rs belongs to, yields the other string, a position
        /// along rs, and the other string's elevation there. The Cast throws during enumeration if
        /// a junction is not a JunctionT.
        /// </summary>
        public IEnumerable<IntersectedRoadString> FindIntersection(RoadString rs)
        {
            foreach (var junction in Junctions.Cast<JunctionT>())
            {
                RoadString otherRS;
                double otherZ;
                double otherPos;
                // When rs is the minor road, the position is its start (0) or end (Length), and
                // the elevation comes from the major road at the intersection chainage.
                if (junction.MinorRoad == rs)
                {
                    otherRS = junction.MajorRoad;
                    otherZ = otherRS.GetElevation(junction.IntersectionChainage);
                    if (junction.AtStartOfMinor)
                    {
                        otherPos = 0;
                    }
                    else
                    {
                        otherPos = rs.Length;
                    }
                }
                else if (junction.MajorRoad == rs)
                {
                    // When rs is the major road, the position is the intersection chainage, and
                    // the elevation is read at the start or end of the minor road.
                    otherRS = junction.MinorRoad;
                    otherPos = junction.IntersectionChainage;
                    if (junction.AtStartOfMinor)
                    {
                        otherZ = otherRS.GetElevation(0);
                    }
                    else
                    {
                        otherZ = otherRS.GetElevation(otherRS.Length);
                    }
                }
                else continue;
                // The yielded point combines the planar location on rs's adjusted line with the
                // other road's elevation.
                var otherPt = rs.GetPointOnAdjustedLine(otherPos);

                yield return new IntersectedRoadString()
                {
                    AffectedString = otherRS,
                    IntersectionPoint = new Point3D(otherPt, otherZ),
                    IntersectionPos = otherPos,
                };
            }
        }

        #region IMESSerialize Members

        public void Serialize(BinaryWriter writer)
        {
            // The tag must be 7 to match the Deserialize7 chain. Every field below is written in
            // the order that chain reads it.
            var ver = 7; writer.Write(ver);
            TraceInfo.Serialize(writer);

            SurveyorPoints.Serialize(writer);

            // A count of -1 marks null strings. selectedString is written only when strings exist,
            // as Deserialize1 expects.
            writer.Write(RoadStrings != null ? RoadStrings.Count : -1);
            if (RoadStrings != null)
            {
                foreach (var rs in RoadStrings)
                {
                    rs.Serialize(writer);
                }
                writer.Write(selectedString);
            }

            // Presence flag, then count, then key, name, X and Y for each entry. Deserialize2
            // reads exactly this.
            writer.Write(HorzDetIPTableLocation.Count > 0);
            if (HorzDetIPTableLocation.Count > 0)
            {
                writer.Write(HorzDetIPTableLocation.Count);// count
                foreach (var kvp in HorzDetIPTableLocation)
                {
                    writer.Write(kvp.Key);// key
                    writer.Write(kvp.Value.Name); //name
                    writer.Write(kvp.Value.Location.X);//x
                    writer.Write(kvp.Value.Location.Y);//y
                }
            }

            writer.Write((int)State);

            // The flag tells the reader whether a ZoneCutFill payload follows. The
            // null-conditional call writes nothing when there is none.
            writer.Write(ZoneCutFill != null);
            ZoneCutFill?.Serialize(writer);

            writer.Write(cutlineDict != null);
            if (cutlineDict != null)
            {
                // For each name: the item count, then the ID, centre point and line of each item.
                writer.Write(cutlineDict.Count); // count
                foreach (var i in cutlineDict)
                {
                    writer.Write(i.Key); // string name
                    writer.Write(i.Value.Count); // count
                    foreach (var j in i.Value)
                    {
                        writer.Write(j.ID);
                        j.CenterPt.Serialize(writer);
                        j.Line.Serialize(writer);
                    }
                }
            }

            Boundaries.Serialize(writer);
            writer.Write(ShowString);
            writer.Write(ShowContour);
            writer.Write(Major);
            writer.Write(Minor);

            // Null and empty junction lists both write false. Deserialize6 clears the junctions
            // first, so both load as an empty list.
            writer.Write(Junctions != null && Junctions.Count > 0);
            if (Junctions != null && Junctions.Count > 0)
                JunctionSerializer.Serialize(writer, this);

            // Null is written as count 0 with no flag. Deserialize7 then leaves a null dictionary
            // null.
            if (_platforms == null)
                writer.Write(0);
            else
                writer.Write(_platforms.Count);  // count
            if (_platforms != null && _platforms.Count > 0)
            {

                foreach (var kvp in _platforms)
                {
                    writer.Write(kvp.Key); // string name
                    writer.Write(kvp.Value.Count); //count
                    foreach (var item in kvp.Value)
                    {
                        item.Serialize(writer);
                    }
                }
            }
        }



        public void Deserialize(BinaryReader reader)
        {
            var ver = reader.ReadInt32();
            // An unknown tag matches no case, so nothing more is read and no exception is raised.
            switch (ver)
            {
                case 1:
                    Deserialize1(reader);
                    break;
                case 2:
                    Deserialize2(reader);
                    break;
                case 3:
                    Deserialize3(reader);
                    break;
                case 4:
                    Deserialize4(reader);
                    break;
                case 5:
                    Deserialize5(reader);
                    break;
                case 6:
                    Deserialize6(reader);
                    break;
                case 7:
                    Deserialize7(reader);
                    break;
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            TraceInfo.Deserialize(reader);
            SurveyorPoints.Deserialize(reader);

            var roadStringCount = reader.ReadInt32();
            // -1 means the strings were null when written. The current list is then left untouched
            // and selectedString is not read.
            if (roadStringCount > -1)
            {
                RoadStrings.Clear();
                for (var i = 0; i < roadStringCount; i++)
                {
                    // Each string is created against RoadProject before it reads its own data.
                    var s = new RoadString(RoadProject);
                    s.Deserialize(reader);
                    RoadStrings.Add(s);
                }
                selectedString = reader.ReadInt32();
            }
        }

        private void Deserialize2(BinaryReader reader)
        {
            Deserialize1(reader);

            // The table is cleared only when the flag is set. Otherwise existing entries remain.
            var i = reader.ReadBoolean();
            if (i)
            {
                HorzDetIPTableLocation.Clear();
                var count = reader.ReadInt32();
                for (var j = 0; j < count; j++)
                {
                    var key = reader.ReadString();
                    var name = reader.ReadString();
                    var x = reader.ReadDouble();
                    var y = reader.ReadDouble();
                    HorzDetIPTableLocation.Add(key, new HorzIPTableLocation(name) { Location = new PointD(x, y) });
                }
            }
        }

        private void Deserialize3(BinaryReader reader)
        {
            Deserialize2(reader);
            State = (ProjectStateEnum)(reader.ReadInt32());

            // Both optional parts are set to null explicitly when their flag is false, so no
            // earlier value survives the load.
            var i = reader.ReadBoolean();
            if (i)
            {
                ZoneCutFill = new ZoneCutFill();
                ZoneCutFill.Deserialize(reader);
            }
            else
                ZoneCutFill = null;

            var j = reader.ReadBoolean();
            if (j)
            {
                cutlineDict = new Dictionary<string, List<CutLineItem>>();
                var l = reader.ReadInt32();
                for (var i1 = 0; i1 < l; i1++)
                {
                    // string name
                    var key = reader.ReadString();
                    //count
                    var linecount = reader.ReadInt32();
                    var lines = new List<CutLineItem>();
                    for (var i2 = 0; i2 < linecount; i2++)
                    {
                        var id = reader.ReadString();
                        var cutline = new CutLineItem() { id = id };
                        cutline.theCenterPt.Deserialize(reader);
                        cutline.theLine.Deserialize(reader);
                        lines.Add(cutline);
                    }
                    cutlineDict.Add(key, lines);
                }
            }
            else
                cutlineDict = null;
        }

        private void Deserialize4(BinaryReader reader)
        {
            Deserialize3(reader);
            // Version 4 adds only the boundaries after the version 3 fields.
            Boundaries.Deserialize(reader);
        }

        private void Deserialize5(BinaryReader reader)
        {
            Deserialize4(reader);
            // Version 5 adds the two display flags and the Major and Minor doubles, in the order
            // Serialize writes them.
            ShowString = reader.ReadBoolean();
            ShowContour = reader.ReadBoolean();
            Major = reader.ReadDouble();
            Minor = reader.ReadDouble();
        }

        private void Deserialize6(BinaryReader reader)
        {
            Deserialize5(reader);
            // Existing junctions are cleared before the flag is read, so a false flag loads no
            // junctions.
            Junctions?.Clear();
            if (reader.ReadBoolean())
                JunctionSerializer.Deserialize(reader, this);
        }


        private void Deserialize7(BinaryReader reader)
        {
            Deserialize6(reader);

            // The dictionary is created only when the count is positive, so a null dictionary
            // stays null after loading a count of 0.
            _platforms?.Clear();
            var i = reader.ReadInt32();
            if (i > 0)
            {
                if (_platforms == null)
                    _platforms = new Dictionary<string, List<RoadPlatform>>();
                for (var p1 = 0; p1 < i; p1++)
                {
                    var key = reader.ReadString();
                    var count = reader.ReadInt32();
                    // The list is pre-sized from the stored count. Each platform reads its own
                    // fields.
                    var platformList = new List<RoadPlatform>(count);
                    for (var p2 = 0; p2 < count; p2++)
                    {
                        var platform = new RoadPlatform();
                        platform.Deserialize(reader);
                        platformList.Add(platform);
                    }
                    _platforms.Add(key, platformList);
                }
            }
        }

        #endregion IMESSerialize Members

        #region IMESCopy<Project> Members

        /// <summary>
        /// Both directions go through Copy.CopyObject, with the source first and the target second.
        /// </summary>
        public void CopyTo(Project target)
        {
            Copy.CopyObject(this, target);
        }
        public void CopyFrom(Project source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion IMESCopy<Project> Members

        #region ISaveLoad Members

        public void Save(string path, bool withResult = true)
        {
            // Version is set first so the FileVersion element written below holds
            // CurrentFileVersion.
            Version = CurrentFileVersion;

            var projectFile = new XDocument();
            projectFile.Add(
                        new XElement("RoadProject",
                            new XAttribute("State", State.ToString()),
                            new XElement("FileVersion", Version),
                            new XElement("FilePath", FilePath),
                            saveStringLineProp(),
                            saveDrawingInfo(),
                            new XElement("Roads", saveRoadItem()),
                            new XElement("SurveyorPoints", saveSurveyorPoints()),
                            new XElement("Boundaries", saveBoundaries()),
                            new XElement("Junctions", saveJunctions()),
                            new XElement("Platforms", saveInternalPlatforms())
                        )
                    );

            // The default SaveOptions value is None, so the XML is written indented.
            SaveOptions options = new SaveOptions();
            projectFile.Save(path, options);
            // Results are saved only after the XML file has been written, and only when withResult
            // is true.
            if (withResult)
                saveResult();

        }




        public void Load(string path)
        {
            // Forwards to the two-argument overload with true.
            Load(path, true);
        }
        #endregion ISaveLoad Members
    }
}
