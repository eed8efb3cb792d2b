/*
 * Defines an attached DockState property, State, that notifies its owner through
 * IVisibilityDependent: leaving Closed calls Opened, and entering Closed calls Closed.
 */
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;
using System;
using System.Windows;

namespace DALSARIO.MiTS.Common.UI.SF.WpfUtilities.Docking
{
    public class Visibility: DependencyObject
    {
        /// <summary>
        /// The default is Closed, so the first set to any other state fires Opened.
        /// </summary>
        public static readonly DependencyProperty StateProperty = DependencyProperty.RegisterAttached("State", typeof(DockState),
           typeof(Visibility), new PropertyMetadata(DockState.Closed, OnStateChanged));

        private static void OnStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The owner must implement IVisibilityDependent or this cast throws; a change between
            // two non-Closed states calls neither method.
            IVisibilityDependent dependent = (IVisibilityDependent)d;
            if (DockState.Closed.Equals(e.OldValue) && !DockState.Closed.Equals(e.NewValue))
                dependent.Opened();
            else if (!DockState.Closed.Equals(e.OldValue) && DockState.Closed.Equals(e.NewValue))
                dependent.Closed();
        }

        public static DockState GetState(DependencyObject d)
        {
            return (DockState)d.GetValue(StateProperty);
        }

        public static void SetState(DependencyObject d, DockState value)
        {
            d.SetValue(StateProperty, value);
        }
    }
}
