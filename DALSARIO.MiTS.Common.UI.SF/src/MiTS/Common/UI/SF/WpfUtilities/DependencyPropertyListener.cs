using System;
using System.Windows;
using System.Windows.Data;

namespace DALSARIO.MiTS.Common.UI.SF.WpfUtilities
{
    /// <summary>
    /// Raises Changed whenever a dependency property of an object changes, through a one-way
    /// binding to a property of its own, until disposed.
    /// </summary>
    public sealed class DependencyPropertyListener : DependencyObject, IDisposable
    {
        private static readonly DependencyProperty ProxyProperty =
            DependencyProperty.Register("Proxy", typeof(object), typeof(DependencyPropertyListener),
                new PropertyMetadata(null, (d, e) => ((DependencyPropertyListener)d).Changed?.Invoke(d, e)));

        public DependencyPropertyListener(DependencyObject source, DependencyProperty property)
        {
            BindingOperations.SetBinding(this, ProxyProperty, new Binding { Source = source, Path = new PropertyPath(property), Mode = BindingMode.OneWay });
        }

        public event EventHandler<DependencyPropertyChangedEventArgs> Changed;

        public void Dispose() => BindingOperations.ClearBinding(this, ProxyProperty);
    }
}
