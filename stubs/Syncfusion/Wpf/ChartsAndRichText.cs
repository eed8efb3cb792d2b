// Stand-in for Syncfusion's WPF chart (Syncfusion.SfChart.WPF: SfChart and its annotations) and
// rich text box (Syncfusion.SfRichTextBoxAdv.WPF). Plain controls: the chart keeps its annotations
// and saves itself as an image of its rendered visual; the rich text box keeps the document it is
// given.
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Syncfusion.UI.Xaml.Charts
{
    public enum LineCap { None, Arrow }

    public class Annotation : DependencyObject
    {
        public object X1 { get; set; }
        public object Y1 { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public string Text { get; set; }
    }

    public class ShapeAnnotation : Annotation
    {
        public object X2 { get; set; }
        public object Y2 { get; set; }
        public Brush Stroke { get; set; }
    }

    public class LineAnnotation : ShapeAnnotation
    {
        public LineCap LineCap { get; set; }
    }

    public class HorizontalLineAnnotation : LineAnnotation
    {
        public bool ShowAxisLabel { get; set; }
    }

    public class TextAnnotation : Annotation
    {
    }

    public class AnnotationCollection : ObservableCollection<Annotation>
    {
    }

    public class SfChart : Control
    {
        public AnnotationCollection Annotations { get; set; } = new AnnotationCollection();

        /// <summary>Renders the chart at its laid-out size and writes it with the encoder.</summary>
        public void Save(Stream stream, BitmapEncoder encoder)
        {
            var bitmap = new RenderTargetBitmap((int)System.Math.Max(1, ActualWidth), (int)System.Math.Max(1, ActualHeight), 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(this);
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            encoder.Save(stream);
        }
    }
}

namespace Syncfusion.Windows.Controls.RichTextBoxAdv
{
    public class SfRichTextBoxAdv : Control
    {
        public object Document { get; private set; }

        public void LoadAsync(Syncfusion.DocIO.DLS.WordDocument document) => Document = document;

        /// <summary>No printer is driven by the stand-in.</summary>
        public void PrintDocument() { }
    }
}

namespace Syncfusion.Linq
{
}
