/*
 * Base view model for a table placed in a drawing. It carries an ID, a bindable location, a size,
 * a scale and a rotation, plus a fixed point that subclasses supply. World positions multiply
 * local points by the scale, and BoundingBox builds the table's rectangle hanging down from its
 * location, then rotates it about that location.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.MiTS.Common.VM.Renderers.MovableTable
{
    public abstract class MovableTableVM : ObservableObject
    {
        protected MovableTableVM(string id)
        {
            ID = id;
        }

        public virtual KeyValuePair<string, string> Tag => default(KeyValuePair<string, string>);

        public Point3D TableLocation
        {
            get { return Get<Point3D>("TableLocation"); }
            set { Set(value, "TableLocation"); }
        }

        public string ID { get; }

        public abstract string GetValue(string property);
        public abstract Point3D FixLocation { get; }
        public double Height { get; set; }
        public double Width { get; set; }
        public DrawingScale Scale { get; set; }
        public virtual double Rotation { get { return 0; } }

        public Point3D TableLocationWorld => TableLocation * Scale;
        public Point3D FixLocationWorld => FixLocation * Scale;
        public PolygonD BoundingBox
        {
            get
            {
                // With no scale there is no world position and so no box;
                // MovableTableManagerVM.TableAt then skips this table.
                if (Scale == null) return null;
                var pos = TableLocationWorld;
                // The location is the top-left corner. A world location of (10, 20) with Height 5
                // gives a lower-left corner of (10, 15). Width and Height are used unscaled.
                var ll = pos - new Point3D(0, Height, 0);
                var rect = new RectangleD((PointD)ll, Width, Height);
                return rect.Rotate((PointD)pos, Rotation);
            }
        }
    }
}
