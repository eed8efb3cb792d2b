using DALSARIO.Communication.Enums;

namespace DALSARIO.Communication.DongleStates
{
    /// <summary>
    /// A key's status; a lower status value ranks first, so OK comes before every failure.
    /// </summary>
    public class DongleState : IDongleState
    {
        public DongleState(ConnectedDongleStatus statusEnum)
        {
            StatusEnum = statusEnum;
        }

        public ConnectedDongleStatus StatusEnum { get; }

        public int CompareTo(IDongleState other)
        {
            return StatusEnum.CompareTo(other.StatusEnum);
        }
    }
}
