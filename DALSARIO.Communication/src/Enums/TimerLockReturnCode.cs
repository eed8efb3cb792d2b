/*
 * Timer lock result codes, stored as a byte to match the timerReturnCode field of _data_out_timer.
 */
namespace DALSARIO.Communication.Enums
{
    public enum TimerLockReturnCode : byte
    {
        Timer_Battery_Dies = 0x92,
        Timer_Can_Run = 0x86,
        Timer_CANNOT_OPEN_DATA_FILE = 0x87,
        Timer_Cannot_read_Trial_Flag = 0x88,
        Timer_Cannot_Read_Tot_Seconds = 0x89,
        Timer_Cannot_Write_Expiry_time = 0x90,
        Timer_Cannot_Write_Trial_Flag = 0x91,
        /// <summary>
        /// The decimal 130 is 0x82, so it falls inside the 0x80 to 0x92 range.
        /// </summary>
        Timer_Expired = 130,
        Timer_Not_Activated = 0x84,
        Timer_SESError = 0x80,
        Timer_Unexpected_Value = 0x83
    }
}
