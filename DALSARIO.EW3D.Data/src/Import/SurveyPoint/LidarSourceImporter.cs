/*
 * Turns the points of every PointCloud and FastPointCloud entity in a drawing into Point3D values,
 * passing each through the optional transform in the options. As an iterator, it reads the drawing
 * only while the caller enumerates, and yields PointCloud points before FastPointCloud points.
 */
#region

using System.Collections.Generic;
using System.Linq;
using devDept.Eyeshot;
using devDept.Eyeshot.Control;
using devDept.Eyeshot.Entities;
using DALSARIO.Geometry;

#endregion

namespace DALSARIO.EW3D.Data.Import.SurveyPoint
{
    public class LidarSourceImporter
    {
        public IEnumerable<Point3D> Import(Design drawingDocument,
            LidarImportOptions options)
        {
            foreach(var item in
                    drawingDocument.Entities.OfType<PointCloud>())
            {
                var items = item.Vertices;
                for(int i = 0; i < items.Length; i++)
                {
                    var itemPoint = items[i];
                    var point = new Point3D(itemPoint.X, itemPoint.Y,
                                    itemPoint.Z);
                    // A null transform yields the point unchanged.
                    yield return options.TranformPoint?.Invoke(point) ?? point;
                }
            }

            foreach(var item in
                    drawingDocument.Entities.OfType<FastPointCloud>())
            {
                var items = item.PointArray;
                // PointArray holds consecutive X, Y, Z values, so index 6 starts the third point.
                for(int i = 0; i < items.Length; i += 3)
                {
                    var point = new Point3D(items[i], items[i+1],
                        items[i+ 2]);
                    yield return options.TranformPoint?.Invoke(point) ?? point;
                }
            }
        }
    }
}
