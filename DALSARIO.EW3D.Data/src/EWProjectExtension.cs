/*
 * Extension methods that build DEM paths from a project: a "DEM" folder under the project folder,
 * and inside it a file named after the project plus "w.tif" (project "Site" gives DEM/Sitew.tif).
 */
using System.IO;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.EW3D.Data
{
    public static class EWProjectExtension
    {
        public static string DEMDir(this IEW3DProject project)
        {
            return Path.Combine(project.ProjectFolder(), "DEM");
        }

        public static string DEMFileName(this IEW3DProject project)
        {
            return project.ProjectName();
        }

        public static string wTiffFile(this IEW3DProject project)
        {
            return Path.Combine(project.DEMDir(), project.ProjectName() + "w.tif");
        }
    }
}
