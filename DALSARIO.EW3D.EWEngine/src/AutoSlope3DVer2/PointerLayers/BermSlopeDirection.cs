/*
 * Two fixed cycles of pointer directions for slope profiles: a four-step cycle with slope, berm
 * and two drain legs, and a two-step slope and berm cycle. Each Directions call builds a new list,
 * and Copy and Reverse return new instances over the same or negated PointerDirection objects.
 */
namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers
{
    using System.Collections.Generic;

    public class BermSlopeDirection : PointersDirection
    {
        public PointerDirection FirstDirection { get; set; }
        public PointerDirection SecondDirection { get; set; }
        public PointerDirection ThirdDirection { get; set; }
        public PointerDirection FourthDirection { get; set; }

        public BermSlopeDirection(PointerDirection firstDirection, PointerDirection secondDirection,
            PointerDirection thirdDirection, PointerDirection fourthDirection)
        {
            FirstDirection = firstDirection;
            SecondDirection = secondDirection;
            ThirdDirection = thirdDirection;
            FourthDirection = fourthDirection;
        }

        public override List<PointerDirection> Directions
        {
            get
            {
                return new List<PointerDirection> { FirstDirection, SecondDirection, ThirdDirection, FourthDirection };
            }
        }

        public override List<PointerDirection> ReverseDirections
        {
            get
            {
                // The cycle read backwards starting from the first step (1, 4, 3, 2), each step
                // negated; Reverse() builds the same order.
                return new List<PointerDirection> { -FirstDirection, -FourthDirection, -ThirdDirection, -SecondDirection };
            }
        }

        public override PointersDirection Copy()
        {
            // Shares the four PointerDirection objects with this instance, so changing a Length or
            // Tag through either is seen by both.
            return new BermSlopeDirection(FirstDirection, SecondDirection, ThirdDirection, FourthDirection);
        }

        public override PointersDirection Reverse()
        {
            return new BermSlopeDirection(-FirstDirection, -FourthDirection, -ThirdDirection, -SecondDirection);
        }
    }

    /// <summary>
    /// 平缓型边坡方向
    /// </summary>
    public class FlatBermSlopeDirection : PointersDirection
    {
        private PointerDirection slope;
        private PointerDirection berm;

        /// <summary>
        /// 束坡平台方向
        /// </summary>
        /// <param name="slope">与坡脚点有关, 指向坡顶点</param>
        /// <param name="berm">与坡脚点, 坡顶点有关, 指向另外的坡脚点</param>
        public FlatBermSlopeDirection(PointerDirection slope, PointerDirection berm)
        {
            this.slope = slope;
            this.berm = berm;
        }

        public override List<PointerDirection> Directions
        {
            get { return new List<PointerDirection> { this.slope, this.berm }; }
        }

        public override List<PointerDirection> ReverseDirections
        {
            // With two steps, reading the cycle backwards from the first step keeps the same
            // order, so only the signs change.
            get { return new List<PointerDirection> { -this.slope, -this.berm }; }
        }

        public override PointersDirection Copy()
        {
            // Shares the slope and berm objects with this instance.
            return new FlatBermSlopeDirection(this.slope, this.berm);
        }

        public override PointersDirection Reverse()
        {
            return new FlatBermSlopeDirection(-this.slope, -this.berm);
        }
    }
}
