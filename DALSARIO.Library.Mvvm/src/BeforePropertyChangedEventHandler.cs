/*
 * Delegate type for handlers of the BeforePropertyChanged event.
 */
namespace DALSARIO.Library.Mvvm
{
    public delegate void BeforePropertyChangedEventHandler(object sender, BeforePropertyChangedEventArgs e);
}
