/*
 * Edits a list of 3D points in a dialog. The view binds to `PointVMS`, which is a proxy list
 * mapped from `Points`. `CurrentIndex` selects one point, and `_coordinatesFactory` builds editors
 * for that point's coordinates. Each edit replaces the selected point in `Points`. The `_updating`
 * flag stops those replacements from moving the selection or rebuilding the editors. The add,
 * remove and move commands change `Points` and then `CurrentIndex`, and their enabled state is
 * refreshed whenever either changes.
 */
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Mvvm.Delegating;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
	public class PointsEditorVM : ObservableObject, IDialogVM
	{
		private readonly IObservableCollectionMapping<PointProxy> _pointMapping;
		private readonly Func<Point3D, IEnumerable<CoordinateVM>> _coordinatesFactory;
		/// <summary>
		/// Set only while `OnCoordChanged` replaces a point. While it is true, writes to
		/// `CurrentIndex` are ignored and `Coordinates` is not rebuilt, so the editors being typed
		/// into stay in place.
		/// </summary>
		private bool _updating;

		private ConditionalCommand _moveUp;
		private ConditionalCommand _moveDown;
		private ConditionalCommand _remove;

		public PointsEditorVM(ObservableCollection<Point3D> points, Func<Point3D, IEnumerable<CoordinateVM>> coordinatesFactory)
		{
			// Each proxy takes the `Formatter` value current at the moment it is created. Later
			// `Formatter` changes are pushed to existing proxies by the `Formatter` setter.
			_pointMapping = ObservableCollectionMapping.Create(points.Wrap(), p => new PointProxy {Point = p, Formatter = Formatter}, vm => vm.Point);
			Points = points;
			_coordinatesFactory = coordinatesFactory;
			// Any insert, remove, move or replace in `Points` re-evaluates the three conditional
			// commands. For example, removing the last point disables `MoveDown` on the point now
			// at the end.
			points.CollectionChanged += (o, e) =>
			{
				MoveUp.RaiseCanExecuteChanged();
				MoveDown.RaiseCanExecuteChanged();
				Remove.RaiseCanExecuteChanged();
			};
			// Assigning -1 first makes the following assignment of 0 a real change, because the
			// setter skips equal values. That change raises the notification that builds
			// `Coordinates` for the first point.
			CurrentIndex = -1;
			if (Points.Any()) CurrentIndex = 0;
		}


		public ObservableCollection<PointProxy> PointVMS => _pointMapping.Collection;

		public ObservableCollection<Point3D> Points { get; }

		public int CurrentIndex
		{
			get => Get<int>();
			set
			{
				if (value != CurrentIndex && !_updating)
				{
					Set(value);
				}
			}
		}

		public override string ToString()
		{
			return Points.Count.ToString();
		}

		/// <summary>
		/// Throws when `CurrentIndex` is -1, so callers check the index before reading it.
		/// </summary>
		public Point3D CurrentPoint => Points[CurrentIndex];

		/// <summary>
		/// A `CurrentIndex` change rebuilds the coordinate editors, unless a coordinate edit is in
		/// progress, and then refreshes the commands.
		/// </summary>
		protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			base.OnMyPropertyChanged(sender, args);
			if (args.PropertyName == nameof(CurrentIndex))
			{
				if (!_updating)
				{
					if (CurrentIndex == -1)
					{
						Coordinates = null;
					}
					else
					{
						Coordinates = _coordinatesFactory(CurrentPoint);
						foreach (var c in Coordinates)
							c.PropertyChanged += OnCoordChanged;
					}
				}
				MoveUp.RaiseCanExecuteChanged();
				MoveDown.RaiseCanExecuteChanged();
				Remove.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// The editor's `Name` picks the axis, and `c.Value` is used whatever property changed.
		/// Editing Y to 5 on (1,2,3) stores (1,5,3). Names other than X, Y and Z leave the point
		/// unchanged.
		/// </summary>
		private void OnCoordChanged(object sender, PropertyChangedEventArgs e)
		{
			var c = (CoordinateVM)sender;
			_updating = true;
			switch (c.Name)
			{
				case "X":
					Points[CurrentIndex] = new Point3D(c.Value, CurrentPoint.Y, CurrentPoint.Z);
					break;
				case "Y":
					Points[CurrentIndex] = new Point3D(CurrentPoint.X, c.Value, CurrentPoint.Z);
					break;
				case "Z":
					Points[CurrentIndex] = new Point3D(CurrentPoint.X, CurrentPoint.Y, c.Value);
					break;
			}
			_updating = false;
		}

		public int Height => 300;

		public ResizeMode ResizeMode => ResizeMode.CanResize;

		public SizeToContent SizeType => SizeToContent.Width;

		public WindowStartupLocation StartupLocation => WindowStartupLocation.CenterOwner;

		public string Title => "Points Editor";

		public int Width => 1;

		public WindowStyle WindowStyle => WindowStyle.SingleBorderWindow;

		public event EventHandler<RequestCloseEventArgs> RequestCloseDialog;

		public IEnumerable<CoordinateVM> Coordinates
		{
			get => Get<IEnumerable<CoordinateVM>>();
			private set => Set(value);
		}

		public IValueConverter Formatter
		{
			get => Get<IValueConverter>();
			set
			{
				Set(value);
				foreach (var p in PointVMS)
					p.Formatter = value;
			}
		}

		public ICommand OK => new SimpleCommand(() => RequestClose(true));

		public ICommand Cancel => new SimpleCommand(() => RequestClose(false));

		/// <summary>
		/// Commands are created once and cached, so the RaiseCanExecuteChanged calls elsewhere
		/// reach the instance bound in the view.
		/// </summary>
		public ConditionalCommand MoveUp => _moveUp ?? (_moveUp = new ConditionalCommand(() => CurrentIndex > 0, () => DoMove(CurrentIndex - 1)));

		/// <summary>
		/// Enabled only for indices 0 to Count-2. With 3 points it is enabled at 0 and 1.
		/// </summary>
		public ConditionalCommand MoveDown => _moveDown ?? (_moveDown =
			new ConditionalCommand(() => CurrentIndex >= 0 && CurrentIndex < Points.Count - 1, () => DoMove(CurrentIndex + 1)));

		/// <summary>
		/// Setting `CurrentIndex` afterwards keeps the selection on the moved point, and its
		/// coordinate editors are rebuilt for the new index.
		/// </summary>
		private void DoMove(int toIndex)
		{
			Points.Move(CurrentIndex, toIndex);
			CurrentIndex = toIndex;
			MoveUp.RaiseCanExecuteChanged();
			MoveDown.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// With no selection, it appends a copy of the last point, or of the default point when the
		/// list is empty. Otherwise it inserts a copy right after the selection and selects it: at
		/// index 1 of 3 it inserts at 2.
		/// </summary>
		public ICommand Add => new SimpleCommand(() =>
		{
			if (CurrentIndex == -1)
			{
				Points.Add(new Point3D(Points.LastOrDefault()));
				CurrentIndex = Points.Count - 1;
			}
			else
			{
				var index = CurrentIndex + 1;
				Points.Insert(index, new Point3D(CurrentPoint));
				CurrentIndex = index;
			}
		});

		/// <summary>
		/// After RemoveAt the selection moves to the point that followed the removed one, or to the
		/// new last point when the last item was removed, and the coordinate editors are rebuilt.
		/// </summary>
		public ConditionalCommand Remove =>
			_remove ?? (_remove = new ConditionalCommand(() => !(CurrentIndex == -1), () =>
			{
				// The reset to -1 forces a change notification even when `Math.Min` yields the old
				// index. Removing index 1 of 3 leaves 2 points and `Math.Min(1,1)` is 1, which the
				// setter alone would skip, leaving stale editors.
				var index = CurrentIndex;
				Points.RemoveAt(index);
				CurrentIndex = -1;
				if (Points.Count > 0) CurrentIndex = Math.Min(index, Points.Count - 1);
			}));

		private void RequestClose(bool res)
		{
			// The handler is copied to a local before the null check, so an unsubscribe between
			// the check and the call cannot leave it null.
			var h = RequestCloseDialog;
			if (null != h) h(this, new RequestCloseEventArgs(res));
		}
	}
}
