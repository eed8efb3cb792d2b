/*
 * Finds vertical clashes between storm water, sewer and water pipes. Every pipe becomes collision
 * objects in one DigitalRune collision domain, whose broad phase uses FilterMechanism to drop
 * pairs that need no test. Each pair left in contact goes to PipeVerticalClash, ordered by entity
 * type, and is kept only if the outlines cross. Results come from an iterator, so the work is
 * redone and fresh identifiers are drawn on each enumeration.
 */
using DigitalRune.Collections;
using DigitalRune.Geometry.Collisions;
using DigitalRune.Geometry.Partitioning;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Data.Engine.ClashAnalysis.CollisionDetection;
using DALSARIO.MiTS.Data.Engine.ClashAnalysis.Data;
using DALSARIO.Utilities.Extension;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis
{
    public class VerticalClashAnalysis
    {
        #region Fields

        private readonly double _minVerticalClearance;
        private readonly IIDGenerator _idGenerator;
        private readonly IEnumerable<IPipeClash> _sewers;
        private readonly IEnumerable<IPipeClash> _waters;
        private readonly IEnumerable<IPipeClash> _drainage;
        private readonly double _minHorzClearance;

        #endregion

        /// <summary>
        /// Null pipe lists become empty ones. minHorzClearance sizes the collision objects, and
        /// minVerticalClearance is passed to every PipeVerticalClash.
        /// </summary>
        public VerticalClashAnalysis(IEnumerable<IPipeClash> sewers,
                                     IEnumerable<IPipeClash> waters,
                                     IEnumerable<IPipeClash> drainage,
                                     double minHorzClearance,
                                     double minVerticalClearance,
                                     IIDGenerator idGenerator)
        {
            _minHorzClearance = minHorzClearance;
            _drainage = drainage ?? new List<IPipeClash>();
            _waters = waters ?? new List<IPipeClash>();
            _sewers = sewers ?? new List<IPipeClash>();
            _minVerticalClearance = minVerticalClearance;
            _idGenerator = idGenerator;
        }

        public IEnumerable<PipeVerticalClash> Analyse() => AnalyzeInternal();

        #region Internals

        private IEnumerable<PipeVerticalClash> AnalyzeInternal()
        {
            var overlapableObjects = new List<CollisionObject>();
            // The size given per pipe is half its outer diameter plus half the horizontal
            // clearance. For pipes of 0.3 and 0.2 with clearance 0.5, the values 0.4 and 0.35 sum
            // to 0.75, which is the half diameters plus the full clearance.
            overlapableObjects.AddRange(ClashObjHelper.CreatePipeObjects(_drainage, ClashingEntity.StormWater, p => p.OuterDiameter / 2 + _minHorzClearance / 2));
            overlapableObjects.AddRange(ClashObjHelper.CreatePipeObjects(_sewers, ClashingEntity.Sewer, p => p.OuterDiameter / 2 + _minHorzClearance / 2));
            overlapableObjects.AddRange(ClashObjHelper.CreatePipeObjects(_waters, ClashingEntity.Water, p => p.OuterDiameter / 2 + _minHorzClearance / 2));

            var collisionDomain = new CollisionDomain();
            collisionDomain.BroadPhase.Filter = new DelegatePairFilter<CollisionObject>(FilterMechanism);
            collisionDomain.CollisionObjects.AddRange(overlapableObjects);
            collisionDomain.EnableMultithreading = true;
            // Update(0) runs detection once so that ContactSets is filled for the loop below.
            collisionDomain.Update(0);

            foreach (var set in collisionDomain.ContactSets)
            {
                // These casts need every collision object to carry an EntityGeometricObject whose
                // OriginalObject is an IPipeClash.
                var geom1 = (EntityGeometricObject)set.ObjectA.GeometricObject;
                var geom2 = (EntityGeometricObject)set.ObjectB.GeometricObject;

                // The entity with the lower ClashingEntity value becomes the upper pipe, which
                // decides what CheckClash treats as a slope warning. When the types are equal,
                // geom2 goes on top.
                PipeVerticalClash vc = geom1.EntityType < geom2.EntityType ?
                                        new PipeVerticalClash(geom1.OriginalObject as IPipeClash, geom2.OriginalObject as IPipeClash, _minVerticalClearance) :
                                        new PipeVerticalClash(geom2.OriginalObject as IPipeClash, geom1.OriginalObject as IPipeClash, _minVerticalClearance);
                vc.Analyse();

                // A pair that is in contact in the domain but whose outlines never cross yields no
                // crossings and is dropped.
                if (vc.Clashes.Any())
                {
                    foreach (var c in vc.Clashes)
                    {
                        c.Identifier = _idGenerator.GenerateNext();
                    }

                    yield return vc;
                }
            }
        }

        /// <summary>
        /// Returning false keeps a pair out of collision testing. This happens for an object paired
        /// with itself, or for two pipes of the same type that share a start or end node, which
        /// means they are connected. Pipes of different types are always tested.
        /// </summary>
        private bool FilterMechanism(Pair<CollisionObject> arg)
        {
            if (ReferenceEquals(arg.First, arg.Second))
                return false;

            var geom1 = (EntityGeometricObject)arg.First.GeometricObject;
            var geom2 = (EntityGeometricObject)arg.Second.GeometricObject;

            if (geom1.EntityType != geom2.EntityType)
                return true;

            var pipe1 = geom1.OriginalObject as IPipeClash;
            var pipe2 = geom2.OriginalObject as IPipeClash;

            if (ReferenceEquals(pipe1.StartNode, pipe2.StartNode) || ReferenceEquals(pipe1.StartNode, pipe2.EndNode))
                return false;

            if (ReferenceEquals(pipe1.EndNode, pipe2.StartNode) || ReferenceEquals(pipe1.EndNode, pipe2.EndNode))
                return false;

            return true;
        }

        private IEnumerable<PipeVerticalClash> CheckLists(IEnumerable<IPipeClash> firstList, IEnumerable<IPipeClash> secondList)
        {
            foreach (var upperItem in firstList)
            {
                foreach (var lowerItem in secondList)
                {
                    var vc = new PipeVerticalClash(upperItem, lowerItem, _minVerticalClearance);
                    vc.Analyse();

                    if (vc.Clashes.Any())
                    {
                        foreach (var c in vc.Clashes)
                        {
                            c.Identifier = _idGenerator.GenerateNext();
                        }
                        yield return vc;
                    }
                }
            }
        }
        #endregion
    }
}
