/*
 * Holds a set of 2D clip polygons, lazily builds one triangulated mesh from them for display, and
 * clips 3D shapes against them. The mesh stays cached until Update clears it, so the next
 * ClipAreaMesh read rebuilds it from the same polygon sequence.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWEngine.MeshManipulator;
using DALSARIO.Geometry;

namespace DALSARIO.MiTS.Common.VM.ThreeDView
{
    public class ClipAreasContainer
    {
        private readonly IEnumerable<PolygonD> _clipAreas;
        /// <summary>
        /// Cached mesh; null means the next ClipAreaMesh read must rebuild it.
        /// </summary>
        private ElementCoordinate2D _mesh;

        public ClipAreasContainer(IEnumerable<PolygonD> clipAreas)
        {
            _clipAreas = clipAreas;
        }

        public void Update()
        {
            _mesh = null;
        }

        public ElementCoordinate2D ClipAreaMesh
        {
	        get
	        {
		        if (_mesh != null)
			        return _mesh;

		        // Overlays the valid clip polygons onto an empty mesh and keeps each face polygon;
		        // invalid polygons are filtered both before and after the overlay.
		        var areas1 = CGAPIInteropWrapper.MeshOverlay(new ElementCoordinate2D { Coordinates = new List<PointD>(), Elements = new List<Element>() },
		                _clipAreas.Where(p=>p.IsValidPolygon()).ToList())
	                .Select(f => f.Poly);
		        var convertor = new ConstructMeshCDT(areas1.Where(p=>p.IsValidPolygon()).ToList());
		        convertor.Compute();
		        _mesh = convertor.Mesh;
		        return _mesh;
	        }
        }
        
        public IEnumerable<PolyHoles3D> DoClip(IList<PolyHoles3D> shapes)
        {
	        var polygonProjections = shapes.Select(p => new PolygonProjection(p.Poly.Exterior, p.Plane));
	        // Only each shape's outer boundary and plane reach ClipPoly, and ToList runs the
	        // clipping now rather than on each enumeration.
	        return polygonProjections.SelectMany(p => PolyHoles3D.ClipPoly(p, _clipAreas)).ToList();
        }
    }
}
