/*
 * Draws feedback while an edge is being broken, using the action's Drain endpoints. One red
 * dimension runs from Drain.From to the current break position, a second runs from that position
 * to Drain.To, and a red circle marks the position. The figures are created on the first
 * ActualPosition change and repositioned on every later one. Their text height and radius are
 * rescaled whenever the zoom changes.
 */
using System.ComponentModel;
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.InputTools;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.Networks.Renderers
{
	public class BreakEdgeActionRenderer<E, N> 
		: ActionRendererBase<BreakEdgeAction<E, N>>
		where E : class, IEdge<N> 
		where N : class, INode
	{
		/// <summary>
		/// All three figures are null until the first ActualPosition change, then created together.
		/// A null check on _dim1 therefore stands for all of them.
		/// </summary>
		private vdDimension _dim1;
		private vdDimension _dim2;
		private vdCircle _circle; 
		public BreakEdgeActionRenderer(BreakEdgeAction<E,N> inputAction) : base(inputAction) { }

		protected override void OnActionPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Changes to any other property leave the figures untouched.
			if (e.PropertyName == "ActualPosition")
			{
				if (_dim1 == null)
				{
					_dim1 = CreateDimension();
					// Each dimension's fixed end is set once: _dim1 at Drain.From here, and _dim2
					// at Drain.To below. Later moves only shift the end at the break position.
					_dim1.DefPoint1 = new gPoint(Action.Drain.From.X, Action.Drain.From.Y);
					_dim1.ExtLineColor = new vdColor(vdColor.ColorType.ByBlock);
					_dim1.DimLineColor = new vdColor(vdColor.ColorType.ByBlock);
					_dim1.TextColor = new vdColor(vdColor.ColorType.ByBlock);

					_dim1.PenColor = new vdColor(System.Drawing.Color.Red);
					// Multiplying by PixelSize keeps the text about 15 screen pixels high, and the
					// circle radius about 12 pixels, at any zoom.
					_dim1.TextHeight = Document.ActionLayout.PixelSize * 15;
					Figures.Add(_dim1);

					_dim2 = CreateDimension();
					_dim2.DefPoint2 = new gPoint(Action.Drain.To.X, Action.Drain.To.Y);
					_dim2.ExtLineColor = new vdColor(vdColor.ColorType.ByBlock);
					_dim2.DimLineColor = new vdColor(vdColor.ColorType.ByBlock);
					_dim2.TextColor = new vdColor(vdColor.ColorType.ByBlock);

					_dim2.PenColor = new vdColor(System.Drawing.Color.Red);
					_dim2.TextHeight = Document.ActionLayout.PixelSize * 15;
					Figures.Add(_dim2);
					
					_circle = Create<vdCircle>();
					_circle.Radius = Document.ActionLayout.PixelSize * 12;
					_circle.PenColor = new vdColor(System.Drawing.Color.Red);
					Figures.Add(_circle);
				}
				UpdatePosition();
			}
		}

		/// <summary>
		/// Call this only after the figures exist. OnActionPropertyChanged creates them before its
		/// first call.
		/// </summary>
		private void UpdatePosition()
		{
			var pos = Action.ActualPosition;
			
			_dim1.DefPoint2 = new gPoint(pos.X, pos.Y);
			// The dimension line and its text sit at the midpoint of the measured segment. For
			// example, DefPoint1 (0,0) and pos (10,4) put both at (5,2).
			_dim1.LinePosition = new gPoint((_dim1.DefPoint1.x + pos.X) / 2,
				(_dim1.DefPoint1.y + pos.Y) / 2);
			_dim1.TextPosition = new gPoint((_dim1.DefPoint1.x + pos.X) / 2,
				(_dim1.DefPoint1.y + pos.Y) / 2);
			_dim1.Update();

			_dim2.DefPoint1 = new gPoint(pos.X, pos.Y);
			_dim2.LinePosition = new gPoint((_dim2.DefPoint2.x + pos.X) / 2,
				(_dim2.DefPoint2.y + pos.Y) / 2);
			_dim2.TextPosition = new gPoint((_dim2.DefPoint2.x + pos.X) / 2,
				(_dim2.DefPoint2.y + pos.Y) / 2);
			_dim2.Update();

			_circle.Center = new gPoint(pos.X, pos.Y);
			_circle.Update();
		}

		protected override void OnZoomChanged()
		{
			// Before the first position change there are no figures, so there is nothing to
			// rescale.
			if (_dim1 != null)
			{
				_dim1.TextHeight = Document.ActionLayout.PixelSize * 15;
				_dim1.Update();

				_dim2.TextHeight = Document.ActionLayout.PixelSize * 15;
				_dim2.Update();

				_circle.Radius = Document.ActionLayout.PixelSize * 12;
				_circle.Update();
			}
		}
	}
}
