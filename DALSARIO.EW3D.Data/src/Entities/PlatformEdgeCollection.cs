/*
 * A plain observable list of platform edges that adds nothing to its base.
 */
namespace DALSARIO.EW3D.Data.Entities
{
	using System.Collections.ObjectModel;
	using System.Diagnostics.Contracts;
	using Library.Serialization;

	public class PlatformEdgeCollection : ObservableCollection<PlatformEdge>
	{
		public PlatformEdgeCollection()
		{
		}
	}
}
