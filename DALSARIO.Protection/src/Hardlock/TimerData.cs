using System;

namespace DALSARIO.Protection.Hardlock
{
    /// <summary>
    /// The timer side of a licence: the source's return code, the timer status and the expiry.
    /// </summary>
    public class TimerData
    {
        public TimerData(TimerLockReturnCode state, TimerLockStatusEnum status, DateTime expiryDate)
        {
            State = state;
            Status = status;
            ExpiryDate = expiryDate;
        }

        public TimerData(TimerLockReturnCode state, TimerLockStatusEnum status)
            : this(state, status, DateTime.MinValue)
        {
        }

        public TimerLockReturnCode State { get; }

        public TimerLockStatusEnum Status { get; }

        public DateTime ExpiryDate { get; }
    }
}
