/*
 * Traces a profile from a start point by stepping through a PointersDirection cycle until the
 * walked XY length reaches MaxXyLength.
 */
namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers
{
    using Geometry;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 一个阶段有多个子平台
    /// 但一个边坡可能只有2-3个子平台 (含坡顶点, 坡脚点)
    /// 即, 一个边坡中有多个平台
    /// </summary>
    class GenPtsAlongSlope
    {
        public PointersDirection PointersDirect { get; private set; }
        public double MaxXyLength { get; private set; }

        public GenPtsAlongSlope(PointersDirection pointersDirect, double maxXyLength)
        {
            MaxXyLength = maxXyLength;
            PointersDirect = pointersDirect;
        }

        private bool StopCriterion(double currXyLength) => currXyLength >= MaxXyLength;

        public List<Point3D> ComputePt(Point3D startPt) => ComputePt(startPt, StopCriterion);

        /// <summary>
        /// Resets the cursor held on PointersDirect, so each call restarts at the first direction
        /// and also moves the cursor for any other holder of that object. The last step can
        /// overshoot MaxXyLength; with MaxXyLength of 0 or less only the start point is returned.
        /// Each step is measured on its XY projection.
        /// </summary>
        private List<Point3D> ComputePt(Point3D startPt, Func<double, bool> canStopNow)
        {
            var result = new List<Point3D>();
            this.PointersDirect.Reset();
            var currPt = startPt;
            result.Add(currPt);
            double totalXyLength = 0;
            while (!canStopNow(totalXyLength))
            {
                var nextPt = this.PointersDirect.Current.GetNextPoint(currPt);
                result.Add(nextPt);
                this.PointersDirect.MoveNext();
                totalXyLength += new LineD((PointD)nextPt, (PointD)currPt).Length;
                currPt = nextPt;
            }
            return result;
        }
    }
}
