/*
 * Lets a view model get or set the focus element of its UI element.
 */
namespace DALSARIO.MiTS.Common.VM
{
    public interface IUIElement
    {
        void GetFocusElement();
        void SetFocusElement();
    }
}
