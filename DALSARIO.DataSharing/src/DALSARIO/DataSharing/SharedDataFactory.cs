/*
 * Moves road and earthwork platform data, node links and surveyor points between memory and disk.
 * RoadPlatform lists are written to XML by Save3DPlatform and read back by the matching
 * Load3DPlatform overload. Node, EW3D platforms and plain point-list platforms are written as
 * binary records, each led by a count. The binary savers write to a temporary file next to the
 * target and then copy it over the target, so a failed write leaves an existing target file
 * untouched. The binary loaders check that the file exists and catch read errors, giving back null
 * or empty results. Utils turns a color string into a Color, with a fallback.
 */
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace DALSARIO.DataSharing
{
    /// <summary>
    /// A link between two named nodes, with a start position, an end position and an optional list
    /// of all points. Serialize and Deserialize1 must read and write the fields in exactly the same
    /// order.
    /// </summary>
    public class Node : Utilities.Interface.IMESSerialize
    {
        /// <summary>
        /// Names start as empty strings rather than null because BinaryWriter.Write rejects a null
        /// string, so a default Node can always be serialized. AllPoints stays null, which
        /// Serialize writes as a false flag.
        /// </summary>
        public Node ()
        {
            this.FromNode = string.Empty;
            this.EndNode = string.Empty;
            this.FromNodePosition = new Point3D ();
            this.EndNodePosition = new Point3D ();
            this.AllPoints = null;
        }

        /// <summary>
        /// AllPoints is left null, so Serialize writes only the false presence flag and no point
        /// list.
        /// </summary>
        public Node (string fromNode, string endNode, Point3D fromNodePosition, Point3D endNodePosition)
        {
            this.FromNode = fromNode;
            this.EndNode = endNode;
            this.FromNodePosition = fromNodePosition;
            this.EndNodePosition = endNodePosition;
            this.AllPoints = null;
        }

        /// <summary>
        /// The list reference is stored as given and not copied, so later changes to the caller's
        /// list also change this node's AllPoints.
        /// </summary>
        public Node (string fromNode, string endNode, Point3D fromNodePosition, Point3D endNodePosition, List<Point3D> allPoints) 
        {
            this.FromNode = fromNode;
            this.EndNode = endNode;
            this.FromNodePosition = fromNodePosition;
            this.EndNodePosition = endNodePosition;
            this.AllPoints = allPoints;
        }


        // 节点名称
        public string FromNode { get; internal set; }
        // 节点名称
        public string EndNode { get; internal set; }
        // 开始点
        public Point3D FromNodePosition { get; set; }
        // 终结点
        public Point3D EndNodePosition { get; set; }
        //全部点
        public List<Point3D> AllPoints { get; set; }

        /// <summary>
        /// Writes, in order: an int version, the two names as length-prefixed strings, the two
        /// positions, a bool that says whether AllPoints is present, then the count and each point
        /// when it is present. For example, a node with two points writes its version, two names,
        /// two positions, true, 2, and then the two points.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            // The version is written first so Deserialize can choose a reader for it. Any change
            // to this layout needs a new version number and a matching branch in Deserialize.
            int ver = 1; // 版本号，未来更新用
            writer.Write(ver);

            writer.Write(this.FromNode);
            writer.Write(this.EndNode);
            this.FromNodePosition.Serialize(writer);
            this.EndNodePosition.Serialize(writer);
            // The flag keeps a null list apart from an empty one. An empty list writes true and 0,
            // and reads back as an empty list rather than null.
            writer.Write(this.AllPoints != null);
            if (this.AllPoints != null)
            {
                int n = this.AllPoints.Count();
                writer.Write(n);
                foreach (Point3D point in this.AllPoints)
                {
                    point.Serialize(writer);
                }
            }

        }

        /// <summary>
        /// Only version 1 is understood. Any other value reads nothing more and leaves every
        /// property as it was.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            if (version == 1)
            {
                this.Deserialize1(reader);
            }

        }

        /// <summary>
        /// Reads the fields in exactly the order Serialize wrote them. Any change on one side must
        /// be made on the other.
        /// </summary>
        private void Deserialize1(BinaryReader reader)
        {
            this.FromNode = reader.ReadString();
            this.EndNode = reader.ReadString();

            Point3D p = new Point3D();
            p.Deserialize(reader);
            this.FromNodePosition = p;

            // A new instance is used so the end position is read into a different object from the
            // start position.
            p = new Point3D();
            p.Deserialize(reader);
            this.EndNodePosition = p;
            // When the flag is false, AllPoints keeps its previous value, which is null for a Node
            // made by the default constructor.
            bool flag = reader.ReadBoolean();
            if (flag)
            {
                this.AllPoints = new List<Point3D>();
                int n = reader.ReadInt32();
                for (int i = 0; i < n; i++)
                {
                    Point3D point = new Point3D();
                    point.Deserialize(reader);
                    this.AllPoints.Add(point);
                }
            }


        }

    }

    /// <summary>
    /// DALSARIO Data sharing system
    /// This system should be used as it is
    /// </summary>
    public partial class SharedDataFactory
    {

        /// <summary>
        /// Save the 3D platform to an xml file
        /// </summary>
        /// <param name="ls"></param>
        /// <param name="path"></param>
        public void Save3DPlatform(IList<DALSARIO.DataSharing.RenviTra.RoadPlatform> ls, string path)
        {

            // Builds the root RoadPlatforms element. Each platform becomes a Platforms element
            // with id, mark and thickness attributes, then one Polygon element per polygon holding
            // x, y and z point elements, then one Slopes element per bool array. The mark must not
            // be null, because XAttribute rejects a null value.
            var doc = new XDocument();
            doc.Add(
                new XElement("RoadPlatforms",
                from c in ls
                select
                    new XElement("Platforms",
                        new XAttribute("id", c.ID),
                        new XAttribute("mark", c.Mark),
                        new XAttribute("thickness", c.Thickness),
                        from gpt in c.Definition
                        select
                            new XElement("Polygon",
                                from pt in gpt.PtList
                                select
                                    new XElement("point",
                                        new XAttribute("x", pt.X),
                                        new XAttribute("y", pt.Y),
                                        new XAttribute("z", pt.Z)
                                    )
                            ),
                        from slope in c.Slopes
                        select
                            new XElement("Slopes",
                                from slopeEnabler in slope
                                select
                                    new XElement("slope",
                                        new XAttribute("value", slopeEnabler)
                                    )
                            )
                    )
                )
            );

            // SaveOptions.None writes indented XML. Doubles and bools go through XAttribute's XML
            // formatting, which the loader parses back with the invariant culture and
            // Convert.ToBoolean.
            doc.Save(path, SaveOptions.None);

        }

        /// <summary>
        /// Save the 3D platform with surveyor points to an xml file
        /// </summary>
        /// <param name="ls"></param>
        /// <param name="path"></param>
        public void Save3DPlatform(IList<DALSARIO.DataSharing.RenviTra.RoadPlatform> ls, IList<Point3D> surveyorPts, string path)
        {

            // The same platform layout, nested one level deeper under a PlatformsExport root, with
            // an added SurveyorPoints element. A null surveyorPts turns into null content, which
            // XElement ignores, so the file then has no SurveyorPoints element at all.
            var doc = new XDocument();
            doc.Add(
                new XElement("PlatformsExport",
                    new XElement("RoadPlatforms",
                    from c in ls
                    select
                        new XElement("Platforms",
                            new XAttribute("id", c.ID),
                            new XAttribute("mark", c.Mark),
                            new XAttribute("thickness", c.Thickness),
                            from gpt in c.Definition
                            select
                                new XElement("Polygon",
                                    from pt in gpt.PtList
                                    select
                                        new XElement("point",
                                            new XAttribute("x", pt.X),
                                            new XAttribute("y", pt.Y),
                                            new XAttribute("z", pt.Z)
                                        )
                                ),
                            from slope in c.Slopes
                            select
                                new XElement("Slopes",
                                    from slopeEnabler in slope
                                    select
                                        new XElement("slope",
                                            new XAttribute("value", slopeEnabler)
                                        )
                                )
                        )
                    ),

                    surveyorPts == null ? null : new XElement("SurveyorPoints",
                    from pt in surveyorPts
                    select
                        new XElement("point",
                            new XAttribute("x", pt.X),
                            new XAttribute("y", pt.Y),
                            new XAttribute("z", pt.Z)
                        )
                )
                )
            );

            doc.Save(path, SaveOptions.None);

        }

        /// <summary>
        /// Load 3D platform from file
        /// </summary>
        /// <param name="path"></param>
        public IList<DALSARIO.DataSharing.RenviTra.RoadPlatform> Load3DPlatform(string path)
        {

            // Expects Platforms elements as direct children of the root, which is the layout of
            // the first Save3DPlatform overload. A PlatformsExport file yields an empty list here,
            // because its Platforms elements sit inside RoadPlatforms.
            List<DALSARIO.DataSharing.RenviTra.RoadPlatform> platforms = new System.Collections.Generic.List<RenviTra.RoadPlatform>();
            // Main
            //--doc
            //----Platforms[n]
            //------Polygon[n]
            //--------point[n]
            //------attribute
            XDocument doc = XDocument.Load(path);
            XElement body = doc.Root;
            // element platforms
            foreach (XElement platform in body.Elements("Platforms"))
            {
                // The id attribute is required. If it is missing, Attribute returns null and
                // reading Value throws, which ends the whole load.
                string id = platform.Attribute("id").Value;
                string mark = platform.Attribute("mark") != null ? platform.Attribute("mark").Value : string.Empty;
                // If thickness is absent it becomes -1. Otherwise it is parsed with the invariant
                // culture, so "0.3" reads as 0.3 whatever the machine's locale is. Here it is not
                // scaled, unlike in the overload with surveyor points.
                double thickness = platform.Attribute("thickness") != null ? Convert.ToDouble(platform.Attribute("thickness").Value, CultureInfo.InvariantCulture) : -1;


                List<Polygon3D> polys = new List<Polygon3D>();

                foreach (XElement polygon in platform.Elements("Polygon"))
                {
                    // Points are added in document order, so the polygon keeps the vertex order
                    // that was saved.
                    Polygon3D gpt = new Polygon3D();

                    foreach (XElement pt in polygon.Elements("point"))
                    {
                        double x = Convert.ToDouble(pt.Attribute("x").Value, CultureInfo.InvariantCulture); 
                        double y = Convert.ToDouble(pt.Attribute("y").Value, CultureInfo.InvariantCulture);
                        double z = Convert.ToDouble(pt.Attribute("z").Value, CultureInfo.InvariantCulture);
                        gpt.PtList.Add(new Point3D(x, y, z));

                    }

                    polys.Add(gpt);
                }

                // Each Slopes element becomes one bool array, in document order. Convert.ToBoolean
                // accepts "true" or "false" in any letter case and throws on any other text.
                List<bool[]> slopes = new System.Collections.Generic.List<bool[]>();

                foreach (XElement polygon in platform.Elements("Slopes"))
                {
                    var slope = new System.Collections.Generic.List<bool>();
                    foreach (XElement pt in polygon.Elements("slope"))
                    {
                        slope.Add(Convert.ToBoolean(pt.Attribute("value").Value));

                    }

                    slopes.Add(slope.ToArray());
                }

                // The five-argument constructor copies polys and slopes into new lists owned by
                // the platform.
                DALSARIO.DataSharing.RenviTra.RoadPlatform c = new RenviTra.RoadPlatform(Convert.ToInt32(id), mark, polys, slopes, thickness);

                platforms.Add(c);
            }
            return platforms;
        }

        /// <summary>
        /// Load 3D platform from file
        /// </summary>
        /// <param name="path"></param>
        public IList<DALSARIO.DataSharing.RenviTra.RoadPlatform> Load3DPlatform(string path, out IList<Point3D> surveyorPts)
        {

            List<DALSARIO.DataSharing.RenviTra.RoadPlatform> platforms = new System.Collections.Generic.List<RenviTra.RoadPlatform>();
            // Stays null only if loading throws before the surveyor section is reached.
            surveyorPts = null;
            // Main
            //--doc
            //----Platforms[n]
            //------Polygon[n]
            //--------point[n]
            //------attribute

            XDocument doc = XDocument.Load(path);
            XElement body = doc.Root;

            // Walks every RoadPlatforms child of the root, as written by the surveyor-point
            // overload of Save3DPlatform. Platforms from all such children end up in one list.
            foreach (XElement explorter in body.Elements("RoadPlatforms"))
            {
                // element platforms
                foreach (XElement platform in explorter.Elements("Platforms"))
                {
                    string id = platform.Attribute("id").Value;
                    string mark = platform.Attribute("mark") != null ? platform.Attribute("mark").Value : string.Empty;
                    // Here the stored thickness is divided by 1000. A saved value of 300 loads as
                    // 0.3, while a missing attribute still gives -1 without scaling.
                    // Save3DPlatform writes Thickness unscaled, so a value saved at 0.3 comes back
                    // as 0.0003.
                    double thickness = platform.Attribute("thickness") != null ? Convert.ToDouble(platform.Attribute("thickness").Value, CultureInfo.InvariantCulture) / 1000 : -1;

                    List<Polygon3D> polys = new List<Polygon3D>();

                    foreach (XElement polygon in platform.Elements("Polygon"))
                    {
                        Polygon3D gpt = new Polygon3D();

                        foreach (XElement pt in polygon.Elements("point"))
                        {
                            double x = Convert.ToDouble(pt.Attribute("x").Value, CultureInfo.InvariantCulture);
                            double y = Convert.ToDouble(pt.Attribute("y").Value, CultureInfo.InvariantCulture);
                            double z = Convert.ToDouble(pt.Attribute("z").Value, CultureInfo.InvariantCulture);
                            gpt.PtList.Add(new Point3D(x, y, z));

                        }

                        polys.Add(gpt);
                    }

                    List<bool[]> slopes = new System.Collections.Generic.List<bool[]>();

                    foreach (XElement polygon in platform.Elements("Slopes"))
                    {
                        var slope = new System.Collections.Generic.List<bool>();
                        foreach (XElement pt in polygon.Elements("slope"))
                        {
                            slope.Add(Convert.ToBoolean(pt.Attribute("value").Value));

                        }

                        slopes.Add(slope.ToArray());
                    }

                    DALSARIO.DataSharing.RenviTra.RoadPlatform c = new RenviTra.RoadPlatform(Convert.ToInt32(id), mark, polys, slopes, thickness);

                    platforms.Add(c);
                }
            }
            // Elements returns a sequence, never null, so this branch is always taken. After a
            // successful load, surveyorPts is a list, and it is empty when there is no
            // SurveyorPoints element.
            var surveyEle = body.Elements("SurveyorPoints");
            if (surveyEle != null)
            {
                surveyorPts = new System.Collections.Generic.List<Geometry.Point3D>();
                // Elements on the sequence collects the point children of every SurveyorPoints
                // element, in document order.
                foreach (XElement pt in surveyEle.Elements("point"))
                {
                    double x = Convert.ToDouble(pt.Attribute("x").Value, CultureInfo.InvariantCulture);
                    double y = Convert.ToDouble(pt.Attribute("y").Value, CultureInfo.InvariantCulture);
                    double z = Convert.ToDouble(pt.Attribute("z").Value, CultureInfo.InvariantCulture);
                    surveyorPts.Add(new Geometry.Point3D(x, y, z));

                }
               
            }

            return platforms;


        }

        #region 

        /// <summary>
        /// Each platform is a list of points in which a Z of double.MinValue means the height is
        /// unknown. The first three points with a known Z define a plane, and each unknown Z is
        /// filled from that plane. The file holds the platform count, then for each platform its
        /// point count and its points. Returns false if any platform has fewer than three known
        /// heights or if writing fails.
        /// </summary>
        public bool SaveEW3DPlatformsOLD(List<List<DALSARIO.Geometry.Point3D>> platforms, string path)
        {
            var tempFilePath = Path.ChangeExtension(path, "temp");

            FileStream tempFile = null;
            BinaryWriter tempBWriter = null;

            try
            {
                tempFile = File.Create(tempFilePath);
                tempBWriter = new BinaryWriter(tempFile);
                tempBWriter.Write(platforms.Count);
                for (int i = 0; i < platforms.Count; i++)
                {
                    var inputPoints = new List<Geometry.Point3D>();
                    for (int j = 0; j < platforms[i].Count; j++)
                    {
                        var pt = platforms[i][j];
                        // Example: for (0,0,1), (1,0,2), (0,1,3) and (1,1,MinValue), the first
                        // three points form the plane, and the fourth point gets its Z from
                        // plane.GetZ(1, 1).
                        if (pt.Z != double.MinValue)
                        {
                            inputPoints.Add(new Geometry.Point3D(pt.X, pt.Y, pt.Z));
                        }
                        if (inputPoints.Count == 3)
                        {
                            break;
                        }
                    }
                    // Fewer than three known heights leaves no plane to build. The exception is
                    // caught below and turned into a false return.
                    if (inputPoints.Count != 3)
                    {
                        throw new System.Exception();
                    }
                    var plane = new DALSARIO.Geometry.Plane3D(inputPoints[0], inputPoints[1], inputPoints[2]);

                    // The second pass keeps every point in its original order, replacing only the
                    // unknown heights.
                    inputPoints = new List<Geometry.Point3D>();
                    for (int j = 0; j < platforms[i].Count; j++)
                    {
                        var pt = platforms[i][j];
                        if (pt.Z == double.MinValue)
                        {
                            inputPoints.Add(new Point3D(pt.X, pt.Y, plane.GetZ(pt.X, pt.Y)));
                        }
                        else
                        {
                            inputPoints.Add(new Point3D(pt.X, pt.Y, pt.Z));
                        }
                    }


                    tempBWriter.Write(inputPoints.Count);
                    for (int j = 0; j < inputPoints.Count; j++)
                    {
                        inputPoints[j].Serialize(tempBWriter);
                    }

                }

                // Closing flushes the buffered data and releases the handle before File.Copy reads
                // the temporary file.
                tempBWriter.Close();
                tempFile.Close();

                // Path.ChangeExtension turns "a.dat" into "a.temp". The target is replaced only
                // after the temporary file has been fully written.
                File.Copy(tempFilePath, path, true);

            }
            catch
            {
                // Returns false, but the finally block still runs and deletes the temporary file.
                tempBWriter?.Close();
                tempFile?.Close();
                return false;
            }
            finally
            {
                // Runs on both success and failure, so the temporary file never outlives the call.
                // Closing a stream that is already closed does nothing.
                File.Delete(tempFilePath);
                tempBWriter?.Close();
                tempFile?.Close();
            }
            return true;
        }


        /// <summary>
        /// Reads the layout written by SaveEW3DPlatformsOLD. A missing file gives an empty list,
        /// and any read error gives null, which drops the platforms already read.
        /// </summary>
        public List<List<DALSARIO.Geometry.Point3D>> LoadEW3DPlatformsOLD(string path)
        {
            var platForms = new List<List<DALSARIO.Geometry.Point3D>>();
            if (File.Exists(path) == true)
            {
                FileStream tempFile = null;
                BinaryReader tempBReader = null;

                try
                {
                    tempFile = File.Open(path, FileMode.Open);
                    tempBReader = new BinaryReader(tempFile);
                    int number = tempBReader.ReadInt32();
                    for (int i = 0; i < number; i++)
                    {
                        int count = tempBReader.ReadInt32();
                        var platForm = new List<DALSARIO.Geometry.Point3D>();
                        for (int j = 0; j < count; j++)
                        {
                            DALSARIO.Geometry.Point3D pt = new DALSARIO.Geometry.Point3D();
                            pt.Deserialize(tempBReader);

                            platForm.Add(pt);
                        }
                        platForms.Add(platForm);
                    }
                }
                catch
                {
                    platForms = null;
                }
                finally
                {
                    tempBReader?.Close();
                    tempFile?.Close();
                }
            }
            return platForms;
        }

        #endregion

        /// <summary>
        /// Writes the node count, then each Node through Node.Serialize, using the same
        /// temporary-file-then-copy sequence as SaveEW3DPlatformsOLD. Returns false on any failure.
        /// </summary>
        public bool SaveNode(List<Node> nodes, string path)
        {
            var tempFilePath = Path.ChangeExtension(path, "temp");

            FileStream tempFile = null;
            BinaryWriter tempBWriter = null;

            try
            {
                tempFile = File.Create(tempFilePath);
                tempBWriter = new BinaryWriter(tempFile);
                tempBWriter.Write(nodes.Count);
                for (int i = 0; i < nodes.Count; i++)
                {
                    nodes[i].Serialize(tempBWriter);
                }
                tempBWriter.Close();
                tempFile.Close();
                File.Copy(tempFilePath, path, true);

            }
            catch
            {
                tempBWriter?.Close();
                tempFile?.Close();
                return false;
            }
            finally
            {
                File.Delete(tempFilePath);
                tempBWriter?.Close();
                tempFile?.Close();
            }
            return true;
        }

        /// <summary>
        /// Reads the count and then that many nodes. A missing file gives an empty list, and any
        /// error gives null. A node whose version is not 1 reads nothing more, so the nodes after
        /// it are read from the wrong position.
        /// </summary>
        public List<Node> LoadNodes(string path)
        {
            var nodes = new List<Node>();
            if (File.Exists(path) == true)
            {
                FileStream tempFile = null;
                BinaryReader tempBReader = null;

                try
                {
                    tempFile = File.Open(path, FileMode.Open);
                    tempBReader = new BinaryReader(tempFile);
                    int number = tempBReader.ReadInt32();
                    for (int i = 0; i < number; i++)
                    {
                        Node nd = new Node();
                        nd.Deserialize(tempBReader);
                        nodes.Add(nd);
                    }
                }
                catch
                {
                    nodes = null;
                }
                finally
                {
                    tempBReader?.Close();
                    tempFile?.Close();
                }
            }
            return nodes;
        }


        /// <summary>
        /// 保存路基全局输入数据
        /// </summary>
        /// <param name="platforms"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool SaveEW3DPlatforms(Color color, double textHeight, List<DALSARIO.DataSharing.EW3D.EW3DPlatform> platforms, bool isAnalysed, List<DALSARIO.DataSharing.EW3D.EW3DPlatform> subPlatforms, string path)
        {
            // The file layout is: color as text, text height as a double, platform count and
            // platforms, sub-platform count and sub-platforms, and then the isAnalysed flag.
            // ReadEWPlatformsData reads these in the same order. Both lists must be non-null, or
            // Count throws and false is returned.
            var tempFilePath = Path.ChangeExtension(path, "temp");

            FileStream tempFile = null;
            BinaryWriter tempBWriter = null;

            try
            {
                tempFile = File.Create(tempFilePath);
                tempBWriter = new BinaryWriter(tempFile);

                // The color is stored as ColorConverter text and turned back into a Color by the
                // same converter when loaded.
                var clrConvert = new ColorConverter();
                tempBWriter.Write(clrConvert.ConvertToString(color));

                tempBWriter.Write(textHeight);

                tempBWriter.Write(platforms.Count);
                foreach (var platform in platforms)
                {
                    platform.Serialize(tempBWriter);
                }
                tempBWriter.Write(subPlatforms.Count);
                foreach (var platform in subPlatforms)
                {
                    platform.Serialize(tempBWriter);
                }
                tempBWriter.Write(isAnalysed);

            }
            catch
            {
                return false;
            }
            finally
            {
                // The streams are closed here in finally, before the copy step, so the temporary
                // file is complete and no longer locked when it is copied.
                tempBWriter?.Close();
                tempFile?.Close();
            }
            // The temporary file is deleted only after a successful copy. A failed copy returns
            // false and leaves the temporary file in place.
            try
            {
                if (File.Exists(tempFilePath))
                {
                    File.Copy(tempFilePath, path, true);
                    File.Delete(tempFilePath);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 加载路基全局输入数据
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public List<DALSARIO.DataSharing.EW3D.EW3DPlatform> LoadEW3DPlatforms(string path, ref Color color, ref double textHeight)
        {
            // The return value, which is the isAnalysed flag, is ignored here. A missing file
            // gives an empty list and leaves color and textHeight unchanged.
            ReadEWPlatformsData(path, ref color, ref textHeight, out var platforms, out var subPlatforms);
            return platforms;
        }


        /// <summary>
        /// Returns the sub-platforms only when ReadEWPlatformsData returns true, and that value is
        /// the stored isAnalysed flag. A file saved with isAnalysed false gives null, even when it
        /// holds sub-platforms.
        /// </summary>
        public List<DALSARIO.DataSharing.EW3D.EW3DPlatform> LoadEW3DSubPlatforms(string path, ref Color color, ref double textHeight)
        {
            if (ReadEWPlatformsData(path, ref color, ref textHeight, out var platforms, out var subPlatforms))
            {
                return subPlatforms;
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Returns the stored isAnalysed flag, not whether the read succeeded. On any error, both
        /// lists are reset to empty and false is returned, but color and textHeight may already
        /// hold values read from the file.
        /// </summary>
        private bool ReadEWPlatformsData(string path, ref Color color, ref double textHeight, out List<DALSARIO.DataSharing.EW3D.EW3DPlatform> platforms, out List<DALSARIO.DataSharing.EW3D.EW3DPlatform> subPlatforms)
        {
            platforms = new List<EW3D.EW3DPlatform>();
            subPlatforms = new List<EW3D.EW3DPlatform>();
            bool isAnalysed = false;
            if (File.Exists(path) == true)
            {
                FileStream tempFile = null;
                BinaryReader tempBReader = null;

                try
                {
                    tempFile = File.Open(path, FileMode.Open);
                    tempBReader = new BinaryReader(tempFile);

                    var clrConvert = new ColorConverter();
                    color = (Color)clrConvert.ConvertFromString(tempBReader.ReadString());

                    textHeight = tempBReader.ReadDouble();

                    int number = tempBReader.ReadInt32();
                    for (int i = 0; i < number; i++)
                    {
                        var platform = new DALSARIO.DataSharing.EW3D.EW3DPlatform();
                        platform.Deserialize(tempBReader);
                        platforms.Add(platform);
                    }
                    //子模型
                    if (tempBReader.BaseStream.Position < tempBReader.BaseStream.Length)
                    {
                        number = tempBReader.ReadInt32();
                        for (int i = 0; i < number; i++)
                        {
                            var platform = new DALSARIO.DataSharing.EW3D.EW3DPlatform();
                            platform.Deserialize(tempBReader);
                            subPlatforms.Add(platform);
                        }

                        //是否 已经分析过
                        isAnalysed = tempBReader.ReadBoolean();
                    }

                }
                catch
                {
                    platforms = new List<DALSARIO.DataSharing.EW3D.EW3DPlatform>();
                    subPlatforms = new List<EW3D.EW3DPlatform>();
                    isAnalysed = false;
                }
                finally
                {
                    if (tempBReader != null) tempBReader.Close();
                    if (tempFile != null) tempFile.Close();
                }
            }
            return isAnalysed;
        }



    }

    /// <summary>
    /// Static helpers shared by the data-sharing code.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// 转换颜色
        /// 系统最典型的做法是调用对象的 GetConverter 来获取指定类型的转换器。在 GetConverter 方法返回的转换器对象上调用 ConvertFrom 或 ConvertTo，从而完成转换。
        /// 另一种方式则是通过调用 TypeDescriptor.GetConverter(typeof(System.Collections.BitArray)).ConvertFrom(bitString) 调用主机类型的 TypeDescriptor 。该 TypeDescriptor 类型获取指定类型的转换器并转调到那里。这种方式依赖于相应元数据的可用性，这取决于此类型是静态类的类型还是动态类的类型。
        /// 
        /// 
        /// </summary>
        /// <param name="colorStr"></param>
        /// <param name="defaultColor"></param>
        /// <returns></returns>
        public static Color ConvertColor(string colorStr, Color defaultColor)
        {
            try
            {
                // Uses the Color type converter found through TypeDescriptor. Any exception, such
                // as one caused by an unrecognized color name, returns defaultColor instead.
                return (Color)TypeDescriptor.GetConverter(typeof(System.Drawing.Color)).ConvertFromString(colorStr);
            }
            catch
            {
                return defaultColor;
            }
        }

    }
}
