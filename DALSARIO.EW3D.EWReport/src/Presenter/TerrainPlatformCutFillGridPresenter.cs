/*
 * Builds the cut/fill grid for design platforms and sub-platforms over the surveyed ground points.
 * The grid regions are the bounding polygons of all platforms and sub-platforms, read on every
 * generation. The generator is built lazily, once, in the OnPreGenerate hook, which the base class
 * calls before asking for the generator.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWReport.View;
using DALSARIO.Geometry;
using DALSARIO.Parameters;
using DALSARIO.Parameters.EW3D;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.EW3D.EWReport.Presenter
{
    using Platform = DALSARIO.EW3D.EWData.Platform;
    /// <summary>
    ///     场地内挖方填方
    /// </summary>
    public class TerrainPlatformCutFillGridPresenter : CutFillGridPresenter
    {
        /// <summary>
        /// Null until the first OnPreGenerate; GetGridGenerator returns this field directly.
        /// </summary>
        private GridGenerator gridGenerator;

        /// <summary>
        ///     原地面线点
        /// </summary>
        private readonly List<PointD> surveyPoints;

        /// <summary>
        ///     场地列表
        /// </summary>
        private readonly Dictionary<Platform, CondensedMeshWithPlatForm> platforms;

        /// <summary>
        ///     子场地列表
        /// </summary>
        private readonly Dictionary<ISubPlatform, CondensedMeshWithPlatForm> subPlatforms;

        public TerrainPlatformCutFillGridPresenter(CutFillGridSystem gridSystem, List<PointD> surveyPoints,
                                                   Dictionary<Platform, CondensedMeshWithPlatForm> platforms,
                                                   Dictionary<ISubPlatform, CondensedMeshWithPlatForm> subPlatforms,
                                                   Dictionary<CutFillContourLayers, DetailCutFillContour> parameter) :
                base(gridSystem, parameter)
        {
            this.surveyPoints = surveyPoints;
            this.platforms = platforms;
            this.subPlatforms = subPlatforms;
        }

        protected override void OnPreGenerate()
        {
            // The generator is built only once, so later changes to the platform dictionaries do
            // not reach it, although the regions in GetGenerationOption still follow them.
            if (gridGenerator != null)
            {
                return;
            }

            // Platforms and sub-platforms are merged into one map keyed by IPlatform;
            // Dictionary.Add throws if the same object appears in both maps.
            Dictionary<IPlatform, CondensedMeshWithPlatForm> pairs = new Dictionary<IPlatform, CondensedMeshWithPlatForm>();
            // Aggregate serves only as a loop here, returning the same dictionary at each step.
            platforms.Aggregate(pairs,
                                (dictionary, pair) =>
                                {
                                    dictionary.Add(pair.Key, pair.Value);
                                    return dictionary;
                                });
            subPlatforms.Aggregate(pairs,
                                   (dictionary, pair) =>
                                   {
                                       dictionary.Add(pair.Key, pair.Value);
                                       return dictionary;
                                   });
            this.gridGenerator = new GridGenerator(new PlatformCutFillGridDataProvider<IPlatform>(pairs));
        }

        protected override GridGenerator GetGridGenerator()
        {
            return this.gridGenerator;
        }

        protected override GridOption GetGenerationOption(int interval, double angle, PointD offset, CancellationToken token = default)
        {
            // Platform outlines come first, then sub-platform outlines; survey points are passed
            // as the list given to the constructor.
            List<PolygonD> region = this.platforms.Keys.Select(p => p.PolyBound()).ToList();
            region.AddRange(this.subPlatforms.Keys.Select(p => p.PolyBound()));

            return new GridOption
                   {
                           Angle = angle,
                           Size = interval,
                           Offset = offset,
                           Region = region,
                           SurveyPoints = this.surveyPoints
                   };
        }
    }
}
