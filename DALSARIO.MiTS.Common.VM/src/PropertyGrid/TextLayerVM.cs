/*
 * Property-grid adapter over a layer's text settings. Each property reads and writes the wrapped
 * TextProperties directly, so an edit changes the model at once. The setters raise no change
 * notification of their own.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Layers;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace DALSARIO.MiTS.Common.VM.PropertyGrid
{
	public class TextLayerVM : ObservableObject
	{
		[Browsable(false)]
		private TextProperties Text { get; }

		public TextLayerVM(TextProperties txt)
		{
			Text = txt;
			RaisePropertyChanged("Text");
		}

		public FontCollectionName Font
		{
			get
			{
				// Offers the installed font family names as choices, with the current font as the
				// selection; a new list is built on every read.
				return new FontCollectionName(
					Text.Font,
					FontFamily.Families.Select(font => font.Name)
				);
			}

			set
			{
				// Only the chosen name is kept, and the offered list is discarded.
				Text.Font = value.Name;
			}
		}
		
		public double Height
		{
			get { return Text.Height; }
			set { Text.Height = value; }
		}

		public double WidthFactor
		{
			get { return Text.WidthFactor; }
			set { Text.WidthFactor = value; }
		}

		public bool Italic
		{
			get { return Text.Italic; }
			set { Text.Italic = value; }
		}

		public bool Bold
		{
			get { return Text.Bold; }
			set { Text.Bold = value; }
		}

		public DALSARIO.Parameters.TextEnum.ConstVerJust VerticalJustification
		{
			get { return Text.VerticalJustification; }
			set { Text.VerticalJustification = value; }
		}

		public DALSARIO.Parameters.TextEnum.ConstHorJust HorizontalJustification
		{
			get { return Text.HorizontalJustification; }
			set { Text.HorizontalJustification = value; }
		}

		public DALSARIO.Parameters.TextEnum.ConstTextstyleFlag Style
		{
			get { return Text.Style; }
			set { Text.Style = value; }
		}

		public DALSARIO.Parameters.TextEnum.TextLineFlags LineFlags
		{
			get { return Text.LineFlags; }
			set { Text.LineFlags = value; }
		}
	}
}
