using System.Windows;
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.WpfUtilities
{
    public enum Location { Left, Top, Right, Bottom }

    /// <summary>Two views side by side: the fixed one keeps its size at FixLocation, the fill one takes the rest.</summary>
    public class SplitView : DockPanel
    {
        private UIElement _fixedView;
        private UIElement _fillView;
        private Location _fixLocation = Location.Right;

        public UIElement FixedView
        {
            get => _fixedView;
            set { _fixedView = value; Arrange(); }
        }

        public UIElement FillView
        {
            get => _fillView;
            set { _fillView = value; Arrange(); }
        }

        public Location FixLocation
        {
            get => _fixLocation;
            set { _fixLocation = value; Arrange(); }
        }

        private void Arrange()
        {
            // The children are rebuilt from scratch on every setter. A replaced view is dropped,
            // and the fixed view always comes before the fill view.
            Children.Clear();
            // The last child takes the remaining space. When only the fixed view is set, it is
            // last and fills the panel.
            LastChildFill = true;
            if (_fixedView != null)
            {
                // The cast relies on Location listing Left, Top, Right, Bottom in Dock's order.
                SetDock(_fixedView, (Dock)_fixLocation);
                Children.Add(_fixedView);
            }
            if (_fillView != null) Children.Add(_fillView);
        }
    }
}
