/*
 * A ribbon item that shows a selectable list and exposes a command for item clicks. Items and
 * SelectedItem are stored under their exposed name constants, while ItemClick passes no key. All
 * three raise change notices through Set.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM.Menu
{
    public class ListBox : ObservableObject, IRibbonItem
    {
        public const string ItemsProperty = nameof(Items);
        public const string SelectedItemProperty = nameof(SelectedItem);
        public ObservableCollection<object> Items
        {
            get => Get<ObservableCollection<object>>(ItemsProperty);
            set => Set(value, ItemsProperty);
        }
        public object SelectedItem
        {
            get => Get<object>(SelectedItemProperty);
            set => Set(value, SelectedItemProperty);
        }

        public ICommand ItemClick 
        {
            get => Get<ICommand>();
            set => Set(value); 
        }
    }
}
