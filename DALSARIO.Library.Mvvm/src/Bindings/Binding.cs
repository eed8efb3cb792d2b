/*
 * Holds the key that marks a collection's items in a property tree, and a switch choosing weak or
 * direct event subscriptions.
 */
#nullable disable
namespace DALSARIO.Library.Mvvm.Bindings
{
	public static class Binding
	{
		public const string CollectionItems = "**items**";
		public static bool WeakEventsAllowed = true;
	}
}
