/*
 * Timer lock states, stored as a byte, for the timerStatus field.
 */
namespace DALSARIO.Communication.Enums
{
    public enum TimerLockStatusEnum : byte
    {
        FLAG_ACTIVATE_VER = 1,
        FLAG_FULL_VERSION = 3,
        FLAG_IN_TRIAL_MODE = 2,
        FLAG_NOT_ACTIVATED = 0
    }
}
