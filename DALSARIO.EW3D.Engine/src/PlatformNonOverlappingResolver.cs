/*
 * Rebuilds a set of overlapping platforms as non-overlapping pieces and updates the master
 * collection to match. For each input platform, looked up by its index in the generated result,
 * the first piece reshapes the platform itself and every further piece becomes a new platform.
 * Pieces keep the heights of the original shape. A platform with no entry has its shape emptied
 * and is reported as orphaned. Empty platforms are then removed from the master collection.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.EW3D.Engine.Entities;

namespace DALSARIO.EW3D.Engine
{
    public class PlatformNonOverlappingResolver : IPlatformNonOverlappingResolver
    {
        private readonly List<Platform> _overlappedPlatforms;
        private readonly PlatformCollection _masterPlatformCollection;

        public PlatformNonOverlappingResolver(PlatformCollection masterPlatform, List<Platform> overlappedPlatforms)
        {
            _masterPlatformCollection = masterPlatform;
            _overlappedPlatforms = overlappedPlatforms;
        }


        public (List<Platform> Driven, List<Platform> NewPlatform, List<Platform> OrphanedPlatform) Resolve()
        {
            // The result is keyed by each platform's index in the input list.
            var nonOverlappedPolygom = new NonOverlappingPlatforms(_overlappedPlatforms)
                                                .Generate();
            PlatformMarkGenerator platformMarkGenerator = new PlatformMarkGenerator(_masterPlatformCollection);


            var newlyDrivenPlatforms = new List<Platform>();
            var newPlatforms = new List<Platform>();
            var orphanedPlatform = new List<Platform>();
            for (int index = 0; index < _overlappedPlatforms.Count; index++)
            {
                Platform originalPlatform = _overlappedPlatforms[index];
                if (!nonOverlappedPolygom.ContainsKey(index)) // Orphaned platform
                {
                    // An emptied shape makes the removal at the end drop this platform from the
                    // master collection; it is still returned in the orphaned list.
                    originalPlatform.SetShape(new List<Point3D>());
                    orphanedPlatform.Add(originalPlatform);
                    continue;
                }

                // Heights for every piece are read from this shape through GetZ; it is taken
                // before the platform is reshaped below.
                var originalZ = originalPlatform.Polygon3D;
                var polygons = nonOverlappedPolygom[index].ToList();
                if (!polygons.Any())
                {
                    // A platform whose entry holds no polygons is left unchanged and appears in
                    // none of the returned lists.
                    continue;
                }

                //First polygon 
                var firstPoly = polygons.First();
                var firstPoints = firstPoly.Select(pt2D => new Point3D(pt2D.X, pt2D.Y, originalZ.GetZ(pt2D))).ToList();
                originalPlatform.SetShape(firstPoints);
                newlyDrivenPlatforms.Add(originalPlatform);

                foreach (var polygon in polygons.Skip(1))
                {
                    // Each extra piece gets the cloned slope of the original's first edge, a fresh
                    // mark and the original's auxiliary properties.
                    var newPlatform = new Platform(
                        new Polygon3D(polygon.Select(pt2D => new Point3D(pt2D.X, pt2D.Y, originalZ.GetZ(pt2D))).ToList()),
                        originalPlatform.Edges.First().Slope.CreateClone());
                    newPlatform.Mark = platformMarkGenerator.Generate();
                    newPlatform.CopyAuxiliaryProperties(originalPlatform);

                    _masterPlatformCollection.Add(newPlatform);
                    newPlatforms.Add(newPlatform);
                }
            }

            // Removes every platform in the master collection whose shape is empty, not only those
            // emptied here.
            _masterPlatformCollection.Remove(plt => !plt.Polygon3D.Any());
            return (newlyDrivenPlatforms, newPlatforms, orphanedPlatform);
        }
    }
}
