using DALSARIO.Protection.DongleStates;
using DALSARIO.Protection.Hardlock;

namespace DALSARIO.Protection.OpenCriteria {
    /// <summary>
    /// The contract maps one HardlockInfo to one IDongleState and states nothing about null input.
    /// </summary>
    public interface IOpenCriterium {
        /// <summary>
        /// Checks the given hardlock info against the implemented criterium and returns the corresponding <see cref="IDongleState"/> .
        /// </summary>
        /// <param name="hardlockInfo"></param>
        /// <returns></returns>
        IDongleState CheckDongleStatus(HardlockInfo hardlockInfo);
    }
}
