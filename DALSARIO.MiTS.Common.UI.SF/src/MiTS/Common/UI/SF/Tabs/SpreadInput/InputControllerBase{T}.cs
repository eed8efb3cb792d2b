/*
 * Adapts an observable list of row view models to a spreadsheet-style grid. Subclasses describe
 * the columns, headers and read-only cells, and this base reads and writes each cell by reflecting
 * on the property named for its column. Rows are always addressed through a SortedList wrapper, so
 * a row index means a position in the current sort order, which SortColumn and SortAscending
 * choose. Item property changes and collection changes arrive as weak events and, like sort
 * changes, end in a deferred refresh that marks the sorted view stale and raises RefreshRequested.
 * Pasted text is turned into typed values by Parse, and batch edits go to an UpdateHelper when one
 * is supplied.
 */
using Autofac;
using DALSARIO.Library.ActionsManager;
using DALSARIO.Library.ActionsManager.Interfaces;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Common.VM.SpreadInput;
using DALSARIO.Utilities.SortAlgorithms;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.CellTypeDefinitions;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput
{
    public abstract class InputControllerBase<T> : ObservableObject, ISpreadInputController, IWeakEventListener
        where T: ISpreadInputItemVM
    {
        /// <summary>
        /// The source list in its own order. Rows and AllEntities read it, while indexed row access
        /// goes through _sortedEntities.
        /// </summary>
        private readonly IObservableList<T> _entities;
        /// <summary>
        /// Sorted view over _entities. Every row index passed to this class is resolved against it,
        /// so indexes shift whenever the sort changes.
        /// </summary>
        protected readonly SortedList<T> _sortedEntities;
        /// <summary>
        /// Used only to defer refreshes through ExecuteAfterAction.
        /// </summary>
        private readonly IActionMonitor _actionMonitor;

        #region Grid properties

        public abstract int Columns { get; }

        public abstract int HeaderRows { get; }

        public abstract IEnumerable<CellSpan> CellSpans { get; }

        public abstract string GetHeader(int row, int col);

        public abstract bool IsReadOnly(int row, int col);

        public abstract double GetColumnWidth(int col);

        public abstract string GetPropertyName(int col);

        /// <summary>
        /// Maps a target type to a parser. Unsupported types give null, and numeric text that fails
        /// to parse also gives null rather than throwing; the paste path treats both as a value to
        /// skip.
        /// </summary>
        private object? Parse(Type cellType, string val)
        {
            if (cellType == typeof(double))
            {
                return ParserHelper.DoubleParse(val);
            }

            if (cellType == typeof(int))
            {
                return ParserHelper.IntParse(val);
            }

            if (cellType == typeof(string))
            {
                return val;
            }

            if (cellType == typeof(Confirmation))
            {
                return ParserHelper.ConfirmationParse(val);
            }

            return null; //undefined
        }

        /// <summary>
        /// Returns null for read-only cells, so pasted text is never written into them. The target
        /// type is the runtime type of the current value; when that value is null, the declared
        /// property type is used. For example, a null int? cell resolves to int, so "12" parses to
        /// 12 while "abc" gives null. A column with no matching property falls back to string.
        /// </summary>
        public object? Parse(int row, int col, string val)
        {
            if (IsReadOnly(row, col)) return null;

            // A null cell value has no runtime type to parse against, so the declared property
            // type is used instead, with nullable types resolved to their underlying type.
            var current = this[row, col];
            var t = current?.GetType()
                    ?? (GetPropertySource(row, col).GetType().GetProperty(GetPropertyName(col)) is { } p
                        ? Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType
                        : typeof(string));
            return Parse(t, val);
        }

        public virtual bool SaveColWidthState => true;

        public virtual bool IsHidden(int colIndex) => false;

        public virtual object? GetToolTip(int col) => null;

        #endregion Grid properties

        /// <summary>
        /// Subscribes to each item's property changes only when T implements
        /// INotifyPropertyChanged. The sorted view is created afterwards, and its collection
        /// changes are what later keep those item subscriptions in step.
        /// </summary>
        protected InputControllerBase(Params parameters)
        {
            _actionMonitor = parameters.ActionMonitor;

            _entities = parameters.Entities;

            if (typeof(INotifyPropertyChanged).IsAssignableFrom(typeof(T)))
            {
                foreach (var o in _entities)
                {
                    PropertyChangedEventManager.AddListener((INotifyPropertyChanged)o, this, "");
                }
            }

            _sortedEntities = new SortedList<T>(_entities);
            _sortedEntities.OrderChanged += OnOrderChanged;
            CollectionChangedEventManager.AddListener(_sortedEntities, this);

            // Column -1 has no property, so GetComparableValueProvider returns null and the view
            // starts in source order.
            SortColumn = -1;

            // Without a batch updater view model, BatchUpdater stays null.
            if (parameters.BatchUpdater != null)
            {
                BatchUpdater = new UpdateHelper(this, parameters.BatchUpdater);
            }
        }

        public IEnumerable<T> AllEntities => _entities;

        public event EventHandler? RowOrderChanged;

        /// <summary>
        /// The sorted view raises this when its provider or direction changes, so listeners can
        /// recompute row indexes that now point at different items.
        /// </summary>
        private void OnOrderChanged(object? sender, EventArgs e)
        {
            RowOrderChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Receives both item property changes and collection changes from the sorted view. Only
        /// collection changes adjust subscriptions, and every event ends in a deferred refresh.
        /// Returning true tells the weak event manager that the event was handled.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (typeof(INotifyPropertyChanged).IsAssignableFrom(typeof(T))
                && e is NotifyCollectionChangedEventArgs collectionArgs)
            {
                HandleCollectionChanged(collectionArgs);
            }

            RequestRefresh();
            return true;
        }

        /// <summary>
        /// The SortColumn and SortAscending setters have already updated the sorted view; the
        /// refresh here makes the grid read it again.
        /// </summary>
        protected override void OnMyPropertyChanged(object? sender, PropertyChangedEventArgs args)
        {
            base.OnMyPropertyChanged(sender, args);
            if (args.PropertyName == nameof(SortColumn) || args.PropertyName == nameof(SortAscending))
                RequestRefresh();
        }

        #region Events

        /// <summary>
        /// Hands the refresh to the action monitor's ExecuteAfterAction instead of running it
        /// inline.
        /// </summary>
        protected void RequestRefresh()
        {
            _actionMonitor.ExecuteAfterAction(PrivateRequestRefresh);
        }

        /// <summary>
        /// Marks the sorted view for a full re-sort before telling the grid to redraw; the sort
        /// itself runs lazily on the next read.
        /// </summary>
        private void PrivateRequestRefresh()
        {
            _sortedEntities.Update();
            RefreshRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Keeps item subscriptions in step with the collection: removed items are unsubscribed and
        /// added items are subscribed. A Reset carries no item lists, so on Reset every current
        /// entity is subscribed again.
        /// </summary>
        private void HandleCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var o in _entities)
                {
                    PropertyChangedEventManager.AddListener((INotifyPropertyChanged)o!, this, "");
                }
            }

            if (e.OldItems != null)
            {
                foreach (T o in e.OldItems.Cast<T>())
                {
                    PropertyChangedEventManager.RemoveListener((INotifyPropertyChanged)o!, this, "");
                }
            }

            if (e.NewItems != null)
            {
                foreach (T o in e.NewItems.Cast<T>())
                {
                    PropertyChangedEventManager.AddListener((INotifyPropertyChanged)o!, this, "");
                }
            }
        }

        public event EventHandler? RefreshRequested;

        #endregion Events

        #region IReadOnlyCollection

        public virtual int FrozenColumns => 0;

        /// <summary>
        /// Counts the source list. The sorted view holds the same items, so this count also bounds
        /// the sorted row indexes.
        /// </summary>
        public virtual int Rows => _entities.Count;

        #endregion IReadOnlyList<object>

        #region IList<object>

        /// <summary>
        /// Batch copies read their source value through this method, so an override can supply
        /// something other than the indexer's value.
        /// </summary>
        public virtual object? GetPropertyValue(int row, int col) => this[row, col];

        /// <summary>
        /// Looks the property up on the runtime type of the row's source item, not on T, so
        /// properties declared only on a derived item type are found.
        /// </summary>
        protected object? GetValue(int row, int col)
        {
            ISpreadInputItemVM i = GetPropertySource(row, col);
            var prop = i.GetType().GetProperty(GetPropertyName(col));
            return prop!.GetValue(i);
        }

        /// <summary>
        /// Writes by reflection and silently ignores missing or read-only properties. Before
        /// setting, a long is narrowed to int, and strings are converted for enum, int and double
        /// properties; for example, "7" written to an int property becomes 7. Any other value is
        /// passed to SetValue unchanged.
        /// </summary>
        protected void SetValue(int row, int col, object? value)
        {
            ISpreadInputItemVM i = GetPropertySource(row, col);
            var prop = i.GetType().GetProperty(GetPropertyName(col));
            if (prop?.SetMethod == null)
                return; //can't set read-only properties

            if (prop.PropertyType == typeof(int) && value is long int64Val)
            {
                // Convert.ToInt32 throws OverflowException when the long is outside the int range.
                value = Convert.ToInt32(int64Val);
            } else if (prop.PropertyType.IsEnum 
                       && value is string v 
            ) {
                value = Enum.Parse(prop.PropertyType, v);
            } else if (prop.PropertyType == typeof(int) 
                       && value is string s
            ) {
                value = Convert.ToInt32(s);
            } else if (prop.PropertyType == typeof(double) 
                       && value is string dbl
                )
            {
                value = Convert.ToDouble(dbl);
            }


            prop.SetValue(i, value);
        }

        /// <summary>
        /// Gets a property for a given row and column. This property is either directly a property of the 
        /// <see cref="ISpreadInputItemVM"/>, or uses reflection to get a property from another 
        /// <see cref="ISpreadInputItemVM"/> this one refers to.
        /// </summary>
        /// <param name="row">The row</param>
        /// <param name="col">The column</param>
        public virtual object? this[int row, int col]
        {
            get => GetValue(row, col);
            set => SetValue(row, col, value);
        }

        /// <summary>
        /// The row index is a position in the sorted view, not in the source list.
        /// </summary>
        public T this[int row] => _sortedEntities[row];


        /// <summary>
        /// Returns the item's position in the current sort order.
        /// </summary>
        protected int IndexOf(T item)
        {
            return _sortedEntities.IndexOf(item);
        }

        #endregion IList<object>

        public virtual ICellTypeDefinition? GetCellType(int row, int col)
        {
            return null;
        }

        public IEnumerable<int> SelectedRows
        {
            get => Get<IEnumerable<int>>()!;
            set => Set(value);
        }

        #region IDisposable

        /// <summary>
        /// Removes the per-item subscriptions made in the constructor and in
        /// HandleCollectionChanged.
        /// </summary>
        public virtual void Dispose()
        {
            if (typeof(INotifyPropertyChanged).IsAssignableFrom(typeof(T)))
            {
                foreach (var e in _entities)
                {
                    PropertyChangedEventManager.RemoveListener((INotifyPropertyChanged)e!, this, "");
                }
            }

            CollectionChangedEventManager.RemoveListener(_entities, this);
        }

        #endregion IDisposable

        /// <summary>
        /// Bundles the constructor arguments so derived controllers can pass them through; the copy
        /// constructor takes over the same three references.
        /// </summary>
        public class Params
        {
            public IObservableList<T> Entities { get; }

            public UpdateHelperVM? BatchUpdater { get; }

            public IActionMonitor ActionMonitor { get; }

            public Params(IObservableList<T> entities, IActionMonitor actionMonitor, UpdateHelperVM? batchUpdater=null)
            {
                Entities = entities;
                BatchUpdater = batchUpdater;

                ActionMonitor = actionMonitor;
            }

            public Params(Params copyFrom)
                : this(
                    copyFrom.Entities,
                    copyFrom.ActionMonitor,
                    copyFrom.BatchUpdater)
            {
            }
        }

        /// <summary>
        /// A column can be sorted only when a comparable value can be produced for it.
        /// </summary>
        public bool CanSort(int col)
        {
            return GetComparableValueProvider(col) != null;
        }

        protected virtual IComparableValueProvider<T>? GetComparableValueProvider(int col)
        {
            // A negative column has no provider, which is how SortColumn = -1 turns sorting off.
            return col < 0 ? null : GetComparableValueProvider(GetPropertyName(col));
        }

        /// <summary>
        /// Only properties declared on T whose type implements IComparable can be sorted. Strings
        /// are wrapped so that alphanumeric ordering applies, and Confirmation values are compared
        /// as booleans. A null value stays null, which the sorted view places first in ascending
        /// order.
        /// </summary>
        protected virtual IComparableValueProvider<T>? GetComparableValueProvider(string colName)
        {
            var prop = typeof(T).GetProperty(colName);
            if (prop != null && typeof(IComparable).IsAssignableFrom(prop.PropertyType))
            {
                return new DelegateProvider<T>( o =>
                {
                    IComparable comparable = (IComparable)prop.GetValue(o)!;

                    if (comparable is string s)
                    {
                        comparable = new AlphaNumericComparableString(s);
                    }

                    if (comparable is Confirmation conf)
                    {
                        comparable = conf.ToBoolean();
                    }

                    return comparable;
                });
            }

            return null;
        }

        protected DelegateProvider<T> CreateProvider(Func<T, IComparable?> getter)
        {
            return new DelegateProvider<T>(getter);
        }

        /// <summary>
        /// Setting the column replaces the view's value provider, which marks it stale and raises
        /// RowOrderChanged, and then records the value with Set.
        /// </summary>
        public int SortColumn
        {
            get => Get<int>()!;
            set { _sortedEntities.ValueProvider = GetComparableValueProvider(value); Set(value); }
        }

        /// <summary>
        /// The view applies direction at read time by mirroring indexes, so changing it needs no
        /// re-sort.
        /// </summary>
        public bool SortAscending
        {
            get => Get<bool>()!;
            set
            {
                _sortedEntities.Ascending = value;
                Set(value);
            }
        }

        public virtual void OnDoubleClick(int row, int col)
        {

        }

        public UpdateHelper? BatchUpdater { get; protected set; }

        #region Batch update


        /// <summary>
        /// Resolves the row through the sorted view, so the item returned is the one displayed at
        /// that position.
        /// </summary>
        public ISpreadInputItemVM GetPropertySource(int row, int col)
        {
            return this[row];
        }

        public virtual bool CanBatchUpdate(int col)
        {
            return true;
        }

        /// <summary>
        /// Parsing helpers for Parse. ConfirmationParse is case-sensitive: only the exact text
        /// "Yes" gives Yes, and any other text gives No.
        /// </summary>
        private static class ParserHelper
        {
            public static object? DoubleParse(string value)
            {
                bool result = double.TryParse(value, out double valueParsed);
                return result ? valueParsed : null;
            }

            public static Confirmation ConfirmationParse(string value)
            {
                return value == "Yes" ? Confirmation.Yes : Confirmation.No;
            }

            public static object? IntParse(string value)
            {
                bool result = int.TryParse(value, out int valueParsed);
                return result ? valueParsed : null;
            }
        }
        #endregion Batch update


        /// <summary>
        /// Gets the background color of a cell, based on the value of that cell
        /// </summary>
        public virtual Color? GetBackground(int row, int col)
        {
            return null;
        }

        /// <summary>
        /// Wraps a string so that sort keys compare through AlphanumericComparator. CompareTo casts
        /// the other object to this wrapper, which holds because the provider wraps every string
        /// value of a column; null values are handled by the sorted view's comparer before
        /// CompareTo is reached.
        /// </summary>
        private class AlphaNumericComparableString : IComparable
        {
            private string _value;
            private static AlphanumericComparator helper = new AlphanumericComparator();

            public AlphaNumericComparableString(string value)
            {
                _value = value;
            }

            public int CompareTo(object? obj)
            {
                var o = (AlphaNumericComparableString)obj!;
                return helper.Compare(_value, o._value);
            }
        }
    }
}
