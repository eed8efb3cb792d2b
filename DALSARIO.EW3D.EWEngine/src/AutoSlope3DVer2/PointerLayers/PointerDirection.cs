/*
 * Models slope profiles as directed steps: PointerDirection is one step, a direction vector scaled
 * by Length, and PointersDirection holds a cycle of steps and doubles as its own endless cursor.
 * RayPointerDirection turns cut and fill ratios, limiting heights and drain settings into such a
 * cycle, choosing the slope angle first and then either a slope-and-berm pair or a four-step cycle
 * with two drain legs built by the legacy or the corrected drain builder.
 */
namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers
{
    using Geometry;
    using Algorithms;

    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 一个带长度的向量
    /// </summary>
    public class PointerDirection
    {
        public Point3D Direction { get; set; }
        /// <summary>
        /// 投影到XY平面上面的长度
        /// </summary>
        public Double Length { get; set; }
        public Object Tag { get; set; }

        public PointerDirection()
        {
        }

        public PointerDirection(Point3D direction, Double length)
        {
            this.Direction = direction;
            this.Length = length;
        }

        /// <summary>
        /// XY平面上面的长度
        /// </summary>
        public Double TwoDLength()
        {
            // Scales Length by the ratio of Direction's XY norm to its full norm: Direction (3, 0,
            // 4) with Length 10 gives 3/5 * 10 = 6. A zero Direction yields NaN.
            return (Math.Sqrt(Direction.X * Direction.X + Direction.Y * Direction.Y) / Math.Sqrt(Direction.X * Direction.X + Direction.Y * Direction.Y + Direction.Z * Direction.Z)) * Length;
        }

        public Point3D GetNextPoint(Point3D startPt)
        {
            // The step covers Length only when Direction has unit norm; a longer vector scales the
            // step with it.
            return startPt + (Direction * Length);
        }

        public static PointerDirection operator +(PointerDirection pt1)
        {
            // New object with the same Direction and Length; Tag is not carried over.
            return new PointerDirection(pt1.Direction, pt1.Length);
        }

        public static PointerDirection operator -(PointerDirection pt1)
        {
            // Flips all three components and keeps Length; Tag is not carried over, so negated
            // steps come back with a null Tag.
            return new PointerDirection(new Point3D(-pt1.Direction.X, -pt1.Direction.Y, -pt1.Direction.Z), pt1.Length);
        }

    }

    public static class RayPointerDirection
    {
        public static Double TanPhi(CutFillInfo cutFillInfo, double terrainPointZ, double platformPointZ)
        {
            // Cut when terrain lies above the platform, giving +1/CutRatio; otherwise, equal
            // heights included, fill with -1/FillRatio. A CutRatio of 1.5 gives about 0.667.
            int sign = terrainPointZ > platformPointZ ? 1 : -1;
            if (sign > 0)
            {
                return sign / cutFillInfo.CutRatio;
            }
            return sign / cutFillInfo.FillRatio;
        }

        /// <summary>
        /// 找到每一种方向上面的 边坡的 高度
        /// </summary>
        /// <returns></returns>
        private static Tuple<Double /*tanPhi*/, Double /*边坡的高度*/,
                             DALSARIO.EW3D.EWData.ISlopeDrain>
            GetTanPhiHeightInfo(CutFillInfo cutFillInfo, DALSARIO.EW3D.EWData.AutoSlopeLimitingInfo autoSlopeLimitingInfo, double terrainZ, double platformZ, DALSARIO.EW3D.EWData.Direction direction, double modifyingFactor)
        {
            Double height;
            DALSARIO.EW3D.EWData.ISlopeDrain slopeDrain;

            // Outward and boundary slopes take their sign from cut versus fill scaled by
            // modifyingFactor, and the sign of that product picks the cut or fill height and
            // drain.
            if (direction == DALSARIO.EW3D.EWData.Direction.Out || direction == DALSARIO.EW3D.EWData.Direction.Boundary)
            {
                var tanPhi = TanPhi(cutFillInfo, terrainZ, platformZ) * modifyingFactor;
                if (tanPhi > 0)
                {
                    height = autoSlopeLimitingInfo.CutMaxHeight;
                    slopeDrain = autoSlopeLimitingInfo.SlopeOutCutDrain;
                }
                else
                {
                    height = autoSlopeLimitingInfo.FillMaxHeight;
                    slopeDrain = autoSlopeLimitingInfo.SlopeOutFillDrain;
                }
                return Tuple.Create(tanPhi, height, slopeDrain);
            }
            else
            {
                // 向内束坡狠定义---掉錐角
                var sign = platformZ > terrainZ ? 1 : -1;
                // Inward slopes use the opposite sign test, positive when the platform is above
                // the terrain, with SlopeInRatio and no modifyingFactor.
                var tanPhi = sign * 1.0 / cutFillInfo.SlopeInRatio;
                height = autoSlopeLimitingInfo.SlopeInMaxHeight;
                slopeDrain = autoSlopeLimitingInfo.SlopeInDrain;
                return new Tuple<double, double, DALSARIO.EW3D.EWData.ISlopeDrain>(tanPhi, height, slopeDrain);
            }
        }

        public static PointersDirection GetPointersDirection(CutFillInfo cutFillInfo, DALSARIO.EW3D.EWData.AutoSlopeLimitingInfo autoSlopeLimitingInfo, PointD unitVector, Double platformZ, Double terrainZ, DALSARIO.EW3D.EWData.Direction direction, double modifyingFactor)
        {
            var heightInfo = GetTanPhiHeightInfo(cutFillInfo, autoSlopeLimitingInfo, terrainZ, platformZ, direction, modifyingFactor);
            var tanPhi = heightInfo.Item1;
            var height = heightInfo.Item2;
            var slopeDrain = heightInfo.Item3;
            var bermlen = autoSlopeLimitingInfo.BermLength;

            // Gives the slope a rise of tanPhi per unit of XY run: unitVector (1, 0) with tanPhi
            // 0.5 normalizes (1, 0, 0.5) by 1.118.
            var zNormal = unitVector.Norm() * tanPhi;
            var normal = new Point3D(unitVector.X, unitVector.Y, zNormal);
            var unit3DNormal = normal.Normalize();
            // Slope length whose vertical rise is height: height 8 and tanPhi 0.5 give 8 /
            // sin(atan 0.5) ≈ 17.89, which is 16 in XY and 8 in Z. A negative tanPhi makes this
            // negative, hence Math.Abs below.
            var edgeDis = height / Math.Sin(Math.Atan(tanPhi));

            var firstDirection = new PointerDirection(unit3DNormal, Math.Abs(edgeDis)) { Tag = DALSARIO.EW3D.EWData.SubPlatformType.Slope };
            // The berm runs along unitVector, its length divided by modifyingFactor.
            var secondDirection = new PointerDirection((Point3D)unitVector, bermlen / modifyingFactor) { Tag = DALSARIO.EW3D.EWData.SubPlatformType.Berm };
            if (slopeDrain is DALSARIO.EW3D.EWData.NoneDrain)
            {
                return new FlatBermSlopeDirection(firstDirection, secondDirection);
            }
            else
            {
                if (autoSlopeLimitingInfo.LegacyVDrainHandling)
                {
                    return LegacyVDrainHandling(unitVector, direction, tanPhi, unit3DNormal, firstDirection, secondDirection);
                }
                else
                {
                    // The cast throws InvalidCastException for a drain that is neither NoneDrain
                    // nor a VSlopeDrain.
                    return CorrectVDrainHandling(unitVector, (DALSARIO.EW3D.EWData.VSlopeDrain)slopeDrain, direction, tanPhi,
                        firstDirection, secondDirection, modifyingFactor);
                }
            }
        }

        private static PointersDirection CorrectVDrainHandling(PointD unitVector, DALSARIO.EW3D.EWData.VSlopeDrain slopeDrain, DALSARIO.EW3D.EWData.Direction direction, Double tanPhi, PointerDirection firstDirection, PointerDirection secondDirection, double modifyingFactor)
        {
            // Cut: the first drain leg descends by 1 per XYRatio1/modifyingFactor units of run and
            // the second climbs per XYRatio2; each leg's length is the hypotenuse of its XLength
            // over modifyingFactor and its YLength. With unitVector norm 1, XYRatio1 2 and
            // modifyingFactor 1, the first leg's Z before normalizing is -0.5.
            if (tanPhi > 0)
            {
                var zNormal1 = unitVector.Norm() / (slopeDrain.XYRatio1 / modifyingFactor);
                var normal1 = new Point3D(unitVector.X, unitVector.Y, -zNormal1);
                var unit3DNormal1 = normal1.Normalize();
                var zNormal2 = unitVector.Norm() / (slopeDrain.XYRatio2 / modifyingFactor);
                var normal2 = new Point3D(unitVector.X, unitVector.Y, zNormal2);
                var unit3DNormal2 = normal2.Normalize();
                var height1 = System.Math.Sqrt(System.Math.Pow(slopeDrain.XLength1 / modifyingFactor, 2d) + System.Math.Pow(slopeDrain.YLength1, 2d));
                var thirdDirection = new PointerDirection(unit3DNormal1, height1) { Tag = DALSARIO.EW3D.EWData.SubPlatformType.Berm };
                var height2 = System.Math.Sqrt(System.Math.Pow(slopeDrain.XLength2 / modifyingFactor, 2d) + System.Math.Pow(slopeDrain.YLength2, 2d));
                var fourthDirection = new PointerDirection(unit3DNormal2, height2) { Tag = DALSARIO.EW3D.EWData.SubPlatformType.Berm };
                return new BermSlopeDirection(firstDirection, secondDirection, thirdDirection, fourthDirection);
            }
            else
            {
                // Fill mirrors the signs: the first leg climbs and the second descends.
                var zNormal1 = unitVector.Norm() / (slopeDrain.XYRatio1 / modifyingFactor);
                var normal1 = new Point3D(unitVector.X, unitVector.Y, zNormal1);
                var unit3DNormal1 = normal1.Normalize();
                var zNormal2 = unitVector.Norm() / (slopeDrain.XYRatio2 / modifyingFactor);
                var normal2 = new Point3D(unitVector.X, unitVector.Y, -zNormal2);
                var unit3DNormal2 = normal2.Normalize();
                var height1 = System.Math.Sqrt(System.Math.Pow(slopeDrain.XLength1 / modifyingFactor, 2d) + System.Math.Pow(slopeDrain.YLength1, 2d));
                var thirdDirection = new PointerDirection(unit3DNormal1, height1) { Tag = DALSARIO.EW3D.EWData.SubPlatformType.Berm };
                var height2 = System.Math.Sqrt(System.Math.Pow(slopeDrain.XLength2 / modifyingFactor, 2d) + System.Math.Pow(slopeDrain.YLength2, 2d));
                var fourthDirection = new PointerDirection(unit3DNormal2, height2) { Tag = DALSARIO.EW3D.EWData.SubPlatformType.Berm };
                // In fill the order is slope, second drain leg, first drain leg, berm, so the berm
                // closes the cycle instead of following the slope.
                return new BermSlopeDirection(firstDirection, fourthDirection, thirdDirection, secondDirection);
            }
        }

        private static PointersDirection LegacyVDrainHandling(PointD unitVector, DALSARIO.EW3D.EWData.Direction direction, double tanPhi, Point3D unit3DNormal, PointerDirection firstDirection, PointerDirection secondDirection)
        {
            // Fixed drain depth shared by both legacy legs.
            var bermTop = 300;
            var unitVectorNorm = unitVector.Norm();
            // Z opposes the sign of the slope's Z with magnitude equal to unitVector's norm, a
            // 45-degree leg; its length √(2·300²) ≈ 424.26 covers 300 in XY and 300 in Z.
            var unitVertical = new Point3D(unitVector.X, unitVector.Y, -(Math.Sign(unit3DNormal.Z) * unitVectorNorm));
            var thirdDirection = new PointerDirection(unitVertical.Normalize(), Math.Sqrt(2 * bermTop * bermTop)) { Tag = DALSARIO.EW3D.EWData.SubPlatformType.Berm };
            // Runs along the slope direction for a vertical change of 300.
            var fourthDirection = new PointerDirection(unit3DNormal, Math.Abs(bermTop / Math.Sin(Math.Atan(tanPhi)))) { Tag = DALSARIO.EW3D.EWData.SubPlatformType.Berm };
            // Same cut and fill ordering as CorrectVDrainHandling.
            if (tanPhi > 0)
            {
                return new BermSlopeDirection(firstDirection, secondDirection, thirdDirection, fourthDirection);
            }
            else
            {
                return new BermSlopeDirection(firstDirection, fourthDirection, thirdDirection, secondDirection);
            }
        }
    }

    /// <summary>
    /// foreach enumerates Directions once through GetEnumerator, while Current, Previous and
    /// MoveNext walk the cycle endlessly by taking a counter modulo Count. MoveNext always returns
    /// true, so a loop driven by it needs its own stop condition.
    /// </summary>
    public abstract class PointersDirection : IEnumerable<PointerDirection>, IEnumerator<PointerDirection>
    {
        /// <summary>
        /// Directions[0] => 第一根箭头
        /// Direction[Directions.Count - 1] => 最后根箭头
        /// 可以理解一束坡: i+1 => 下, i => 上
        /// 造平台: i+1 => 外, i => 内
        /// </summary>
        public abstract List<PointerDirection> Directions { get; }

        /// <summary>
        /// Directions的反向
        /// </summary>
        public abstract List<PointerDirection> ReverseDirections { get; }

        public abstract PointersDirection Reverse();
        public abstract PointersDirection Copy();

        public IEnumerator<PointerDirection> GetEnumerator()
        {
            return this.Directions.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }

        public bool MoveNext()
        {
            this._currCount++;
            return true;
        }

        /// <summary>
        /// The counter lives on the instance, so every holder of this object shares one position;
        /// Reset returns it to the first direction.
        /// </summary>
        private int _currCount = 0;
        public void Reset()
        {
            this._currCount = 0;
        }

        public PointerDirection Previous
        {
            // Adds Count before subtracting one so position 0 maps to the last direction; with 4
            // directions and counter 5, Current is index 1 and Previous index 0.
            get { return this.Directions[(this.Directions.Count + this._currCount - 1) % this.Directions.Count]; }
        }

        public PointerDirection Current
        {
            get { return this.Directions[this._currCount % this.Directions.Count]; }
        }

        Object System.Collections.IEnumerator.Current
        {
            get { return Current; }
        }
    }

}
