/*
 * Holds the effective platforms. It subscribes to PropertyChanged on platforms as they are added
 * and unsubscribes those reported as removed. Every platform change is re-raised through its own
 * PropertyChanged event with the platform as sender. It also translates all platforms at once and
 * computes their common bounding box.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.Data.Entities
{
	public class EffectivePlatformCollection : ObservableCollectionEx<EffectivePlatform>, IMESSerializable, INotifyPropertyChanged
	{
		public EffectivePlatformCollection()
			: base()
		{
			this.CollectionChanged += new NotifyCollectionChangedEventHandler(OnCollectionChanged);
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// A Reset reports no item lists, so every current platform is resubscribed; removing
			// the handler first keeps a platform from being subscribed twice.
			if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				foreach (EffectivePlatform p in this)
				{
					p.PropertyChanged -= OnPlatformChanged;
					p.PropertyChanged += OnPlatformChanged;
				}
			}
			else
			{
				if (e.OldItems != null)
				{
					foreach (EffectivePlatform p in e.OldItems.Cast<EffectivePlatform>())
					{
						p.PropertyChanged -= OnPlatformChanged;
					}
				}
				if (e.NewItems != null)
				{
					foreach (EffectivePlatform p in e.NewItems.Cast<EffectivePlatform>())
					{
						p.PropertyChanged += OnPlatformChanged;
					}
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPlatformChanged(object sender, PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
			{
				// The platform stays the sender, so listeners see which platform changed rather
				// than the collection.
				PropertyChanged(sender, e);
			}
		}

		public void BatchMove(PointD singleOffset)
		{
			foreach (var item in this)
			{
				item.BatchTranslation(singleOffset);
			}
			// One extra Shape notification follows the whole batch, with a null sender that
			// listeners must accept.
			this.OnPlatformChanged(null, new PropertyChangedEventArgs("Shape"));
		}

		public RectangleD BoundingBox
		{
			get
			{
				// With no platforms or no points the box is empty.
				double xmin = double.MaxValue;
				double ymin = double.MaxValue;
				double xmax = double.MinValue;
				double ymax = double.MinValue;

				foreach (EffectivePlatform p in this)
				{
					foreach (PointD pt in p.Shape)
					{
						xmin = Math.Min(xmin, pt.X);
						ymin = Math.Min(ymin, pt.Y);
						xmax = Math.Max(xmax, pt.X);
						ymax = Math.Max(ymax, pt.Y);
					}
				}

				if (xmin > xmax)
					return new RectangleD();
				// Example: points (1,2) and (5,3) give a box at (1,2) with width 4 and height 1.
				return new RectangleD(xmin, ymin, xmax - xmin, ymax - ymin);
			}
		}

		public uint Version => 1;

		public void Serialize(IMESSerializer writer)
		{
			writer.Write(this.ToList());
		}

		public void Deserialize(IMESDeserializer reader, uint version)
		{
			reader.ReadListIntoCollection(this, null);
		}
	}
}
