/*
 * Tells a locally attached device from a network one.
 */
namespace DALSARIO.Communication.Enums
{    
    public enum DeviceTypeInternal
    {
        Local_Device,
        Network_Device,
    }
    
}
