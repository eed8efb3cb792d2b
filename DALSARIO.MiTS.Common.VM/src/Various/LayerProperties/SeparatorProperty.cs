/*
 * A titled, non-editable row that heads a property group.
 */
namespace DALSARIO.MiTS.Common.VM.Various.LayerProperties
{
	public class SeparatorProperty : IProperty
	{
		public string Title { get; }
		public SeparatorProperty(string title)
		{
			Title = title;
		}
	}
}
