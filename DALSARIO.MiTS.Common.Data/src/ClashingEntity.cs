namespace DALSARIO.MiTS.Common.Data;

/// <summary>
/// The kinds of entities that the clash analysis compares. The values go in steps of three: a
/// node kind is a multiple of 3 and a pipe kind one above a multiple of 3, and the collision
/// group of each network's pipes lies next to its own nodes (Sump-DrainPipe, Manhole-SewerPipe),
/// so a node is never checked against its own network's pipes. In the vertical check the network
/// with the lower value is the one expected above: drains, then water, then sewers.
/// </summary>
public enum ClashingEntity
{
    Irrelevant = 0,
    Pipe = 1,
    StormWater = 2,
    Sump = 3,
    DrainPipe = 4,
    Water = 5,
    Manhole = 6,
    SewerPipe = 7,
    Sewer = 10,
    Drain = 13,
}
