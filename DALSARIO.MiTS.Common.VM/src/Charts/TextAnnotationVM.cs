/*
 * Annotation that places Text at an (X, Y) position, with untyped coordinates and the centred
 * alignment inherited from AnnotationVM.
 */
namespace DALSARIO.MiTS.Common.VM.Charts
{
    public class TextAnnotationVM : AnnotationVM
    {
        public object X
        {
            get { return Get<object>(); }
            set { Set(value); }
        }

        public object Y
        {
            get { return Get<object>(); }
            set { Set(value); }
        }

        public string Text
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
    }
}
