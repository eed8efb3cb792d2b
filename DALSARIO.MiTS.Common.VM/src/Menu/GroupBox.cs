/*
 * A ribbon item that nests further ribbon items under a caption. Buttons is stored under the
 * ButtonsProperty key, which its getter and setter share.
 */
using System.Collections.ObjectModel;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM.Menu
{
    public class GroupBox : ObservableObject, IRibbonItem
    {
        public const string ButtonsProperty = nameof(Buttons);
        public string Text { get; set; }
        public ObservableCollection<IRibbonItem> Buttons { get => Get<ObservableCollection<IRibbonItem>>(ButtonsProperty); set => Set(value, ButtonsProperty); }
    }
}
