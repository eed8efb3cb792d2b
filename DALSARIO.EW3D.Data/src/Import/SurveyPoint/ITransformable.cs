/*
 * Internal contract for translating by per-axis offsets and scaling by per-axis factors.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.Data.Import.SurveyPoint
{
    internal interface ITransformable
    {
        void Translate(double dx, double dy, double dz);

        void Scale(double xScale, double yScale, double zScale);
    }
}
