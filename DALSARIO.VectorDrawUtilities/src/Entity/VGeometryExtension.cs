/*
 * Provides extension helpers that find a block entity inside an insert by its handle and compute
 * the combined bounds of a list of wrapped geometries. The list overload calls the single-handle
 * lookup for each handle in turn. The bounds helper can optionally skip geometries that are not
 * visible.
 */
using DALSARIO.Geometry;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    public static class VGeometryExtension
    {
        /// <summary>
        /// 以handles取得Entity
        /// </summary>
        /// <param name="vdInsert"></param>
        /// <param name="handles"></param>
        /// <returns></returns>
        public static vdPrimary GetEntityFromHandle(this vdInsert vdInsert, List<vdHandle> handles)
        {
            // Select is lazy, so FirstOrDefault stops searching at the first handle that finds an
            // entity. The result is null when the list is empty or no handle matches.
            return handles.Select(vdHandle => vdInsert.GetEntityFromHandle(vdHandle))
                      .FirstOrDefault(primaries => primaries != null);
        }

        /// <summary>
        /// 以handle取得Entrity
        /// </summary>
        /// <param name="vdInsert"></param>
        /// <param name="handle"></param>
        /// <returns></returns>
        public static vdPrimary GetEntityFromHandle(this vdInsert vdInsert, vdHandle handle)
        {
            VectorDraw.Professional.vdCollections.vdEntities ents = vdInsert.Block.Entities;
            vdPrimary findEntity = null;
            // Scans the whole block without breaking out, so if several entities share the handle
            // the last one wins. The result is null when none match.
            for (int i = 0; i < ents.Count; i++)
            {
                if (ents[i].Handle == handle)
                {
                    findEntity = ents[i];
                }
            }
            return findEntity;
        }

        /// <summary>
        /// 取得圖元列表包絡範圍
        /// </summary>
        /// <remarks>還不確定精準度</remarks>
        /// <param name="geometrys"></param>
        /// <param name="onlyVisible"></param>
        /// <returns></returns>
        public static RectangleD GetRectBound(this List<VGeometry> geometrys, bool onlyVisible = false)
        {
            // The query is lazy, so each Min and Max below enumerates it again and reads every
            // bounding box again.
            var query = (onlyVisible == false) ? geometrys : geometrys.Where(g => g.IsVisible);
            // Returns early on an empty list because Min on an empty sequence would throw
            // InvalidOperationException.
            if (!query.Any())
                return RectangleD.Empty;
            double minX = query.Min(vGeo => vGeo.BoundingBox.Left);
            double minY = query.Min(vGeo => vGeo.BoundingBox.Bottom);
            double maxX = query.Max(vGeo => vGeo.BoundingBox.Right);
            double maxY = query.Max(vGeo => vGeo.BoundingBox.Top);
            // Builds the rectangle as x, y, width and height. For example, boxes (0,0)-(2,1) and
            // (1,-1)-(5,3) give (0,-1,5,4).
            return new RectangleD(minX, minY, maxX - minX, maxY - minY);
        }
    }
}
