/*
 * Slope drain contract: serializable through IMESSerialize and reporting a total X length.
 */
using DALSARIO.Utilities.Interface;

namespace DALSARIO.EW3D.EWData {
	public interface ISlopeDrain : IMESSerialize {
		double TotalXLength { get; }
	}
}
