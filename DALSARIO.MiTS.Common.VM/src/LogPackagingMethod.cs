/*
 * Lists the ways logs can be packaged: email, file or wizard.
 */
namespace DALSARIO.MiTS.Common.VM
{
    public enum LogPackagingMethod
    {
        Email,
        File,
        Wizard
    }
}
