/*
 * Resolves a BasinType to the Basin that PondProject.Dry or PondProject.Wet returns.
 */
using DALSARIO.PondCAD.Engine;

namespace DALSARIO.PondCAD.Project
{
    public class Basin
    {
        public static Basin GetBasinType(BasinType type)
        {
            switch (type)
            {
                case BasinType.Dry:
                    return PondProject.Dry;
                case BasinType.Wet:
                    return PondProject.Wet;
                // Any value other than Dry or Wet yields null, so callers must check the result
                // before using it.
                default:
                    return null;
            }
        }

        public BasinType Type { get; set; }
    }
}
