/*
 * A free end of a road side, not at a junction. RoadDrainGroups creates it at chainage 0 or at the
 * road's length.
 */
namespace DALSARIO.MiTS.Data.Engine.RoadDrainage
{
    public class RoadEndPoint : EndPoint
    {
        #region Constructors

        public RoadEndPoint(double chainage)
        {
            ChainageOnMinor = chainage;
        }

        #endregion

        #region Public Properties

        public override double ChainageOnMinor { get; }

        #endregion
    }
}
