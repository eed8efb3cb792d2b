// Stand-in for DigitalRune.Geometry.Collisions: collision objects, a collision domain that finds
// the contacts between every pair of its objects, and the contact sets it reports. Own code: the
// shapes' surfaces are compared triangle by triangle (with the insides of solid boxes), rays are
// cast against triangles, and nothing moves or is simulated.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DigitalRune.Collections;
using DigitalRune.Geometry.Partitioning;
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;

namespace DigitalRune.Geometry.Collisions
{
    public class CollisionObject
    {
        public CollisionObject(IGeometricObject geometricObject)
        {
            GeometricObject = geometricObject;
        }

        public IGeometricObject GeometricObject { get; }

        public int CollisionGroup { get; set; }
    }

    public class CollisionObjectCollection : Collection<CollisionObject>
    {
        public void AddRange(IEnumerable<CollisionObject> collisionObjects)
        {
            foreach (var collisionObject in collisionObjects)
            {
                Add(collisionObject);
            }
        }
    }

    /// <summary>
    /// One touching point of two objects. A feature is what was touched: a triangle's index in a
    /// triangle mesh, a child's index in a composite shape, -1 for other shapes.
    /// </summary>
    public class Contact
    {
        public Vector3F Position { get; internal set; }

        public Vector3F PositionAWorld => Position;

        public int FeatureA { get; internal set; }

        public int FeatureB { get; internal set; }
    }

    /// <summary>
    /// The contacts of two objects.
    /// </summary>
    public class ContactSet : ReadOnlyCollection<Contact>
    {
        internal ContactSet(CollisionObject objectA, CollisionObject objectB, IList<Contact> contacts) : base(contacts)
        {
            ObjectA = objectA;
            ObjectB = objectB;
        }

        public CollisionObject ObjectA { get; }

        public CollisionObject ObjectB { get; }
    }

    public class ContactSetCollection : ReadOnlyCollection<ContactSet>
    {
        internal ContactSetCollection(IList<ContactSet> contactSets) : base(contactSets)
        {
        }
    }

    /// <summary>
    /// The narrow phase: the exact contacts of two objects.
    /// </summary>
    public class CollisionDetection
    {
        public ContactSet GetContacts(CollisionObject objectA, CollisionObject objectB)
        {
            var contacts = new List<Contact>();
            var a = objectA.GeometricObject;
            var b = objectB.GeometricObject;
            if (a.Shape is RayShape rayA)
            {
                contacts.AddRange(RayContacts(a, rayA, b).Select(c => Swap(c)));
            }
            else if (b.Shape is RayShape rayB)
            {
                contacts.AddRange(RayContacts(b, rayB, a));
            }
            else
            {
                contacts.AddRange(SurfaceContacts(a, b));
            }
            return new ContactSet(objectA, objectB, contacts);
        }

        private static Contact Swap(Contact c) => new Contact { Position = c.Position, FeatureA = c.FeatureB, FeatureB = c.FeatureA };

        private static List<(int Feature, List<Triangle> Triangles, Aabb Box)> WorldFeatures(IGeometricObject obj) =>
            obj.Shape.GetFeatures()
                .Select(f =>
                {
                    var triangles = f.Triangles.Select(t => Placement.ToWorld(obj, t)).ToList();
                    return (f.Feature, triangles, Aabb.Of(triangles.SelectMany(t => new[] { t.Vertex0, t.Vertex1, t.Vertex2 })));
                })
                .ToList();

        /// <summary>
        /// Hits of the ray on the other object's triangles, FeatureA being the triangle's feature;
        /// only the nearest when the ray stops at its first hit.
        /// </summary>
        private static IEnumerable<Contact> RayContacts(IGeometricObject rayObject, RayShape rayShape, IGeometricObject other)
        {
            var origin = Placement.ToWorld(rayObject, rayShape.Origin);
            var end = Placement.ToWorld(rayObject, rayShape.Origin + rayShape.Direction * rayShape.Length);
            var ray = new Ray(origin, (end - origin).Normalized, (end - origin).Length);
            var hits = new List<(float Distance, Contact Contact)>();
            foreach (var (feature, triangles, box) in WorldFeatures(other))
            {
                if (!Aabb.HaveContact(box, ray))
                {
                    continue;
                }
                foreach (var triangle in triangles)
                {
                    float distance = 0;
                    if (GeometryHelper.GetContact(ray, triangle, true, ref distance))
                    {
                        hits.Add((distance, new Contact { Position = origin + ray.Direction * distance, FeatureA = feature, FeatureB = 0 }));
                        break;
                    }
                }
            }
            var ordered = hits.OrderBy(h => h.Distance).Select(h => h.Contact);
            return rayShape.StopsAtFirstHit ? ordered.Take(1) : ordered;
        }

        /// <summary>
        /// One contact for each pair of features that touch: their triangles cross, or a corner of
        /// one lies inside the other's solid shape.
        /// </summary>
        private static IEnumerable<Contact> SurfaceContacts(IGeometricObject a, IGeometricObject b)
        {
            var featuresA = WorldFeatures(a);
            var featuresB = WorldFeatures(b);
            var treeB = new AabbTree<int> { GetAabbForItem = i => featuresB[i].Box };
            for (int i = 0; i < featuresB.Count; i++)
            {
                treeB.Add(i);
            }
            foreach (var fa in featuresA)
            {
                foreach (var j in treeB.GetOverlaps(fa.Box))
                {
                    var fb = featuresB[j];
                    if (Touch(a, fa.Triangles, b, fb.Triangles, out var position))
                    {
                        yield return new Contact { Position = position, FeatureA = fa.Feature, FeatureB = fb.Feature };
                    }
                }
            }
        }

        private static bool Touch(IGeometricObject a, List<Triangle> trianglesA, IGeometricObject b, List<Triangle> trianglesB, out Vector3F position)
        {
            foreach (var ta in trianglesA)
            {
                foreach (var tb in trianglesB)
                {
                    if (Aabb.HaveContact(ta.Aabb, tb.Aabb) && GeometryHelper.GetContact(ta, tb, out position))
                    {
                        return true;
                    }
                }
            }
            foreach (var corner in trianglesB.SelectMany(t => new[] { t.Vertex0, t.Vertex1, t.Vertex2 }))
            {
                if (a.Shape.Contains(Placement.ToLocal(a, corner)))
                {
                    position = corner;
                    return true;
                }
            }
            foreach (var corner in trianglesA.SelectMany(t => new[] { t.Vertex0, t.Vertex1, t.Vertex2 }))
            {
                if (b.Shape.Contains(Placement.ToLocal(b, corner)))
                {
                    position = corner;
                    return true;
                }
            }
            position = Vector3F.Zero;
            return false;
        }
    }

    /// <summary>
    /// Objects and the contacts between them. Update compares every pair whose boxes overlap and
    /// that the broad phase's filter lets through.
    /// </summary>
    public partial class CollisionDomain
    {
        public CollisionDomain(CollisionDetection collisionDetection)
        {
            CollisionDetection = collisionDetection;
            ContactSets = new ContactSetCollection(new List<ContactSet>());
        }

        public CollisionDetection CollisionDetection { get; }

        public CollisionObjectCollection CollisionObjects { get; } = new CollisionObjectCollection();

        /// <summary>
        /// Holds the pair filter; its items are the domain's objects at the last update.
        /// </summary>
        public ISpatialPartition<CollisionObject> BroadPhase { get; } = new DynamicAabbTree<CollisionObject>();

        /// <summary>
        /// Contacts found by the last Update.
        /// </summary>
        public ContactSetCollection ContactSets { get; private set; }

        /// <summary>
        /// Nothing moves here, so the time step is not used.
        /// </summary>
        public void Update(float deltaTime)
        {
            var objects = CollisionObjects.ToList();
            var boxes = objects.Select(o => Aabb.Of(o.GeometricObject.Shape.GetMesh(0, 1).Vertices.Select(v => Placement.ToWorld(o.GeometricObject, v)))).ToList();
            BroadPhase.Clear();
            BroadPhase.GetAabbForItem = o => boxes[objects.IndexOf(o)];
            objects.ForEach(BroadPhase.Add);
            var sets = new List<ContactSet>();
            for (int i = 0; i < objects.Count; i++)
            {
                for (int j = i + 1; j < objects.Count; j++)
                {
                    if (!Aabb.HaveContact(boxes[i], boxes[j]) ||
                        (BroadPhase.Filter != null && !BroadPhase.Filter.Filter(new Pair<CollisionObject>(objects[i], objects[j]))))
                    {
                        continue;
                    }
                    var set = CollisionDetection.GetContacts(objects[i], objects[j]);
                    if (set.Count > 0)
                    {
                        sets.Add(set);
                    }
                }
            }
            ContactSets = new ContactSetCollection(sets);
        }
    }
}
