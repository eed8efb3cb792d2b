/*
 * Collects, for each platform, its sub-platform outlines and its remaining platform polygons into
 * one list of faces paired with their owner. It then merges their counter-clockwise 2D outlines
 * into a single mesh. The constructor only stores the platform-to-sub-platform map. SubPlatform2S,
 * AllPoliesIn3D and PlatformTopoInformation stay null until a Preprocess overload runs.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;
using PlatformWithEffectivePolyFace = DALSARIO.EW3D.EWEngine.TerrainProposed2.PlatformWithEffectivePolyFace;

namespace DALSARIO.EW3D.EWEngine
{
    public class SubPlatformDataPreprocessors
    {
        /// <summary>
        /// Holds the remaining platform polygons, keyed by platform, exactly as last passed to
        /// Preprocess.
        /// </summary>
        public Dictionary<Platform, IEnumerable<Polygon3D>> SubPlatform2S { get; private set; }
        public List<PlatformWithEffectivePolyFace> AllPoliesIn3D { get; private set; }

        public MergePolyIntoMesh PlatformTopoInformation { get; private set; }


        /// <summary>
        /// Computed Originally by The constructor
        /// </summary>
        public Dictionary<Platform, List<ISubPlatform>> PlatformsSubPlatforms { get; private set; }

        public SubPlatformDataPreprocessors(
            Dictionary<Platform, List<ISubPlatform>> platformsSubPlatforms)
        {
            PlatformsSubPlatforms = platformsSubPlatforms;
        }

        /// <summary>
        /// For each platform, its sub-platforms come first and its non-empty remaining polygons
        /// follow. The indexer throws KeyNotFoundException if a platform in remainingPolies has no
        /// entry in platformsSubPlatforms.
        /// </summary>
        static List<PlatformWithEffectivePolyFace> GetAllPolies(
            Dictionary<Platform, IEnumerable<Polygon3D>> remainingPolies,
            Dictionary<Platform, List<ISubPlatform>> platformsSubPlatforms)
        {
            List<PlatformWithEffectivePolyFace> toReturn = new List<PlatformWithEffectivePolyFace>();

            foreach (var plt in remainingPolies)
            {
                toReturn.AddRange( GetAllPolies(platformsSubPlatforms[plt.Key]));
                foreach (var poly in plt.Value)
                {
                    if (poly.PtList.Count == 0)
                    {
                        continue;
                    }
                    toReturn.Add(new PlatformWithEffectivePolyFace(plt.Key, poly));
                }
            }

            return toReturn;
        }
        /// <summary>
        /// Each sub-platform's point list becomes its face polygon, with no filtering here.
        /// </summary>
        static List<PlatformWithEffectivePolyFace> GetAllPolies(
            List<ISubPlatform> subPlatform2s)
        {
            return subPlatform2s
                .Select(sub => new PlatformWithEffectivePolyFace(sub, new Polygon3D(sub.PtList)))
                .ToList();

        }




        /// <summary>
        /// Derives the remaining polygons from the stored map with ComputeRemainingPlatform2, then
        /// runs the overload below on them.
        /// </summary>
        public void Preprocess()
        {
            ComputeRemainingPlatform2<ISubPlatform> remainingPlatform = new ComputeRemainingPlatform2<ISubPlatform>(PlatformsSubPlatforms);

            Preprocess(remainingPlatform.Compute());
        }

        /// <summary>
        /// Can be called directly with precomputed remaining polygons. Each call replaces all three
        /// results.
        /// </summary>
        public void Preprocess(
            Dictionary<Platform, IEnumerable<Polygon3D>> remainingPolies)
        {
            SubPlatform2S = remainingPolies;
            // Empty outlines are filtered again, because sub-pad outlines are not checked in
            // GetAllPolies. AllPoliesIn3D keeps only the merged polygons, so the mesh's
            // PolygonIndex refers to its positions. Everything is made counter-clockwise before
            // merging.
            AllPoliesIn3D = GetAllPolies(SubPlatform2S, PlatformsSubPlatforms)
                .Where(poly3D => poly3D.EffectivePolygon3D.PtList.Count != 0).ToList();
            var allPolies = AllPoliesIn3D
                 .Select(poly3D => ((PolygonD)poly3D.EffectivePolygon3D).ReturnCounterClockWise()).ToList();
            PlatformTopoInformation = new MergePolyIntoMesh(allPolies);
            PlatformTopoInformation.Compute();
        }
    }
}
