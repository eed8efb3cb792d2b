using System;
using System.Windows;
using Syncfusion.Windows.Shared;

namespace DALSARIO.MiTS.Common.UI.SF
{
    /// <summary>Calls back whenever the skin of an element is set or changed.</summary>
    public static class SfWrapper
    {
        public static void SetCallback(FrameworkElement element, Action onSkinApplied)
        {
            var descriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(SkinStorage.VisualStyleProperty, element.GetType());
            descriptor?.AddValueChanged(element, (s, e) => onSkinApplied());
        }
    }
}
