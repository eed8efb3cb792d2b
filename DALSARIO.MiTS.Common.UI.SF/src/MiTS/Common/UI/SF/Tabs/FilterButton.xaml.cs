/*
 * Code-behind for a user control that exposes bindable properties: an IsActive flag, a Count,
 * Singular and Plural text, and an Image.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs
{
	public partial class FilterButton : UserControl
	{
		/// <summary>
		/// IsActive binds two-way by default, so a binding that names no mode also writes changes
		/// back to its source.
		/// </summary>
		public static readonly DependencyProperty IsActiveProperty =
			DependencyProperty.Register("IsActive", typeof(bool), typeof(FilterButton),
			new FrameworkPropertyMetadata {BindsTwoWayByDefault = true});

		public bool IsActive
		{
			get { return (bool) GetValue(IsActiveProperty); }
			set { SetValue(IsActiveProperty, value); }
		}

		/// <summary>
		/// Count, Singular, Plural and Image are registered without metadata, so they start at 0 or
		/// null and have no change callbacks. Nothing here chooses between Singular and Plural.
		/// </summary>
		public static readonly DependencyProperty CountProperty =
			DependencyProperty.Register("Count", typeof(int), typeof(FilterButton));

		public int Count
		{
			get { return (int) GetValue(CountProperty); }
			set { SetValue(CountProperty, value); }
		}

		public static readonly DependencyProperty SingularProperty =
			DependencyProperty.Register("Singular", typeof(string), typeof(FilterButton));

		public string Singular
		{
			get { return (string) GetValue(SingularProperty); }
			set { SetValue(SingularProperty, value); }
		}

		public static readonly DependencyProperty PluralProperty =
			DependencyProperty.Register("Plural", typeof(string), typeof(FilterButton));

		public string Plural
		{
			get { return (string) GetValue(PluralProperty); }
			set { SetValue(PluralProperty, value); }
		}

		public static readonly DependencyProperty ImageProperty =
			DependencyProperty.Register("Image", typeof(ImageSource), typeof(FilterButton));

		public ImageSource Image
		{
			get { return (ImageSource) GetValue(ImageProperty); }
			set { SetValue(ImageProperty, value); }
		}

		public FilterButton()
		{
			InitializeComponent();
		}
	}
}
