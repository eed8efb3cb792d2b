/*
 * Observable holder for whichever selection is current; it exposes that selection's items untyped,
 * and null when no source is set.
 */
using System.Collections;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM.Various
{

    public class ObjectSelection : ObservableObject
    {
        public ISelection SelectionSource
        {
            get { return Get<ISelection>(); }
            set { Set(value); }
        }

        [Delegator(nameof(SelectionSource), nameof(ISelection.Items))]
        public IEnumerable Items
        {
            get
            {
                return SelectionSource?.Items;
            }
        }

        public void Clear()
        {
            // Empties the source itself before dropping the reference, so anything else holding
            // that selection sees it cleared too.
            SelectionSource?.Clear();
            SelectionSource = null;
        }
    }
}
