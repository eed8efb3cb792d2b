/*
 * Draws a slope classification map and area tables on the view. GradientMap turns an
 * ElementCoordinate3D, a project or a platform dictionary into 3D polygons, each paired with a
 * gradient value. DisplaySlopeClassification clears the view and draws every polygon in the colour
 * of its gradient profile. It then adds an overall area table and, when the view asks for a
 * breakdown, one table per boundary clipped by Filter, stacking each below the last. It ends with
 * Redraw.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DALSARIO.EW3D.EWReport.Presenter
{
    using Platform = DALSARIO.EW3D.EWData.Platform;
    public class GradientMapPresenter
    {
        private readonly IGradientMapView view;
        private readonly GradientMap gradientMap = new GradientMap();

        public GradientMapPresenter(IGradientMapView view)
        {
            this.view = view;
        }

        /// <summary>
        /// Clips each polygon to the boundary in plan with a 0.01 tolerance, which can give zero or
        /// several pieces. Each piece's points get their Z from the source polygon's plane, and the
        /// piece keeps the source gradient value. The sequence is lazy, so clipping runs only when
        /// ComputeArea enumerates it.
        /// </summary>
        private IEnumerable<Tuple<Polygon3D, double>> Filter(IEnumerable<Tuple<Polygon3D, double>> masterList,
                                              PolygonD boundary)
        {
            foreach (var pol in masterList)
            {
                PolygonD flat = (PolygonD)pol.Item1;
                Polygon3D plane = pol.Item1;
                var and = boundary.IntersectGpc(flat, 0.01);
                foreach (var p in and)
                {
                    var p3d = new Polygon3D(p.Select(pt => new Point3D(pt, plane.GetZ(pt))).ToList());
                    yield return new Tuple<Polygon3D, double>(p3d,pol.Item2);
                }
            }
        }

        public void DisplayOgl(ElementCoordinate3D ogl,
                               List<Tuple<PolygonD, string>> boundaries,
                               GradientCategory gradientCategory)
        {
            var polygons = gradientMap.Generate(ogl);
            DisplaySlopeClassification(boundaries, gradientCategory, polygons);
        }

        public void DisplayPl(Project project,
                              List<Tuple<PolygonD, string>> boundaries,
                              GradientCategory gradientCategory)
        {
            // An analyzed project with the default analysis operation is mapped from the cut/fill
            // result platforms; otherwise the design platforms are used.
            var polygons = project.IsAnalyzed && project.AnalysisOperation == AnalysisOperation.Default ? 
                            gradientMap.Generate(project.ZoneCutFill.CutFillRes.PlatformWithSubPlatforms) : 
                            gradientMap.Generate(project.DesignPlatforms);
            DisplaySlopeClassification(boundaries, gradientCategory, polygons);
        }

        public void DisplayPl(Dictionary<Platform, List<SubPlatform2>> platformsWithSubplatforms,
                              List<Tuple<PolygonD, string>> boundaries,
                              GradientCategory gradientCategory)
        {
            var polygons = gradientMap.Generate(platformsWithSubplatforms);
            DisplaySlopeClassification(boundaries, gradientCategory, polygons);
        }


        private void DisplaySlopeClassification(List<Tuple<PolygonD, string>> boundaries, GradientCategory gradientCategory, IEnumerable<Tuple<Polygon3D, double>> polygons)
        {
            view.Clear();
            DrawPolygons(polygons, gradientCategory);

            // The same polygons sequence is enumerated again here and once more for each boundary
            // through Filter.
            var areaOverall = ComputeArea(polygons, gradientCategory);
            // Each table is drawn at the given vertical offset and returns its height. Summing the
            // heights places every boundary table below the previous one: heights 120, 80 and 80
            // give offsets 0, 120 and 200.
            double current = view.DrawCategoryTable(gradientCategory, areaOverall, "Slope Classification Category (Surveyor Point Boundary)", 0d);
            if (view.ShowGradientCategoryBreakdown){
                foreach (var boundary in boundaries)
                {
                    var filtered = Filter(polygons, boundary.Item1);
                    var area = ComputeArea(filtered, gradientCategory);
                    double height2 = view.DrawCategoryTable(gradientCategory, area, "Slope Classification Category (Boundary Mark " + boundary.Item2 + ")", current);
                    current += height2;
                }
            }
            view.Redraw();
        }

        private void DrawPolygons(IEnumerable<Tuple<Polygon3D, double>> polygons, GradientCategory category)
        {
            foreach (var pol in polygons)
            {
                // A gradient value with no matching profile is still drawn, but transparent, while
                // ComputeArea leaves it out of every table.
                GradientProfile profile = category.FindProfile(pol.Item2);
                Color color = profile != null ? profile.Color : Color.Transparent;
                view.DrawPolygon(pol.Item1, color, pol.Item2);
            }
        }

        private Dictionary<GradientProfile, double> ComputeArea(IEnumerable<Tuple<Polygon3D, double>> polygons, GradientCategory category)
        {
            // Only profiles that have at least one polygon get an entry, so an empty sequence
            // yields an empty dictionary rather than zeros.
            Dictionary<GradientProfile, double> areaOverall = new Dictionary<GradientProfile, double>();
            foreach (var pol in polygons)
            {
                GradientProfile profile = category.FindProfile(pol.Item2);
                if (profile != null)
                {
                    // Show3DArea picks the sloped surface area; otherwise the area comes from the
                    // PolygonD conversion, the plan outline used elsewhere in this class.
                    double area = view.Show3DArea ? pol.Item1.Area() : ((PolygonD)pol.Item1).Area;
                    if (!areaOverall.ContainsKey(profile)){
                        areaOverall[profile] = area;
                    }else{
                        areaOverall[profile] += area;
                    }
                }
            }
            return areaOverall;
        }
    }
}
