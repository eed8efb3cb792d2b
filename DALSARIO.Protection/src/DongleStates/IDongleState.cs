using DALSARIO.Protection.Hardlock;

namespace DALSARIO.Protection.DongleStates
{
    /// <summary>
    /// The verdict of a criterium on one licence source.
    /// </summary>
    public interface IDongleState
    {
        ConnectedDongleStatus StatusEnum { get; }
    }

    public class DongleState : IDongleState
    {
        public DongleState(ConnectedDongleStatus statusEnum)
        {
            StatusEnum = statusEnum;
        }

        public ConnectedDongleStatus StatusEnum { get; }
    }
}
