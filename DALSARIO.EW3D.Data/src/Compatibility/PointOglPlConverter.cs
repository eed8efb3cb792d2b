/*
 * Converts old OGL/PL areas into the Volume types, keeping each area's mark and converting its
 * points one by one in their original order.
 */
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.Data.Volume;
using System.Collections.Generic;

namespace DALSARIO.EW3D.Data.Compatibility
{
    public class PointOglPlConverter
    {
        public PointOglplEx Convert(EWData.PointOglpl pointOglpl)
        {
            // Only X, Y, OglZ and PlZ are carried over. The fourth argument starts at 0, and the
            // list of mark/depth pairs starts empty.
            return new PointOglplEx(pointOglpl.X, pointOglpl.Y, pointOglpl.OglZ, 0, new List<(string Mark, double Depth)>(), pointOglpl.PlZ);
        }
    }

    public class AreaOglplConverter
    {
        public Volume.AreaOglpl Convert(EWData.AreaOglpl area)
        {
            var pointConverter = new PointOglPlConverter();
            // Each new area gets a fresh point list, and the converted points are appended to it
            // in source order.
            var newArea = new Volume.AreaOglpl()
            {
                AreaMark = area.AreaMark
            };
            foreach (var point in area.PointList)
            {
                newArea.PointList.Add(pointConverter.Convert(point));
            }
            return newArea;
        }

    }
}
