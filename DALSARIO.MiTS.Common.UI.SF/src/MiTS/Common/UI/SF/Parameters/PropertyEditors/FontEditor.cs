/*
 * A combo box editor for FontCollectionName properties. Each name in the current value's Names
 * becomes its own FontCollectionName that shares the same Names list. A null value gives an empty
 * list.
 */
using System.Collections;
using System.Linq;
using DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors;
using DALSARIO.MiTS.Common.VM.PropertyGrid;
using Syncfusion.Windows.PropertyGrid;

namespace DALSARIO.MiTS.Common.UI.SF.Parameters.PropertyEditors;

public class FontEditor : ComboBoxEditor
{
	protected override IEnumerable GetItemSource(PropertyItem info)
	{
		if (info.Value == null) return Enumerable.Empty<FontCollectionName>();

		var vm = (FontCollectionName) info.Value;
		return vm.Names.Select(n => new FontCollectionName(n, vm.Names));
	}
}
