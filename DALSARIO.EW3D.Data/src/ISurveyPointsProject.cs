/*
 * Project that exposes its survey point database alongside the currently active survey point
 * group.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.EW3D.Data
{
    public interface ISurveyPointsProject: IProject
    {
        SurveyPointDatabase SurveyPoints { get; }

        SurveyPointCollection ActiveSurveyPointGroup { get; }
    }
}
