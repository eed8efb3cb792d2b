/*
 * Combines an empty-mark check and a duplicate-mark check over the same list into one
 * verification. DisplayFacWrapper adapts a factory that builds displays for entity sequences, so
 * it can serve a single entity by passing entity.Yield(). Every MarkVerification constructor ends
 * in the last one. That constructor builds the empty-mark check with the wrapped factory, takes
 * the duplicate check, and places both in a CompositeVerification. Outputs, computing state,
 * change events and disposal are all forwarded to that composite.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.MiTS.Common.Data.Verification
{
    public class DisplayFacWrapper<T> : IEntityDisplayFactory<T>
    {
        private readonly IEntityDisplayFactory<IEnumerable<T>> _inner;

        public DisplayFacWrapper(IEntityDisplayFactory<IEnumerable<T>> inner)
        {
            _inner = inner;
        }

        public IEntityDisplay Create(T entity)
        {
            return _inner.Create(entity.Yield());
        }
    }

    public class MarkVerification<T> : ObservableObject, IVerification where T : IMarkedEntity
    {
        private EmptyMarkVerification<T> EmptyMarks { get; }

        private DuplicateMarkVerification<T> DuplicateMarks { get; }

        private CompositeVerification Verifications { get; }

        /// <summary>
        /// The plural is formed by appending "s", so "Beam" gives "Beams" for both checks; use the
        /// entityNameMultiple overload for irregular plurals.
        /// </summary>
        public MarkVerification(IObservableList<T> source, string entityName, IEntityDisplayFactory<IEnumerable<T>> displayFac, VerificationOutput.Level severity = VerificationOutput.Level.Error)
            : this(new DuplicateMarkVerification<T>(source, $"{entityName}s", displayFac, severity), source, entityName, $"{entityName}s", displayFac, severity)
        {

        }

        /// <summary>
        /// The supplied duplicate check keeps whatever plural it was built with; the plural derived
        /// here reaches only the empty-mark check.
        /// </summary>
        public MarkVerification(DuplicateMarkVerification<T> dupVerification, IObservableList<T> source, string entityName,
            IEntityDisplayFactory<IEnumerable<T>> displayFac, VerificationOutput.Level severity = VerificationOutput.Level.Error)
            : this(dupVerification, source, entityName, $"{entityName}s", displayFac, severity)
        {

        }


        public MarkVerification(IObservableList<T> source, string entityName, string entityNameMultiple, IEntityDisplayFactory<IEnumerable<T>> displayFac, VerificationOutput.Level severity = VerificationOutput.Level.Error)
            : this(new DuplicateMarkVerification<T>(source, entityNameMultiple, displayFac, severity), source, entityName, entityNameMultiple, displayFac, severity)
        {

        }
        
        public MarkVerification(DuplicateMarkVerification<T> dupVerification, IObservableList<T> source, string entityName, string entityNameMultiple, 
            IEntityDisplayFactory<IEnumerable<T>> displayFac, VerificationOutput.Level severity = VerificationOutput.Level.Error)
        {
            // The empty-mark check needs a per-entity display factory, hence the wrapper around
            // the sequence factory.
            EmptyMarks = new EmptyMarkVerification<T>(source, entityName, entityNameMultiple, new DisplayFacWrapper<T>(displayFac), severity);
            DuplicateMarks = dupVerification;
            Verifications = new CompositeVerification(EmptyMarks, DuplicateMarks);
        }


        public IEnumerable<IVerificationOutput> Outputs => Verifications.Outputs;

        [Delegator(nameof(Verifications), nameof(IsComputing))]
        public bool IsComputing => Verifications.IsComputing;

        public event EventHandler OutputsChanged
        {
            // Handlers are attached straight to the composite, so they fire when the composite
            // raises OutputsChanged.
            add { Verifications.OutputsChanged += value; }
            remove { Verifications.OutputsChanged -= value; }
        }

        public void Dispose()
        {
            // Disposing this only disposes the composite; the source list is left alone.
            Verifications.Dispose();
        }
    }
}
