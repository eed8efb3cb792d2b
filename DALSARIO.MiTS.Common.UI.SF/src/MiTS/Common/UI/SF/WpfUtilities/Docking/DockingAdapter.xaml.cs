/*
 * Connects a view-model list of IDockElement items to a Syncfusion DockingManager. Each element is
 * wrapped in a ContentControl whose Content is the element itself. Assigning ItemsSource builds
 * the wrappers, follows the collection's changes and loads the saved layout once the control has
 * loaded; clearing it saves the layout and disposes the manager. Events from the elements are
 * handed to Dispatcher.Invoker before they touch the manager. Events from the manager write the
 * dock state, the parent name and the active document back to the elements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.UI.SF.Extensions;
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;
using DALSARIO.Utilities.Logs;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using DockState = DALSARIO.MiTS.Common.VM.WpfUtilities.Docking.DockState;
using UserSettings = DALSARIO.MiTS.Common.Data.UserSettings;

namespace DALSARIO.MiTS.Common.UI.SF.WpfUtilities.Docking;

public partial class DockingAdapter : UserControl
{
    public DockingAdapter()
    {
        InitializeComponent();

        PART_DockingManager.DockStateChanged += DockStateChanged;
        PART_DockingManager.TargetNameInDockedModeChanged += ParentChanged;
    }

    /// <summary>
    /// Used as the title argument of every log entry written by SaveState and LoadState.
    /// </summary>
    private const string SaveDockingStateMsg = "Save Docking State";
    private const string LoadDockingStateMsg = "Load Docking State";

    /// <summary>
    /// Writes the manager's layout to the file given by UserSettings.Layout. Any failure is logged
    /// at Information level and swallowed, so callers never see an exception.
    /// </summary>
    public void SaveState()
    {
        try
        {
            Logger?.Information(SaveDockingStateMsg, "Saving docking state");
            PART_DockingManager.SaveDockState(UserSettings.Layout.GetFile());
            Logger?.Information(SaveDockingStateMsg, "Saving Done");
        }
        catch (Exception ex)
        {
            Logger?.Information(SaveDockingStateMsg, ex.ToString());
        }
    }

    /// <summary>
    /// Called from OnLoaded. A malformed layout file also triggers
    /// UserSettings.Layout.ResetFunction; other exceptions are only logged as warnings.
    /// </summary>
    private void LoadState()
    {
        var file = UserSettings.Layout.GetFile();
        try
        {
            Logger?.Information(LoadDockingStateMsg, "Load docking state from " + file);
            PART_DockingManager.LoadDockState(UserSettings.Layout.GetFile());
            Logger?.Information(LoadDockingStateMsg, "Load Done");
        }
        catch (XmlException ex)
        {
            Logger?.Warning(LoadDockingStateMsg,
                            $"Warning to inform user about XML errors - {ex.Message}");
            UserSettings.Layout.ResetFunction();
        }
        catch (Exception ex)
        {
            Logger?.Warning(LoadDockingStateMsg,
                            $"Warning to inform user about exception - {ex.Message}");
        }
    }

    /// <summary>
    /// Set from outside to bring a window forward. Set from inside when a document window becomes
    /// active or replaces a hidden active document.
    /// </summary>
    public IDockElement ActiveDocument
    {
        get { return (IDockElement)GetValue(ActiveDocumentProperty); }
        set { SetValue(ActiveDocumentProperty, value); }
    }

    public static readonly DependencyProperty ActiveDocumentProperty =
        DependencyProperty.Register(
            nameof(ActiveDocument),
            typeof(IDockElement),
            typeof(DockingAdapter),
            new PropertyMetadata(null, OnActiveDocumentChanged));

    /// <summary>
    /// A non-null value must also implement INotifyCollectionChanged, because OnPropertyChanged
    /// subscribes to its CollectionChanged without a check.
    /// </summary>
    public IList ItemsSource
    {
        get { return (IList)GetValue(ItemsSourceProperty); }
        set { SetValue(ItemsSourceProperty, value); }
    }

    public static readonly DependencyProperty ItemsSourceProperty =
        DependencyProperty.Register(
            nameof(ItemsSource),
            typeof(IList),
            typeof(DockingAdapter),
            new PropertyMetadata(null));

    public ILogger Logger
    {
        get => (ILogger)GetValue(LoggerProperty);
        set => SetValue(LoggerProperty, value);
    }

    public static readonly DependencyProperty LoggerProperty =
        DependencyProperty.Register(
            nameof(Logger),
            typeof(ILogger),
            typeof(DockingAdapter));

    /// <summary>
    /// Searches the manager's children for the wrapper that holds the new value, comparing by
    /// reference. When none matches, for example on null, the active window stays as it is.
    /// </summary>
    private static void OnActiveDocumentChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
        if (sender is DockingAdapter dockingAdapter)
        {
            foreach (FrameworkElement element in dockingAdapter.PART_DockingManager.Children)
            {
                if (element is ContentControl control && control.Content == args.NewValue)
                {
                    dockingAdapter.PART_DockingManager.ActiveWindow = control;
                    break;
                }
            }
        }
    }

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        if (e.Property == ItemsSourceProperty)
        {
            // The layout is saved here, before the old items' controls are removed below.
            if (e.NewValue == null) SaveState();

            if (e.OldValue is not null)
            {
                INotifyCollectionChanged oldCollection = e.OldValue as INotifyCollectionChanged;
                oldCollection.CollectionChanged -= CollectionChanged;
                foreach (var item in e.OldValue as IEnumerable)
                {
                    if (item is IDockElement element)
                    {
                        RemoveControl(element);
                    }
                }
            }

            if (e.NewValue is not null)
            {
                INotifyCollectionChanged newCollection = e.NewValue as INotifyCollectionChanged;
                // The existing items are added by this loop, and later additions arrive through
                // CollectionChanged.
                foreach (var item in (IList)e.NewValue)
                {
                    if (item is IDockElement element)
                    {
                        AddControl(element);
                    }
                }

                newCollection.CollectionChanged += CollectionChanged;
                // Removing the handler before adding it keeps a single Loaded subscription, even
                // if ItemsSource is replaced several times before the control loads.
                Loaded -= OnLoaded;
                Loaded += OnLoaded;
            }
            else
            {
                PART_DockingManager.Dispose();
            }
        }

        base.OnPropertyChanged(e);
    }

    /// <summary>
    /// Detaches itself so the layout is loaded once per subscription, even if Loaded fires again
    /// later.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        Loaded -= OnLoaded;
        LoadState();
    }

    private void AddControl(IDockElement item)
    {
        Dispatcher.Invoker(() => AddControlMethod(item));
    }

    private void AddControlMethod(IDockElement item)
    {
        // Makes new document tabs go after the existing ones.
        if (VisualUtils.FindDescendant(PART_DockingManager, typeof(DocumentContainer)) is DocumentContainer container)
            container.AddTabDocumentAtLast = true;

        var control = new ContentControl { Content = item };
        DockingManager.SetHeader(control, item.Header);
        DocumentContainer.SetTabCaptionToolTip(control, item.Header);


        // Documents keep the element's CanDock setting. Any other state is always dockable and is
        // docked on the element's side with a desired size of 200 by 200.
        if (item.State == DockState.Document)
            DockingManager.SetCanDock(control, item.CanDock);
        else
        {
            DockingManager.SetCanDock(control, true);
            var oldSide = DockingManager.GetSideInDockedMode(control);
            DockingManager.SetSideInDockedMode(control, item.Side.ConvertSide());
            var setSide = DockingManager.GetSideInDockedMode(control);

            DockingManager.SetDesiredWidthInDockedMode(control, 200.0);
            DockingManager.SetDesiredHeightInDockedMode(control, 200.0);
        }


        // With a ParentID, the window docks against the target of that name; wrappers are named
        // after element IDs below.
        if (item.ParentID is not null) DockingManager.SetTargetNameInDockedMode(control, item.ParentID);
        DockingManager.SetCanFloat(control, item.CanFloat);
        DockingManager.SetCanAutoHide(control, item.CanAutoHide);

        // State and CanClose are applied before the wrapper joins the manager's children.
        SetState(control, item);

        PART_DockingManager.Children.Add(control);
        // Uses the count after the add plus one, so the third child gets TDI index 4.
        TDILayoutPanel.SetTDIIndex(control, PART_DockingManager.Children.Count + 1);
        // The name lets OnActivateRequestMethod find the window by the element's ID.
        control.Name = item.ID;

        // These three subscriptions are undone in RemoveControlMethod, which detaches them even
        // when no wrapper is found.
        item.PropertyChanged += OnItemChanged;

        item.RequestHide += OnHideRequested;
        item.RequestActivate += OnActivateRequested;
    }

    /// <summary>
    /// A hidden window is made closable before its state is applied. For other states, the state is
    /// applied first and CanClose then follows the element.
    /// </summary>
    private void SetState(ContentControl control, IDockElement item)
    {
        if (item.State == DockState.Hide)
        {
            DockingManager.SetCanClose(control, true);
            DockingManager.SetState(control, item.State.ConvertState());
        }
        else
        {
            DockingManager.SetState(control, item.State.ConvertState());
            DockingManager.SetCanClose(control, item.CanClose);
        }
    }

    /// <summary>
    /// Mirrors the manager's new state into the element. When the hidden window was the active
    /// document, each document tab gets a one-shot Loaded handler, so the next tab to load becomes
    /// ActiveDocument.
    /// </summary>
    private void DockStateChanged(FrameworkElement sender, DockStateEventArgs e)
    {
        var control = (ContentControl)sender;
        var item = (IDockElement)control.Content;

        var newState = e.NewState.ConvertState();
        item.State = newState;

        if (newState == DockState.Hide)
        {
            if (item == ActiveDocument)
            {
                foreach (var doc in PART_DockingManager.DocContainer.Items.OfType<ContentControl>())
                    doc.Loaded += OnDocumentLoaded;
            }
        }
    }

    /// <summary>
    /// Records the name of the window this one now docks against.
    /// </summary>
    private void ParentChanged(UIElement sender, DockTargetNameChangedEventArgs args)
    {
        var control = (ContentControl)sender;
        var item = (IDockElement)control.Content;

        item.CurrentParent = args.NewName;
    }

    /// <summary>
    /// Detaches from every document first, so only the first tab to load after the hide is taken as
    /// the new ActiveDocument.
    /// </summary>
    private void OnDocumentLoaded(object sender, RoutedEventArgs e)
    {
        foreach (var doc in PART_DockingManager.DocContainer.Items.OfType<ContentControl>())
            doc.Loaded -= OnDocumentLoaded;

        ActiveDocument = (IDockElement)((ContentControl)sender).Content;
    }

    /// <summary>
    /// Matches by reference on Content and returns null when the element has no wrapper.
    /// </summary>
    private ContentControl? FindControl(IDockElement item)
    {
        return PART_DockingManager.Children
                                  .Cast<ContentControl>()
                                  .Where(element => element.Content == item)
                                  .FirstOrDefault();
    }

    private void RemoveControl(IDockElement item)
    {
        Dispatcher.Invoker(() => RemoveControlMethod(item));
    }

    private void RemoveControlMethod(IDockElement item)
    {
        var control = FindControl(item);
        if (control is not null)
        {
            PART_DockingManager.Children.Remove(control);
        }

        item.PropertyChanged -= OnItemChanged;
        item.RequestHide -= OnHideRequested;
        item.RequestActivate -= OnActivateRequested;
    }

    private void OnItemChanged(object sender, PropertyChangedEventArgs e)
    {
        Dispatcher.Invoker(() => OnItemChangedMethod(sender, e));
    }

    /// <summary>
    /// Only Header and State are pushed to the manager; other property changes are ignored.
    /// </summary>
    private void OnItemChangedMethod(object sender, PropertyChangedEventArgs e)
    {
        var item = (IDockElement)sender;
        var control = FindControl(item);

        switch (e.PropertyName)
        {
            case nameof(item.Header):
                DockingManager.SetHeader(control, item.Header);
                break;

            case nameof(item.State):
                SetState(control, item);
                break;
        }
    }

    private void OnHideRequested(object sender, EventArgs e)
    {
        Dispatcher.Invoker(() => OnHideRequestMethod(sender));
    }

    /// <summary>
    /// Only the element's State is set here. The manager follows through the State case of
    /// OnItemChangedMethod once the element reports the change.
    /// </summary>
    private void OnHideRequestMethod(object sender)
    {
        var item = (IDockElement)sender;
        var control = FindControl(item);
        if (control is not null) item.State = DockState.Hide;
    }

    private void OnActivateRequested(object sender, EventArgs e)
    {
        Dispatcher.Invoker(() => OnActivateRequestMethod(sender));
    }

    private void OnActivateRequestMethod(object sender)
    {
        var item = (IDockElement)sender;
        PART_DockingManager.ActivateWindow(item.ID);
    }


    /// <summary>
    /// Old items are removed before new ones are added, so a Replace or Move takes down the old
    /// wrappers first. A Reset carries neither list and changes no controls.
    /// </summary>
    private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.OldItems != null)
        {
            foreach (var item in e.OldItems)
            {
                if (item is IDockElement element)
                {
                    RemoveControl(element);
                }
            }
        }

        if (e.NewItems != null)
        {
            foreach (var item in e.NewItems)
            {
                if (item is IDockElement element)
                {
                    AddControl(element);
                }
            }
        }
    }

    /// <summary>
    /// Only windows whose element is in Document state become ActiveDocument. If reading the
    /// element throws, the layout settings are reset through ResetFunction and the exception is
    /// rethrown.
    /// </summary>
    private void PART_DockingManager_ActiveWindowChanged_1(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is ContentControl control)
        {
            try
            {
                if (((IDockElement)control.Content).State == DockState.Document)
                {
                    ActiveDocument = (IDockElement)control.Content;
                }
            }
            catch
            {
                UserSettings.Layout.ResetFunction();
                throw;
            }
        }
    }
}
