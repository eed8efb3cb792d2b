/*
 * Marks an entity whose ground levels come from an assignable provider.
 */
using DALSARIO.EW3D.Data;

namespace DALSARIO.MiTS.Data
{
    public interface IGroundLevelEntity
    {
        IGroundLevelProvider GroundLevelProvider { get; set; }
    }
}
