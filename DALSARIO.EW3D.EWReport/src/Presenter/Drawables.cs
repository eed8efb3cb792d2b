/*
 * Short string keys that name drawable items: cut lines, tracing, retaining walls, the cut/fill
 * grid, the mesh, and multi-chrome display.
 */
namespace DALSARIO.EW3D.EWReport.Presenter
{
    public static class Drawables
    {
        public const string CutLines = "CL";
        public const string Tracing = "T";
        public const string RetainingWalls = "RW";
        public const string CutFillGrid = "CFG";
        public const string Mesh = "M";
        public const string ShowMultiChrome = "ShowMultiChrome";
    }
}
