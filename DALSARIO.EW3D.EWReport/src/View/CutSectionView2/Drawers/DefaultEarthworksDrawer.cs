/*
 * Draws the pavement layer of each platform section as a closed outline plus hatch, and records
 * the layer's non-vertical edges in the shared segment list. Nothing is drawn unless Earthworks is
 * in the label order and boundary cuts exist. For each section, one point list is built by walking
 * its platform lines left to right, offsetting each point down by the platform's pavement
 * thickness. Each non-empty list is then emitted as a hatch and an outline, and its edges are
 * added to context.SegmentList as Earthworks segments.
 */
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.Geometry;
using DALSARIO.OutputBase;
using DALSARIO.Parameters.EW3D;
using System;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers
{
    public class DefaultEarthworksDrawer : PlatformTerrainSectionDrawer, ICutSectionDrawer<DrawingContext>
    {
        public IEnumerable<VectorDrawUtilities.Entity.VGeometry> Draw(DrawingContext context)
        {
            if (!context.CutSectionLabelOrder.Contains(CutSectionLabel.Earthworks) || context.BoundaryCuts == null)
                return new List<VectorDrawUtilities.Entity.VGeometry>();

            #region Fields
            var platformTerrainSections = context.PlatformTerrainSections;
            var currentPosition = context.Left;
            var canvas = context.Canvas;
            var segmentList = context.SegmentList;
            #endregion

            var cutSectionEntities = new List<VectorDrawUtilities.Entity.VGeometry>();

            var solidList = new List<List<PointD>>();
            for (var i = 0; i < platformTerrainSections.Count; i++)
            {
                // Start X for this section is context.Left plus what the inherited helper returns
                // for the preceding index i - 1.
                var currentPlatformLength = GetCurrPlatformLength(platformTerrainSections, i - 1) + currentPosition;

                var platformTerrainSection = platformTerrainSections[i];

                // Sections without metadata, or whose first metadata entry has no platform, get no
                // point list at all.
                if (platformTerrainSection.MetaData.Any() == false)
                    continue;

                if (platformTerrainSection.MetaData.First().Value.ContainsPlatform == false)
                    continue;

                var solids = platformTerrainSection.MetaData.Values.ToList();
                // The list is added before the platform cast is checked, so a section whose
                // platform data is not an EWData.Platform leaves an empty list; the drawing loop
                // skips it.
                solidList.Add(new List<PointD>());

                var platform = solids
                    .First()
                    .PlatformData as EWData.Platform;

                if (platform == null)
                    continue;

                for (var j = 0; j < platformTerrainSections[i].PlatformLines.Count; j++)
                {
                    var nextPlatformLength = currentPlatformLength + platformTerrainSections[i].PlatformLines[j].Length;

                    var solid = solidList.Last();
                    // Only the first platform line adds the start edge: its top point and the
                    // point one pavement thickness below it.
                    if (solid.Count == 0)
                    {
                        solid.Add(new PointD(currentPlatformLength, platformTerrainSections[i].PlatformLines[j].StartPoint.Z));
                        solid.Add(new PointD(currentPlatformLength, platformTerrainSections[i].PlatformLines[j].StartPoint.Z - platform.PavementThickness));
                    }
                    // Example: lines of length 10 and 20 from X=100, Z 50→52→55, thickness 3 give
                    // (100,50), (100,47), (110,49), (130,52), (130,55).
                    solid.Add(new PointD(nextPlatformLength, platformTerrainSections[i].PlatformLines[j].EndPoint.Z - platform.PavementThickness));

                    // The last line closes the right edge with the top end point, so the polygon
                    // runs down, along the bottom and back up.
                    if (j == platformTerrainSections[i].PlatformLines.Count - 1)
                        solid.Add(new PointD(nextPlatformLength, platformTerrainSections[i].PlatformLines[j].EndPoint.Z));

                    currentPlatformLength = nextPlatformLength;
                }
            }

            foreach (var solid in solidList)
            {
                if (solid.Count == 0) continue;

                var polyline = canvas.CreatePolygonWithoutHatch(solid, LineLayerEnum.EarthworksOutline);
                polyline.Me.XProperties.AddItem(new vdXProperty { Name = "bringToFront" });

                var vPolyhatch = canvas.CreatePolygon2(solid, SolidLayerEnum.Earthworks);

                cutSectionEntities.Add(vPolyhatch);
                cutSectionEntities.Add(polyline);

                // Generate segments
                for (var i = 0; i < solid.Count - 1; i++)
                {
                    // Vertical edges with equal X are skipped. The loop also stops before the edge
                    // that closes the polygon back to the first point.
                    if (Math.Abs(solid[i].X - solid[i + 1].X) < double.Epsilon)
                        continue;

                    segmentList.AddSegment(new LineD(solid[i], solid[i + 1]), SegmentList.SegmentType.Earthworks);
                }
            }

            return cutSectionEntities;
        }
    }
}
