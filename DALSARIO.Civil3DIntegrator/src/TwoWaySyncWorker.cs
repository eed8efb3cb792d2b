/*
 * Reconciles a target list against a source list using a match predicate supplied by the caller.
 * Matched targets are updated, unmatched targets are reported for deletion, and unmatched sources
 * produce new targets. Neither list is modified here; the caller applies the returned additions
 * and deletions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.Civil3DIntegrator
{
    public class TwoWaySyncWorker<S, T>
    {
        List<S> Source { get; }
        List<T> Target { get; }
        Action<S, T> UpdateTargetAction { get; }
        Func<S, T, bool> SourceTargetEquality { get; }
        Func<S, T> CreateNewEntity { get; }

        public TwoWaySyncWorker(List<S> source, List<T> target, Func<S, T, bool> sourceTargetEquality, Action<S, T> updateTargetAction, Func<S, T> createNewEntity)
        {
            Source = source;
            Target = target;
            SourceTargetEquality = sourceTargetEquality;
            UpdateTargetAction = updateTargetAction;
            CreateNewEntity = createNewEntity;
        }

        /// <summary>
        /// For example, with sources {a, b} and targets {x}, where only a matches x, x is updated
        /// from a and b yields a new entity in AddedList, leaving DeletedList empty. A target
        /// matching several sources receives UpdateTargetAction once per source, in source order.
        /// </summary>
        public ModifiedList<T> UpdateTarget()
        {
            List<T> deletedList = new List<T>();
            List<T> addedList = new List<T>();

            foreach (var target in Target)
            {
                // The query is deferred, so the predicate runs again for each source when Any and
                // then foreach enumerate it.
                var matchingSourceEntities = Source.Where(source => SourceTargetEquality(source, target));

                if (matchingSourceEntities.Any())
                {
                    foreach (var source in matchingSourceEntities)
                    {
                        UpdateTargetAction(source, target);
                    }
                }
                else
                {
                    deletedList.Add(target);
                }
            }

            foreach (var source in Source)
            {
                var matchingTargetEntities = Target.Where(target => SourceTargetEquality(source, target));
                if (!matchingTargetEntities.Any())
                {
                    var newTargetEntity = CreateNewEntity(source);
                    // A factory result equal to default(T), such as null, means no entity was
                    // created, and it is left out of AddedList.
                    if (!Equals(newTargetEntity, default(T)))
                    {
                        addedList.Add(newTargetEntity);
                    }
                }
            }

            return new ModifiedList<T>(addedList, deletedList);
        }
    }

    /// <summary>
    /// Holds the entities that UpdateTarget found to add and to delete.
    /// </summary>
    public class ModifiedList<T>
    {
        public List<T> AddedList { get; }
        public List<T> DeletedList { get; }

        public ModifiedList(List<T> addedList, List<T> deletedList)
        {
            AddedList = addedList;
            DeletedList = deletedList;
        }
    }
}
