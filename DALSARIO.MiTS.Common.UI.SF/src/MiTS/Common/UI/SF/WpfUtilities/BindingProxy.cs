/*
 * Holds any object in the Data dependency property. Being a Freezable, it can sit in resources and
 * inherit a DataContext, so bindings elsewhere can reach Data.
 */
using System.Windows;

namespace DALSARIO.MiTS.Common.UI.SF.WpfUtilities
{
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Freezable requires this factory when it clones the proxy.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }
        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy),
            new UIPropertyMetadata(null));
    }
}
