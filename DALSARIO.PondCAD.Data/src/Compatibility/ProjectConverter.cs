using System.Linq;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Project;

namespace DALSARIO.PondCAD.Data.Compatibility
{
    /// <summary>
    /// Opens an older pond file (.pcad, the XML that PondProject saves) as a project of this module.
    /// </summary>
    public class ProjectConverter
    {
        /// <summary>
        /// The project takes a copy of the given parameters; each module of the old file becomes a
        /// submodule, and the one the file had selected becomes the current module.
        /// </summary>
        public Project Open(string file, Parameters.Parameters parameters)
        {
            var result = new Project();
            result.Parameters.CopyFrom(parameters);
            var old = new PondProject(result.Parameters.PondCADIDF, result.Parameters.PondCADSedBasin, result.Parameters.PondCADOSD);
            old.Load(file);

            var modules = new object[]
            {
                old.IDFProject, old.IDFProject_MSMA2, old.OSDProject, old.OSDProject_MSMA2, old.OSDProject_MSMA2_SimplifiedMethod,
                old.DetPondProject, old.DetPondProject_MSMA2_TimeArea, old.DetPondProject_MSMA2_Rational,
                old.SedBasinProject, old.SedBasinProject_MSMA2, old.RWHProject, old.RWHProject_MSMA2, old.RWHProject_MSMA2_WaterBalance
            };
            foreach (var module in modules.OfType<IPMProject>())
                result.SubModules.Add(module);
            result.CurrentModule = result.SubModules.FirstOrDefault(m => DetFacilityResolver.Resolve(m) == old.CurrentSelectedItem);
            return result;
        }
    }
}
