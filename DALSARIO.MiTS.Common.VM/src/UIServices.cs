/*
 * Groups the dispatcher, the synchronization-context helper and the UI element abstraction so they
 * can be passed around as a single dependency.
 */
namespace DALSARIO.MiTS.Common.VM;

using DALSARIO.MiTS.Common.Data;

public class UIServices
{
    public IDispatcher Dispatcher { get; }
    public ISynchronizationContexter Synchronizer { get; }
    public IUIElement UIElement { get; }

    public UIServices(IDispatcher dispatcher, ISynchronizationContexter synchronizer, IUIElement uiElement)
    {
        this.Dispatcher = dispatcher;
        this.Synchronizer = synchronizer;
        this.UIElement = uiElement;
    }
}
