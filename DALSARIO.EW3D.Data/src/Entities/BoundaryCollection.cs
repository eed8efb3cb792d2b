/*
 * Keeps an observable list of Boundary objects and forwards each member's PropertyChanged as the
 * collection's own event. Subscriptions are kept in step with adds, removes and resets. It also
 * computes one bounding box over every boundary's points and shifts all points by a common offset.
 * The list is serialized as a whole and read back into this same instance.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.Utilities.Extension;
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Specialized;

namespace DALSARIO.EW3D.Data.Entities
{
    public class BoundaryCollection : ObservableCollectionEx<Boundary>, IMESSerializable, INotifyPropertyChanged
    {
        public BoundaryCollection()
        {
            CollectionChanged += OnCollectionChanged;
        }

        /// <summary>
        /// Unhooks the handler from items that leave the collection and hooks it onto items that
        /// enter, so only current members forward their changes.
        /// </summary>
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Reset event carries no item lists, so every current member is rehooked. Removing
            // the handler before adding it keeps an item that was already hooked from forwarding
            // each change twice.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var bd in this)
                {
                    bd.PropertyChanged -= OnBoundaryChanged;
                    bd.PropertyChanged += OnBoundaryChanged;
                }
                return;
            }
            if (e.OldItems != null)
                foreach (var bd in e.OldItems.Cast<Boundary>())
                    bd.PropertyChanged -= OnBoundaryChanged;
            if (e.NewItems == null) return;
            foreach (var bd in e.NewItems.Cast<Boundary>())
                bd.PropertyChanged += OnBoundaryChanged;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void OnBoundaryChanged(object sender, PropertyChangedEventArgs e)
        {
            // The original boundary is passed as the sender, so listeners can tell which member
            // changed and which property.
            PropertyChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// With no points the box is empty.
        /// </summary>
        public RectangleD BoundingBox
        {
            get
            {
                // The minimums start at MaxValue and the maximums at MinValue. The first point
                // therefore sets all four, and if no point is seen at all, min stays greater than
                // max.
                var minX = double.MaxValue;
                var minY = double.MaxValue;
                var maxX = double.MinValue;
                var maxY = double.MinValue;
                foreach (var f in this)
                {
                    foreach (var pt in f.Shape)
                    {
                        minX = Math.Min(minX, pt.X);
                        minY = Math.Min(minY, pt.Y);
                        maxX = Math.Max(maxX, pt.X);
                        maxY = Math.Max(maxY, pt.Y);
                    }
                }
                // This catches the case of no boundaries, or boundaries with empty shapes. A
                // single point at (3,4) gives a box at (3,4) with zero width and height.
                if (minX > maxX)
                    return new RectangleD();
                return new RectangleD(minX, minY, maxX - minX, maxY - minY);
            }
        }

        public void BatchMove(PointD singleOffset)
        {
            for (var i = 0; i < this.Count; i++)
            {
                for (var j = 0; j < this[i].Shape.PCount; j++)
                {
                    // Each point is moved through MovePoint, so every moved point raises a Shape
                    // change that this collection forwards. A boundary with n points raises n
                    // notifications.
                    this[i].MovePoint(j, this[i].Shape[j] + singleOffset);
                }
            }
        }

        public uint Version => 1;
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.ToList());
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadListIntoCollection(this);
        }
    }
}
