/*
 * Builds one combined Project from a set of module files that share a base name: a ".param" file
 * beside the given path and one file each in the "Road", "Earthworks", "Drainage", "Water Ret",
 * "Sewerage" and "MSMA" subfolders. Open reads the parameters first and passes each module's
 * section to that module's converter. It then copies each opened module project into the result.
 * Earthworks is copied before RegisterRoadPlatforms, which matches road polygons against the
 * platforms already in the result. Drainage, LoopWin and sewer nodes are swapped for new node
 * objects before copying, and road survey points, boundaries or tracing fill gaps the other
 * modules leave.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.EW3D.Data;
using DALSARIO.Library.Serialization;
using DALSARIO.Geometry.DataStructure;
using DALSARIO.Geometry.DataStructure.Trees.Quad;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Compatibility;

namespace DALSARIO.MiTS.Data.Compatibility
{
	public class ProjectConverter : ProjectConverterBase
    {
        #region Data Structures

        /// <summary>
        /// Wraps an earthworks platform for the quad tree; Bounds is taken once from the platform
        /// shape when it is constructed.
        /// </summary>
        private class PlatformQuadObject : IQuadObject
        {
	        public EW3D.Data.Entities.Platform Platform { get; }
	        /// <summary>
	        /// Position of the platform in EarthWorks.Platforms at the time it was wrapped.
	        /// </summary>
	        public int Index { get; }
            public RectangleD Bounds { get; }

            public PlatformQuadObject(EW3D.Data.Entities.Platform platform, int index)
            {
                Platform = platform;
                Index = index;
                Bounds = platform.Shape.RectBound();
            }

            /// <summary>
            /// Handlers are discarded and the event is never raised, so the tree is not told about
            /// later shape edits.
            /// </summary>
            public event EventHandler BoundsChanged { add { } remove { } }
        }

        #endregion


        public Project Open(string file)
        {
            Project ret = new Project();
            // Only the extension changes, e.g. "proj\a.dat" becomes "proj\a.param".
            string pfile = Path.ChangeExtension(file, ".param");
            DALSARIO.Parameters.Parameter parWrapper = new DALSARIO.Parameters.Parameter();
            // An absent parameter file is skipped and the default parameters are
            // converted instead.
            if (File.Exists(pfile))
            {
                FileStream fs = null;
                BinaryReader br = null;
                try
                {
                    // Opened with FileShare.None, so this fails if another process holds the file
                    // open.
                    fs = File.Open(pfile, FileMode.Open, FileAccess.Read, FileShare.None);
                    br = new BinaryReader(fs);
                    parWrapper.Deserialize(br);
                    parWrapper.MapLegacySewNetDiameters(true);
                    br.Close();
                    fs.Close();
                }
                finally
                {
                    // The finally block also covers a throwing Deserialize; the exception still
                    // propagates after the reader and stream are closed.
                    if (br != null)
                    {
                        br.Close();
                    }
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }
            }

            //Parameters
            new ParametersConverter().Convert(parWrapper, ret.Parameters);

            //Road
            string roadFile = Path.Combine(Path.GetDirectoryName(file), "Road", Path.GetFileName(Path.ChangeExtension(file, "mroad")));
            DALSARIO.Road.Data.Compatibility.ProjectConverter convRoad = new DALSARIO.Road.Data.Compatibility.ProjectConverter();
            // For "C:\p\a.dat" this opens "C:\p\Road\a.mroad"; ChangeExtension adds the dot
            // itself.
            DALSARIO.Road.Data.Project roadProj = convRoad.Open(roadFile, false, false, ret.Parameters.Road);

            //Copy Road
            ret.Road.CopyFrom(roadProj);

            //EW
            string ewFile = Path.Combine(Path.GetDirectoryName(file), "Earthworks", Path.GetFileName(Path.ChangeExtension(file, "ew3d")));
            DALSARIO.EW3D.Data.Compatibility.ProjectConverter convEw = new DALSARIO.EW3D.Data.Compatibility.ProjectConverter();
            // Earthworks is opened with its own parameter section, converted above into
            // ret.Parameters.
            EW3D.Data.Project ewProj = convEw.Open(ewFile, ret.Parameters.Earthworks);

            //Copy
            ret.EarthWorks.CopyFrom(ewProj);

            //Set road alignment overridden platforms
            RegisterRoadPlatforms(convRoad.Platforms, ret);

            //Dra
            string draFile = Path.Combine(Path.GetDirectoryName(file), "Drainage", Path.GetFileName(Path.ChangeExtension(file, "dra")));
            DALSARIO.DraNet.Data.Compatibility.ProjectConverter convDra = new DALSARIO.DraNet.Data.Compatibility.ProjectConverter();
            DALSARIO.DraNet.Data.Project draProj = convDra.Open(draFile, ret.Parameters.Drainage);
            // Nodes are replaced before CopyFrom, so the copy receives the new node objects.
            ConvertDrainageNodes(draProj);
            ret.Drainage.CopyFrom(draProj);

            //LoopWin
            string winFile = Path.Combine(Path.GetDirectoryName(file), "Water Ret", Path.GetFileName(Path.ChangeExtension(file, "lpw")));
            DALSARIO.LoopWin.Data.Compatibility.ProjectConverter convWin = new DALSARIO.LoopWin.Data.Compatibility.ProjectConverter();
            DALSARIO.LoopWin.Data.Project winProj = convWin.Open(winFile, ret.Parameters.LoopWin);
            ConvertLoopWinNodes(winProj);
            ret.LoopWin.CopyFrom(winProj);

            //Sew
            string sewFile = Path.Combine(Path.GetDirectoryName(file), "Sewerage", Path.GetFileName(Path.ChangeExtension(file, "sew")));
            DALSARIO.SewNet.Data.Compatibility.ProjectConverter convSew = new DALSARIO.SewNet.Data.Compatibility.ProjectConverter();
            DALSARIO.SewNet.Data.Project sewProj = convSew.Open(sewFile, ret.Parameters.SewNet);
            ConvertSewNetNodes(sewProj);
            ret.SewNet.CopyFrom(sewProj);

            //Pond
            string pondFile = Path.Combine(Path.GetDirectoryName(file), "MSMA", Path.GetFileName(Path.ChangeExtension(file, "pcad")));
            DALSARIO.PondCAD.Data.Compatibility.ProjectConverter convPond = new DALSARIO.PondCAD.Data.Compatibility.ProjectConverter();
            DALSARIO.PondCAD.Data.Project pondProj = convPond.Open(pondFile, ret.Parameters.PondCAD);
            ret.Pond.CopyFrom(pondProj);

            //Check for saved survey data
            if (roadProj.ActiveSurveyPointGroup.Any() && !ewProj.SurveyPoints.Any())
            {
                // Road survey points are added as a group named "Survey Points" only when
                // earthworks has none, so existing earthworks points are never mixed with them.
                ret.EarthWorks.SurveyPoints.Add("Survey Points", roadProj.ActiveSurveyPointGroup);
            }

            // Road boundaries are copied only when earthworks has none, which avoids duplicates.
            if (roadProj.Boundaries.Any() && !ewProj.Boundaries.Any())
            {
                foreach (var boundary in roadProj.Boundaries)
                {
	                ret.EarthWorks.Boundaries.Add(boundary);
                }
            }

            //Check for saved tracing
            var tracingData = new[] {(IProject)roadProj, ewProj, draProj}.Select(p => p.TracingData).FirstOrDefault(t => t.IsLoaded);
            // tracingData is the first loaded set from road, earthworks, then drainage, in that
            // order; it is null when none is loaded, and then tracing is left untouched.
            if (tracingData != null)
            {
                ret.TracingData.CopyFrom(tracingData);

                // The tracing is converted using a ".dwg" path beside the project file and then
                // reloaded in millimetres.
                string tmpdwg = Path.ChangeExtension(file, ".dwg");
                string vdcl = ret.TracingData.ConvertToVDCL(tmpdwg);
                ret.TracingData.Load(vdcl, DALSARIO.Utilities.Measurements.Unit.Millimeter);
            }

            ret.CopyFrom(ret);
            return ret;
        }

        /// <summary>
        /// For each road entry, finds the earthworks platforms whose outlines match its polygons
        /// and records them under the entry key in Road.Outputs.Platforms. Candidates come from a
        /// quad tree query on each polygon's bounding rectangle, and IsSamePoly confirms a match. A
        /// matched platform is removed from the tree, so it is assigned at most once even when
        /// several road polygons share its outline. Polygons with no match add nothing, so a key
        /// can end up with an empty list.
        /// </summary>
        private void RegisterRoadPlatforms(IEnumerable<KeyValuePair<string, IEnumerable<Polygon3D>>> platforms, Project proj)
        {
            var qtEw = new QuadTree<PlatformQuadObject>(new Tuple<double, double>(10.0, 10.0), 10);
            int idx = 0;
            foreach (var plat in proj.EarthWorks.Platforms)
            {
                qtEw.Insert(new PlatformQuadObject(plat, idx++));
            }

            idx = 0;
            foreach (var platform in platforms)
            {
                var plats = new List<EW3D.Data.Entities.Platform>();
                foreach (var poly in platform.Value)
                {
                    // The rectangle query only narrows the candidates; overlapping bounds do not
                    // mean the outlines are the same.
                    foreach (var res in qtEw.Query(((PolygonD)poly).RectBound()))
                    {
                        if (IsSamePoly(poly.PtList, res.Platform.Points.ToList()))
                        {
                            plats.Add(res.Platform);
                            qtEw.Remove(res);
                            break;
                        }
                    }
                    idx++;
                }

                proj.Road.Outputs.Platforms.Add(platform.Key, plats);
            }
        }

        /// <summary>
        /// Compares the two lists in order after projecting each point to 2D, so Z is ignored. For
        /// example, [(0,0,1),(1,0,2)] and [(0,0,5),(1,0,7)] match. The same outline starting at
        /// another vertex, or running the other way, does not match.
        /// </summary>
        private bool IsSamePoly(IList<Point3D> one, IList<Point3D> two)
        {
            if (one.Count != two.Count) return false;

            for (int i = 0; i < one.Count; i++)
            {
                if (one[i].ToPointD() != two[i].ToPointD()) return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces every node with a DrainNode built from it, with UserDefinedGroundLevel set.
        /// Each drain's From and To are then repointed to the replacement at the same index, e.g.
        /// an old end at index 3 becomes nodes[3]. The indexes are looked up while proj.Nodes still
        /// holds the old nodes, so Nodes.Clear must come after the loop. A drain end that is not in
        /// Nodes gives IndexOf -1, and the array access throws.
        /// </summary>
        public void ConvertDrainageNodes(DALSARIO.DraNet.Data.Project proj)
        {
            var nodes = proj.Nodes.Select(n => new DrainNode(n) {UserDefinedGroundLevel = true}).ToArray();

            // The drains are copied out first so they survive Drains.Clear and can be added back
            // after the nodes.
            var drains = proj.Drains.ToList();

            // IsDeserializing stays true across the clear and refill and is reset at the end.
            proj.IsDeserializing = true;
            proj.Drains.Clear();

            foreach (var drain in drains)
            {
                int from = proj.Nodes.IndexOf(drain.From);
                int to = proj.Nodes.IndexOf(drain.To);

                drain.From = nodes[from];
                drain.To = nodes[to];
            }

            proj.Nodes.Clear();
            proj.Nodes.AddRange(nodes);
            proj.Drains.AddRange(drains);
            proj.IsDeserializing = false;
        }

        /// <summary>
        /// Follows the same swap as ConvertDrainageNodes, using LoopWinNode replacements and Pipes.
        /// </summary>
        public void ConvertLoopWinNodes(DALSARIO.LoopWin.Data.Project proj)
        {
            var nodes = proj.Nodes.Select(n => new LoopWinNode(n) { UserDefinedGroundLevel = true }).ToArray();

            var pipes = proj.Pipes.ToList();

            proj.IsDeserializing = true;
            proj.Pipes.Clear();

            foreach (var pipe in pipes)
            {
                int from = proj.Nodes.IndexOf(pipe.From);
                int to = proj.Nodes.IndexOf(pipe.To);

                pipe.From = nodes[from];
                pipe.To = nodes[to];
            }

            proj.Nodes.Clear();
            proj.Nodes.AddRange(nodes);
            proj.Pipes.AddRange(pipes);
            proj.IsDeserializing = false;
        }

        /// <summary>
        /// Follows the same swap as ConvertDrainageNodes, using SewNetNode replacements and Sewers.
        /// </summary>
        public void ConvertSewNetNodes(DALSARIO.SewNet.Data.Project proj)
        {
            var nodes = proj.Nodes.Select(n => new SewNetNode(n) { UserDefinedGroundLevel = true }).ToArray();

            var pipes = proj.Sewers.ToList();

            proj.IsDeserializing = true;
            proj.Sewers.Clear();

            foreach (var pipe in pipes)
            {
                int from = proj.Nodes.IndexOf(pipe.From);
                int to = proj.Nodes.IndexOf(pipe.To);

                pipe.From = nodes[from];
                pipe.To = nodes[to];
            }

            proj.Nodes.Clear();
            proj.Nodes.AddRange(nodes);
            proj.Sewers.AddRange(pipes);
            proj.IsDeserializing = false;
        }
    }
}
