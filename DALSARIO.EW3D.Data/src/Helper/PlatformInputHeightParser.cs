/*
 * Declares a parser type whose only member is an empty parameterless constructor.
 */
using DALSARIO.MiTS.Common.Data.Import;
using DALSARIO.Geometry;
using VectorDraw.Professional.vdFigures;
using DALSARIO.Library.Mvvm;
using DALSARIO.EW3D.Data.Entities;

namespace DALSARIO.EW3D.Data.Helper
{
    public class PlatformInputHeightParser
    {
        public PlatformInputHeightParser()
        {
        }
    }
}
