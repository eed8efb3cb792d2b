/*
 * Builds cross sections along cut lines. Each section either compares a base terrain surface with
 * the project's platforms or compares two surfaces. Each public constructor stores a factory that
 * picks one of two cutter strategies. Generate runs that factory on every call, so meshes and snap
 * data are fetched again each time and then handed to SectionCut, which delegates the batch to the
 * cutter. A surface name with no mesh in the pool is replaced by a shared empty mesh, so the
 * cutters get an empty terrain instead of null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.Data;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Engine.Entities;
using DALSARIO.EW3D.Data.Compatibility;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWReport.CutSection;
using DALSARIO.EW3D.EWReport.Presenter;
using DALSARIO.MiTS.Common.Data.Async;
using Platform = DALSARIO.EW3D.EWData.Platform;


namespace DALSARIO.EW3D.Engine.Inquiry
{
    public class CutSectionGenerator
    {
        private static readonly ElementCoordinate3D EmptyMesh = new ElementCoordinate3D()
        {
            Elements=new List<Element>(),
            Coordinates=new List<Geometry.Point3D>()
        };
        private readonly TerrainMeshPool meshPool;
        /// <summary>
        /// This is deferred so that the cutter, and the mesh loading behind it, is created only
        /// when Generate runs, not at construction.
        /// </summary>
        private readonly Func<ISectionCutter> sectionCutter;
        private readonly IWaitingMonitor monitor;

        private SnapRoundDataCalc SnapCalculator { get; }

        /// <summary>
        /// Platform-versus-terrain mode. The chained private constructor runs first, so
        /// SnapCalculator, meshPool and monitor are set before the factory can ever be invoked.
        /// </summary>
        public CutSectionGenerator(SnapRoundDataCalc snapCalculator, TerrainMeshPool meshPool, IWaitingMonitor monitor, string baseSurface):this(snapCalculator,meshPool,monitor)
        {
            sectionCutter = () => PlatformTerrainCut(baseSurface);
        }
        /// <summary>
        /// As-built mode, which compares a base surface with a comparison surface, both given by
        /// name.
        /// </summary>
        public CutSectionGenerator(SnapRoundDataCalc snapCalculator, TerrainMeshPool meshPool, IWaitingMonitor monitor, string baseSurface, string comparisonSurface) : this(snapCalculator, meshPool, monitor)
        {
            sectionCutter = () => AsBuiltCut(baseSurface, comparisonSurface);
        }

        private CutSectionGenerator(SnapRoundDataCalc snapCalculator, TerrainMeshPool meshPool, IWaitingMonitor monitor)
        {
            this.SnapCalculator = snapCalculator;
            this.meshPool = meshPool;
            this.monitor = monitor;
        }

        private ISectionCutter AsBuiltCut(string baseSurface, string comparisonSurface)
        {
            // GetMesh may return null for a name, hence the null-conditional. Each surface falls
            // back to the empty mesh on its own, so a missing one does not stop the other from
            // being used.
            var mesh = meshPool.GetMesh(baseSurface)?.GetValue(monitor).Mesh;
            if (mesh == null) mesh = EmptyMesh;
            var comMesh = meshPool.GetMesh(comparisonSurface)?.GetValue(monitor).Mesh;
            if (comMesh == null) comMesh = EmptyMesh;
            return new SurfaceCut(mesh, comMesh);
        }

        private ISectionCutter PlatformTerrainCut(string baseSurface)
        {
            // The snap data maps each platform to its sub-platforms and is passed alongside the
            // project's platform list.
            var cache = SnapCalculator.GetValue();
            var mesh = meshPool.GetMesh(baseSurface)?.GetValue(monitor).Mesh;
            if (mesh == null) mesh = EmptyMesh;
            return new PlatformTerrainCut(cache, mesh, SnapCalculator.Proj.Platforms);
        }

        public Dictionary<ICutSectionData, IEnumerable<PlatformTerrainSection>>
            Generate(IEnumerable<CutLine> cutLines)
        {
           // A new cutter is built on every call, so changes in the pool or the snap data between
           // calls are picked up.
           return new SectionCut(sectionCutter()).Generate(cutLines);
        }
    }

    public class PlatformTerrainCut : SectionCutter
    {
        public PlatformTerrainCut(Dictionary<Platform, List<SubPlatform2>> platformWithSubplatforms, ElementCoordinate3D terrain, IEnumerable<Data.Entities.Platform> platforms)
            : base(GenCutSection(platformWithSubplatforms, terrain, platforms))
        {
        }

        private static GenCutSection2 GenCutSection(Dictionary<Platform, List<SubPlatform2>> platformWithSubplatforms, ElementCoordinate3D terrain, IEnumerable<Data.Entities.Platform> platforms)
        {
            // The platforms are materialised once, so the emptiness check and the conversion do
            // not enumerate the source twice.
            var platformList = platforms as Data.Entities.Platform[] ?? platforms.ToArray();
            if (platformList.Any())
                return new GenCutSection2(platformWithSubplatforms, terrain, PlatformConverter.Convert(platformList));
            // With no platforms, the supplied sub-platform dictionary is dropped in favour of an
            // empty one, and an empty platform sequence is converted.
            return new GenCutSection2(new Dictionary<Platform, List<SubPlatform2>>(), terrain, PlatformConverter.Convert(Enumerable.Empty<Data.Entities.Platform>()));
        }
    }

    /// <summary>
    /// Thin wrapper that forwards single and batch requests unchanged to the cutter it was given.
    /// </summary>
    public class SectionCut
    {
        private readonly ISectionCutter sectionCutter;

        public SectionCut(ISectionCutter sectionCutter)
        {
            this.sectionCutter = sectionCutter;
        }

        public IEnumerable<PlatformTerrainSection> Generate(CutLine cutLine)
        {
            return sectionCutter.Cut(cutLine);
        }
        public Dictionary<ICutSectionData, IEnumerable<PlatformTerrainSection>> Generate(IEnumerable<CutLine> cutLines)
        {
            return sectionCutter.Cut(cutLines);
        }

    }
}
