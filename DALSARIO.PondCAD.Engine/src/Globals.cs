
/*
 * Holds gravitational acceleration in m/s² as a shared constant.
 */
namespace DALSARIO.PondCAD.Engine
{
    using DALSARIO.Utilities.Utils;

    public static class Globals
    {
        public static readonly double g = 9.81;
    }
}
