/*
 * Snap-rounds platform and boundary polygons by passing them to SnappingConstructionBase and
 * keeping its results. The polygon inputs are rebuilt from the Platforms and Boundaries objects
 * given to the constructor. SnappedPlatforms, SnappedBoundaries and SnapEdgeIndex remain null
 * until one of the PerformSnapRounding overloads has run.
 */
using DALSARIO.CGAPINet;
using DALSARIO.NodeBranchCompute.Data;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWEngine.MeshManipulator;

namespace DALSARIO.EW3D.Data.Preprocessor
{
    internal class ConstructSnapping
    {
        public Platforms PlatformsUI { get; private set; }
        /// <summary>
        /// Builds a new PolygonD list from each platform's 2D points on every read.
        /// </summary>
        public List<PolygonD> PlatformUiPoly { get { return PlatformsUI.List.Select(plt => new PolygonD(plt.Points2D)).ToList(); } }

        public List<PolygonD> BoundariesPoly { get { return this.Boundaries.List.Select(bound => bound.Poly).ToList(); } }
        public Boundaries Boundaries { get; private set; }

        public List<PolygonD> SnappedPlatforms { get; private set; }
        public List<PolygonD> SnappedBoundaries { get; private set; }

        public ConstructSnapping(Platforms platforms, Boundaries boundaries)
        {
            this.PlatformsUI = platforms;
            this.Boundaries = boundaries;
        }

        /// <summary>
        /// Wraps pixelSize in a SnapRoundingOption with both flags false and division 1.
        /// </summary>
        public void PerformSnapRounding(double pixelSize)
        {
            var snapRnd = new SnapRoundingOption(pixelSize, false, false, division:1);
            PerformSnapRounding(snapRnd);
        }

        public void PerformSnapRounding(SnapRoundingOption snapRound)
        { 
            // Passes an empty point-set list and an empty dictionary along with the two polygon
            // lists; only the three results below are copied back.
            SnappingConstructionBase snapBase = new SnappingConstructionBase(this.PlatformUiPoly, this.BoundariesPoly,new List<List<PointD>>(),new SortedDictionary<int, List<PolygonD>>());
            snapBase.PerformSnapRounding(snapRound);
            this.SnappedPlatforms = snapBase.SnappedPlatforms;
            this.SnappedBoundaries = snapBase.SnappedBoundaries;
            this.SnapEdgeIndex = snapBase.SnapEdgeIndex;
            
        }
        public List<List<int>> SnapEdgeIndex { get; private set; }

        private class PointWrapper: INode
        {
            public string Mark { get; set; }
            public PointD Pt { get; set; }

            /// <summary>
            /// Mark stores the given index as text.
            /// </summary>
            public PointWrapper(int index, PointD pt)
            {
                this.Pt = pt;
                Mark = index.ToString();
            }

            
        }

    }
}
