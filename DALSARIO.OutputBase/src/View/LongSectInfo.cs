/*
 * Lays out geometries in stacked rows. GeometriesByRow collects geometries under row numbers and
 * works out a Y offset for each row: row 0 sits at a datum, and each later row sits below the one
 * before by its own tallest top, or by minHeight if that is larger. Process then shifts every row
 * except row 0 by its offset. DisplayParams holds number formatting, the detail intervals and a
 * block prefix.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.NodeBranchCompute;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.VectorDrawUtilities.Entity;
using Syncfusion.Windows.Forms.Tools;
using VectorDraw.Geometry;

namespace DALSARIO.OutputBase.View
{
    public static class LongSectInfo
    {
        public static string XPropKey => "Branch group";
    }

    public class GeometriesByRow
    {
        /// <summary>
        /// Keys always run contiguously from 0 to the highest row used, because PadTo fills any
        /// gaps with empty lists.
        /// </summary>
        readonly Dictionary<int, List<VGeometry>> _dict = new Dictionary<int, List<VGeometry>>();
        /// <summary>
        /// Cached offsets, with _heights[k] holding the offset of row k. Entry 0 is the datum;
        /// later entries are only appended and never recomputed.
        /// </summary>
        readonly List<double> _heights = new List<double>();

        public void Add(int i, VGeometry geom)
        {
            PadTo(i);
            _dict[i].Add(geom);
        }

        private void PadTo(int index)
        {
            // Starts after the current highest key, or at 0 when the dictionary is empty, so an
            // index that already exists adds nothing.
            for (var i = _dict.Any() ? _dict.Keys.Max() + 1 : 0; i <= index; ++i)
            {
                _dict.Add(i, new List<VGeometry>());
            }
        }

        public double GetY(int limit, double datum, double minHeight)
        {
            // datum is read only on the first call; later calls keep that first datum.
            if (!_heights.Any())
            {
                _heights.Add(datum);
            }

            if (_heights.Count <= limit)
            {
                PadTo(limit);

                double maxH = _heights.Last();

                // Only rows without a cached offset are computed, and each takes the previous
                // offset minus the larger of minHeight and its tallest Top. Example: datum 0,
                // minHeight 10, row 1 top 25, row 2 empty gives offsets 0, -25, -35. Geometries
                // added to a row after its offset is cached don't change that offset.
                foreach (var kv in _dict.OrderBy(i => i.Key).Where(i => i.Key >= _heights.Count && i.Key <= limit))
                {
                    double h = minHeight;
                    foreach (var geom in kv.Value)
                    {
                        h = Math.Max(h, geom.BoundingBox.Top);
                    }
                    maxH -= h;
                    _heights.Add(maxH);
                }
            }
            return _heights[limit];
        }

        public IEnumerable<VGeometry> Process(double datum, double minHeight)
        {
            // Row 0 is not moved. This method is an iterator, so the moves happen only when the
            // result is enumerated, and enumerating it twice moves the geometries twice.
            foreach (var kv in _dict.OrderBy(i => i.Key).Where(i => i.Key > 0))
            {
                double Y = GetY(kv.Key, datum, minHeight);
                foreach (var geom in kv.Value)
                {
                    geom.Move(new PointD(0, Y));
                }
            }

            foreach (var geom in _dict.SelectMany(d => d.Value))
            {
                yield return geom;
            }
        }
    }


    public class DisplayParams
    {
        /// <summary>
        /// The detail intervals are stored multiplied by 1000, so 0.5 becomes 500. NDecimals and
        /// BlockPrefix are kept as given.
        /// </summary>
        public DisplayParams(int nDecimals, double yDetailInterval, double xDetailInterval, string blockPrefix)
        {
            BlockPrefix = blockPrefix;
            NDecimals = nDecimals;
            YDetailInterval = yDetailInterval * 1000;
            XDetailInterval = xDetailInterval * 1000;
        }
        public int NDecimals { get; }
        public double YDetailInterval { get; }
        public double XDetailInterval { get; }
        public string BlockPrefix { get; }
    }
}
