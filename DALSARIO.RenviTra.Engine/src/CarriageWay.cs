/*
 * CarriageWay is a road offset that can taper in and out along the road. It keeps four taper
 * chainages through the base class's named property store, where -1 marks a chainage as unset.
 * When all four are set, LocalOffset returns a factor: 1 outside the whole taper range, 0 between
 * the two tapers, and a linear ramp across each taper. Otherwise it defers to the base class.
 * GetOutLine gives a two-point line at this strip's offset, measured from its reference strip.
 */
namespace DALSARIO.RenviTra.Engine
{
    using System.Collections.Generic;
    using Geometry;
    using DALSARIO.Geometry;

    public class CarriageWay : RoadOffset
    {
        /// <summary>
        /// Both constructors set every taper chainage to -1, so a new instance is not tapered until
        /// all four chainages are given.
        /// </summary>
        public CarriageWay() : base()
        {
            BeginTaperStartChainage = -1;
            BeginTaperEndChainage = -1;
            EndTaperStartChainage = -1;
            EndTaperEndChainage = -1;
        }

        public CarriageWay(string ID)
            : base(ID)
        {
            BeginTaperStartChainage = -1;
            BeginTaperEndChainage = -1;
            EndTaperStartChainage = -1;
            EndTaperEndChainage = -1;
        }

        /// <summary>
        /// Keys passed to GetProperty and SetProperty, one for each taper chainage.
        /// </summary>
        public static readonly string BeginTaperStartChainageProp = "BeginTaperStartChainage";
        public static readonly string BeginTaperEndChainageProp = "BeginTaperEndChainage";
        public static readonly string EndTaperStartChainageProp = "EndTaperStartChainage";
        public static readonly string EndTaperEndChainageProp = "EndTaperEndChainage";

        public double BeginTaperStartChainage
        {
            get { return GetProperty(BeginTaperStartChainageProp); }
            set { SetProperty(BeginTaperStartChainageProp, value); }
        }

        public double BeginTaperEndChainage
        {
            get { return GetProperty(BeginTaperEndChainageProp); }
            set { SetProperty(BeginTaperEndChainageProp, value); }
        }

        public double EndTaperStartChainage
        {
            get { return GetProperty(EndTaperStartChainageProp); }
            set { SetProperty(EndTaperStartChainageProp, value); }
        }

        public double EndTaperEndChainage
        {
            get { return GetProperty(EndTaperEndChainageProp); }
            set { SetProperty(EndTaperEndChainageProp, value); }
        }

        /// <summary>
        /// Needs all four chainages above -1. Setting only the begin taper leaves the strip
        /// untapered, and any chainage of -1 or less counts as unset.
        /// </summary>
        public bool IsTapered
        {
            get { return BeginTaperStartChainage > -1 && BeginTaperEndChainage > -1 && EndTaperEndChainage > -1 && EndTaperStartChainage > -1; }
        }

        public override string GetTypeDescription()
        {
            return "CarriageWay";
        }

        /// <summary>
        /// With begin taper 10..20 and end taper 80..90, chainage 5 or 95 gives 1 and chainage 50
        /// gives 0. Chainage 15 interpolates between 1 and 0 across the begin taper. Chainages that
        /// fit none of these ranges, as with misordered tapers, fall through to the base result.
        /// </summary>
        public override double LocalOffset(double chainage)
        {
            if (IsTapered)
            {
                if (chainage <= BeginTaperStartChainage || chainage >= EndTaperEndChainage)
                {
                    return 1;
                }
                else
                {
                    if (chainage >= BeginTaperEndChainage && chainage <= EndTaperStartChainage)
                    {
                        return 0;
                    }
                    else
                    {
                        if (chainage >= BeginTaperStartChainage && chainage <= BeginTaperEndChainage)
                        {
                            return Geometry.XMath.LinearInterpolate(BeginTaperStartChainage, BeginTaperEndChainage, 1, 0, chainage);
                        }

                        if (chainage >= EndTaperStartChainage && chainage <= EndTaperEndChainage)
                        {
                            return Geometry.XMath.LinearInterpolate(EndTaperStartChainage, EndTaperEndChainage, 0, 1, chainage);
                        }
                    }
                }
            }

            return base.LocalOffset(chainage);
        }

        public void GetCurveOutLine()
        {
        }

        public IList<PointD> GetOutLine()
        {
            // The offset is relative to the reference strip's total offset. For example, Offset
            // 7.5 with a reference totalling 3.5 gives 4, and with no reference it gives 7.5.
            double reference = Offset - (Ref != null ? Ref.TotalOffset() : 0);
            return new List<PointD>
            {
                new Geometry.PointD(StartChainage, reference),
                new Geometry.PointD(EndChainage, reference)
            };
        }

        /// <summary>
        /// Runs the base checks for their side effects. This override returns true whatever the
        /// base returns.
        /// </summary>
        public override bool ValidatePreAdd(IRoadOffsets collections)
        {
            base.ValidatePreAdd(collections);
            return true;
        }
    }
}
