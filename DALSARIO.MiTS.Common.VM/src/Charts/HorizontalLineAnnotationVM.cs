/*
 * Annotation for a horizontal line at Y1, which is typed as object so any axis value type fits;
 * the axis label is shown by default.
 */
namespace DALSARIO.MiTS.Common.VM.Charts
{
    public class HorizontalLineAnnotationVM : AnnotationVM
    {
        public HorizontalLineAnnotationVM()
        {
            ShowAxisLabel = true;
        }

        public object Y1
        {
            get { return Get<object>(); }
            set { Set(value); }
        }

        public bool ShowAxisLabel
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }
    }
}
