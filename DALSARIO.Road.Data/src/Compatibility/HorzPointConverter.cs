/*
 * Converts alignment points between the new model's X/Y and the engine's E/N, with X mapped to E
 * and Y to N. Each direction keeps its own cache, the forward one keyed by point object and the
 * backward one by mark. Repeated calls therefore return one shared object per point.
 */
using System;
using System.Collections.Generic;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Road.Data.Entities.Horizontal;

namespace DALSARIO.Road.Data.Compatibility
{
    public class HorzPointConverter
    {
        private Dictionary<Entities.Horizontal.HorizontalPoint, RenviTra.Engine.IPPoint> _cache =
            new Dictionary<HorizontalPoint, IPPoint>();

        private Dictionary<string, Entities.Horizontal.HorizontalPoint> _cache2 =
            new Dictionary<string, HorizontalPoint>();

        public RenviTra.Engine.IPPoint Convert(Entities.Horizontal.HorizontalPoint point)
        {
            if (!_cache.ContainsKey(point))
            {
                RenviTra.Engine.IPPoint result = new RenviTra.Engine.IPPoint();
                result.E = point.X;
                result.N = point.Y;
                result.Mark = point.Mark;
                _cache.Add(point, result);
            }

            return _cache[point];
        }

        /// <summary>
        /// A second engine point whose mark was already seen returns the first result and ignores
        /// its own coordinates. For example, two points both marked IP1 at different positions
        /// become one point.
        /// </summary>
        public DALSARIO.Road.Data.Entities.Horizontal.HorizontalPoint Convert(RenviTra.Engine.IPPoint old)
        {
            if (!_cache2.ContainsKey(old.Mark)) 
            {
                Entities.Horizontal.HorizontalPoint result = new HorizontalPoint()
                {
                    Mark = old.Mark,
                    X = old.E,
                    Y = old.N
                };
                _cache2.Add(old.Mark, 
                result);
            }

            return _cache2[old.Mark];
        }
    }
}
