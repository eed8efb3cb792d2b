/*
 * A custom VectorDraw figure, marked obsolete, that holds text strings with their boxes and
 * insertion points and draws each one as a centered vdText at a shared height. An accumulated
 * scale factor is applied to the bounding box and to exploded texts. Draw uses the stored height
 * and insertion points without scaling. Each draw, explode or snap query creates new vdText
 * objects and does not keep them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using VectorDraw.Serialize;

namespace DALSARIO.VectorDrawUtilities.CustomObjects
{
	[Obsolete]
	public class vdTexts : vdFigure, IScaleObject
	{
		public double TextHeight { get; set; }
		private List<TextObject> AllElements { get; set; }

		private class TextObject
		{
			public TextObject(string text, Box bounds, gPoint insertionPoint)
			{
				this.Text = text;
				this.Bounds = bounds;
				this.InsertionPoint = insertionPoint;
			}

			public string Text { get; private set; }
			public Box Bounds { get; private set; }
			public gPoint InsertionPoint { get; private set; }

			/// <summary>
			/// Nothing raises this event, and handlers are accepted and then dropped.
			/// </summary>
			public event EventHandler BoundsChanged
			{
				add
				{
					// ignore
				}
				remove
				{
					// ignore
				}
			}
		}


		/// <summary>
		/// Product of all Scale calls, starting at 1.
		/// </summary>
		double _scaleFactor = 1;

		public vdTexts()
			: base()
		{
		}


		public vdTexts(List<Tuple<string, Box, gPoint>> texts, double textHeight, vdDocument doc)
			: base()
		{
			Init(texts, textHeight);

			this.SetUnRegisterDocument(doc);
			this.setDocumentDefaults();
		}


		/// <summary>
		/// Replaces any earlier elements. Each tuple is read in order as the text, its box and its
		/// insertion point.
		/// </summary>
		private void Init(List<Tuple<string, Box, gPoint>> texts, double textHeight)
		{
			this.TextHeight = textHeight;

			this.AllElements = new List<TextObject>();
			foreach( var textInfo in texts )
			{
				this.AllElements.Add(new TextObject(textInfo.Item1, textInfo.Item2, textInfo.Item3));
			}
		}


		public void Scale(double scaleFactor)
		{
			_scaleFactor *= scaleFactor;
			mBoundBox = null;
		}


		public override vdRender.DrawStatus Draw(vdRender render)
		{
			if( base.ListStart(render) )
				return render.StatusDraw;

			var ret = base.Draw(render);
			if( ret == vdRender.DrawStatus.Successed )
			{
				// The pen style uses the layer's color and is popped after the loop, so the texts,
				// set ByLayer, draw in that color and the style does not carry over to later
				// drawing.
				render.PushPenstyle(new vdGdiPenStyle(this.Layer.PenColor.SystemColor, 255));

				foreach( var textObj in AllElements )
				{
					var txt = new vdText();
					txt.SetUnRegisterDocument(this.Document);
					txt.setDocumentDefaults();

					txt.TextString = textObj.Text;
					txt.Layer = this.Layer;
					txt.Height = TextHeight;
					txt.PenColor = new vdColor(vdColor.ColorType.ByLayer);
					txt.InsertionPoint = textObj.InsertionPoint;
					txt.HorJustify = VdConstHorJust.VdTextHorCenter;
					txt.VerJustify = VdConstVerJust.VdTextVerCen;

					txt.Draw(render);
				}

				render.PopPenstyle();
			}


			base.AfterDraw(render);
			if( base.ListEnd(render) )
				ret = render.StatusDraw;

			return ret;
		}


		public override Box BoundingBox
		{
			get
			{
				// Each text adds the four corners of its stored box, scaled, at its scaled
				// insertion z. With a scale of 2, a box from (1,1) to (3,2) adds corners from
				// (2,2) to (6,4).
				if( mBoundBox == null || mBoundBox.IsEmpty )
				{
					mBoundBox = new Box();

					foreach( var txtObj in this.AllElements )
					{
						var box = txtObj.Bounds;

						mBoundBox.AddPoint(new gPoint(box.Right * _scaleFactor, box.Top * _scaleFactor, txtObj.InsertionPoint.z * _scaleFactor));
						mBoundBox.AddPoint(new gPoint(box.Right * _scaleFactor, box.Bottom * _scaleFactor, txtObj.InsertionPoint.z * _scaleFactor));
						mBoundBox.AddPoint(new gPoint(box.Left * _scaleFactor, box.Top * _scaleFactor, txtObj.InsertionPoint.z * _scaleFactor));
						mBoundBox.AddPoint(new gPoint(box.Left * _scaleFactor, box.Bottom * _scaleFactor, txtObj.InsertionPoint.z * _scaleFactor));
					}
				}

				return mBoundBox;
			}
		}


		public override vdEntities Explode()
		{
			var ret = new vdEntities();
			ret.SetUnRegisterDocument(this.Document);
			// Undo recording is paused while the texts are created. With no document, both steps
			// are skipped.
			this.Document?.UndoHistory.PushEnable(false);

			foreach( var txt in this.GetTexts(true) )
			{
				ret.AddItem(txt);
			}

			this.Document?.UndoHistory.PopEnable();

			return ret;
		}


		/// <summary>
		/// The flag scales only the height. The insertion point is always multiplied by
		/// _scaleFactor, so with a scale of 2 and a height of 1, an unflagged call gives height 1
		/// at a doubled position.
		/// </summary>
		private IEnumerable<vdText> GetTexts(bool applyScaleFactor = false)
		{
			double scaleFac = applyScaleFactor ? _scaleFactor : 1;

			foreach( var textObj in this.AllElements )
			{
				var txt = new vdText();
				txt.SetUnRegisterDocument(this.Document);
				txt.setDocumentDefaults();

				txt.TextString = textObj.Text;
				txt.Height = TextHeight * scaleFac;
				txt.PenColor = this.PenColor;
				txt.Layer = this.Layer;
				txt.InsertionPoint = new gPoint(textObj.InsertionPoint.x * _scaleFactor, textObj.InsertionPoint.y * _scaleFactor, textObj.InsertionPoint.z * _scaleFactor);
				txt.HorJustify = VdConstHorJust.VdTextHorCenter;
				txt.VerJustify = VdConstVerJust.VdTextVerCen;

				yield return txt;
			}
		}


		public override bool getOsnapPoints(Matrix object2viewcs, OsnapMode mode, gPoint pickPoi, gPoint LastPoi, int SegCount, OsnapPoints osnaps)
		{
			// Returns true only if at least one text added a point to the shared osnaps
			// collection.
			var count = osnaps.Count;
			foreach( var text in this.GetTexts() )
			{
				text.getOsnapPoints(object2viewcs, mode, pickPoi, LastPoi, SegCount, osnaps);
			}

			return osnaps.Count > count;
		}


		public override void MatchProperties(vdPrimary _from, vdDocument thisdocument)
		{
			// Copy the base object's properties
			base.MatchProperties(_from, thisdocument);

			// Then add mine
			vdTexts from = _from as vdTexts;

			if( from != null )
			{
				// The element list is shared with the source, not copied. The cached box is
				// cleared so that it is rebuilt with the copied scale factor.
				this.AllElements = from.AllElements;
				this.TextHeight = from.TextHeight;
				this._scaleFactor = from._scaleFactor;
				mBoundBox = null;
			}
		}
	}
}
