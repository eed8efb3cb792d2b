/*
 * Builds the shared ground and pad for the data and report tests, and runs them through the engine
 * and the DTM volume report. VolumeReport chains the rest: Pad and SlopingTerrain feed PadCutFill,
 * whose result goes to the report together with TerrainCorners, and the report's tables are then
 * read back. Each call builds new objects, so tests share no state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data.Import.SurveyPoint;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.EW3D.EWReport;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.Data.Tests
{
    using Platform = DALSARIO.EW3D.EWData.Platform;

    /// <summary>
    /// Shared ground, in millimetres as the engine works: 100 m x 100 m rising 0.1 in x
    /// (z = 0.1 x), as two triangles, and a flat 60 m x 60 m pad at z 5 m in its middle.
    /// </summary>
    internal static class Site
    {
        /// <summary>
        /// Heights come only from z at x 0 and x 100000, so each triangle is linear in x between
        /// those two heights. The split runs along the diagonal from (0, 0) to (100000, 100000).
        /// With z = 0.1 x the height is 0 at x 0 and 10000 at x 100000.
        /// </summary>
        public static ElementCoordinate3D Surface(Func<double, double> z) => ElementCoordinate3D.ConvertToElemCoord(
            new Plane3D(new Point3D(0, 0, z(0)), new Point3D(100000, 0, z(100000)), new Point3D(100000, 100000, z(100000))),
            new Plane3D(new Point3D(0, 0, z(0)), new Point3D(100000, 100000, z(100000)), new Point3D(0, 100000, z(0))));

        public static ElementCoordinate3D SlopingTerrain() => Surface(x => 0.1 * x);

        public static List<Point3D> TerrainCorners() => SlopingTerrain().Coordinates.ToList();

        public static Platform Pad()
        {
            var pts = new List<Point3D> { new Point3D(20000, 20000, 5000), new Point3D(80000, 20000, 5000), new Point3D(80000, 80000, 5000), new Point3D(20000, 80000, 5000) };
            var ratios = Enumerable.Range(0, 4).Select(i => new CutFillRatio(1, 2, 1, AutoSlope.No, Direction.Out)).ToList();
            // Repeat hands the same AutoSlopeLimitingInfo instance to all four edges, so a change
            // to one edge's limits shows on every edge.
            var slopes = Enumerable.Repeat(new AutoSlopeLimitingInfo(3000, 3000, 3000, 1000), 4).ToList();
            var walls = Enumerable.Range(0, 4).Select(i => new StartEndWallHeight()).ToList();
            return new Platform(pts, ratios, slopes, walls) { Name = "P1" };
        }

        /// <summary>The pad's cut and fill against the sloping terrain, as the engine gives them to the report.</summary>
        public static Dictionary<Platform, CondensedMeshWithPlatForm> PadCutFill()
        {
            var pad = Pad();
            // Against z = 0.1 x the ground is above the 5 m pad for x > 50 m: cut = 60 m *
            // integral 50..80 of (0.1x - 5) dx = 2700 m3, and fill is the same.
            return new CutFill(SlopingTerrain()).Difference(new List<Tuple<Platform, IEnumerable<Polygon3D>, double>>
            {
                Tuple.Create(pad, (IEnumerable<Polygon3D>)new[] { new Polygon3D(pad.PtList) }, 0.0)
            });
        }

        /// <summary>The DTM volume report of the pad: its summary values by row tag, and its detail sheet.</summary>
        public static (Dictionary<string, double> Summary, DataTable Detail) VolumeReport(DALSARIO.Parameters.Parameter parameter, Dictionary<PolygonD, Boundary> boundaries)
        {
            var report = new DTMtdControl();
            report.Show(parameter, PadCutFill(), new Dictionary<ISubPlatform, CondensedMeshWithPlatForm>(), TerrainCorners(), boundaries);
            // Only rows with a Tag and a numeric Value are kept; ToDictionary throws if two kept
            // rows share a tag.
            var summary = ((DataTable)report.sfSpread.DataSource).Rows.Cast<DataRow>()
                .Where(r => r["Tag"] != DBNull.Value && double.TryParse(r["Value"].ToString(), out _))
                .ToDictionary(r => (string)r["Tag"], r => Convert.ToDouble(r["Value"]));
            return (summary, (DataTable)report.sfSpread2.DataSource);
        }

        /// <summary>
        /// A square from (x0, x0) to (x1, x1), counter-clockwise.
        /// </summary>
        public static Boundary Boundary(string mark, double x0, double x1, double topsoilDepth) =>
            new Boundary(null, mark, new List<PointD> { new PointD(x0, x0), new PointD(x1, x0), new PointD(x1, x1), new PointD(x0, x1) }, 0, topsoilDepth);

        /// <summary>Splits delimited lines as the program's parser would.</summary>
        public sealed class SplitParser : IDelimitedTextParser
        {
            public SplitParser(char delimiter) => Delimiter = delimiter;
            public char Delimiter { get; }
            /// <summary>
            /// The whole input becomes one record: lines are not split and quotes are not honoured,
            /// so "a,b\nc" with ',' gives "a" and "b\nc".
            /// </summary>
            public IEnumerable<IEnumerable<string>> ParseInput(string input) => new[] { input.Split(Delimiter) };
            public bool TryParseInput(string input, out IEnumerable<IEnumerable<string>> parsedData)
            {
                parsedData = ParseInput(input);
                return true;
            }
        }

        public static string TempFile(string text)
        {
            // GetTempFileName creates the empty file, which is then overwritten with the text;
            // nothing here deletes it.
            var file = Path.GetTempFileName();
            File.WriteAllText(file, text);
            return file;
        }
    }
}
