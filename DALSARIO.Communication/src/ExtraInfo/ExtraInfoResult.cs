/*
 * Barred flag, stored as a byte; 0x10 equals ConnectedDongleStatus.Barred.
 */
namespace DALSARIO.Communication.ExtraInfo
{
    public enum ExtraInfoResult:byte
    {
        NotBarred=0,
        Barred=0x10,
    }
    
}
