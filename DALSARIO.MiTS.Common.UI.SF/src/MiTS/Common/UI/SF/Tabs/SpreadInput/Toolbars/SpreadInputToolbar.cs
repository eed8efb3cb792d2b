/*
 * Horizontal panel that places its children edge to edge with a toolbar-style separator in each
 * gap. Separators are extra visual children held in a list, resized to one per gap during measure.
 * They are reported through VisualChildrenCount and GetVisualChild after the regular children, and
 * arrange slots them in order between children. The separator built in the constructor serves as
 * the first list entry whenever one is needed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.Toolbars {
    /// <summary>
    /// Lays children out left to right and places a separator between neighbours, so N
    /// children need N-1 separator widths.
    /// </summary>
    public class SpreadInputToolbar : Panel {
        private readonly StackPanel _separator;
        private readonly List<StackPanel> _separators = new List<StackPanel>();
        public SpreadInputToolbar() {
            // Separator instances are kept outside Children as extra visual children, so they are
            // measured and arranged by hand rather than by the panel.
            _separator = new StackPanel() { Orientation = Orientation.Vertical };
            var separator = new Separator {Style =(Style)FindResource(ToolBar.SeparatorStyleKey)};
            _separator.Children.Add(separator);
        }
        private void EnsureSeparators(int count) {
            while (_separators.Count < count) {
                // The constructor's panel is reused as the first separator. Later ones get their
                // own Separator with the toolbar style.
                var panel = _separators.Count == 0 ? _separator : new StackPanel() { Orientation = Orientation.Vertical };
                if (panel != _separator)
                    panel.Children.Add(new Separator {Style =(Style)FindResource(ToolBar.SeparatorStyleKey)});
                _separators.Add(panel);
                AddVisualChild(panel);
            }
            // Surplus separators are removed from the end, including the prebuilt one once no gap
            // remains. It is added back when a gap reappears.
            while (_separators.Count > count) {
                RemoveVisualChild(_separators[_separators.Count - 1]);
                _separators.RemoveAt(_separators.Count - 1);
            }
        }
        protected override int VisualChildrenCount {
            get { return base.VisualChildrenCount + _separators.Count; }
        }
        protected override Visual GetVisualChild(int index) {
            int count = base.VisualChildrenCount;
            // Indexes past the panel's own children map onto separators. With 3 children and 2
            // separators, index 4 returns _separators[1].
            return index < count ? base.GetVisualChild(index) : _separators[index - count];
        }
        protected override Size MeasureOverride(Size availableSize) {
            Size desiredSize = new Size(0.0, 0.0);
            EnsureSeparators(Math.Max(0, Children.Count - 1));
            if (Children.Count == 0)
                return desiredSize;
            foreach (UIElement child in Children) {
                child.Measure(availableSize);
                desiredSize.Width += child.DesiredSize.Width;
                desiredSize.Height = Math.Max(desiredSize.Height, child.DesiredSize.Height);
            }
            _separator.Measure(availableSize);
            foreach (StackPanel s in _separators)
                s.Measure(availableSize);
            desiredSize.Height = Math.Max(desiredSize.Height, _separator.DesiredSize.Height);
            // Width adds one _separator width per gap, so every separator is taken to share its
            // size. Children 40, 60 and 30 wide with 6-wide separators give 130 + 2 * 6 = 142.
            desiredSize.Width += (Children.Count - 1) * _separator.DesiredSize.Width;

            // With a finite available size the panel claims all of it. Only an unbounded dimension
            // makes it report the content size.
            if (double.IsInfinity(availableSize.Height) || double.IsInfinity(availableSize.Width))
                return desiredSize;
            return availableSize;
        }
        protected override Size ArrangeOverride(Size finalSize) {
            if (null == Children || Children.Count <= 0) return finalSize;
            var xStart = 0.0;
            var separatorIndex = 0;
            foreach (UIElement child in Children) {
                // Each child but the first is preceded by the next separator, which gets its
                // desired width and the full height.
                if (child != Children[0]) {
                    var sep = _separators[separatorIndex++];
                    sep.Arrange(new Rect(xStart, 0, sep.DesiredSize.Width, finalSize.Height));
                    xStart += sep.DesiredSize.Width;
                }
                child.Arrange(new Rect(xStart, 0, child.DesiredSize.Width, finalSize.Height));
                xStart += child.DesiredSize.Width;
            }

            return finalSize;
        }
    }
}
