/*
 * An Eyeshot point cloud that records which of its points fall inside a selection region and can
 * find the point under a screen position. PointArray stores coordinates flat as x, y, z triples,
 * so array index i belongs to point i / 3; for example, i = 6 is point 2. The selection overrides
 * fill WindowSelectedPointIndex through IsSelectedFunc, which needs Environment to be set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using DALSARIO.MiTS.Common.Data.Verification;
using devDept.Eyeshot.Control;
using devDept.Eyeshot.Entities;
using devDept.Geometry;

using Point = System.Drawing.Point;
using Utility = devDept.Geometry.Utility;

namespace DALSARIO.MiTS.Common.UI.SF.ThreeDView;
public class EntityFastPointCloud : FastPointCloud
{
    private const double PtBoxSize = 300;

    public IEntityDisplay Display { get; }

    public EntityFastPointCloud(float[] pointArray, float ptSize, IEntityDisplay display) : base(pointArray, ptSize)
    {
        Display = display;
        WindowSelectedPointIndex = new List<int>();
    }

    public Workspace? Environment { get; set; }

    public List<int> WindowSelectedPointIndex { get; }

    /// <summary>
    /// Clears the previous selection first, so the list holds only the latest test, and it stays
    /// empty when Environment is null.
    /// </summary>
    private bool IsSelectedFunc(Func<int, bool> selectFunc)
    {
        WindowSelectedPointIndex.Clear();
        if (Environment is null)
        {
            return false;
        }

        for (int i = 0; i < PointArray.Length; i += 3)
        {
            if (selectFunc.Invoke(i))
            {
                WindowSelectedPointIndex.Add(i / 3);
            }
        }

        return WindowSelectedPointIndex.Count != 0;
    }

    protected override bool IsCrossing(devDept.Eyeshot.FrustumParams data)
    {
        bool result = IsSelectedFunc(j =>
                                     {
                                       Point3D pt = new Point3D(PointArray[j], PointArray[j + 1], PointArray[j + 2]);
                                       return devDept.Eyeshot.Camera.IsInFrustum(pt, data.Frustum);
                                     });
        return false;
    }

    protected override bool IsCrossingScreenPolygon(devDept.Eyeshot.ScreenPolygonParams data)
    {   
        // The cheap bounding-box check runs before PointInPolygon. The strict comparisons exclude
        // points that lie exactly on the box edge.
        var result =IsSelectedFunc(j =>
                     {
                         var worldPT = Environment!.WorldToScreen(PointArray[j], PointArray[j + 1], PointArray[j + 2]);
                         return worldPT.X > data.Min.X &&
                                worldPT.X < data.Max.X &&
                                worldPT.Y > data.Min.Y &&
                                worldPT.Y < data.Max.Y &&
                                Utility.PointInPolygon(worldPT, data.ScreenPolygon);
                     });
        return false;
    }

    /// <summary>
    /// Returns the number of the first point, in array order, that lies inside a box around the
    /// unprojected screen point. Returns -1 when no point is inside or the screen point has no
    /// world position. The box reaches PtBoxSize in X and Y and the cloud's BoxSize.Z in Z: for a
    /// world point (1000, 500, 0), X runs from 700 to 1300 and Y from 200 to 800.
    /// </summary>
    public int GetPtInFastPointClouds(Model? model, Point screenPoint)
    {
        var worldPT = model.ScreenToWorld(screenPoint);
        if (worldPT == null) return -1;

        var z=BoxSize.Z;

        for (int i = 0; i < PointArray.Length; i += 3)
        {
            var pt = new Point3D(PointArray[i], PointArray[i + 1], PointArray[i + 2]);

            var lowPT = worldPT-new Point3D(PtBoxSize,PtBoxSize,z);
            var highPT = worldPT + new Point3D(PtBoxSize, PtBoxSize, z);

            bool result = Utility.PointInRect(pt, lowPT, highPT);

            if (result)
            {
                return i / 3;
            }
        }

        return -1;
    }
}
