/*
 * Editable copy of plot settings for a property grid: drawing scale, paper type, and the title
 * block's margins and paddings. The constructor copies values out of the plotter content and title
 * block into observable properties. Edits only change this copy, and Save writes everything back,
 * so nothing reaches the model until Save is called. A second instance created before Save would
 * read the old values.
 */
using DALSARIO.Utilities;
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Plotter;
using DALSARIO.MiTS.Common.Data.Parameters;

namespace DALSARIO.MiTS.Common.VM.PropertyGrid
{
	[TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
	public class PlotterContentProperties : ObservableObject
	{
		/// <summary>
		/// Both targets are kept only so that Save can write into them.
		/// </summary>
		private readonly PlotterContentSettings _plotterContent;
        private readonly TitleBlockInfo _titleBlock;


		public PlotterContentProperties(PlotterContentSettings plotterContent, TitleBlockInfo titleBlock)
		{
			_plotterContent = plotterContent;
            _titleBlock = titleBlock;
			// The scale point is split into two separate grid rows, X and Y.
			ScaleX = _plotterContent.ScaleSize.X;
			ScaleY = _plotterContent.ScaleSize.Y;
			PaperType = titleBlock.PaperType;
            LeftPadding = titleBlock.Padding.Left;
            TopPadding = titleBlock.Padding.Top;
            RightPadding = titleBlock.Padding.Right;
            BottomPadding = titleBlock.Padding.Bottom;
            LeftMargin = titleBlock.Margin.Left;
            TopMargin = titleBlock.Margin.Top;
            RightMargin = titleBlock.Margin.Right;
            BottomMargin = titleBlock.Margin.Bottom;
        }

	    /// <summary>
	    /// Virtual so a derived class can save further settings; every property is written back,
	    /// whether changed or not.
	    /// </summary>
	    public virtual void Save()
		{
			// Scale is replaced by a new point rather than changed in place, while paddings and
			// margins are written field by field into the title block's existing Padding and
			// Margin objects.
			_plotterContent.ScaleSize = new Geometry.PointD(ScaleX, ScaleY);
            _titleBlock.PaperType = PaperType;
            _titleBlock.Padding.Left = LeftPadding;
            _titleBlock.Padding.Top = TopPadding;
            _titleBlock.Padding.Bottom = BottomPadding;
            _titleBlock.Padding.Right = RightPadding;
            _titleBlock.Margin.Left = LeftMargin;
            _titleBlock.Margin.Top = TopMargin;
            _titleBlock.Margin.Bottom = BottomMargin;
            _titleBlock.Margin.Right = RightMargin;
        }

		#region Scale
	    /// <summary>
	    /// Each property keeps its value in the observable base through Get/Set, which raises the
	    /// change the grid sees; the attributes set label, group and sort position.
	    /// </summary>
	    [DisplayName("X, Horizontal"), Category("Drawing Scale"), Description("1 unit on paper to X unit on ground"), PropertyOrder(1)]
		public double ScaleX
	    {
		    get { return Get<double>(); }
		    set { Set(value); }
	    }

		[DisplayName("Y, Vertical"), Category("Drawing Scale"), Description("1 unit on paper to Y unit on ground"), PropertyOrder(2)]
		public double ScaleY {
			get { return Get<double>(); }
			set { Set(value); }
		}

		#endregion
        #region Paper

        /// <summary>
        /// Paper type is copied to and from the title block, not the plotter content.
        /// </summary>
        [DisplayName("Paper Type"), Category("Paper Type"), Description("A0, A1, A2..?"), PropertyOrder(3)]
        public PaperType PaperType
        {
            get { return Get<PaperType>(); }
            set { Set(value); }
        }

        #endregion
        #region Margin

		/// <summary>
		/// Unsigned, so a margin can never hold a negative value; the label gives millimetres.
		/// </summary>
		[DisplayName("Left, mm"), Category("Margin"), Description("The left margin between the paper and the Title Block"), PropertyOrder(4)]
		public uint LeftMargin
		{
			get { return Get<uint>(); }
			set { Set(value); }
		}

		[DisplayName("Top, mm"), Category("Margin"), Description("The top margin between the paper and the Title Block"), PropertyOrder(5)]
		public uint TopMargin
		{
			get { return Get<uint>(); }
			set { Set(value); }
		}

		[DisplayName("Bottom, mm"), Category("Margin"), Description("The bottom margin between the paper and the Title Block"), PropertyOrder(7)]
		public uint BottomMargin
		{
			get { return Get<uint>(); }
			set { Set(value); }
		}

		[DisplayName("Right, mm"), Category("Margin"), Description("The right margin between the paper and the Title Block"), PropertyOrder(8)]
		public uint RightMargin
		{
			get { return Get<uint>(); }
			set { Set(value); }
		}

        #endregion
        #region Padding

		/// <summary>
		/// Padding reuses sort positions 4, 5, 7 and 8 from Margin; the two groups sit in separate
		/// categories.
		/// </summary>
		[DisplayName("Left, mm"), Category("Padding"), Description("The titleblock internal left margin, for meta information such as company name, company chop etc"), PropertyOrder(4)]
		public uint LeftPadding
		{
			get { return Get<uint>(); }
			set { Set(value); }
		}

		[DisplayName("Top, mm"), Category("Padding"), Description("The titleblock internal top margin, for meta information such as company name, company chop etc"), PropertyOrder(5)]
		public uint TopPadding
		{
			get { return Get<uint>(); }
			set { Set(value); }
		}

		[DisplayName("Bottom, mm"), Category("Padding"), Description("The titleblock internal bottom margin, for meta information such as company name, company chop etc"), PropertyOrder(7)]
		public uint BottomPadding
		{
			get { return Get<uint>(); }
			set { Set(value); }
		}

		[DisplayName("Right, mm"), Category("Padding"), Description("The titleblock internal right margin, for meta information such as company name, company chop etc"), PropertyOrder(8)]
		public uint RightPadding
		{
			get { return Get<uint>(); }
			set { Set(value); }
		}

        #endregion
	}
}
