/*
 * Finds the tab caption tooltip for a visual element in a Syncfusion docking layout. Inside an MDI
 * window, it reads the tooltip attached to the window's content. Otherwise, when the element's
 * docking data context carries a tooltip, it reads the one on the enclosing TabItem's content.
 * Anything else gives null, and ConvertBack returns the value unchanged.
 */
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.UI.SF;

public class Tooltipconverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (VisualUtils.FindAncestor(value as Visual, typeof(MDIWindow)) is MDIWindow window)
        {
            return DocumentContainer.GetTabCaptionToolTip((DependencyObject)window.Content);
        }
        else if (DockingManager.GetInternalDataContext(value as TextBlock) != null
	        && DocumentContainer.GetTabCaptionToolTip(DockingManager.GetInternalDataContext(value as TextBlock)) != null)
        {
	        if (VisualUtils.FindAncestor(value as Visual, typeof(TabItem)) is TabItem tabItem && tabItem.Content !=
	            null)
		        return DocumentContainer.GetTabCaptionToolTip(tabItem.Content as DependencyObject);
		        else
			        return null;
      
        }
		else
		{
			return null;
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }

}
