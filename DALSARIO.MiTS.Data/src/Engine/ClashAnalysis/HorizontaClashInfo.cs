/*
 * An immutable pair holding a horizontal clash status and its clearance value, both fixed when the
 * object is constructed.
 */
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis
{
    public class HorizontaClashInfo
    {
        public HorizontaClashInfo(HorzClashStatus status, double clearance)
        {
            Status = status;
            Clearance = clearance;
        }

        #region Public Properties

        public HorzClashStatus Status { get; }

        public double Clearance { get; }

        #endregion
    }
}
