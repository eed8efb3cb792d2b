/*
 * Converts between bool and the Confirmation enum: true maps to Yes and false to No, and only Yes
 * converts back to true.
 */
namespace DALSARIO.MiTS.Common.VM.Various
{
    public static class ConfirmationExt
    {
        public static Confirmation ToYesNo(this bool value)
        {
            return value ? Confirmation.Yes : Confirmation.No;
        }

        public static bool ToBoolean(this Confirmation value)
        {
            return value == Confirmation.Yes;
        }
    }
}
