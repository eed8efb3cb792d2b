/*
 * Shows verification outputs in a Syncfusion grid whose Mark column sorts alphanumerically. A
 * static context-menu command dismisses rows, and a double-click highlights the row's entity in
 * the active AutoCAD document. The highlight state is kept in two fields: a new double-click first
 * unhighlights the previous entity by its id. CloseDocument drops the entity reference, so the
 * next double-click skips the unhighlight step. Row heights are computed per row.
 */
using static DALSARIO.Civil3DIntegrator.Data.VerificationOutput;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.Civil3DIntegrator.Data.VM;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.Utilities.SortAlgorithms;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using Syncfusion.UI.Xaml.Grid;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Acad = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace DALSARIO.Civil3DIntegrator.UI
{
    /// <summary>
    /// Interaction logic for VerificationPanel.xaml
    /// </summary>
    public partial class VerificationPanel : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Dismiss removes from this collection directly, so Outputs must be set before any
        /// dismissal.
        /// </summary>
        private ObservableCollection<VerificationOutputVM> _outputs;
        /// <summary>
        /// Serves only as a marker that something is highlighted; unhighlighting reopens the entity
        /// through _highlightedEntityId in a fresh transaction.
        /// </summary>
        private Entity _highlightedEntity;
        private ObjectId _highlightedEntityId;

        public VerificationPanel()
        {
            InitializeComponent();
            // Replaces the grid's default sorting for the Mark property with AlphanumericComparer.
            VerificationGrid.SortComparers.Add(new Syncfusion.Data.SortComparer()
            {
                Comparer = new AlphanumericComparer(),
                PropertyName = "Mark"
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public ObservableCollection<VerificationOutputVM> Outputs
        {
            get { return _outputs; }
            set
            {
                _outputs = value;
                RaisePropertyChanged(nameof(Outputs));
            }
        }

        #region Commands
        private void Dismiss(VerificationOutputVM verificationOutputVM)
        {
            // Items not in the collection are ignored, including null when the selection is not a
            // VerificationOutputVM.
            if(!_outputs.Contains(verificationOutputVM))
                return;

            _outputs.Remove(verificationOutputVM);
            RaisePropertyChanged(nameof(Outputs));
        }

        private static ICommand _dismiss;

        /// <summary>
        /// Created lazily once and shared by every panel. Each invocation finds its own panel by
        /// walking up from the grid.
        /// </summary>
        public static ICommand DismissCommand => _dismiss ??=
            new SimpleCommand<GridRecordContextMenuInfo>(OnDismiss);
        
        private static void OnDismiss(GridRecordContextMenuInfo gridRecordContext)
        {
            if (gridRecordContext == null)
                return;
            var dataGrid = gridRecordContext.DataGrid;
            var parentGrid= dataGrid.FindParent<VerificationPanel>();
            // Acts on the grid's selected item, not on the record passed in the context-menu info.
            parentGrid.Dismiss(dataGrid.SelectedItem as VerificationOutputVM);
        }

        #endregion

        public void CloseDocument()
        {
            // Only the marker is cleared; the stale id is overwritten at the next highlight.
            _highlightedEntity = null;
        }
        private void VerificationGrid_CellDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var dataGrid = (SfDataGrid)sender;
            // A negative index means no row is selected.
            if (dataGrid.SelectedIndex < 0)
                return;
            var selectedItem = dataGrid.SelectedItem as VerificationOutputVM;
            if (selectedItem != null && selectedItem.HighlightedEntity != ObjectId.Null)
            {
                Document document = Acad.DocumentManager.MdiActiveDocument;
               
                using (Transaction transaction = document.Database.TransactionManager.StartTransaction())
                {
                    // Unhighlighting the previous entity first keeps at most one entity
                    // highlighted by this panel.
                    if (_highlightedEntity != null)
                        transaction.GetObject<Entity>(_highlightedEntityId).Unhighlight();
                    _highlightedEntity = transaction.GetObject<Entity>(selectedItem.HighlightedEntity);
                    _highlightedEntityId = selectedItem.HighlightedEntity;
                    _highlightedEntity.Highlight();
                    // Also makes that entity the editor's implied selection.
                    document.Editor.SetImpliedSelection(new [] { selectedItem.HighlightedEntity });
                }
            }
        }
        /// <summary>
        /// Syncfusion auto sizes all rows due to the "Description" field resized to multi-line.
        /// To prevent this it is required to use the AutoSizeColumnsMode="None", 
        /// but requires to manually auto size all rows.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VerificationGrid_OnQueryRowHeight(object sender, QueryRowHeightEventArgs e)
        {
            // Measures the row without the Type column. When no auto height is returned, the event
            // stays unhandled and the default height applies.
            if (VerificationGrid.GridColumnSizer.GetAutoRowHeight(e.RowIndex,
                    new GridRowSizingOptions() { ExcludeColumns = new System.Collections.Generic.List<string>() { nameof(Data.VerificationOutput.Type) } }, out var height))
            {
                e.Height = height;
                e.Handled = true;
            }
        }
        
        
        /// <summary>
        /// A null Mark sorts first, and two null Marks compare equal. Items that are not
        /// VerificationOutputVM count as having a null Mark. All other cases go to
        /// AlphanumComparator.
        /// </summary>
        private class AlphanumericComparer: System.Collections.Generic.IComparer<object>
        {
            public int Compare(object x, object y)
            {
                var vm1 = x as VerificationOutputVM;
                var vm2 = y as VerificationOutputVM;
                if (vm1?.Mark is null && vm2?.Mark is null) return 0;
                if (vm1?.Mark is null) return -1;
                if (vm2?.Mark is null) return 1;
                return new AlphanumComparator().Compare(vm1.Mark, vm2.Mark);
            }
        }
    }
}
