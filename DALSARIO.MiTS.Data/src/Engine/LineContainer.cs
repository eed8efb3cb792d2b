/*
 * Bundles a 2D line with a flag saying whether its ground levels are user-defined, plus a cut line
 * built once from the line's points. LineGroundLevels feeds these cut lines to the section
 * generator.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Geometry;
using DALSARIO.Networks.Data;

namespace DALSARIO.MiTS.Data.Engine
{
    using DALSARIO.MiTS.Common.Data;

    public class LineContainer<T> where T : IBareLine2D
    {
        public bool HasUserDefinedGL { get; }

        public T Engine { get; }

        public CutLine CutLine { get; }

        public LineContainer(T input, bool hasUserDefinedGL)
        {
            this.Engine = input;
            this.HasUserDefinedGL = hasUserDefinedGL;
            this.CutLine = new CutLine(input.Points);
        }
    }
}
