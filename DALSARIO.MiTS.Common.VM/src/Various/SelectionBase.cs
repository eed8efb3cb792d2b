/*
 * Minimal observable selection: Items holds the chosen elements, the untyped ISelection view
 * returns the same sequence, and Clear sets it to null rather than to an empty list.
 */
using System.Collections.Generic;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM.Various
{
    public class SelectionBase<T> : ObservableObject, ISelection<T>, ISelectionView<T>
    {
        public IEnumerable<T> Items
        {
            get { return Get<IEnumerable<T>>(); }
            set { Set(value); }
        }
        System.Collections.IEnumerable ISelection.Items => Items;

        public void Clear()
        {
            Items = null;
        }
    }
}
