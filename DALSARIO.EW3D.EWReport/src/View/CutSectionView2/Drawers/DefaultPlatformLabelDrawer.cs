/*
 * For each section with a platform name, draws an aligned dimension across the section's
 * horizontal extent, TopOffset above context.Top, labelled with that name. The extent starts at
 * Left plus the inherited helper's value for index i - 1 and spans the summed lengths of the
 * section's platform lines.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Parameters.EW3D;

namespace DALSARIO.EW3D.EWReport.View.CutSectionView2.Drawers
{
    public class DefaultPlatformLabelDrawer : PlatformTerrainSectionDrawer, ICutSectionDrawer<DrawingContext>
    {
        /// <summary>
        /// Vertical distance in drawing units between context.Top and the dimension line, 500
        /// unless set by the caller.
        /// </summary>
        public double TopOffset = 500.0;

        public IEnumerable<VectorDrawUtilities.Entity.VGeometry> Draw(DrawingContext context)
        {
            var cutSectionEntities = new List<VectorDrawUtilities.Entity.VGeometry>();

            #region Fields

            var top = context.Top + TopOffset;
            var platformTerrainSections = context.PlatformTerrainSections;
            var canvas = context.Canvas;
            var leftX = context.Left;
            #endregion

            // Output the label of the Plf section
            for (var i = 0; i < platformTerrainSections.Count; i++)
            {
                var platformStart = GetCurrPlatformLength(platformTerrainSections, i - 1) + leftX;
                var platformEnd = platformStart + platformTerrainSections[i].PlatformLines.Sum(pl => pl.Length);

                // Unnamed sections get no dimension. Later sections do not depend on this loop for
                // their position, because each start is computed afresh.
                if (string.IsNullOrEmpty(platformTerrainSections[i].PlatformName)) continue;

                var line1 = new LineD(platformStart, top, platformEnd, top);

                var vVDimension = canvas.CreateDimAligned(line1, platformTerrainSections[i].PlatformName, TextLayerEnum.Platform);

                cutSectionEntities.Add(vVDimension);
            }

            return cutSectionEntities;
        }
    }
}
