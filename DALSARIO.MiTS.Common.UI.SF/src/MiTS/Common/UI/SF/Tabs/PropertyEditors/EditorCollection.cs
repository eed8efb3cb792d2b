using Syncfusion.Windows.PropertyGrid;
using System.Collections.ObjectModel;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors
{
    public class EditorCollectionEntry
    {
        public EditorCollection Source { get; set; }
    }

    /// <summary>
    /// This is the CustomEditorCollection used to expose the gui Editors for properties
    /// It supports merging with other collections, and basic CustomEditorCollection functionality.
    /// </summary>
    public class EditorCollection : ObservableCollection<CustomEditor>
    {
        public CustomEditorCollection CustomEditorCollection
        {
            get
            {
                // A new collection is built on every read, so changes to it are not stored.
                CustomEditorCollection res = new CustomEditorCollection();

                // Merged collections are added first, in merge order, and this collection's own
                // editors come last. Nested merges are flattened recursively.
                foreach (var col in MergedCollections)
                {
                    // A null Source throws here.
                    foreach (var item in col.Source.CustomEditorCollection) res.Add(item);
                }

                foreach (var item in this) res.Add(item);

                return res;
            }
        }

        public ObservableCollection<EditorCollectionEntry> MergedCollections { get; set; } = new ObservableCollection<EditorCollectionEntry>();
    }
}
