/*
 * Minimal 2D line: its sequence of points and its length.
 */
using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.Networks.Data
{
    public interface IBareLine2D
    {
        IEnumerable<PointD> Points { get; }

        double Length { get; }
    }
}
