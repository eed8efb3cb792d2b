/*
 * Converts legacy vertical points to the new model, mapping chainage to X and elevation to Y.
 * Results are cached by mark, so each mark yields one shared point, and a later point with a mark
 * already seen returns the first one unchanged.
 */
using DALSARIO.RenviTra.Engine;
using DALSARIO.Road.Data.Entities.Vertical;

namespace DALSARIO.Road.Data.Compatibility
{

    public class VertPointConverter
    {
        private System.Collections.Generic.Dictionary<string, DALSARIO.Road.Data.Entities.Vertical.VerticalPoint> _cache2 =
            new System.Collections.Generic.Dictionary<string, DALSARIO.Road.Data.Entities.Vertical.VerticalPoint>();

        public DALSARIO.Road.Data.Entities.Vertical.VerticalPoint Convert(RenviTra.Engine.VerticalPoint old)
        {
            if (!_cache2.ContainsKey(old.Mark))
            {
                Entities.Vertical.VerticalPoint result = new Entities.Vertical.VerticalPoint()
                {
                    Mark = old.Mark,
                    X = old.Chainage,
                    Y = old.Elevation
                };
                _cache2.Add(old.Mark, result);
            }

            return _cache2[old.Mark];
        }
    }
}
