/*
 * Object that raises an event before a property changes.
 */
namespace DALSARIO.Library.Mvvm
{
    public interface IBeforePropertyChanged
    {
        event BeforePropertyChangedEventHandler BeforePropertyChanged;
    }
}
