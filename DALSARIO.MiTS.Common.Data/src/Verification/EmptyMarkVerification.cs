using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;

namespace DALSARIO.MiTS.Common.Data.Verification;

/// <summary>
/// Verification module that validates if certain <see cref="IMarkedEntity"/> has marks.
/// </summary>
/// <typeparam name="T">The <see cref="IMarkedEntity"/> type.</typeparam>
public class EmptyMarkVerification<T> : VerificationBase
where T : IMarkedEntity
{
    /// <summary>
    /// Reports a single output counting the entities whose mark is null, empty or whitespace.
    /// </summary>
    private readonly string _entityName;
    private readonly string _entityNameMultiple;
    private readonly VerificationOutput.Level _severity;
    private readonly IEntityDisplayFactory<T> _displayFac;

    /// <summary>
    /// Constructs the verification module for entities with no mark.
    /// </summary>
    /// <param name="source">The source <see cref="IMarkedEntity"/>s.</param>
    /// <param name="entityName">The name of the entity, which output's message would use as {0} in "{0} did not have any mark." or {0}s in "{0}s did not have any mark.</param>
    /// <param name="displayFac">A factory method for creating Portal's entity display.</param>
    /// <param name="severity">Severity of the output. Default to <see cref="VerificationOutput.Level.Error"/>.</param>
    public EmptyMarkVerification(IObservableList<T> source, string entityName, IEntityDisplayFactory<T> displayFac, VerificationOutput.Level severity = VerificationOutput.Level.Error)
        :this(source, entityName, entityName + "s", displayFac, severity) { }

    /// <summary>
    /// Constructs the verification module for entities with no mark.
    /// </summary>
    /// <param name="source">The source <see cref="IMarkedEntity"/>s.</param>
    /// <param name="entityName">The name of the entity, which output's message would use as {0} in "{0} did not have any mark."</param>
    /// <param name="entityNameMultiple">The name of the multiple of the entity, which output's message would use as {1} in "{1} did not have any mark."</param>
    /// <param name="displayFac">A factory method for creating Portal's entity display.</param>
    /// <param name="severity">Severity of the output. Default to <see cref="VerificationOutput.Level.Error"/>.</param>
    public EmptyMarkVerification(IObservableList<T> source, string entityName, string entityNameMultiple, IEntityDisplayFactory<T> displayFac,
        VerificationOutput.Level severity = VerificationOutput.Level.Error)
    { 
        _entityName = entityName;
        _entityNameMultiple = entityNameMultiple;
        _severity = severity;
        _displayFac = displayFac;
        Source = source;
        RaisePropertyChanged(nameof(Source));
    }

    private IObservableList<T> Source { get; set; }

    /// <summary>
    /// The delegator lets a Mark change on any item raise EmptyMarks, which drives the rebuild
    /// below.
    /// </summary>
    [Delegator(nameof(Source), "**items**", nameof (IMarkedEntity.Mark))]
    public IEnumerable<T> EmptyMarks => Source.Where(i => string.IsNullOrWhiteSpace(i.Mark));

    protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
    {
        if (args.PropertyName == nameof(EmptyMarks))
        {
            // Old output is always cleared, so when every mark is filled the output disappears.
            ClearOutputs();
            if (EmptyMarks.Any())
            {
                // With 3 empty-mark entities named "Beam" the message reads "3 Beams have no
                // mark."; with 1, "1 Beam has no mark."
                var count = EmptyMarks.Count();
                var entityName = count == 1 ? _entityName : _entityNameMultiple;
                var verb = count == 1 ? "has" : "have";
                // Only the first unmarked entity gets a display link.
                AddOutput(new VerificationOutput($"{count} {entityName} {verb} no mark.", _severity, _displayFac.Create(EmptyMarks.First()), ""), true);
            }
        }
    }
}
