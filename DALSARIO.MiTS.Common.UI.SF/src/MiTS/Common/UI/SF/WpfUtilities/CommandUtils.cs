using Syncfusion.Windows.Tools.Controls;
using System.Windows;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.UI.SF.WpfUtilities
{
    public static class CommandUtils
    {
        /// <summary>
        /// Attached dependency property that allows to attach a
        /// DoubleClick command to a tab item.
        /// </summary>
        public static readonly DependencyProperty DataGridDoubleClickProperty =
          DependencyProperty.RegisterAttached("DataGridDoubleClickCommand",
            typeof(ICommand), typeof(CommandUtils),
            new PropertyMetadata(AttachOrRemoveDataGridDoubleClickEvent));

        /// <summary>
        /// Attached DependencyProperty helper for the DataGridDoubleClickCommandProperty. 
        /// </summary>
        public static ICommand GetDataGridDoubleClickCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(DataGridDoubleClickProperty);
        }
        public static void SetDataGridDoubleClickCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(DataGridDoubleClickProperty, value);
        }


        /// <summary>
        /// This only acts on TabItemExt. The handler is added only on a null to non-null change and
        /// removed only on the reverse. Swapping one command for another keeps a single
        /// subscription, because the handler reads the current command at click time.
        /// </summary>
        public static void AttachOrRemoveDataGridDoubleClickEvent(DependencyObject obj,
          DependencyPropertyChangedEventArgs args)
        {
            if (obj is TabItemExt dataGrid)
            {
                if ((args.OldValue == null) && (args.NewValue != null))
                {
                    dataGrid.MouseDoubleClick += ExecuteDataGridDoubleClick;
                }
                else if ((args.OldValue != null) && (args.NewValue == null))
                {
                    dataGrid.MouseDoubleClick -= ExecuteDataGridDoubleClick;
                }
            }  
        }

        /// <summary>
        /// Event function that is invoked when a user double-clicks the tab item.
        /// </summary>
        /// <param name="sender">
        /// The source of the double-click event.
        /// </param>
        /// <param name="args">
        /// Event arguments for the MouseButtonEvent.
        /// </param>
        private static void ExecuteDataGridDoubleClick(object sender, MouseButtonEventArgs args)
        {
            // The clicked element itself is the parameter for both CanExecute and Execute.
            DependencyObject dataGrid = sender as DependencyObject;
            ICommand command = (ICommand)dataGrid.GetValue(DataGridDoubleClickProperty);

            if (command != null)
            {
                if (command.CanExecute(dataGrid))
                {
                    command.Execute(dataGrid);
                }
            }
        }
    }
}
