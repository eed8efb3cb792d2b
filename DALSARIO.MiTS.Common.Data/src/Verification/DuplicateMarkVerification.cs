/*
 * Reports each non-blank mark that more than one entity in an observable list shares, with one
 * verification output per duplicated mark. DuplicateMarks groups the list by mark. When a change
 * notification named DuplicateMarks arrives, OnMyPropertyChanged clears every output and rebuilds
 * the set, attaching a display built from the entities that carry that mark.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.MiTS.Common.Data.Verification
{
    public class DuplicateMarkVerification<T> : VerificationBase where T : IMarkedEntity
    {
        /// <summary>
        /// Plural entity name, placed into each message as given.
        /// </summary>
        private readonly string _entityName;
        private readonly VerificationOutput.Level _severity;
        private readonly IEntityDisplayFactory<IEnumerable<T>> _displayFac;

        private IObservableList<T> Source { get; }

        public DuplicateMarkVerification(IObservableList<T> source, string entityNameMultiple, IEntityDisplayFactory<IEnumerable<T>> displayFac, VerificationOutput.Level severity = VerificationOutput.Level.Error)
        {
            _entityName = entityNameMultiple;
            _severity = severity;
            _displayFac = displayFac;
            Source = source;
            // Source is get-only, so this explicit notification is its only change signal after
            // construction.
            RaisePropertyChanged(nameof(Source));
        }

        /// <summary>
        /// This will most likely be slow for large amounts of entities.
        /// </summary>
        [Delegator(nameof(Source), "**items**", nameof(IMarkedEntity.Mark))]
        public IEnumerable<string> DuplicateMarks => from i in Source
                                                     group i by i.Mark into g
                                                     where !string.IsNullOrWhiteSpace(g.Key) && g.CountGreaterThan(1)
                                                     select g.Key;

        /// <summary>
        /// Example: marks "A", "A", "B", "", " " give only "A"; blank and whitespace marks are
        /// never reported, however many entities share them.
        /// </summary>
        protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(DuplicateMarks))
            {
                ClearOutputs();

                foreach (var dup in DuplicateMarks)
                {
                    var msg = $"Multiple {_entityName} have mark [{dup}].";
                    // Only Error severity adds the uniqueness sentence, so a Warning reads just
                    // "Multiple items have mark [A]."
                    if (_severity == VerificationOutput.Level.Error)
                    {
                        msg += " All marks must be unique.";
                    }

                    // The display covers every entity with that mark, so two entities marked "A"
                    // are shown together.
                    var graph = _displayFac.Create(Source.Where(s => s.Mark == dup));
                    AddOutput(new VerificationOutput(msg, _severity, graph), true);
                }
            }
        }
    }
}
