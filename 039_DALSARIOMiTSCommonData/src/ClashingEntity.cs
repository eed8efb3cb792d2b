namespace DALSARIO.MiTS.Common.Data;

/// <summary>
/// The kinds of entities that the clash analysis compares.
/// </summary>
public enum ClashingEntity
{
    Irrelevant,
    Drain,
    DrainPipe,
    StormWater,
    Sewer,
    SewerPipe,
    Pipe,
    Water,
    Manhole,
    Sump,
}
