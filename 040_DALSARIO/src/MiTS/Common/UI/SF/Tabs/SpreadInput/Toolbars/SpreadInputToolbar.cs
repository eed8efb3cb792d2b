using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.Toolbars {
    /// <summary>
    /// Lays children out left to right and places one shared separator between neighbours, so N
    /// children need N-1 separator widths.
    /// </summary>
    public class SpreadInputToolbar : Panel {
        private readonly StackPanel _separator;
        public SpreadInputToolbar() {
            // A single separator instance is kept outside Children, so it is measured and arranged
            // by hand rather than by the panel.
            _separator = new StackPanel() { Orientation = Orientation.Vertical };
            // FindResource throws if the toolbar separator style cannot be resolved from this
            // element's resource scope.
            var separator = new Separator {Style =(Style)FindResource(ToolBar.SeparatorStyleKey)};
            _separator.Children.Add(separator);
        }
        protected override Size MeasureOverride(Size availableSize) {
            Size desiredSize = new Size(0.0, 0.0);
            // An empty panel wants no space and draws no separator.
            if (Children.Count == 0)
                return desiredSize;
            foreach (UIElement child in Children) {
                child.Measure(availableSize);
                desiredSize.Width += child.DesiredSize.Width;
                desiredSize.Height = Math.Max(desiredSize.Height, child.DesiredSize.Height);
            }
            _separator.Measure(availableSize);
            desiredSize.Height = Math.Max(desiredSize.Height, _separator.DesiredSize.Height);
            // Example: three 40-wide buttons and a 5-wide separator give 3*40 + 2*5 = 130.
            desiredSize.Width += (Children.Count - 1) * _separator.DesiredSize.Width;

            // Under an unbounded constraint the computed size is returned; otherwise the panel
            // claims all available space.
            if (double.IsInfinity(availableSize.Height) || double.IsInfinity(availableSize.Width))
                return desiredSize;
            return availableSize;
        }
        protected override Size ArrangeOverride(Size finalSize) {
            if (null == Children || Children.Count <= 0) return finalSize;
            var xStart = 0.0;
            foreach (UIElement child in Children) {
                // Skipping the first child puts separators only between buttons, never before the
                // first.
                if (child != Children[0]) {
                    _separator.Arrange(new Rect(xStart, 0, _separator.DesiredSize.Width, finalSize.Height));
                    xStart += _separator.DesiredSize.Width;
                }
                child.Arrange(new Rect(xStart, 0, child.DesiredSize.Width, finalSize.Height));
                xStart += child.DesiredSize.Width;
            }

            return finalSize;
        }
    }
}
