/*
 * Median is a road offset whose width is the absolute value of its offset, so -3 gives 3.
 * GetOutLine builds a two-point line from start to end chainage at this strip's offset, less its
 * reference strip's total offset.
 */
namespace DALSARIO.RenviTra.Engine
{
    using System;
    using System.Collections.Generic;
    using Geometry;
    using DALSARIO.Geometry;

    public class Median : RoadOffset
    {
        public Median()
        {
        }

        public Median(string id)
            : base(id)
        {
        }

        public override double Width()
        {
            return Math.Abs(Offset);
        }

        public override string GetTypeDescription()
        {
            return RoadOffsetBaseEx.MedianID;
        }

        public IList<PointD> GetOutLine()
        {
            double reference = Offset - (Ref != null ? Ref.TotalOffset() : 0);
            return new List<PointD>
            {
                new Geometry.PointD(StartChainage, reference),
                new Geometry.PointD(EndChainage, reference)
            };
        }
    }
}
