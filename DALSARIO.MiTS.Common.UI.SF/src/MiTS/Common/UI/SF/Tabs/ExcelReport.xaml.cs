/*
 * A WPF user control that wraps a Syncfusion data grid for tabular reports. Dependency properties
 * let a host supply a selected item to scroll to, a column generation handler, a double-click
 * handler, a row colour converter and a header. The view model in DataContext drives grouping and
 * hidden columns: they are applied when the context changes and whenever it raises
 * PropertyChanged. On load, an Excel exporter and a printer are attached to the control through
 * ContentProperties. Header row height is measured by hand and cached in _headersHeight.
 * _recalcColumns tells the next grid load to reset the column widths so that the minimum widths
 * found during that measurement take effect.
 */
using DALSARIO.MiTS.Common.UI.SF.Exporting;
using DALSARIO.MiTS.Common.UI.SF.Print;
using DALSARIO.MiTS.Common.VM.Tabs.Print;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities;
using DALSARIO.MiTS.Common.UI.SF.WpfUtilities.Docking;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Tabs.ExcelReports;
using DALSARIO.Utilities.Logs;
using DALSARIO.Utilities.SortAlgorithms;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Grid.Cells;
using Syncfusion.UI.Xaml.ScrollAxis;
using Syncfusion.XlsIO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
  /// <summary>
  /// Interaction logic for ExcelReport.xaml
  /// </summary>
  public partial class ExcelReport : UserControl, IVisibilityDependent
  {
    public static readonly DependencyProperty SelectedItemProperty =
        DependencyProperty.Register("SelectedItem", typeof(object), typeof(ExcelReport), new FrameworkPropertyMetadata(null, OnSelectedItemChanged));

    /// <summary>
    /// Scrolls only while keyboard focus is outside the control, so a selection the user makes
    /// inside the grid does not move the view under them.
    /// </summary>
    private static void OnSelectedItemChanged ( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ExcelReport self = (ExcelReport)d;

      if (!self.IsKeyboardFocusWithin)
        self.ScrollToSelectedItem();
    }

    public object SelectedItem
    {
      get { return GetValue( SelectedItemProperty ); }
      set { SetValue( SelectedItemProperty, value ); }
    }

    /// <summary>
    /// Sort comparer that maps each operand through a delegate and compares the mapped values with
    /// the inner comparer.
    /// </summary>
    private class DelegateComparer : IComparer<object>
    {
      private readonly IComparer<object> _inner;
      private readonly Func<object, object> _mapping;

      public DelegateComparer ( IComparer<object> inner, Func<object, object> mapping )
      {
        _inner = inner;
        _mapping = mapping;
      }

      public int Compare ( object x, object y )
      {
        return _inner.Compare( _mapping( x ), _mapping( y ) );
      }
    }

    public static readonly DependencyProperty ColumnGeneratorProperty =
        DependencyProperty.Register("ColumnGenerator", typeof(IColumnGenerationHandler), typeof(ExcelReport));

    public IColumnGenerationHandler ColumnGenerator
    {
      get { return (IColumnGenerationHandler)GetValue( ColumnGeneratorProperty ); }
      set { SetValue( ColumnGeneratorProperty, value ); }
    }

    public static readonly DependencyProperty DoubleClickHandlerProperty =
        DependencyProperty.Register("DoubleClickHandler", typeof(IDoubleClickHandler), typeof(ExcelReport));

    public IDoubleClickHandler DoubleClickHandler
    {
      get { return (IDoubleClickHandler)GetValue( DoubleClickHandlerProperty ); }
      set { SetValue( DoubleClickHandlerProperty, value ); }
    }

    public static readonly DependencyProperty RowColorConverterProperty =
      DependencyProperty.Register("RowColorConverter", typeof(IValueConverter), typeof(ExcelReport), new FrameworkPropertyMetadata(OnRowColorConverterChanged));

    /// <summary>
    /// Puts an implicit Style for VirtualizingCellsControl into this control's resources, binding
    /// Background to each row's data item through the new converter. Each change replaces the
    /// previous style.
    /// </summary>
    private static void OnRowColorConverterChanged ( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ExcelReport self = d as ExcelReport;
      if (self != null)
      {
        Style style = new Style();
        Binding b = new Binding(".");
        b.Converter = e.NewValue as IValueConverter;
        style.Setters.Add( new Setter(Control.BackgroundProperty, b) );
        self.Resources[typeof( VirtualizingCellsControl )] = style;
      }
    }


    public IValueConverter RowColorConverter
    {
      get { return (IValueConverter)GetValue( RowColorConverterProperty ); }
      set { SetValue( RowColorConverterProperty, value ); }
    }



    public string Header
    {
      get { return (string)GetValue( HeaderProperty ); }
      set { SetValue( HeaderProperty, value ); }
    }

    public static readonly DependencyProperty HeaderProperty =
        DependencyProperty.Register("Header", typeof(string), typeof(ExcelReport));

    /// <summary>
    /// Set by Opened and after the header is measured; OnGridLoad consumes it and clears it.
    /// </summary>
    private bool _recalcColumns = false;
    private double _headersHeight = double.NaN;

    public ExcelReport ()
    {
      InitializeComponent();

      this.grid.MouseDoubleClick += new MouseButtonEventHandler( this.OnDoubleClick );
      // Swaps the grid's "Numeric" cell renderer for PotentiallyNumericRenderer under the same
      // key.
      this.grid.CellRenderers.Remove( "Numeric" );
      this.grid.CellRenderers.Add( "Numeric", new PotentiallyNumericRenderer() );
      this.Loaded += new RoutedEventHandler( this.OnLoaded );
      this.grid.Loaded += new RoutedEventHandler( this.OnGridLoad );
      this.DataContextChanged += new DependencyPropertyChangedEventHandler( this.ExcelReport_DataContextChanged );
    }



    /// <summary>
    /// Always tries to scroll to the selected item. Then, only when a recalculation is pending, it
    /// sets every fixed column width back to automatic (NaN) and refreshes the sizer, so widths are
    /// recomputed against the MinimumWidth values set in grid_QueryRowHeight.
    /// </summary>
    private void OnGridLoad ( object sender, RoutedEventArgs e )
    {
      this.ScrollToSelectedItem();
      if (!this._recalcColumns)
        return;
      if ( grid.Columns.Any())
      {
        foreach (GridColumn column in this.grid.Columns)
        {
          if (!double.IsNaN( column.Width ))
            column.Width = double.NaN;
        }
        this.grid.GridColumnSizer.Refresh();
      }
      this._recalcColumns = false;
    }


    /// <summary>
    /// Moves the PropertyChanged subscription from the old context to the new one, so only the
    /// current view model triggers column visibility updates.
    /// </summary>
    private void ExcelReport_DataContextChanged ( object sender, DependencyPropertyChangedEventArgs e )
    {
      if (e.NewValue != null)
      {
        if (!(e.NewValue is INotifyPropertyChanged newValue))
          return;
        newValue.PropertyChanged += new PropertyChangedEventHandler( this.ExcelReport_PropertyChanged );
      }
      if (e.OldValue == null)
        return;
      if (!(e.OldValue is INotifyPropertyChanged oldValue))
        return;
      oldValue.PropertyChanged -= new PropertyChangedEventHandler( this.ExcelReport_PropertyChanged );
    }

    /// <summary>
    /// Any property change on the view model reapplies hidden columns. The work is marshalled
    /// synchronously onto the control's dispatcher, so the event can be raised from another thread.
    /// </summary>
    private void ExcelReport_PropertyChanged ( object sender, PropertyChangedEventArgs e )
    {
      this.Dispatcher.Invoke( () =>
      {
        if (!( this.DataContext is IShowHideHeaderColumnReport context ))
          return;
        this.SetColumnVisibility( context );
      } );
    }

    /// <summary>
    /// Forwards the grid's selected item to the handler. The event is marked handled only when a
    /// handler actually ran.
    /// </summary>
    private void OnDoubleClick ( object sender, MouseButtonEventArgs e )
    {
      object selectedItem = this.grid.SelectedItem;
      if (selectedItem == null || this.DoubleClickHandler == null)
        return;
      this.DoubleClickHandler.Handle( selectedItem );
      e.Handled = true;
    }

    /// <summary>
    /// Defers column width recalculation to the next grid load.
    /// </summary>
    public void Opened ()
    {
      this._recalcColumns = true;
    }

    public void Closed ()
    {
    }

    /// <summary>
    /// Rebuilds grouping from scratch in the order given by GroupColumns. It does nothing until the
    /// grid has columns, so grouping set before column generation is not applied here.
    /// </summary>
    private void RegenColumnDescriptions ()
    {
      if (!(this.DataContext is IGroupedDataReport data))
        return;
      if (this.grid.Columns.Count <= 0)
        return;
      this.grid.GroupColumnDescriptions.Clear();
      foreach (string groupColumn in data.GroupColumns)
        this.grid.GroupColumnDescriptions.Add( new GroupColumnDescription()
        {
          ColumnName = groupColumn
        } );
    }

    /// <summary>
    /// DataContext is passed as a lambda, so the export reads the context current at export time.
    /// RowColorConverter, Header and LoggerProps are captured once, when the control loads. The
    /// export itself is run through the grid's Dispatcher.
    /// </summary>
    private void OnLoaded ( object sender, RoutedEventArgs e )
    {
      var myExporter = new DataGridExporter(this.grid, ()=>this.DataContext, this.RowColorConverter, this.Header);
      IExporter exporter = new ExcelExporter( () => this.grid.Dispatcher.Get( myExporter.Export ) ) { LoggerProps = (this.DataContext as ILoggerElement)?.LoggerProps };
      ContentProperties.SetExporter( this, exporter );
      IPrinter printer = new SfDataGridPrinter( this.grid );
      ContentProperties.SetPrinter( this, printer );
    }

    /// <summary>
    /// Moves the view's current item to SelectedItem, then scrolls to rows half a screen above and
    /// below it so that it ends up near the middle. Example: ActualHeight 500 and RowHeight 25 give
    /// num 20. At position 50, the rows are max(1, 40) = 40 and min(itemCount, 60). Any exception
    /// is logged as a warning and swallowed.
    /// </summary>
    private void ScrollToSelectedItem ()
    {
      try
      {
        if (this.grid.View == null || !this.grid.View.Contains( this.SelectedItem ))
          return;
        this.grid.View.MoveCurrentTo( this.SelectedItem );
        int currentPosition = this.grid.View.CurrentPosition;
        int num = (int)(this.grid.ActualHeight / this.grid.RowHeight);
        int rowIndex1 = (int)Math.Max( 1.0, currentPosition - num / 2.0 );
        // Counts the items by enumerating the whole ItemsSource, so the lower bound never passes
        // the last item.
        int rowIndex2 = (int)Math.Min( ( (IEnumerable)this.grid.ItemsSource ).Cast<object>().Count<object>(), currentPosition + num / 2.0 );
        this.grid.ScrollInView( new RowColumnIndex( rowIndex1, 0 ) );
        this.grid.ScrollInView( new RowColumnIndex( rowIndex2, 0 ) );
      }
      catch (Exception ex)
      {
        if (this.DataContext is ILoggerElement dataContext)
          dataContext.LoggerProps?.Logger.Warning( "Excel Report", ex );
      }
    }

    /// <summary>
    /// Reacts only to DataContext changes. Column visibility is applied here only when the context
    /// implements both IGroupedDataReport and IShowHideHeaderColumnReport, because of the early
    /// return above.
    /// </summary>
    protected override void OnPropertyChanged (
      DependencyPropertyChangedEventArgs e )
    {
      base.OnPropertyChanged( e );
      if ( ! ReferenceEquals( e.Property, DataContextProperty ) )
        return;
      this._headersHeight = double.NaN;

      if (!( this.DataContext is IGroupedDataReport dataContext
            ))
        return;
      this.RegenColumnDescriptions();

      if (!( this.DataContext is IShowHideHeaderColumnReport context
            ))
        return;
      this.SetColumnVisibility( context );
    }

    /// <summary>
    /// Hides every column whose MappingName is listed and shows every other column, so earlier
    /// hidden states are overwritten.
    /// </summary>
    private void SetColumnVisibility ( IShowHideHeaderColumnReport vm )
    {
      List<string> source = vm.HiddenColumns.ToList<string>();
      foreach (GridColumn column in this.grid.Columns)
        column.IsHidden = source.Contains( column.MappingName );
    }

    /// <summary>
    /// A column listed as hidden is hidden and skips both the custom generator and the sort
    /// comparer. Other columns go to ColumnGenerator, which may rename or cancel them. Text columns
    /// that survive get an alphanumeric sort comparer.
    /// </summary>
    private void grid_AutoGeneratingColumn ( object sender, AutoGeneratingColumnArgs e )
    {
      this._headersHeight = double.NaN;

      if (this.DataContext is IShowHideHeaderColumnReport context)
      {
        List<string> list = context.HiddenColumns.ToList<string>();
        if (list.Contains( e.Column.MappingName ))
        {
          e.Column.IsHidden = true;
          return;
        }
      }
      IColumnGenerationHandler columnGenerator = this.ColumnGenerator;
      if (columnGenerator != null)
        columnGenerator.OnGeneratingColumn( sender, e );
      if ( e.Cancel || e.Column.CellType != "TextBox")
        return;

      // The comparer reads the sorted property by reflection on each item, so every item must
      // expose a public property named by the column's MappingName; otherwise GetProperty returns
      // null and the comparison throws.
      this.grid.SortComparers.Add(
        new SortComparer()
        {
          PropertyName = e.Column.MappingName,
          Comparer = new DelegateComparer(new AlphanumericComparator(), 
                                          (object o) => o.GetType().GetProperty(e.Column.MappingName).GetValue(o, null) )
        } );


    }

    /// <summary>
    /// Row 0 is the header: it reuses the cached height when one exists, and is otherwise measured.
    /// Other rows take the grid's auto height only when it exceeds 24. A failed auto-height query
    /// leaves the event unhandled, so the grid keeps its default height.
    /// </summary>
    private void grid_QueryRowHeight ( object sender, QueryRowHeightEventArgs e )
    {
      if ( e.RowIndex == 0 && !double.IsNaN( this._headersHeight ) )
      {
        e.Height = this._headersHeight;
        e.Handled = true;
      }
      else
      {
        double height;
        if (!this.grid.GridColumnSizer.GetAutoRowHeight( e.RowIndex, new GridRowSizingOptions(), out height, false ))
          return;
        if ( e.RowIndex == 0 )
        {
          e.Height = 0.0;
          GridHeaderCellControl headerCell = new GridHeaderCellControl();
          headerCell.Style = (Style)( this.Resources[ "headerStyle" ] );
          headerCell.ContentTemplate = (DataTemplate)( this.Resources[ "HeaderTemplate" ] );
          foreach (GridColumn column in this.grid.Columns)
          {
            if (!double.IsNaN( column.ActualWidth ))
            {
              // For each column with a known width, b starts at ActualWidth minus 40 and grows to
              // the widest single word, measured unconstrained. The full header is then measured
              // at b plus 40 wide to get its wrapped height. Example: ActualWidth 140 gives b =
              // 100; if the widest word measures 120, then b = 120 and the full header is measured
              // at 160.
              double b = column.ActualWidth - 40.0;
              foreach ( var word in column.HeaderText.Split( ' ' ) )
              {
                headerCell.Content = word;
                headerCell.Measure( new Size( 0.0, double.PositiveInfinity ) );
                headerCell.Measure( new Size( double.PositiveInfinity, double.PositiveInfinity ) );
                b = Math.Max( b, headerCell.DesiredSize.Width );
              }
              headerCell.Content = column.HeaderText;
              headerCell.Measure( new Size( 0.0, double.PositiveInfinity ) );
              headerCell.Measure( new Size( b + 40.0, double.PositiveInfinity ) );
              e.Height = Math.Max( e.Height, headerCell.DesiredSize.Height );
              // The minimum width keeps the longest header word from being split when the column
              // is later narrowed.
              column.MinimumWidth = headerCell.DesiredSize.Width + 40.0;
            }
          }
          this._headersHeight = e.Height;
          // Triggers a width reset on the next grid load so the new minimum widths apply.
          this._recalcColumns = true;
        }
        else if (height > 24.0)
          e.Height = height;
        e.Handled = true;
      }
    }
  }
}
