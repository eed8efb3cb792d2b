using DALSARIO.Geometry;

using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Render;

using vdControls;

namespace DALSARIO.EW3D.EWReport.VDrawCompositeObject
{
	public class RoadAutoslopeSymbol
	{
		public vdFramedControl VdControl { get; private set; }

		public RoadAutoslopeSymbol(vdFramedControl vdFramedControl)
		{
			this.VdControl = vdFramedControl;
		}

		#region Diamond-Autoslope Symbol

		/// <summary>
		/// Both fields are static: the counter is shared by all instances and keeps rising for the
		/// process lifetime.
		/// </summary>
		public static string DiamondBlockName = "Diamond";
		public static int CurrCount = 0;

		/// <summary>
		/// Add diamond block symbolizing road auto slope calculations are not done for
		/// the associated section.
		/// </summary>
		public void AddAutoRoadSymbol(double diamondDimension, double height, PointD ptInsert, PointD unitVector)
		{
			// Rotation is the direction angle minus 90 degrees, so the block's +Y axis points
			// along the vector. Unit vector (1,0) gives -π/2.
			double angle = System.Math.Atan2(unitVector.Y, unitVector.X) - System.Math.PI / 2;
			AddAutoRoadSymbol(diamondDimension, height, ptInsert, angle);
		}
		/// <summary>
		/// Every call creates a new block and adds a fresh insert to the active layout.
		/// </summary>
		private void AddAutoRoadSymbol(double diamondDimension, double height, PointD ptInsert, double rotation)
		{
			// Create diamond block
			vdBlock diamondBlock = CreateDiamondBlock(diamondDimension, height);

			vdInsert insert = new vdInsert();

			// Has to be done otherwise set it yourself...
			insert.SetUnRegisterDocument(VdControl.BaseControl.ActiveDocument);
			insert.setDocumentDefaults();

			insert.Block = diamondBlock;

			insert.InsertionPoint = new gPoint(ptInsert.X, ptInsert.Y);

			insert.Rotation = rotation;

			// Add diamond insert symbol.
			VdControl.BaseControl.ActiveDocument.ActiveLayOut.Entities.AddItem(insert);
		}

		private vdLine CreateLine(double x1, double y1, double x2, double y2)
		{
			vdLine line = new vdLine();
			line.SetUnRegisterDocument(VdControl.BaseControl.ActiveDocument);
			line.setDocumentDefaults();

			line.StartPoint = new gPoint(x1, y1);
			line.EndPoint = new gPoint(x2, y2);

			return line;
		}

		private vdBlock CreateDiamondBlock(double diamondDimension, double height)
		{
			// Note/Warning: instances of blocks that originate from save files are pushed 
			// to the actual final entity/layer blocks collection, so the block found in
			// the if condition below will be the one even though if initializing the diamond
			// block with a new unique name through this method... so DO NOT use the block returned from here!

			// Skip names already taken, e.g. by blocks loaded from a drawing, so a new block is made
			string blockName = $"{DiamondBlockName} {CurrCount++}";
			var diamondBlock = VdControl.BaseControl.ActiveDocument.Blocks.FindName(blockName);
			while (diamondBlock != null)
			{
				blockName = $"{DiamondBlockName} {CurrCount++}";
				diamondBlock = VdControl.BaseControl.ActiveDocument.Blocks.FindName(blockName);
			}

            if (diamondBlock != null)
                return diamondBlock;

            // Add diamond block
            diamondBlock = VdControl.BaseControl.ActiveDocument.Blocks.Add(blockName);

			// Four edges form a diamond of half-width diamondDimension centred at (0, height).
			diamondBlock.Entities.AddItem(CreateLine(0, diamondDimension + height, diamondDimension, height));

			diamondBlock.Entities.AddItem(CreateLine(diamondDimension, height, 0, -diamondDimension + height));

			diamondBlock.Entities.AddItem(CreateLine(0, -diamondDimension + height, -diamondDimension, height));

			diamondBlock.Entities.AddItem(CreateLine(-diamondDimension, height, 0, diamondDimension + height));

			// Stem from the diamond's bottom vertex down to the insertion point at the origin.
			diamondBlock.Entities.AddItem(CreateLine(0, -diamondDimension + height, 0, 0));

			// Update lets the block recompute its contents after the entities are added.
			diamondBlock.Update();

			return diamondBlock;
		}
		#endregion
	}
}
