using DALSARIO.Geometry;
using System.Collections.Generic;

namespace DALSARIO.EW3D.EWEngine.Calc
{
    /// <summary>
    /// IZOnPlane interface
    /// </summary>
    public interface IZOnPlane
    {
        //get the platform surveyor point
        List<Point3D> SurveyorPoints { get; }
        //construct terrain
        void ConstructTerrain();
        //select 2D point and find the point with Z value
        double FindZ(PointD pt);
    }
}
