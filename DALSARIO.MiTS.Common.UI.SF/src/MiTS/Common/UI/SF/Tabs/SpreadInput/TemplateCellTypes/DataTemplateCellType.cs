/*
 * Supplies display and edit DataTemplates looked up by resource key in the application resources.
 * A missing key makes FindResource throw, and a resource of another type becomes null through the
 * as-cast. The one-key constructor leaves the edit template null. ValueChanged discards handlers,
 * so subscribers are never called.
 */
using System;
using System.Windows;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.SpreadInput.TemplateCellTypes {
    public class DataTemplateCellType : ITemplateDefinition
    {
        private readonly DataTemplate _template;
        private readonly DataTemplate _editTemplate;

        public DataTemplateCellType(object key)
        {
            _template = Application.Current.FindResource(key) as DataTemplate;
        }

        public DataTemplateCellType(object key, object editKey) : this(key) {
            _editTemplate = Application.Current.FindResource(editKey) as DataTemplate;
        }

        public DataTemplate GetTemplate()
        {
            return _template;
        }

        public DataTemplate GetEditTemplate() {
            return _editTemplate;
        }

        public event Action<object> ValueChanged {
            add { }
            remove { }
        }
    }
}
