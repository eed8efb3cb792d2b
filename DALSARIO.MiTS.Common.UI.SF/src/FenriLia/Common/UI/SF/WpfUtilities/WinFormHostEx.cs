/*
 * A WindowsFormsHost base class that skips repeated layout work by caching its last arrange
 * result, and that detaches its keyboard input site on disposal before the normal disposal runs.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace DALSARIO.MiTS.Common.UI.SF.WpfUtilities
{
    public abstract class WinFormHostEx : WindowsFormsHost
    {
        Size _prevSize;
        Size _prevArrange;

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The same final size as last time returns the cached result without calling
            // base.ArrangeOverride; any new size is arranged and cached.
            if (_prevSize == finalSize) return _prevArrange;
            else
            {
                _prevSize = finalSize;
                _prevArrange = base.ArrangeOverride(finalSize);
                return _prevArrange;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Unregisters the site and, through reflection, nulls its non-public _sinkElement
            // field when that field exists; any exception is swallowed so base.Dispose always
            // runs.
            try
            {
                var keyboardSite = ((IKeyboardInputSink)this).KeyboardInputSite;
                if (keyboardSite != null)
                {
                    keyboardSite.Unregister();
                    var keyboardSiteType = keyboardSite.GetType();
                    var sinkElementField = keyboardSiteType.GetField("_sinkElement", BindingFlags.Instance | BindingFlags.NonPublic);
                    if (sinkElementField != null)
                    {
                        sinkElementField.SetValue(keyboardSite, null);
                    }
                }
            }
            catch { }
            base.Dispose(disposing);
        }
    }
}
