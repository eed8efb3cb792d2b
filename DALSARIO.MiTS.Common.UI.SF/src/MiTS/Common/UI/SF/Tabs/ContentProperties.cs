/*
 * Gives any DependencyObject slots for five services used by a tab's content: an exporter, a
 * printer, a navigation provider, a mouse-location provider and input document properties. Each
 * service is a static DependencyProperty with a matching static Get/Set pair that reads or writes
 * it through GetValue/SetValue. Values live on the element itself, so whoever holds the element
 * can read the services back from it. ExcelReport stores its exporter and printer here when it
 * loads. The InputDocumentProperties built by DocumentPropertiesHelper match the type of the last
 * slot.
 */
using DALSARIO.MiTS.Common.UI.SF.Exporting;
using DALSARIO.MiTS.Common.UI.SF.Print;
using DALSARIO.MiTS.Common.VM.Tabs;
using DALSARIO.MiTS.Common.VM.Tabs.Print;
using DALSARIO.MiTS.Common.VM.Various;
using System.Windows;
using System.Xaml;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
    public static class ContentProperties
    {
        public static readonly DependencyProperty ExporterProperty =
            DependencyProperty.RegisterAttached("Exporter", typeof(IExporter), typeof(ContentProperties));

        /// <summary>
        /// Returns null when nothing has been stored on obj; the cast fails if a value of another
        /// type was set there.
        /// </summary>
        public static IExporter GetExporter ( DependencyObject obj )
        {
            return (IExporter)obj.GetValue( ExporterProperty );
        }

        public static void SetExporter ( DependencyObject obj, IExporter value )
        {
            obj.SetValue( ExporterProperty, value );
        }

        public static readonly DependencyProperty PrinterProperty =
            DependencyProperty.Register("Printer", typeof(IPrinter), typeof(ContentProperties));

        public static IPrinter GetPrinter ( DependencyObject obj )
        {
            return (IPrinter)obj.GetValue( PrinterProperty );
        }

        public static void SetPrinter ( DependencyObject obj, IPrinter value )
        {
            obj.SetValue( PrinterProperty, value );
        }

        public static readonly DependencyProperty NavigationProviderProperty =
            DependencyProperty.Register("NavigationProvider", typeof(INavigationProvider), typeof(ContentProperties));

        public static INavigationProvider GetNavigationProvider ( DependencyObject obj )
        {
            return (INavigationProvider)obj.GetValue( NavigationProviderProperty );
        }

        public static void SetNavigationProvider ( DependencyObject obj, INavigationProvider value )
        {
            obj.SetValue( NavigationProviderProperty, value );
        }

        public static readonly DependencyProperty MouseLocationProviderProperty =
            DependencyProperty.Register("MouseLocationProvider", typeof(IMouseLocationProvider), typeof(ContentProperties));

        public static IMouseLocationProvider GetMouseLocationProvider ( DependencyObject obj )
        {
            return (IMouseLocationProvider)obj.GetValue( MouseLocationProviderProperty );
        }

        public static void SetMouseLocationProvider ( DependencyObject obj, IMouseLocationProvider value )
        {
            obj.SetValue( MouseLocationProviderProperty, value );
        }

        /// <summary>
        /// Holds the same InputDocumentProperties type that DocumentPropertiesHelper.Data exposes.
        /// </summary>
        public static readonly DependencyProperty DocumentPropertiesProperty =
            DependencyProperty.RegisterAttached("DocumentProperties", typeof(InputDocumentProperties), typeof(ContentProperties));

        public static InputDocumentProperties GetDocumentProperties ( DependencyObject obj )
        {
            return (InputDocumentProperties)obj.GetValue( DocumentPropertiesProperty );
        }

        public static void SetDocumentProperties ( DependencyObject obj, InputDocumentProperties value )
        {
            obj.SetValue( DocumentPropertiesProperty, value );
        }
    }
}
