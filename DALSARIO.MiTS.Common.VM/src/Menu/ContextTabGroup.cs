/*
 * Holds a coloured, labelled set of ribbon tabs whose visibility can be toggled. Only IsVisible
 * raises change notices; Label, Color and Tabs are plain properties.
 */
using System.Collections.ObjectModel;
using System.Windows.Media;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM.Menu
{
    public class ContextTabGroup : ObservableObject //The gold part in the ribbon
    {
        public string Label { get; set; }

        public bool IsVisible
        {
            get => Get<bool>();
            set => Set(value);
        }

        public Color Color { get; set; }
        public ObservableCollection<Tab> Tabs { get; set; } = new ObservableCollection<Tab>();
    }
}
