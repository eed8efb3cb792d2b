/*
 * Manages a selection drawn from an observable list of available items. Whenever the available
 * list is replaced, or raises Remove or Reset, the selection is cut down to items that are still
 * available. The view model listens weakly through CollectionChangedEventManager, so the list does
 * not keep it alive. Selection must be set before Available, because the Available setter reads
 * Selection.Items.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.MiTS.Common.VM.Various
{
  public class SelectionVM<T> : ObservableObject, System.Windows.IWeakEventListener
  {
    public IObservableList<T> Available
    {
      get { return Get<IObservableList<T>>(); }
      set
      {
        // ReSharper disable once PossibleUnintendedReferenceComparison
        if (Available != null)
          CollectionChangedEventManager.RemoveListener(Available, this);
        // The old list's listener is removed first, so a replaced list stops updating this
        // selection; a null list clears the selection instead of registering a listener.
        Set(value);
        // ReSharper disable once PossibleUnintendedReferenceComparison
        if (Available != null)
        {
          if (Selection.Items != null)
            Selection.Items = Selection.Items.Where(i => Available.Contains(i)).ToList();
          CollectionChangedEventManager.AddListener(Available, this);
        }
        else
          UnselectAll();
      }
    }

    public ISelection<T> Selection { get; set; }

    [Delegator(nameof(Selection), nameof(ISelection.Items))]
    public IEnumerable<T> SelectedItems => Selection.Items;

    public SelectionVM(ISelection<T> selection, IObservableList<T> available)
    {
      Selection = selection;
      RaisePropertyChanged(nameof(Selection));
      Available = available;
    }

    /// <summary>
    /// A Remove drops only selected items no longer available. A Reset keeps only items still available. An empty
    /// result is stored as null, and the selection is written only if it actually changed.
    /// </summary>
    public bool ReceiveWeakEvent(System.Type managerType, object sender, System.EventArgs e)
    {
      if (Selection.Items == null)
        return true;

      var eChanged = (NotifyCollectionChangedEventArgs)e;
      var updatedSelection = Selection.Items;

      if (eChanged.Action == NotifyCollectionChangedAction.Remove)
      {
        updatedSelection = Selection.Items.Where(i => Available.Contains(i)).ToList();
      }


      if (eChanged.Action == NotifyCollectionChangedAction.Reset)
      {
        // Intersect also drops duplicate selected items, which the Remove branch keeps. Add,
        // Replace and Move leave the items as they were.
        updatedSelection = Selection.Items.Intersect(Available).ToList();
      }

      if (!updatedSelection.Any())
        updatedSelection = null;

      if (IsChanged(updatedSelection, Selection.Items))
        Selection.Items = updatedSelection;

      return true;
    }
    
    /// <summary>
    /// Compares element by element and in order, so [A,B] against [B,A] counts as changed. Two
    /// nulls are equal, while null against any list counts as changed, even against an empty one.
    /// </summary>
    private bool IsChanged(IEnumerable<T> updated, IEnumerable<T> old)
    {
      if ((updated == null) || (old == null))
        return (updated != old);

      var updEnumerator = updated.GetEnumerator();

      var oldEnumerator = old.GetEnumerator();

      for (; ; )
      {
        bool updEnd = !updEnumerator.MoveNext();
        bool oldEnd = !oldEnumerator.MoveNext();

        if (updEnd && oldEnd)
          return false;
        // ReSharper disable once PossibleUnintendedReferenceComparison
        if (updEnd || oldEnd ||
            !Equals(updEnumerator.Current, oldEnumerator.Current))
          return true;
      }
    }

    public bool IsSelected(T item)
    {
      return (Selection.Items != null) && Selection.Items.Contains(item);
    }

    public void Select(T item, bool addToSelection = false)
    {
      Select(item.Yield(), addToSelection);
    }

    /// <summary>
    /// Stores the symmetric difference of the old selection and items. Without addToSelection, old
    /// starts empty, so the result is just items with duplicates removed. With it, items already
    /// selected are toggled off: old [A,B] with items [B,C] gives [A,C]. An empty outcome is stored
    /// as an empty list.
    /// </summary>
    public void Select(IEnumerable<T> items, bool addToSelection = false)
    {
      var old = Selection.Items;

      if (old == null || !addToSelection)
        old = new List<T>();

      var tremove = old.Except(items).ToList();
      var tadd = items.Except(old).ToList();

      Selection.Items = tremove.Concat(tadd).ToList();
    }

    public void UnselectAll()
    {
      Selection.Items = null;
    }

    public void SelectAll()
    {
      // Copies the list so later changes to Available do not alter the stored selection; an empty
      // list is stored as null.
      var availCopy = new List<T>(Available);
      if (!availCopy.Any())
        availCopy = null;
      Selection.Items = availCopy;
    }
  }
}
