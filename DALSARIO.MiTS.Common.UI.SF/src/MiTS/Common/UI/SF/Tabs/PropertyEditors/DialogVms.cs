/*
 * Supplies dialog view models for editing lists of 2D and 3D points and registers them with a
 * lookup converter. Both feed their list into the shared points editor as an observable 3D point
 * collection. Result builds a new list from the edited points. For 2D points, Z is set to 0 on the
 * way in and dropped by ToPointD on the way out.
 */
using System.Windows;
using Syncfusion.Windows.PropertyGrid;
using DALSARIO.MiTS.Common.VM.Tabs.PropertyEditors;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.Geometry;
using System.Collections.ObjectModel;
using System.Linq;
using System;
using System.Collections.Generic;
using DALSARIO.MiTS.Common.UI.SF.DefaultResources;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors
{
    public class PointDListEditorVM : PointsEditorVM, IEditDialogVM
    {
        public PointDListEditorVM(PointDList l, Func<Point3D, IEnumerable<CoordinateVM>> coordinatesFactory) : base(new ObservableCollection<Point3D>(l.Points.Select(p => new Point3D(p, 0.0))), coordinatesFactory)
        {
        }

        public object Result => new PointDList(Points.Select(p => p.ToPointD()).ToList());
    }

    public class Point3DListEditorVM : PointsEditorVM, IEditDialogVM
    {
        public Point3DListEditorVM(Point3DList l, Func<Point3D, IEnumerable<CoordinateVM>> coordinatesFactory) : base(new ObservableCollection<Point3D>(l.Points), coordinatesFactory)
        {
        }

        public object Result => new Point3DList(Points.ToList());
    }

    public class DialogConverter : LookupConverter
    {
        public DialogConverter()
        {
            // Each registration maps a list type to a factory for its dialog view model. The
            // coordinate factory decides which fields a point shows: X and Y here, plus Z for 3D
            // lists.
            Register<PointDList>(l => new PointDListEditorVM(l, p => new[] { new CoordinateVM("X") { Value = p.X }, new CoordinateVM("Y") { Value = p.Y } }) { Formatter = new PointDStringConverter() });
            Register<Point3DList>(l => new Point3DListEditorVM(l, p => new[] { new CoordinateVM("X") { Value = p.X }, new CoordinateVM("Y") { Value = p.Y }, new CoordinateVM("Z") { Value = p.Z } }) { Formatter = new PointDStringConverter() });
        }
    }
}
