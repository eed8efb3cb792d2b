using DALSARIO.Parameters;
using DALSARIO.VectorDrawUtilities.Entity;
using DALSARIO.VectorDrawUtilities.WinForm;

namespace DALSARIO.OutputBase.Detailing
{
    public static class VDrawHatchPatternExtension
    {
        /// <summary>
        /// The drawing's hatch pattern named by a solid layer's pattern. Pattern names may hold
        /// '-', which an enum member cannot, so "__dash__" in the member name stands for it.
        /// </summary>
        public static VHatchPattern GetHatchPattern(this VDraw vDraw, SolidEnum.HatchPattern hatchPattern)
        {
            return new VHatchPattern(vDraw.Doc.HatchPatterns.FindName(hatchPattern.ToString().Replace("__dash__", "-")));
        }
    }
}
