/*
 * Reads a legacy project file and rebuilds it as a new Project: parameters first, then survey
 * points, road strings, boundaries, junctions and tracing settings. Platform polygons are kept
 * apart in the Platforms property. The order matters: boundaries take soil factors from the
 * parameters, and junctions look up road strings by mark, so both depend on the earlier steps.
 * Parameters come either from the caller or from a sidecar file next to the project, which
 * LoadParam may rename on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Geometry;
using DALSARIO.Library.Serialization;
using DALSARIO.RenviTra.Engine.Junctions;
using DALSARIO.RenviTra.Engine.Standards;
using DALSARIO.RenviTra.Engine.Standards.V1;
using DALSARIO.RenviTra.Engine.Standards.V2;
using DALSARIO.MiTS.Common.Data.Compatibility;
using DALSARIO.Parameters;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.Junctions;
using DALSARIO.Road.Data.Entities.RoadWidth;
using DALSARIO.Road.Data.Parameters;
using DALSARIO.Road.Data.Parameters.Design;
using DALSARIO.BrivoVik;
using ConstructionLine = DALSARIO.RenviTra.Engine.ConstructionLine;
using HorzPointConverter = DALSARIO.Road.Data.Compatibility.HorzPointConverter;
using RoadOffsetConverter = DALSARIO.Road.Data.Compatibility.RoadOffsetConverter;
using RoadString = DALSARIO.RenviTra.Engine.RoadString;
using VertPointConverter = DALSARIO.Road.Data.Compatibility.VertPointConverter;

namespace DALSARIO.Road.Data.Compatibility
{
    using Parameter = DALSARIO.Parameters.Parameter;
    public class ProjectConverter : ProjectConverterBase
    {
        /// <summary>
        /// Platform polygons from the most recently opened file, keyed as the legacy project keys
        /// them; Open sets this and does not store it in the returned project.
        /// </summary>
        public IEnumerable<KeyValuePair<string, IEnumerable<Polygon3D>>> Platforms { get; private set; }

        public Project Open(string file, bool isModule, bool includeDefaultRs = true, RoadParameters param = null)
        {
            BrivoVik.Project oldProject = new BrivoVik.Project();
            // With no parameters, or with the V1 standard, the file is read with the V1
            // standards definition; any other standard uses V2.
            if (param == null || param.Design.DesignStandards == DesignParams.StandardType.V1)
            {
                oldProject.RoadProject = new RenviTra.Engine.RoadStandards(new RenviTra.Engine.Standards.V1.StandardsDefinition());
            }
            else
            {
                oldProject.RoadProject = new RenviTra.Engine.RoadStandards(new RenviTra.Engine.Standards.V2.StandardsDefinition());
            }

            oldProject.Load(file);

            Project result = new Project(isModule);
            
            if (param == null)
            {
                // With no caller parameters, the ones stored beside the project file are loaded
                // and converted; otherwise the caller's parameters are copied into the project.
                new ParametersConverter().Convert(LoadParam(file), result.Parameters);
            }
            else
            {
                result.Parameters.CopyFrom(param);
            }

            // SURVEY

            result.SurveyPoints.Clear();

            // All legacy surveyor points go into one new group named Survey Point, which is then
            // made the active group.
            SurveyPointCollection newCol = new SurveyPointCollection();

            foreach (BrivoVik.SurveyorPoint v in oldProject.SurveyorPoints.List)
            {
                newCol.Add(new SurveyPoint(v.Point3D));
            }

            newCol.AlphaLevel = int.MaxValue;
            result.SurveyPoints.Add("Survey Point", newCol);

            // After the clear, the group just added is the only one, so First picks it.
            result.SurveyPoints.ActivateGroup(result.SurveyPoints.First().Key);

            // ROADS
            result.IsOpeningProject = true;
            result.RoadStrings.Clear();

            // This condition guards the whole loop. Road strings are copied when defaults are
            // wanted, when there is more than one, or when any is non-empty. For example,
            // includeDefaultRs false with a single empty road string leaves the project with none.
            if (includeDefaultRs || oldProject.RoadStrings.Count > 1 || oldProject.RoadStrings.Any(rs => !rs.IsEmpty))
            foreach (RoadString roadString in oldProject.RoadStrings)
            {
                // RoadStringConverter.Convert makes fresh point converters on each call, so equal
                // marks in two roads stay separate points.
                result.RoadStrings.Add(new RoadStringConverter().Convert(roadString, result.Parameters.Design, result.Parameters.Design.DesignStandards));
            }

            result.IsOpeningProject = false;

            Platforms = oldProject.GetRawPlatformsPoly().ToDictionary(kv => kv.Key, kv => kv.Value as IEnumerable<Polygon3D>);

            // BOUNDARIES
            result.Boundaries.Clear();

            foreach (EW3D.Data.Boundary oldBoundary in oldProject.Boundaries.List)
            {
                EW3D.Data.Entities.Boundary boundary = new EW3D.Data.Entities.Boundary(oldBoundary.Points);
                boundary.Mark = oldBoundary.Mark;
                boundary.TopSoilDepth = oldBoundary.TopsoilDepth;
                // Soil factors come from the project parameters set above, not from the legacy
                // boundary.
                boundary.SoilShrinkFactor = result.Parameters.EarthWorks.Material.SoilShrinkFactor;
                boundary.SoilSwellFactor = result.Parameters.EarthWorks.Material.SoilSwellFactor;
                result.Boundaries.Add(boundary);
            }

            // JUNCTIONS

            foreach (RenviTra.Engine.Junctions.JunctionT j in oldProject.Junctions.Cast<RenviTra.Engine.Junctions.JunctionT>())
            {
                // Single throws unless exactly one converted road string has the mark, so road
                // marks must be unique and the roads must already be converted.
                Road.Data.Entities.RoadString majorRoad = result.RoadStrings.Single(r => r.Mark == j.MajorRoad.Mark);
                Road.Data.Entities.RoadString minorRoad = result.RoadStrings.Single(r => r.Mark == j.MinorRoad.Mark);

                Entities.Junctions.JunctionT newJunction = new Entities.Junctions.JunctionT(
                    majorRoad, j.AtLeftOfMajor, j.IntersectionChainage,
                    minorRoad, j.AtStartOfMinor);

                newJunction.Mark = j.Mark;
                newJunction.LeftRadius.MainRadius = j.LeftRadius.MainRadius;
                newJunction.RightRadius.MainRadius = j.RightRadius.MainRadius;

                // The new junction is linked only from the minor road, at whichever end meets the
                // major road; the major road reaches it only through the constructor.
                if (j.AtStartOfMinor)
                {
                    minorRoad.JunctionStart = newJunction;
                }
                else
                {
                    minorRoad.JunctionEnd = newJunction;
                }
            }

            // TRACING
            var tr = new TracingConverter.Data()
            {
                Color = oldProject.TraceInfo.Color,
                Monochrome = oldProject.TraceInfo.Monochrome,
                OriginPoint = oldProject.TraceInfo.OriginPoint,
                ShowLayers = oldProject.TraceInfo.ShowLayers,
                ShowOnTop = oldProject.TraceInfo.ShowOnTop,
                ShowTracing = oldProject.TraceInfo.ShowTracing,
                FilePath = oldProject.TraceInfo.Filename
            };

            new TracingConverter().Convert(result.TracingData, tr, file);

            return result;
        }

        /// <summary>
        /// Looks for the parameter file beside the project, with the same name and the parameter
        /// extension. Default parameters are returned when the file is absent or cannot be read.
        /// </summary>
        private Parameter LoadParam(string projectPath)
        {
            FileStream inStrm = null;
            BinaryReader reader = null;
            // For example, roads.prj gives roads.param as the older name.
            var oldpath = Path.Combine(
                Path.GetDirectoryName(projectPath),
                Path.ChangeExtension(Path.GetFileName(projectPath), ".param"));

            var newpath = Path.Combine(
                Path.GetDirectoryName(projectPath),
                Path.ChangeExtension(Path.GetFileName(projectPath), BrivoVik.Project.ParamExt));

            // An older .param file is renamed on disk only when no file with the current name
            // exists, so an existing one is never overwritten. If both names are the same, this
            // condition can never hold.
            if (File.Exists(oldpath) && !File.Exists(newpath))
            {
                File.Move(oldpath, newpath);
            }

            Parameter param = new Parameter();

            if (File.Exists(newpath))
            {
                try
                {

                    // The file is read into a separate object, and its values are copied only
                    // after Deserialize returns, so a read that throws leaves param at its
                    // defaults.
                    Parameter parameter = new Parameter();
                    inStrm = File.Open(newpath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    reader = new BinaryReader(inStrm);
                    parameter.Deserialize(reader);
                    param.CopyFrom(parameter);
                }
                catch
                {
                }
                finally
                {
                    // Closes the reader and the stream whether or not the read succeeded; either
                    // may still be null if opening failed.
                    if (reader != null) reader.Close();
                    if (inStrm != null) inStrm.Close();
                }
            }

            return param;
        }
    }
}
