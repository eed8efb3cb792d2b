/*
 * Holds the platforms, subscribes to each platform's PlatformPropertyChanged as it is added, and
 * re-raises those changes through its own event with the collection as sender. Clearing
 * unsubscribes every platform first, since the Reset that follows has nothing left to unsubscribe.
 * It also carries a ShadowSlope setting that is serialized after the list, an IsUpdating flag set
 * around BatchAction, and a bounding box over all platform points.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using System.Diagnostics.Contracts;
using System.Windows;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.Data.Entities
{
	public class PlatformCollection : ObservableCollectionEx<Platform>, INotifyPropertyChanged, IMESSerializable
	{
		private bool _shadowSlope;
		private bool _isUpdating;

		public PlatformCollection()
			: base()
		{
			this.CollectionChanged += new NotifyCollectionChangedEventHandler(OnCollectionChanged);
		}

		protected override void ClearItems()
		{
			// This must run before base.ClearItems: after clearing, the Reset branch of
			// OnCollectionChanged finds no items, so any platform left subscribed would keep
			// forwarding changes.
			foreach (Platform p in this)
			{
				p.PlatformPropertyChanged -= OnPlatformChanged;
			}
			base.ClearItems();
		}

		public bool ShadowSlope
		{
			get { return _shadowSlope; }
			set {
				_shadowSlope = value;
				// Raises the notification even when the value has not changed.
				OnPropertyChanged("ShadowSlope");
			}
		}

		private void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		public bool IsUpdating
		{
			get { return _isUpdating; }
			set { _isUpdating = value; OnPropertyChanged("IsUpdating"); }
		}

		public void BatchAction(Action action)
		{
			this.IsUpdating = true;
			// IsUpdating goes back to false in finally, so an exception from the action still
			// clears the flag and notifies listeners.
			try
			{
				action.Invoke();
			}
			finally
			{
				this.IsUpdating = false;
			}
		}

		public RectangleD BoundingBox
		{
			get
			{
				double xmin = double.MaxValue;
				double ymin = double.MaxValue;
				double xmax = double.MinValue;
				double ymax = double.MinValue;
				foreach (Platform p in this)
				{
					foreach (Point3D pt in p.Points)
					{
						xmin = Math.Min(xmin, pt.X);
						ymin = Math.Min(ymin, pt.Y);
						xmax = Math.Max(xmax, pt.X);
						ymax = Math.Max(ymax, pt.Y);
					}
				}
				// With no points at all the box is empty.
				if (xmin > xmax)
					return new RectangleD();
				return new RectangleD(xmin, ymin, xmax - xmin, ymax - ymin);
			}
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				foreach (Platform p in this)
				{
					p.PlatformPropertyChanged -= OnPlatformChanged;
					p.PlatformPropertyChanged += OnPlatformChanged;
				}
			}
			else
			{
				if (e.OldItems != null)
				{
					foreach (Platform p in e.OldItems.Cast<Platform>())
					{
						p.PlatformPropertyChanged -= OnPlatformChanged;
					}
				}
				if (e.NewItems != null)
				{
					foreach (Platform p in e.NewItems.Cast<Platform>())
					{
						p.PlatformPropertyChanged += OnPlatformChanged;
					}
				}
			}
		}

		public event EventHandler<PlatformChangedEventArgs> PlatformPropertyChanged;

		private void OnPlatformChanged(object sender, PlatformChangedEventArgs e)
		{
			if (PlatformPropertyChanged != null)
			{
				// The sender becomes the collection, while e still carries the original source and
				// its inner chain.
				PlatformPropertyChanged(this, e);
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public void BatchMove(PointD singleOffset)
		{
			foreach (var item in this)
			{
				item.BatchTranslation(singleOffset);
			}
		}

		public uint Version => 2;

		public void Serialize(IMESSerializer writer)
		{
			writer.Write(this.ToList());
			writer.Write(this._shadowSlope);
		}

		public void Deserialize(IMESDeserializer reader, uint version)
		{
			reader.ReadListIntoCollection(this, null);
			// Version 1 streams hold only the list, so ShadowSlope keeps its current value.
			if (version == 1)
			{
				return;
			}
			this.ShadowSlope = reader.ReadBoolean();
		}
	}
}
