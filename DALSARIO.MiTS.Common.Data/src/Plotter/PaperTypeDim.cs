/*
 * Maps a paper type to its size in millimeters, with the longer side in X, for the two supported
 * types.
 */
using DALSARIO.Geometry;

namespace DALSARIO.MiTS.Common.Data.Plotter;

public static class PaperTypeDim
{
        /// <summary>
        /// Any other PaperType throws NotImplementedException.
        /// </summary>
        public static PointD SizeMM(this PaperType paperType) => paperType switch
        {
                PaperType.A1 => new PointD(841, 594), // https://www.papersizes.org/a-paper-sizes-mm.htm
                PaperType.A3 => new PointD(420, 297), // https://www.papersizes.org/a-paper-sizes-mm.htm
                _ => throw new NotImplementedException()
        };
}
