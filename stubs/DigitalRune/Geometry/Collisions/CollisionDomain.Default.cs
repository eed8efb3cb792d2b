// Stand-in for DigitalRune.Geometry.Collisions.CollisionDomain: the parameterless constructor
// with its own narrow phase, and the multithreading switch. Own code: this domain always works on
// the calling thread, so the switch is kept and changes nothing.
namespace DigitalRune.Geometry.Collisions
{
    public partial class CollisionDomain
    {
        public CollisionDomain() : this(new CollisionDetection())
        {
        }

        public bool EnableMultithreading { get; set; }
    }
}
