/*
 * Turns a list of chart annotation view models into a Syncfusion AnnotationCollection for binding,
 * in one direction only. Convert walks the list in order and builds one new chart annotation per
 * item, picking the concrete Syncfusion type from the item's runtime type. ConvertBack always
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using DALSARIO.MiTS.Common.VM.Charts;
using Syncfusion.UI.Xaml.Charts;

namespace DALSARIO.MiTS.Common.UI.SF.Converters;

public class AnnotationConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The pattern only matches a List<AnnotationVM>, so null, another collection type or any
        // other value is handed back unchanged.
        if (value is not List<AnnotationVM> annotations)
            return value;

        // A fresh collection is built on every call, so each binding update replaces all chart
        // annotations rather than editing the existing ones.
        var collection = new AnnotationCollection();

        foreach (var current in annotations)
        {
            Annotation annotation = null;

            if (current is LineAnnotationVM lineAnnotationVM)
            {
                // The color is wrapped in a new SolidColorBrush for each annotation, and the
                // boolean ArrowCap chooses between an arrow cap and no cap.
                annotation = new LineAnnotation
                {
                    X1 = lineAnnotationVM.X1,
                    Y1 = lineAnnotationVM.Y1,
                    VerticalAlignment = lineAnnotationVM.VerticalAlignment,
                    HorizontalAlignment = lineAnnotationVM.HorizontalAlignment,
                    X2 = lineAnnotationVM.X2,
                    Y2 = lineAnnotationVM.Y2,
                    Stroke = new SolidColorBrush(lineAnnotationVM.Stroke),
                    LineCap = lineAnnotationVM.ArrowCap ? LineCap.Arrow : LineCap.None
                };
            }
            else
            {
                if (current is HorizontalLineAnnotationVM horizontalLineAnnotationVM)
                {
                    // Only Y1 and the alignments are copied here, with no X coordinates and no
                    // stroke.
                    annotation = new HorizontalLineAnnotation
                    {
                        Y1 = horizontalLineAnnotationVM.Y1,
                        VerticalAlignment = horizontalLineAnnotationVM.VerticalAlignment,
                        HorizontalAlignment = horizontalLineAnnotationVM.HorizontalAlignment,
                        ShowAxisLabel = horizontalLineAnnotationVM.ShowAxisLabel
                    };
                }
                else
                {
                    // Any other AnnotationVM subtype throws NotImplementedException, which aborts
                    // the whole conversion instead of skipping that one item.
                    if (current is TextAnnotationVM textAnnotationVM)
                    {
                        // The view model's single X and Y become the anchor point X1 and Y1.
                        annotation = new TextAnnotation
                        {
                            X1 = textAnnotationVM.X,
                            Y1 = textAnnotationVM.Y,
                            VerticalAlignment = textAnnotationVM.VerticalAlignment,
                            HorizontalAlignment = textAnnotationVM.HorizontalAlignment,
                            Text = textAnnotationVM.Text
                        };
                    }

                    else throw new NotImplementedException();
                }
            }

            collection.Add(annotation);
        }

        return collection;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
