/*
 * Chooses the composite Manning equation; HortonEinstein is the only member.
 */
namespace DALSARIO.Dranet.DranetEngine.Materials
{
    public enum CompositeManningEq
    {
        HortonEinstein,
    }
}
