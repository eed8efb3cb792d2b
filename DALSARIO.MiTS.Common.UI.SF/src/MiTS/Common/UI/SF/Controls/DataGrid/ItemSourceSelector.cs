using System.Collections;
using Syncfusion.UI.Xaml.Grid;

namespace DALSARIO.MiTS.Common.UI.SF.Controls.DataGrid
{
    /// <summary>
    /// Gives a grid combo box column its items from the grid's data context: the property named
    /// by the key (for example "C3DNetworks"); none when the context has no such property.
    /// </summary>
    public class ItemSourceSelector : IItemsSourceSelector
    {
        private readonly string _itemSourceKey;

        public ItemSourceSelector(string itemSourceKey)
        {
            _itemSourceKey = itemSourceKey;
        }

        public IEnumerable GetItemsSource(object record, object dataContext)
        {
            return dataContext?.GetType().GetProperty(_itemSourceKey)?.GetValue(dataContext) as IEnumerable;
        }
    }
}
