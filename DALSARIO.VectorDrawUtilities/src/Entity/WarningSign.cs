/*
 * Builds a warning-sign block, a filled triangle with an exclamation mark, and places scaled
 * inserts of it in a VectorDraw document. Init must succeed first, because it stores the name and
 * builds the block that the inserts and Blink use. Each Draw or GetBounds call creates a fresh
 * insert scaled to the current pixel size, placed on a layer named after the sign when
 * ExclusiveLayer is set. Blink switches the triangle's fill on a timer and redraws the document.
 */
using DALSARIO.VectorDrawUtilities.Constants;
using System;
using System.Drawing;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Actions;
using VectorDraw.Render;

namespace DALSARIO.VectorDrawUtilities.Entity
{
	public class WarningSign
	{
		public bool ExclusiveLayer = true;
		public double Height = 2000;
		public double Width = 2000;

		private System.Windows.Forms.Timer blinkTimer;
		private vdBlock warningSignBlock;
		private vdDocument document;
		private string name;

		public WarningSign( vdDocument document )
		{
			this.document = document;
		}
		/// <summary>
		/// Returns false and builds nothing when a layer or block with this name already exists;
		/// the name is stored first because the block takes it.
		/// </summary>
		public bool Init( Color exclamationMarkColor, Color backgroundColor, Color borderColor, string name)
		{
			this.name = name;

			//Check if the signing with the given name already exists 
			if ( document.Layers.FindName( name ) != null )
			{
				return false;
			}
			if ( document.Blocks.FindName( name ) != null )
			{
				return false;
			}

			DrawWarningSign( new vdColor( exclamationMarkColor ), new vdColor( backgroundColor ), new vdColor( borderColor ) );

			return true;
		}

		public void Draw( gPoint insertionPoint )
		{
			var insert = CreateInsert( insertionPoint );

			insert.Draw( document.ActiveRender );
		}
		public void Draw( double x, double y )
		{
			Draw( new gPoint( x, y ) );
		}

		public Box GetBounds( double x, double y )
		{
			var insert = CreateInsert(new gPoint( x, y ));

			return insert.BoundingBox;
		}

		private vdInsert CreateInsert( gPoint insertionPoint )
		{
			// The scale follows the view: with the default Width of 2000 and a pixel size of 0.5,
			// the scale is 0.005, so the triangle's base spans 10 drawing units. When
			// ExclusiveLayer is set, the layer is created on first use.
			var insert = EntityHelper.GetEntity<vdInsert>( document );
			insert.Block = warningSignBlock;

			if ( ExclusiveLayer )
			{
				var layer = document.Layers.FindName( name );
				if ( layer == null )
					layer = document.Layers.Add( name );
				insert.Layer = layer;
			}

			insert.InsertionPoint = insertionPoint;
			insert.Xscale = insert.Yscale = document.ActionLayout.PixelSize * 0.01;

			return insert;

		}
		public void Blink( gPoint insertionPoint )
		{
			// While a sign is already blinking, further calls do nothing until its timer stops.
			if ( blinkTimer != null && blinkTimer.Enabled )
				return;

			int counter = 0;

			Func<int> blinker = () =>
			{
				if ( warningSignBlock.Entities[ 0 ] is vdPolyline background )
				{
					
					// Entities[0] is the triangle because DrawWarningSign adds it first; even
					// counts fill it solid and odd counts clear it.
					background.HatchProperties.FillMode = counter % 2 == 0 ? VdConstFill.VdFillModeSolid : VdConstFill.VdFillModeNone;
					background.Update();
				}
				return ++counter;
			};

			blinkTimer = new System.Windows.Forms.Timer();
			blinkTimer.Interval = 350;
			blinkTimer.Tick += ( sender, args ) =>
			{
				// Counter values 0 to 10 run over 11 ticks of 350 ms each; the last tick, with
				// counter 10, leaves the fill solid before the timer stops.
				if ( blinker.Invoke() == 11 )
					( sender as System.Windows.Forms.Timer )?.Stop();

				document.Redraw( true );
			};
			blinkTimer.Start();
		}
		public void Blink( double x, double y )
		{
			Blink( new gPoint( x, y ) );
		}

		private void DrawWarningSign( vdColor exclamationMarkColor, vdColor backgroundColor, vdColor borderColor )
		{
			// The triangle is centred on the origin, with its base from (-halfW, -halfH) to
			// (halfW, -halfH) and its apex at (0, halfH); the defaults give a base 2000 wide and a
			// border pen 160 wide.
			double halfW = Width / 2;
			double halfH = Height / 2;

			vdPolyline background = EntityHelper.GetEntity<vdPolyline>(document);
			background.VertexList.Add( new gPoint( -halfW, -halfH ) );
			background.VertexList.Add( new gPoint( halfW, -halfH ) );
			background.VertexList.Add( new gPoint( 0, halfH ) );
			background.Flag = VdConstPlineFlag.PlFlagCLOSE;
			background.PenColor = borderColor;
			background.PenWidth = Width * 0.08;
			background.HatchProperties = new vdHatchProperties(VdConstFill.VdFillModeSolid);
			background.HatchProperties.FillColor = backgroundColor;

			vdText exclamationMark = EntityHelper.GetEntity<vdText>(document);
			exclamationMark.HorJustify = (VdConstHorJust)6;
			exclamationMark.VerJustify = (VdConstVerJust)100;
			exclamationMark.TextString = "!";
			exclamationMark.InsertionPoint = new gPoint( 0, -100 );
			exclamationMark.Height = Height*0.7;
			exclamationMark.PenColor = exclamationMarkColor;

			warningSignBlock = new vdBlock();
			warningSignBlock.Name = name;
			warningSignBlock.Entities.AddItem( background );
			warningSignBlock.Entities.AddItem( exclamationMark );
		}
	}
}
