// Stand-in for DigitalRune.Geometry.Collisions.Algorithms.RayTriangleMeshAlgorithm: the contacts
// of a ray and a triangle mesh, through the stand-in's collision detection. Own code.
namespace DigitalRune.Geometry.Collisions.Algorithms
{
    public class RayTriangleMeshAlgorithm
    {
        public RayTriangleMeshAlgorithm(CollisionDetection collisionDetection)
        {
            CollisionDetection = collisionDetection;
        }

        public CollisionDetection CollisionDetection { get; }

        public ContactSet GetContacts(CollisionObject objectA, CollisionObject objectB) =>
            CollisionDetection.GetContacts(objectA, objectB);
    }
}
