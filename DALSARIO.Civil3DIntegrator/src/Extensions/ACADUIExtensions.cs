/*
 * Gives Editor a ZoomExtents call that ignores the editor. It calls ZoomExtents on the AutoCAD
 * application object through dynamic late binding.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;

namespace DALSARIO.Civil3DIntegrator.Extensions
{
    public static class ACADUIExtensions
    {
        public static void ZoomExtents(this Editor ed)
        {
            dynamic obj = Application.AcadApplication;
            obj.ZoomExtents();
        }
    }
}
