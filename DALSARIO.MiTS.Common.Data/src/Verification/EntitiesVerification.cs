/*
 * Keeps one child verification per entity in an observable list, built with the given constructor
 * function. Children are mirrored at the same positions as their entities and rebuilt as the list
 * changes. Each child's IsComputing and output changes are passed on, and Outputs flattens all
 * children. Dispose tears every child down and stops listening to the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;


namespace DALSARIO.MiTS.Common.Data.Verification;

public class EntitiesVerification<T> : ObservableObject, IVerification
{
    private readonly Func<T, IVerification> _constructor;
    private readonly IDispatcher _dispatcher;
    /// <summary>
    /// This map finds a child by entity, while the collection keeps children in entity order.
    /// AddItem and RemoveItem update both together.
    /// </summary>
    private readonly Dictionary<T, IVerification> _verifications;
    private readonly ObservableCollection<IVerification> _verificationCollection;

    private IObservableList<T> Entities { get; }


    public EntitiesVerification(IObservableList<T> source, Func<T, IVerification> constructor, IDispatcher dispatcher)
    {
        _verifications = new Dictionary<T, IVerification>();
        
        _dispatcher = dispatcher;
        _verificationCollection = new ObservableCollection<IVerification>();
        Verifications = new ReadOnlyObservableCollection<IVerification>(_verificationCollection);
        RaisePropertyChanged(nameof(Verifications));

        _constructor = constructor;
        Entities = source;
        // Subscribing through the dispatcher blocks until the handler is added, so later changes
        // are reflected.
        _dispatcher.Invoke(() => CollectionChangedEventManager.AddHandler(Entities, OnCollectionChanged));
        RaisePropertyChanged(nameof(Entities));

        // Existing entities are added after subscribing, with each child placed at its entity's
        // index.
        for (int i = 0; i < Entities.Count; i++)
            AddItem(Entities[i], i);
    }

    /// <summary>
    /// Gets the verification module based on the specified item.
    /// </summary>
    /// <param name="entity">The item for the verification </param>
    /// <returns>Returns the appropriate verification module if the specified item is present in the collection, and
    /// throws an exception otherwise.</returns>
    /// <exception cref="KeyNotFoundException">The specified item is not present in the collection.</exception>
    public IVerification GetVerificationFor(T entity)
    {
        return _verifications[entity];
    }

    public ReadOnlyObservableCollection<IVerification> Verifications { get;  }

    public bool IsComputing => Verifications.Any(v => v.IsComputing);

    private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Reset)
        {
            // A reset removes every child from the end, then rebuilds them from the list's current
            // contents.
            var original = _verifications.Keys.ToArray();
            for (int i = original.Length - 1; i >= 0; i--) RemoveItem(original[i], i);
            for (int i = 0; i < Entities.Count; i++) AddItem(Entities[i], i);
        }
        else
        {
            if (e.OldItems != null)
            {
                var removedItems = e.OldItems.Cast<T>().ToArray();
                // Removal runs from the highest index down, so lower indices stay valid. For
                // example, with OldStartingIndex 2 and two removed items, index 3 goes first and
                // then index 2.
                for (int i = removedItems.Length - 1; i >= 0; i--)
                    RemoveItem(removedItems[i], i + e.OldStartingIndex);
            }
            if (e.NewItems != null)
            {
                var newItems = e.NewItems.Cast<T>().ToArray();
                // New items are inserted upward from NewStartingIndex. A move or replace arrives
                // as removals followed by these inserts.
                for (int i = 0; i < newItems.Length; i++)
                    AddItem(newItems[i], i + e.NewStartingIndex);
            }
        }

       
    }

    private void AddItem(T item, int index)
    {
        var verification = _constructor(item);
        // Dictionary.Add throws on an entity already present, so entities must be distinct by
        // equality.
        _verifications.Add(item, verification);
        _verificationCollection.Insert(index, verification);

        //Listen to the verification change
        verification.PropertyChanged += OnVerificationChanged;
        verification.OutputsChanged += OnOutputsChanged;
        // A new child that already has outputs changes the combined Outputs, so subscribers are
        // told at once.
        if (verification.Outputs.Any())
            OutputsChanged?.Invoke(this, EventArgs.Empty);
    }

    private void RemoveItem(T item, int index)
    {
        var verification = _verificationCollection[index];
        _verifications.Remove(item);
        _verificationCollection.RemoveAt(index);

        verification.PropertyChanged -= OnVerificationChanged;
        verification.OutputsChanged -= OnOutputsChanged;
        // The removed child's outputs disappear from Outputs, so subscribers are told before it is
        // disposed.
        if (verification.Outputs.Any())
            OutputsChanged?.Invoke(this, EventArgs.Empty);

        // The child is disposed only after its handlers are detached.
        verification.Dispose();
    }

    private void OnVerificationChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only IsComputing is forwarded from child property changes.
        if (e.PropertyName == nameof(IsComputing))
            RaisePropertyChanged(nameof(IsComputing));
    }

    public IEnumerable<IVerificationOutput> Outputs => Verifications.SelectMany(v => v.Outputs);

    private void OnOutputsChanged(object sender, EventArgs e)
    {
        OutputsChanged?.Invoke(this, e);
    }

    public event EventHandler OutputsChanged;

    public void Dispose()
    {
        var original = _verifications.Keys.ToArray();
        // Removes children from the end, as the reset does, so each index stays in range.
        for (int i = original.Length - 1; i >= 0; i--) RemoveItem(original[i], i);

        // Invoke, like the add in the constructor, blocks until the handler is removed.
        _dispatcher.Invoke(() => CollectionChangedEventManager.RemoveHandler(this.Entities, OnCollectionChanged));
    }
}
