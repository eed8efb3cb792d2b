/*
 * Abstract base for horizontal clash checks. It holds the collision domain, the clearance and
 * maximum-dimension values, and the ClashInfo that a subclass fills in Analyse. Callers read
 * ClashStatus, which reduces that detail to the general status.
 */
using DigitalRune.Geometry.Collisions;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Data.Engine.ClashAnalysis.CollisionDetection;
using DALSARIO.MiTS.Data.Engine.ClashAnalysis.Data;

namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis
{
    public abstract class HorizontalClash : IHorizontalClash
    {
        #region Fields

        protected readonly CollisionDomain _domain;

        #endregion

        #region Properties

        public double MinClearance { get; }
        public HorizontaClashInfo ClashInfo { get; set; }
        public string Identifier { get; set; }

        public GeneralClashStatus ClashStatus
        {
            get
            {
                // Without a ClashInfo the result is NoClash, so the status can be read before
                // Analyse runs; any status other than NoClash or Tolerance maps to Clash.
                if (ClashInfo == null || ClashInfo.Status == HorzClashStatus.NoClash)
                    return GeneralClashStatus.NoClash;

                if (ClashInfo.Status == HorzClashStatus.Tolerance)
                    return GeneralClashStatus.Tolerance;

                return GeneralClashStatus.Clash;
            }
        }

        public abstract EntityMarker ClashEntity1 { get; }

        public abstract EntityMarker ClashEntity2 { get; }

        public abstract CompositeShape ClashingProfile { get; }

        protected double MaxDim { get; }
        #endregion

        protected HorizontalClash(CollisionDomain domain, double maxDim, double minClearance)
        {
            _domain = domain;
            MinClearance = minClearance;
            MaxDim = maxDim;
        }

        public abstract void Analyse();
    }
}
