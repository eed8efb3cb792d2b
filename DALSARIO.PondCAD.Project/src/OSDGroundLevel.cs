/*
 * Pairs an OSDType with an IPSDCalculator and an ISSRCalculator as plain settable properties that
 * nothing links together.
 */
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.OSD;

namespace DALSARIO.PondCAD.Project
{
    public class OSDGroundLevel
    {
        public OSDType Type { get; set; }

        public IPSDCalculator PSDCalc { get; set; }

        public ISSRCalculator SSRCalc { get; set; }
    }
}
