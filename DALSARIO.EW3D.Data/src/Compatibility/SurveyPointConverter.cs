using DALSARIO.EW3D.Data.Entities;

namespace DALSARIO.EW3D.Data.Compatibility
{
    /// <summary>
    /// Maps a surveyor point to a survey point by copying its X, Y and Z coordinates.
    /// </summary>
    internal class SurveyPointConverter
    {
        /// <summary>
        /// Converts the specified surveyor point.
        /// </summary>
        /// <param name="surveyorPoint">The surveyor point.</param>
        /// <returns></returns>
        public SurveyPoint Convert(SurveyorPoint surveyorPoint)
        {
            return new SurveyPoint(surveyorPoint.X, surveyorPoint.Y, surveyorPoint.Z);
        }
    }
}
