/*
 * Abstracts an object snap dialog that is shown for one document.
 */
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.VectorDrawUtilities.Interface
{
	public interface IOSnapDialogService
	{
		bool? Show(vdDocument doc);

		object ParentControl { get; set; }
	}
}
