/*
 * Property-change arguments that can wrap an inner change, forming a chain whose RootSource is the
 * innermost source. PlatformEdge uses this to pass slope changes up with the slope as root.
 */
namespace DALSARIO.EW3D.Data.Entities
{
	using System.ComponentModel;

	public class PlatformChangedEventArgs : PropertyChangedEventArgs
	{
		public PlatformChangedEventArgs(object source, string property)
			: base(property)
		{
			this.Source = source;
		}

		public PlatformChangedEventArgs(object source, PlatformChangedEventArgs inner)
			: this(source, inner.PropertyName)
		{
			this.Inner = inner;
		}

		public object Source { get; }

		public PlatformChangedEventArgs Inner { get; }

		public object RootSource => this.Inner == null ? this.Source : this.Inner.RootSource;
	}
}
