/*
 * Raises Notify when a horizontal curve's Superelevation object is replaced, or when that object
 * changes any property other than LeftSuperE or RightSuperE. The curve collection is watched
 * through a weak CollectionChangedEventManager handler, and per-curve handlers are added and
 * removed as curves enter or leave it.
 */
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.Horizontal;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace DALSARIO.Road.Engine.Superelevation
{
    public class SuperelevationMonitor
    {
        public SuperelevationMonitor(RoadString rs)
        {
            // The collection is watched weakly, while curves present at construction get direct
            // subscriptions on both the curve and its Superelevation.
            CollectionChangedEventManager.AddHandler(rs.HorizontalAlignment.Curves, OnCurvesChanged);
            foreach (var curve in rs.HorizontalAlignment.Curves)
            {
                curve.PropertyChanged += OnCurveChanged;
                curve.Superelevation.PropertyChanged += OnSupereChanged;
            }
        }

        public event EventHandler Notify;

        /// <summary>
        /// Removed curves lose both handlers and added curves gain them; adding or removing a curve
        /// does not itself raise Notify.
        /// </summary>
        private void OnCurvesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems.Cast<HorizontalCurve>())
                {
                    item.PropertyChanged -= OnCurveChanged;
                    item.Superelevation.PropertyChanged -= OnSupereChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems.Cast<HorizontalCurve>())
                {
                    item.PropertyChanged += OnCurveChanged;
                    item.Superelevation.PropertyChanged += OnSupereChanged;
                }
            }
        }

        /// <summary>
        /// When a curve's Superelevation object is replaced, the new object is subscribed so its
        /// later edits are seen, then listeners are notified.
        /// </summary>
        private void OnCurveChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(HorizontalCurve.Superelevation))
            {
                var curve = (HorizontalCurve)sender;
                curve.Superelevation.PropertyChanged += OnSupereChanged;
                Notify?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Changes named LeftSuperE or RightSuperE are ignored; every other name, null or empty
        /// included, raises Notify.
        /// </summary>
        private void OnSupereChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "LeftSuperE"
                && e.PropertyName != "RightSuperE")
            {
                Notify?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
