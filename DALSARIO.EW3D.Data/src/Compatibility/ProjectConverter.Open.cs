using System.IO;
using System.Linq;
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.Data.Parameters;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Compatibility
{
    /// <summary>
    /// Opens an older earthworks file (.ew3d) as a project of this module.
    /// </summary>
    public partial class ProjectConverter
    {
        /// <summary>
        /// The project takes a copy of the given parameters and, from the file, its boundaries,
        /// platforms, cut lines and survey points (all groups together, as one group).
        /// </summary>
        public Project Open(string file, EW3DParameters parameters)
        {
            var old = new Project(new DALSARIO.Parameters.Parameter());
            using (var reader = new BinaryReader(File.OpenRead(file)))
                old.Deserialize(reader);
            var content = ConvertToParameters(old);

            var result = new Project();
            result.Parameters.CopyFrom(parameters);
            result.Boundaries.AddRange(content.Input.Boundaries);
            result.Platforms.AddRange(content.PlatformDesign.Platforms);
            var cutLineConverter = new CutLineConverter();
            result.CutLinesHolder.CutLines.AddRange(content.Input.CutLines.Select(cutLineConverter.Convert).Where(c => c != null));
            if (content.Input.SurveyorPoints.Any())
            {
                var pointConverter = new SurveyPointConverter();
                result.SurveyPoints.Add("Survey Points", new SurveyPointCollection(content.Input.SurveyorPoints.Select(pointConverter.Convert)));
            }
            return result;
        }
    }
}
