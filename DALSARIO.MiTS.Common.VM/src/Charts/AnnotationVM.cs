/*
 * Base view model for chart annotations that holds horizontal and vertical alignment as observable
 * properties. Both start at Center until a subclass or caller sets them.
 */
using System.Windows;
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM.Charts
{
    public class AnnotationVM : ObservableObject
    {
        public AnnotationVM()
        {
            HorizontalAlignment = HorizontalAlignment.Center;
            VerticalAlignment = VerticalAlignment.Center;
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return Get<HorizontalAlignment>(); }
            set { Set(value); }
        }

        public VerticalAlignment VerticalAlignment
        {
            get { return Get<VerticalAlignment>(); }
            set { Set(value); }
        }
    }
}
