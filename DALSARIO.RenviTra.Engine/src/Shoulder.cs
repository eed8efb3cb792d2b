/*
 * Shoulder is a road offset whose width is the absolute value of its offset. GetOutLine gives a
 * two-point line across its chainages at its offset, measured from the reference strip's total
 * offset, or from zero when there is no reference.
 */
namespace DALSARIO.RenviTra.Engine
{
    using System;
    using System.Collections.Generic;
    using DALSARIO.Geometry;

    public class Shoulder : RoadOffset
    {
        public Shoulder()
        {
        }

        public Shoulder(string id) : base(id)
        {
        }

        public override double Width()
        {
            return Math.Abs(Offset);
        }

        public override string GetTypeDescription()
        {
            return RoadOffsetBaseEx.ShoulderID;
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
