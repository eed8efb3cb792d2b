/*
 * Each criteria implementation turns a HardlockInfo into an IDongleState.
 */
using DALSARIO.Communication.DongleStates;

namespace DALSARIO.Communication.OpenCriteria
{
    public interface IBaseCriteria
    {
        IDongleState CheckDongleStatus(HardlockInfo hardlockInfo);
    }
}
