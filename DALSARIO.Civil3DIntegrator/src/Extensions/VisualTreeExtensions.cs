using System.Windows;
using System.Windows.Media;

namespace DALSARIO.Civil3DIntegrator.Extensions
{
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// The nearest ancestor of the given type in the visual tree, or null when there is none.
        /// </summary>
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            var parent = VisualTreeHelper.GetParent(child);
            while (parent != null && !(parent is T))
                parent = VisualTreeHelper.GetParent(parent);
            return parent as T;
        }
    }
}
