using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Operation
{
    /// <summary>
    /// Names the two surfaces an analysis compares: the base surface (the existing ground, a survey
    /// point group) and the comparison surface, which is either another group or "Platform" for the
    /// designed platforms.
    /// </summary>
    public class AnalysisSurfaceProvider : ObservableObject, IMESSerializable
    {
        /// <summary>
        /// The comparison surface that stands for the designed platforms.
        /// </summary>
        public const string PlatformSurface = "Platform";

        private readonly SurveyPointDatabase _surveyPoints;

        public AnalysisSurfaceProvider(SurveyPointDatabase surveyPoints)
        {
            _surveyPoints = surveyPoints;
            ComparisonSurface = PlatformSurface;
        }

        public string BaseSurface
        {
            get => Get<string>();
            set
            {
                if (Set(value))
                {
                    RaisePropertyChanged(nameof(ActiveBaseSurface));
                }
            }
        }

        public string ComparisonSurface
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// The base surface when it names a group of the database, otherwise the database's active
        /// group.
        /// </summary>
        public string ActiveBaseSurface =>
            BaseSurface != null && _surveyPoints.ContainsKey(BaseSurface) ? BaseSurface : _surveyPoints.ActiveGroupName;

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(BaseSurface ?? string.Empty);
            writer.Write(ComparisonSurface ?? string.Empty);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            var baseSurface = reader.ReadString();
            BaseSurface = baseSurface.Length == 0 ? null : baseSurface;
            ComparisonSurface = reader.ReadString();
        }
    }
}
