/*
 * Creates, finds and lists Civil 3D surfaces in the drawing, running each operation through the
 * base class's Write or Read transaction wrapper. The TIN methods return the surface obtained
 * inside that wrapper.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Extensions;
using Surface = Autodesk.Civil.DatabaseServices.Surface;

namespace DALSARIO.Civil3DIntegrator
{
    public class SurfaceCreator : ACADTransaction
    {
        public SurfaceCreator(Database database, CivilDocument civilDocument) : base(database, civilDocument)
        {
        }

        /// <summary>
        /// Always adds a new surface, even when one with the same name exists, whereas
        /// GetOrCreateTinSurface reuses a match.
        /// </summary>
        public TinSurface CreateTinSurface(string surfaceName)
        {
            return Write(ts =>
            {
                var result = TinSurface.Create(ACADDatabase, surfaceName);
                return ts.GetObject<TinSurface>(result, OpenMode.ForWrite);
            });
        }

        public TinSurface GetOrCreateTinSurface(string surfaceName)
        {
            return Write(ts =>
            {
                // Surfaces that are not TIN surfaces cast to null and are skipped. Names are
                // compared by exact, case-sensitive string equality, the first match wins, and a
                // surface found this way stays opened for read only.
                var existingSurface = CivilDoc.GetSurfaceIds()
                    .OfType<ObjectId>()
                    .Select(id => ts.GetObject(id, OpenMode.ForRead) as TinSurface)
                    .FirstOrDefault(sf => sf != null && Equals(surfaceName, sf.Name));

                if (existingSurface == null)
                {
                    var result = TinSurface.Create(ACADDatabase, surfaceName);
                    existingSurface = ts.GetObject<TinSurface>(result, OpenMode.ForWrite);
                }

                return existingSurface;      
            });
        }

        /// <summary>
        /// Lists surfaces of every type, not just TIN, each opened for read.
        /// </summary>
        public List<EntityC3DInfo> FindAllSurfaces()
        {
            return Read(ts =>
            {
                var matchingSurfaces = new List<EntityC3DInfo>();

                foreach (ObjectId surfaceId in CivilDoc.GetSurfaceIds())
                {
                    var surface = ts.GetObject<Surface>(surfaceId, OpenMode.ForRead);
                    matchingSurfaces.Add(surface.ToEntityInfo());
                }

                return matchingSurfaces;
            });
        }
    }
}
