/*
 * Annotation for a line from (X1, Y1) to (X2, Y2) that defaults to a black stroke with an arrow
 * cap. Coordinates are typed as object so they can match the chart axis value type, and alignment
 * is inherited from AnnotationVM.
 */
using System.Windows.Media;

namespace DALSARIO.MiTS.Common.VM.Charts
{
    public class LineAnnotationVM : AnnotationVM
    {
        public LineAnnotationVM()
        {
            Stroke = Colors.Black;
            ArrowCap = true;
        }

        public Color Stroke
        {
            get { return Get<Color>(); }
            set { Set(value); }
        }

        public bool ArrowCap
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public object X1
        {
            get { return Get<object>(); }
            set { Set(value); }
        }

        public object Y1
        {
            get { return Get<object>(); }
            set { Set(value); }
        }

        public object X2
        {
            get { return Get<object>(); }
            set { Set(value); }
        }

        public object Y2
        {
            get { return Get<object>(); }
            set { Set(value); }
        }
    }
}
