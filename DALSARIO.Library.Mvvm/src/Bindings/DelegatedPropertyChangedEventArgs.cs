/*
 * A PropertyChangedEventArgs subtype that adds nothing but its type, so these notices can be told
 * apart from ordinary ones.
 */
#nullable disable
using System.ComponentModel;

namespace DALSARIO.Library.Mvvm.Bindings
{
	public class DelegatedPropertyChangedEventArgs : PropertyChangedEventArgs
	{
		public DelegatedPropertyChangedEventArgs(string property)
			: base(property)
		{
		}
	}
}
