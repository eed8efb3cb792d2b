// Stand-in for Syncfusion's WPF shared and tools controls (Syncfusion.Shared.WPF, Syncfusion.Tools.WPF:
// ChromelessWindow, DoubleTextBox, MaskedTextBox, VisualUtils, SkinStorage, the ribbon, the docking
// manager, tab controls). Plain WPF controls that keep what the code sets (attached values are
// dependency properties); the docking manager keeps its children and the active window, and
// saves/loads nothing but the names of its children. Nothing is drawn beyond plain WPF.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Syncfusion.Windows.Shared
{
    public class ChromelessWindow : Window
    {
        /// <summary>
        /// This value only changes the window chrome in Syncfusion; here nothing reads it.
        /// </summary>
        public bool UseNativeChrome { get; set; }
    }

    /// <summary>A text box holding a double; Value follows the text.</summary>
    public class DoubleTextBox : TextBox
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(double?), typeof(DoubleTextBox),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public double? Value
        {
            get => (double?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public int NumberDecimalDigits { get; set; } = 2;
    }

    public class MaskedTextBox : TextBox
    {
    }

    public static class VisualUtils
    {
        /// <summary>The first element of the type below the given one in the visual tree, or null.</summary>
        public static Visual FindDescendant(Visual element, Type type)
        {
            if (element == null) return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                if (VisualTreeHelper.GetChild(element, i) is Visual child)
                {
                    if (type.IsInstanceOfType(child)) return child;
                    var found = FindDescendant(child, type);
                    if (found != null) return found;
                }
            }
            return null;
        }

        /// <summary>The nearest element of the type above the given one in the visual tree, or null.</summary>
        public static Visual FindAncestor(Visual element, Type type)
        {
            var parent = element == null ? null : VisualTreeHelper.GetParent(element) as Visual;
            while (parent != null && !type.IsInstanceOfType(parent))
                parent = VisualTreeHelper.GetParent(parent) as Visual;
            return parent;
        }
    }

    public static class SkinStorage
    {
        public static readonly DependencyProperty VisualStyleProperty =
            DependencyProperty.RegisterAttached("VisualStyle", typeof(string), typeof(SkinStorage),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.Inherits));

        public static string GetVisualStyle(DependencyObject obj) => (string)obj.GetValue(VisualStyleProperty);

        public static void SetVisualStyle(DependencyObject obj, string value) => obj.SetValue(VisualStyleProperty, value);
    }
}

namespace Syncfusion.Windows.Tools
{
    public enum RibbonState { Normal, Hide, Adorner }
}

namespace Syncfusion.Windows.Tools.Controls
{
    public class RibbonWindow : Syncfusion.Windows.Shared.ChromelessWindow
    {
    }

    public class Ribbon : ItemsControl
    {
        public Syncfusion.Windows.Tools.RibbonState RibbonState { get; set; }
    }

    public class ApplicationMenu : ItemsControl
    {
        public bool IsPopupOpen { get; set; }
    }

    public class RibbonTab : ItemsControl
    {
    }

    public class RibbonBar : ItemsControl
    {
    }

    public class RibbonButton : Button
    {
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register(nameof(Label), typeof(string), typeof(RibbonButton));

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }
    }

    public class RibbonStatusBar : ItemsControl
    {
    }

    public class TabControlExt : TabControl
    {
    }

    public class TabItemExt : TabItem
    {
    }

    public class MDIWindow : ContentControl
    {
    }

    public enum DockState { Dock, Float, AutoHidden, Hidden, Document }

    public enum DockSide { Left, Top, Right, Bottom, Tabbed, None }

    public class DockStateEventArgs : EventArgs
    {
        public DockStateEventArgs(DockState oldState, DockState newState) { OldState = oldState; NewState = newState; }
        public DockState OldState { get; }
        public DockState NewState { get; }
    }

    public delegate void DockStateChangedEventHandler(FrameworkElement sender, DockStateEventArgs e);

    public class DockTargetNameChangedEventArgs : EventArgs
    {
        public DockTargetNameChangedEventArgs(string oldName, string newName) { OldName = oldName; NewName = newName; }
        public string OldName { get; }
        public string NewName { get; }
    }

    public delegate void TargetNameChangedEventHandler(UIElement sender, DockTargetNameChangedEventArgs args);

    public class DocumentContainer : ItemsControl
    {
        public static readonly DependencyProperty TabCaptionToolTipProperty =
            DependencyProperty.RegisterAttached("TabCaptionToolTip", typeof(object), typeof(DocumentContainer));

        public bool AddTabDocumentAtLast { get; set; }

        public static object GetTabCaptionToolTip(DependencyObject obj) => obj?.GetValue(TabCaptionToolTipProperty);

        public static void SetTabCaptionToolTip(DependencyObject obj, object value) => obj.SetValue(TabCaptionToolTipProperty, value);
    }

    public static class TDILayoutPanel
    {
        public static readonly DependencyProperty TDIIndexProperty =
            DependencyProperty.RegisterAttached("TDIIndex", typeof(int), typeof(TDILayoutPanel));

        public static int GetTDIIndex(DependencyObject obj) => (int)obj.GetValue(TDIIndexProperty);

        public static void SetTDIIndex(DependencyObject obj, int value) => obj.SetValue(TDIIndexProperty, value);
    }

    /// <summary>Keeps its children, their docking settings (attached values) and the active window.</summary>
    public class DockingManager : Control, IDisposable
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.RegisterAttached("Header", typeof(object), typeof(DockingManager));
        public static readonly DependencyProperty CanDockProperty = DependencyProperty.RegisterAttached("CanDock", typeof(bool), typeof(DockingManager), new PropertyMetadata(true));
        public static readonly DependencyProperty CanFloatProperty = DependencyProperty.RegisterAttached("CanFloat", typeof(bool), typeof(DockingManager), new PropertyMetadata(true));
        public static readonly DependencyProperty CanAutoHideProperty = DependencyProperty.RegisterAttached("CanAutoHide", typeof(bool), typeof(DockingManager), new PropertyMetadata(true));
        public static readonly DependencyProperty CanCloseProperty = DependencyProperty.RegisterAttached("CanClose", typeof(bool), typeof(DockingManager), new PropertyMetadata(true));
        public static readonly DependencyProperty SideInDockedModeProperty = DependencyProperty.RegisterAttached("SideInDockedMode", typeof(DockSide), typeof(DockingManager), new PropertyMetadata(DockSide.Left));
        public static readonly DependencyProperty DesiredWidthInDockedModeProperty = DependencyProperty.RegisterAttached("DesiredWidthInDockedMode", typeof(double), typeof(DockingManager));
        public static readonly DependencyProperty DesiredHeightInDockedModeProperty = DependencyProperty.RegisterAttached("DesiredHeightInDockedMode", typeof(double), typeof(DockingManager));
        public static readonly DependencyProperty TargetNameInDockedModeProperty = DependencyProperty.RegisterAttached("TargetNameInDockedMode", typeof(string), typeof(DockingManager));
        public static readonly DependencyProperty StateProperty = DependencyProperty.RegisterAttached("State", typeof(DockState), typeof(DockingManager), new PropertyMetadata(DockState.Dock));
        public static readonly DependencyProperty InternalDataContextProperty = DependencyProperty.RegisterAttached("InternalDataContext", typeof(DependencyObject), typeof(DockingManager));

        public static readonly DependencyProperty ActiveWindowProperty =
            DependencyProperty.Register(nameof(ActiveWindow), typeof(FrameworkElement), typeof(DockingManager),
                new PropertyMetadata(null, (d, e) => ((DockingManager)d).ActiveWindowChanged?.Invoke(d, e)));

        public List<FrameworkElement> Children { get; } = new List<FrameworkElement>();
        public DocumentContainer DocContainer { get; } = new DocumentContainer();

        public FrameworkElement ActiveWindow
        {
            get => (FrameworkElement)GetValue(ActiveWindowProperty);
            set => SetValue(ActiveWindowProperty, value);
        }

        public event PropertyChangedCallback ActiveWindowChanged;
        public event DockStateChangedEventHandler DockStateChanged;
        public event TargetNameChangedEventHandler TargetNameInDockedModeChanged;

        public void ActivateWindow(string name) => ActiveWindow = Children.FirstOrDefault(c => c.Name == name) ?? ActiveWindow;

        /// <summary>Writes the names of the children, one a line.</summary>
        public void SaveDockState(string file) => File.WriteAllLines(file, Children.Select(c => c.Name));

        /// <summary>Reads a file written by SaveDockState; nothing else is restored.</summary>
        public bool LoadDockState(string file) => File.Exists(file) && File.ReadAllLines(file) != null;

        public void Dispose() => Children.Clear();

        public static object GetHeader(DependencyObject obj) => obj.GetValue(HeaderProperty);
        public static void SetHeader(DependencyObject obj, object value) => obj.SetValue(HeaderProperty, value);
        public static void SetCanDock(DependencyObject obj, bool value) => obj.SetValue(CanDockProperty, value);
        public static void SetCanFloat(DependencyObject obj, bool value) => obj.SetValue(CanFloatProperty, value);
        public static void SetCanAutoHide(DependencyObject obj, bool value) => obj.SetValue(CanAutoHideProperty, value);
        public static void SetCanClose(DependencyObject obj, bool value) => obj.SetValue(CanCloseProperty, value);
        public static DockSide GetSideInDockedMode(DependencyObject obj) => (DockSide)obj.GetValue(SideInDockedModeProperty);
        public static void SetSideInDockedMode(DependencyObject obj, DockSide value) => obj.SetValue(SideInDockedModeProperty, value);
        public static void SetDesiredWidthInDockedMode(DependencyObject obj, double value) => obj.SetValue(DesiredWidthInDockedModeProperty, value);
        public static void SetDesiredHeightInDockedMode(DependencyObject obj, double value) => obj.SetValue(DesiredHeightInDockedModeProperty, value);
        /// <summary>
        /// TargetNameInDockedModeChanged is never raised by this stub.
        /// </summary>
        public static void SetTargetNameInDockedMode(DependencyObject obj, string value) => obj.SetValue(TargetNameInDockedModeProperty, value);
        public static DockState GetState(DependencyObject obj) => (DockState)obj.GetValue(StateProperty);
        /// <summary>
        /// No DockStateChanged is raised here, unlike Syncfusion, which raises it when a child's
        /// state changes.
        /// </summary>
        public static void SetState(DependencyObject obj, DockState value) => obj.SetValue(StateProperty, value);
        public static DependencyObject GetInternalDataContext(DependencyObject obj) => obj?.GetValue(InternalDataContextProperty) as DependencyObject;
    }
}
