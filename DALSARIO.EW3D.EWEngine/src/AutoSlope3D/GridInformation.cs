/*
 * Stores a grid of Z values on a regular XY lattice and answers height and line-intersection
 * queries against it. The constructor fills the ZValues matrix from a flat list through
 * FillZValues. FindCurrCell maps any XY point to a node index, and FindZValues, IsAtGridEdge,
 * IsOutOfGrid and FindIntersectPoints all build on that index. GridXSize and GridYSize stay
 * settable after construction, and every lookup reads their current values.
 */
namespace DALSARIO.EW3D.EWEngine.AutoSlope3D
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using devDept.Geometry;
    using DALSARIO.Geometry;

    internal class GridInformation
    {
        public double GridXSize { get; set; }
        public double GridYSize { get; set; }
        public double[,] ZValues { get; private set; }
        public PointD LowestLeftestPoint { get; private set; }
        /// <summary>
        /// Spans from the lower-left node to the last node: a 3-by-2 node matrix with 10-unit cells
        /// gives a 20 by 10 rectangle.
        /// </summary>
        public RectangleD GridBoundary { get { return new RectangleD(this.LowestLeftestPoint, (this.ZValues.GetLength(0) - 1) * this.GridXSize, (this.ZValues.GetLength(1) - 1) * this.GridYSize); } }

        public GridInformation(double gridXSize, double gridYSize, int gridXSteps, int gridYSteps, List<double> zValues)
            : this(PointD.Empty, gridXSize, gridYSize, gridXSteps, gridYSteps, zValues)
        {
        }

        public GridInformation(PointD lowestLeftestPoint, double gridXSize, double gridYSize, int gridXSteps, int gridYSteps, List<double> zValues)
        {
            devDept.Geometry.UtilityEx.Unlock("YOUR-EYESHOT-LICENSE-KEY");
            this.LowestLeftestPoint = lowestLeftestPoint;
            this.GridXSize = gridXSize;
            this.GridYSize = gridYSize;
            // ZValues gets one more entry than the step count on each axis, so gridXSteps and
            // gridYSteps count cells, not nodes.
            this.ZValues = FillZValues(gridXSteps, gridYSteps, zValues);
        }

        public DALSARIO.Geometry.Point3D? FindIntersectPoints(DALSARIO.Geometry.Line3D l1)
        {
            return this.FindIntersectPoints(l1.StartPoint, l1.EndPoint);
        }

        private devDept.Geometry.Point3D GetPoint3D(int cellX, int cellY)
        {
            return this.GetPoint3D(new Point(cellX, cellY));
        }
        /// <summary>
        /// Returns the node's XY position with Z taken from FindZValues at that position, so the
        /// corners built below carry the grid's heights.
        /// </summary>
        private devDept.Geometry.Point3D GetPoint3D(Point currCell)
        {
            double xValue = this.LowestLeftestPoint.X + currCell.X * this.GridXSize;
            double yValue = this.LowestLeftestPoint.Y + currCell.Y * this.GridYSize;
            double zValue = this.FindZValues(xValue, yValue);
            return new devDept.Geometry.Point3D(xValue, yValue, zValue);
        }

        /// <summary>
        /// Returns the hit or null; only the two planes built from the single cell picked by the
        /// segment's midpoint are tested.
        /// </summary>
        public DALSARIO.Geometry.Point3D? FindIntersectPoints(DALSARIO.Geometry.Point3D pt1, DALSARIO.Geometry.Point3D pt2)
        {
            Segment3D segment3D = new Segment3D(pt1.X, pt1.Y, pt1.Z, pt2.X, pt2.Y, pt2.Z);
            // Cell indices come from rounding, so this is the nearest node; it is held below the
            // last node so the +1 neighbours below stay inside the grid.
            Point currCell = FindCurrCell((PointD)(pt1 + pt2) / 2);
            currCell = new Point(Math.Min(currCell.X, this.ZValues.GetLength(0) - 2), Math.Min(currCell.Y, this.ZValues.GetLength(1) - 2));

            // Corners of the cell: p0 lower-left, p1 one step in X, pLeftTop one step in Y, p3 the
            // diagonal node.
            devDept.Geometry.Point3D p0 = this.GetPoint3D(currCell);
            devDept.Geometry.Point3D p1 = this.GetPoint3D(currCell.X + 1, currCell.Y); // 右点
            devDept.Geometry.Point3D pLeftTop = this.GetPoint3D(currCell.X, currCell.Y + 1); // 上点
            devDept.Geometry.Point3D p3 = this.GetPoint3D(currCell.X + 1, currCell.Y + 1); // 右上点

            devDept.Geometry.Point3D intersectPoint;
            // The cell is split along its p0–p3 diagonal into two triangles; plane1 passes through
            // the lower-right one.
            Plane plane1 = new Plane(p0, p1, p3);
            // An endpoint whose distance to plane1 rounds to 0.00 at two decimals is returned as
            // the hit itself, before the general intersection; the same test is not made for
            // plane2.
            if (System.Math.Round(plane1.DistanceTo(segment3D.P0), 2) == 0)
            {
                return new DALSARIO.Geometry.Point3D(segment3D.P0.X, segment3D.P0.Y, segment3D.P0.Z);
            }
            if (System.Math.Round(plane1.DistanceTo(segment3D.P1), 2) == 0)
            {
                return new DALSARIO.Geometry.Point3D(segment3D.P1.X, segment3D.P1.Y, segment3D.P1.Z);
            }
            if (segment3D.IntersectWith(plane1, out intersectPoint))
            {
                return new DALSARIO.Geometry.Point3D(intersectPoint.X, intersectPoint.Y, intersectPoint.Z);
            }

            // Tried only when the segment misses plane1; plane2 passes through the upper-left
            // triangle p0, pLeftTop, p3.
            Plane plane2 = new Plane(p0, pLeftTop, p3);
            if (segment3D.IntersectWith(plane2, out intersectPoint))
            {
                return new DALSARIO.Geometry.Point3D(intersectPoint.X, intersectPoint.Y, intersectPoint.Z);
            }
            return null;
        }

        /// <summary>
        /// Lays the flat list into a (gridXSteps+1) by (gridYSteps+1) matrix with X varying
        /// fastest: for 2 by 1 steps the array is 3 by 2, six values are needed, and list index 4
        /// lands at [1, 1]. Any other count throws before anything is written.
        /// </summary>
        internal static double[,] FillZValues(int gridXSteps, int gridYSteps, List<double> zValues)
        {
            double[,] result = new double[gridXSteps + 1, gridYSteps + 1];
            // 当Mtrix维度不同时报错...
            if (result.GetLength(0) * result.GetLength(1) != zValues.Count)
            {
                throw new Exception("Matrix dimension not agree");
            }
            for (int i = 0; i < zValues.Count; i++)
            {
                int lengthIndex = i % result.GetLength(0);
                int widthIndex = i / result.GetLength(0);
                result[lengthIndex, widthIndex] = zValues[i];
            }
            return result;
        }

        public DALSARIO.Geometry.Point3D InterpolatePoint(PointD pt)
        {
            var currZ = FindZValues(pt);
            return new DALSARIO.Geometry.Point3D(pt.X, pt.Y, currZ);
        }


        public Point FindCurrCell(PointD pt)
        {
            return FindCurrCell(pt.X, pt.Y);
        }

        public Boolean IsAtGridEdge(PointD pt)
        {
            return IsAtGridEdge(pt.X, pt.Y);
        }

        /// <summary>
        /// True when the node index equals the first or last index on either axis; an index past
        /// the grid on both axes returns false here.
        /// </summary>
        public Boolean IsAtGridEdge(Double xValue, Double yValue)
        {
            Point currCell = FindCurrCell(xValue, yValue);
            if (currCell.X == this.ZValues.GetLength(0) - 1 || currCell.Y == this.ZValues.GetLength(1) - 1)
            {
                return true;
            }
            if (currCell.X == 0 || currCell.Y == 0)
            {
                return true;
            }
            return false;
        }

        public Boolean IsOutOfGrid(PointD pt)
        {
            return IsOutOfGrid(pt.X, pt.Y);
        }

        /// <summary>
        /// True when the node index falls outside 0 to length-1 on either axis; since FindCurrCell
        /// truncates toward zero, a point a fraction of a cell left of or below the origin still
        /// maps to index 0 and counts as inside.
        /// </summary>
        public Boolean IsOutOfGrid(Double xValue, Double yValue)
        {
            Point currCell = FindCurrCell(xValue, yValue);
            if (currCell.X >= this.ZValues.GetLength(0) || currCell.Y >= this.ZValues.GetLength(1))
            {
                return true;
            }
            if (currCell.X < 0 || currCell.Y < 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rounds the quotient to DecimalPlaceLookup.RoundNumber fractional digits, then the int
        /// cast truncates toward zero, so a point inside a cell maps to its lower-left node and a
        /// quotient within rounding tolerance of the next integer snaps to it. With origin (0,0)
        /// and 10-unit cells, (34, 47) gives (3, 4).
        /// </summary>
        public Point FindCurrCell(Double xValue, Double yValue)
        {
            int cellX = (int)Math.Round((xValue - this.LowestLeftestPoint.X) / this.GridXSize, DecimalPlaceLookup.RoundNumber);
            int cellY = (int)Math.Round((yValue - this.LowestLeftestPoint.Y) / this.GridYSize, DecimalPlaceLookup.RoundNumber);
            return new Point(cellX, cellY);
        }

        public Double FindZValues(PointD pt)
        {
            return FindZValues(pt.X, pt.Y);
        }

        /// <summary>
        /// Bilinear interpolation in the cell whose lower-left node is FindCurrCell's index: each
        /// row is interpolated in X, then the rows are blended in Y. With 10-unit cells and
        /// Z[0,0]=0, Z[1,0]=10, Z[0,1]=20, Z[1,1]=30, the point (3, 4) gives row 0 = 7*0/10 +
        /// 3*10/10 = 3, row 1 = 7*20/10 + 3*30/10 = 23, result 6*3/10 + 4*23/10 = 11.
        /// </summary>
        public Double FindZValues(Double xValue, Double yValue)
        {
            Point currCell = this.FindCurrCell(xValue, yValue);
            int currCellX = currCell.X;
            int currCellY = currCell.Y;
            try
            {
                double currPointX = currCellX * this.GridXSize + this.LowestLeftestPoint.X;
                double currPointY = currCellY * this.GridYSize + this.LowestLeftestPoint.Y;

                int currCellXPlus1 = currCellX + 1;
                int currCellYPlus1 = currCellY + 1;
                double currPointXplus1 = currCellXPlus1 * this.GridXSize + this.LowestLeftestPoint.X;
                double currPointYplus1 = currCellYPlus1 * this.GridYSize + this.LowestLeftestPoint.Y;

                double disWithWeight_RightDown = 0, disWithWeight_LeftUp = 0, disWithWeight_RightUp = 0;
                // The branches zero only terms whose final contribution is zero, so a point
                // exactly on a node's row or column never reads the neighbour index across it; at
                // a node the result is that node's own Z.
                if (xValue == currPointX && yValue == currPointY)
                {
                    disWithWeight_RightUp = 0;
                    disWithWeight_LeftUp = 0;
                    disWithWeight_RightDown = 0;
                }
                else if (yValue == currPointY)
                {
                    disWithWeight_LeftUp = 0;
                    disWithWeight_RightUp = 0;
                    disWithWeight_RightDown = (xValue - currPointX) * this.ZValues[currCellXPlus1, currCellY] / (currPointXplus1 - currPointX);
                }
                else if (xValue == currPointX)
                {
                    disWithWeight_RightDown = 0;
                    disWithWeight_RightUp = 0;
                    disWithWeight_LeftUp = (currPointXplus1 - xValue) * this.ZValues[currCellX, currCellYPlus1] / (currPointXplus1 - currPointX);
                }
                else
                {
                    disWithWeight_LeftUp = (currPointXplus1 - xValue) * this.ZValues[currCellX, currCellYPlus1] / (currPointXplus1 - currPointX);
                    disWithWeight_RightDown = (xValue - currPointX) * this.ZValues[currCellXPlus1, currCellY] / (currPointXplus1 - currPointX);
                    disWithWeight_RightUp = (xValue - currPointX) * this.ZValues[currCellXPlus1, currCellYPlus1] / (currPointXplus1 - currPointX);
                }
                // The lower-left node term is read in every case, so an index outside ZValues
                // throws here.
                double disWithWeight1 = ((currPointXplus1 - xValue) * this.ZValues[currCellX, currCellY] / (currPointXplus1 - currPointX)) + disWithWeight_RightDown;
                double disWithWeight2 = disWithWeight_LeftUp + disWithWeight_RightUp;
                double result = ((currPointYplus1 - yValue) * disWithWeight1 / (currPointYplus1 - currPointY)) + ((yValue - currPointY) * disWithWeight2 / (currPointYplus1 - currPointY));
                return result;
            }
            catch (Exception)
            {
                // Any exception, such as an index outside ZValues for a point off the grid, is
                // passed on unchanged.
                throw;
            }
        }


    }
}
