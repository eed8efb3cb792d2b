/*
 * Read-only cell type showing a TextBlock whose Text binds either to the data item itself through
 * a converter or to a named member path. It has no edit template, and ValueChanged discards
 * handlers, so subscribers are never called.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.TemplateCellTypes {
    public class TextBlockCellType : ITemplateDefinition {
        private readonly DataTemplate _cellTemplate;
        public TextBlockCellType(IValueConverter converter) {
            FrameworkElementFactory textBoxFactory = new FrameworkElementFactory(typeof(TextBlock));

            textBoxFactory.SetValue(TextBlock.TextProperty, new Binding(".") {Converter = converter});

            _cellTemplate = new DataTemplate { VisualTree = textBoxFactory };
        }

        public TextBlockCellType(string displayMember) {
            FrameworkElementFactory textBoxFactory = new FrameworkElementFactory(typeof(TextBlock));


            // The member name is used as a binding path relative to the data item, so a nested
            // path such as "A.B" also resolves.
            textBoxFactory.SetValue(TextBlock.TextProperty, new Binding(displayMember));

            _cellTemplate = new DataTemplate { VisualTree = textBoxFactory };
        }

        public DataTemplate GetTemplate() {
            return _cellTemplate;
        }
        public DataTemplate GetEditTemplate() {
            return null;
        }
        public event Action<object> ValueChanged {
            add { }
            remove { }
        }
    }
}
