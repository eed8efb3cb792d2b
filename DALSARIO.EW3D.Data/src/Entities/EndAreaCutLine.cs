/*
 * A cut line that belongs to an end-area definition, whose mark is built from the definition's
 * mark and the line's index.
 */
namespace DALSARIO.EW3D.Data.Entities
{
	using System.ComponentModel;
	using Geometry;
	using Library.Mvvm;
	using Volume;

	public class EndAreaCutLine : CutLine
	{
		private readonly int _index;

		public EndAreaCutLine(LineD line, IEndAreaDefinition def, int index)
			: base(line, string.Empty, def.PlotterSettings, false, 0)
		{
			this._index = index;
			this.Definition = def;
			this.RaisePropertyChanged("Definition");
		}

		private IEndAreaDefinition Definition { get; }

		[Delegator("Definition", "Mark")]
		private string MyMark => this.Definition.Mark + "-" + this._index;

		protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			base.OnMyPropertyChanged(sender, args);
			// Example: definition mark "A" and index 3 give "A-3"; Mark is copied only when a
			// MyMark change notification arrives here.
			if (args.PropertyName == "MyMark")
			{
				this.Mark = this.MyMark;
			}
		}
	}
}
