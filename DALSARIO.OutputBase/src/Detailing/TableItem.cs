/*
 * Abstract wrapper that pairs a stored item with an ID, a drawing position and per-property string
 * values, all supplied by subclasses.
 */
using DALSARIO.Parameters;
using DALSARIO.Geometry;

namespace DALSARIO.OutputBase.Detailing
{
    public abstract class TableItem<T>
    {
        public readonly T Item;

        protected TableItem(T item)
        {
            Item = item;
        }
        public abstract string PropertyValue(string propertyID);
        public abstract string ID { get; }
        public abstract PointD Position { get; }
    }
}
