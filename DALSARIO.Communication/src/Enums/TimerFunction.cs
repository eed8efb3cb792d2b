/*
 * Chooses between standard and timer behaviour; Standard is 0.
 */
namespace DALSARIO.Communication.Enums
{    
    public enum TimerFunction
    {
        Standard,
        Timer,
    }
}
