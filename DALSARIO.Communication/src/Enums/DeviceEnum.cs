/*
 * Device kinds by explicit value; 3 has no member.
 */
namespace DALSARIO.Communication.Enums
{
    public enum DeviceEnum
    {
        Permanent = 1,
        Timer = 2,
        NetMaster = 4,
        NetSlave = 5
    }
}
