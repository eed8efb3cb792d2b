/*
 * Holds one drain of a drainage network as editable project data and translates it to and from the
 * engine's drain classes. A drain is defined by the marks of its start and end nodes plus ordered
 * intermediate points, and its geometry (length, segments, 3D points, the offset profile polygon)
 * is rebuilt from the project's node records on every access. Shape type, dimensions, gradient and
 * iteration flags feed the private ConvertX builders through Convert, while the static
 * FIllDrainValue methods map engine drains back. Rainfall intensity is recomputed from the
 * project's IDF calculator when ARI, overland time or the user-defined flag change, and most
 * public setters record an undo point on the project. Serialize writes layout version 11 and
 * Deserialize reads versions 1 to 11.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using DALSARIO.CGAPINet;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.IDF;

using DALSARIO.Geometry;
using DALSARIO.Utilities.Helper;
using DALSARIO.Utilities.Interface;

using DALSARIO.Parameters.DraNet.Drain;
using DataSharing;

using DranetLib = DALSARIO.Dranet.DranetEngine;
using DALSARIO.NodeBranchCompute.Data;
using IDFMSMA = DALSARIO.PondCAD.Engine.IDF_MSMA2.FCDetail;
using DALSARIO.Utilities;
using DALSARIO.Parameters.DraNet;

namespace DALSARIO.Dranet.Data
{
	/// <summary>
	/// A drain data object.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
	public class Drain : IMESSerialize, IPipeProperty<Node>, IMESCopy<Drain>
	{
		/// <summary>
		/// Fill value to drain
		/// </summary>
		/// <param name="drainEngine"></param>
		/// <param name="dr"></param>
		public static void FIllDrainValue(DranetLib.DrainInfo.Drain drainEngine, Drain dr)
		{
			// The engine gradient is a fall ratio and is stored inverted: a GradientReal of 0.005
			// becomes an inverse gradient of 200. The Convert builders turn it back with 1 /
			// inverseGradient, so the two directions round-trip.
			dr.inverseGradient = 1 / drainEngine.GradientReal;
			// Engine invert levels are divided by 1000 before storage, so 12345 from the engine is
			// kept as 12.345. StartILConfig, EndILConfig and AllPoints3D multiply by 1000 again
			// when the value goes back out.
			dr.StartInvertLevel = drainEngine.StartNodeIL.InvertLevel / 1000;
			dr.EndInvertLevel = drainEngine.EndNodeIL.InvertLevel / 1000;
			// The dimensions object is created for this drain before the shape is known. Each
			// branch below fills only the slots its shape uses.
			DrainDimensions _dranDimensions = new DrainDimensions(dr);

			// Matching is on the exact runtime type, so a class derived from one of the shapes
			// below matches no branch and reaches the exception at the end. Because every test is
			// an exact match, the order of the branches does not matter.
			Type _drainType = drainEngine.GetType();

			if (_drainType == typeof(DranetLib.DrainInfo.Trapezoid))
			{
				DranetLib.DrainInfo.Trapezoid _drain = (DranetLib.DrainInfo.Trapezoid)drainEngine;

				// Trapezoid slots in order: free board, H, W2, W1. These are the same positions
				// ConvertTrapezoid reads back from D1 to D4.
				_dranDimensions.d1 = _drain.FreeBoard;
				_dranDimensions.d2 = _drain.H;
				_dranDimensions.d3 = _drain.W2;
				_dranDimensions.d4 = _drain.W1;

				dr.drainType = DrainType.Trapezoid;
				dr.drainDimensions = _dranDimensions;

				return;
			}

			if (_drainType == typeof(DranetLib.DrainInfo.BoxCulvert))
			{
				DranetLib.DrainInfo.BoxCulvert _drain = (DranetLib.DrainInfo.BoxCulvert)drainEngine;

				// Box culvert slots: free board, H, W, D.
				_dranDimensions.d1 = _drain.FreeBoard;
				_dranDimensions.d2 = _drain.H;
				_dranDimensions.d3 = _drain.W;
				_dranDimensions.d4 = _drain.D;

				dr.drainType = DrainType.BoxCulvert;
				dr.drainDimensions = _dranDimensions;

				return;
			}

			if (_drainType == typeof(DranetLib.DrainInfo.PipeCulvert))
			{
				DranetLib.DrainInfo.PipeCulvert _drain = (DranetLib.DrainInfo.PipeCulvert)drainEngine;

				// Pipe culvert fills three slots: free board, H and inner diameter. The remaining
				// slots keep whatever the new dimensions object starts with.
				_dranDimensions.d1 = _drain.FreeBoard;
				_dranDimensions.d2 = _drain.H;
				_dranDimensions.d3 = _drain.InnerDiameter;

				dr.drainType = DrainType.PipeCulvert;
				dr.drainDimensions = _dranDimensions;

				return;
			}

			if (_drainType == typeof(DranetLib.DrainInfo.BlockDrain))
			{
				DranetLib.DrainInfo.BlockDrain _drain = (DranetLib.DrainInfo.BlockDrain)drainEngine;

				// Block drain is the only shape that fills all six slots, in this order: free
				// board, H1, W1, R, H2 and W2.
				_dranDimensions.d1 = _drain.FreeBoard;
				_dranDimensions.d2 = _drain.H1;
				_dranDimensions.d3 = _drain.W1;
				_dranDimensions.d4 = _drain.R;
				_dranDimensions.d5 = _drain.H2;
				_dranDimensions.d6 = _drain.W2;

				dr.drainType = DrainType.Block;
				dr.drainDimensions = _dranDimensions;

				return;
			}

			if (_drainType == typeof(DranetLib.DrainInfo.VShape))
			{
				DranetLib.DrainInfo.VShape _drain = (DranetLib.DrainInfo.VShape)drainEngine;

				// V-shape slots: free board, H, W1, W2. This is the same order ConvertVShape reads
				// from D1 to D4.
				_dranDimensions.d1 = _drain.FreeBoard;
				_dranDimensions.d2 = _drain.H;
				_dranDimensions.d3 = _drain.W1;
				_dranDimensions.d4 = _drain.W2;

				dr.drainType = DrainType.VShape;
				dr.drainDimensions = _dranDimensions;

				return;
			}

			if (_drainType == typeof(DranetLib.DrainInfo.Box))
			{
				DranetLib.DrainInfo.Box _drain = (DranetLib.DrainInfo.Box)drainEngine;

				// Box stores width before height, the reverse of the trapezoid and V-shape order.
				// This matches ConvertBox, which reads W from D2 and H from D3.
				_dranDimensions.d1 = _drain.FreeBoard;
				_dranDimensions.d2 = _drain.W;
				_dranDimensions.d3 = _drain.H;

				dr.drainType = DrainType.Box;
				dr.drainDimensions = _dranDimensions;

				return;
			}

			if (_drainType == typeof(DranetLib.DrainInfo.HalfRound))
			{
				DranetLib.DrainInfo.HalfRound _drain = (DranetLib.DrainInfo.HalfRound)drainEngine;

				// For the half round, slot d5 is derived as half of W2: a W2 of 600 gives 300.
				_dranDimensions.d1 = _drain.FreeBoard;
				_dranDimensions.d2 = _drain.H1;
				_dranDimensions.d3 = _drain.W1;
				_dranDimensions.d4 = _drain.W2;
				_dranDimensions.d5 = _drain.W2 / 2;

				dr.drainType = DrainType.HalfRound;
				dr.drainDimensions = _dranDimensions;

				return;
			}

			// Reached by any engine type not listed above. That includes the UDrain types, which
			// the overload below does recognise.
			throw new NotImplementedException();
		}

		/// <summary>
		/// Gets the drain type matching an engine drain type.
		/// </summary>
		/// <param name="drainType"></param>
		public static DrainType FIllDrainValue(Type drainType)
		{

			// Maps an engine class to the data enum by exact type match, without needing an
			// instance. Unlike the filler above, it also knows UDrainStandard and UDrainDWF. Any
			// other type throws.
			if (drainType == typeof(DranetLib.DrainInfo.Trapezoid)) return DrainType.Trapezoid;

			if (drainType == typeof(DranetLib.DrainInfo.BoxCulvert)) return DrainType.BoxCulvert;

			if (drainType == typeof(DranetLib.DrainInfo.PipeCulvert)) return DrainType.PipeCulvert;

			if (drainType == typeof(DranetLib.DrainInfo.BlockDrain)) return DrainType.Block;

			if (drainType == typeof(DranetLib.DrainInfo.Box)) return DrainType.Box;

			if (drainType == typeof(DranetLib.DrainInfo.UDrainStandard)) return DrainType.UDrainStandard;

			if (drainType == typeof(DranetLib.DrainInfo.UDrainDWF)) return DrainType.UDrainDWF;

			if (drainType == typeof(DranetLib.DrainInfo.HalfRound)) return DrainType.HalfRound;

			if (drainType == typeof(DranetLib.DrainInfo.VShape)) return DrainType.VShape;

			throw new NotImplementedException();
		}


		/// <summary>
		/// Orders polygons by descending area, so after Sort the largest union piece comes first.
		/// Equal areas compare as 0, and List.Sort is not stable, so the order of equal pieces is
		/// unspecified.
		/// </summary>
		class PolyHolesComparer : IComparer<PolyHoles>
		{
			public int Compare(PolyHoles x, PolyHoles y)
			{
				if (x.Area < y.Area)
					return 1;
				if (x.Area > y.Area)
					return -1;
				return 0;
			}
		}

		private DranetLib.DrainInfo.Trapezoid ConvertTrapezoid(
			DranetLib.DrainInfo.Drain.SumpInfo n1, DranetLib.DrainInfo.Drain.SumpInfo n2,
			DranetLib.DrainInfo.Drain.RainfallInfo rainfallInfo, bool includeWall)
		{
			// The engine trapezoid starts from the project's trapezoid type parameters. This
			// drain's mark, flags, gradient, dimensions and points then overwrite the matching
			// members.
			DranetLib.DrainInfo.Trapezoid trapezoid = new DranetLib.DrainInfo.Trapezoid(
				n1,
				n2,
				ProjectRef.Parameter.DraNetDrainTypes.Trapezoid,
				rainfallInfo,
				string.Empty);

			trapezoid.Mark = mark;
			// FixGradient and FixBranchSize are the negations of the iterate flags. A drain with
			// iterateInverseGradient true therefore reaches the engine with FixGradient false. The
			// same pattern repeats in every builder below.
			trapezoid.FixGradient = !iterateInverseGradient;
			trapezoid.FixBranchSize = !iterateDimension;
			// Converts the inverse gradient back to a fall ratio: 200 becomes 0.005. An inverse
			// gradient of 0 gives infinity under double division.
			trapezoid.Gradient = 1 / inverseGradient;
			trapezoid.FreeBoard = drainDimensions.D1;
			trapezoid.H = drainDimensions.D2;
			trapezoid.W2 = drainDimensions.D3;
			trapezoid.W1 = drainDimensions.D4;
			trapezoid.IntermediatePoints = IntermediatePoints;
			// The uniform Manning coefficient comes from the Manning property, which reads the
			// project's per-type parameters. The overland-flow n property is not used here.
			trapezoid.Properties = new DranetLib.DrainPhysicalProperties
			{
				ManningCoeffs = new DranetLib.Materials.ManningCoefficientUniform(Manning)
			};
			// Only the trapezoid, box and V-shape builders pass includeWall on to the engine.
			trapezoid.IncludeWallHeightInArea = includeWall;
			return trapezoid;
		}

		private DranetLib.DrainInfo.BoxCulvert ConvertBoxCulvert(
			DranetLib.DrainInfo.Drain.SumpInfo n1, DranetLib.DrainInfo.Drain.SumpInfo n2,
			DranetLib.DrainInfo.Drain.RainfallInfo rainfallInfo)
		{
			// Minimum culvert cover from the design parameters is multiplied by 1000 before it
			// goes to the engine, e.g. 0.6 becomes 600. This is the same factor applied to invert
			// levels.
			double min_cov = ProjectRef.Parameter.DraNetDesign.MinCoverCulvert * 1000;
			DranetLib.DrainInfo.BoxCulvert boxCulvert = new DranetLib.DrainInfo.BoxCulvert(
				n1,
				n2,
				ProjectRef.Parameter.DraNetDrainTypes.BoxCulvert,
				rainfallInfo,
				string.Empty,
				1, min_cov, 0
			);
			boxCulvert.Mark = mark;
			boxCulvert.FixGradient = !iterateInverseGradient;
			boxCulvert.FixBranchSize = !iterateDimension;
			boxCulvert.Gradient = 1 / inverseGradient;
			boxCulvert.FreeBoard = drainDimensions.D1;
			// The culvert width and depth come from slots D3 and D4, and free board from D1.
			boxCulvert.W = drainDimensions.D3;
			boxCulvert.D = drainDimensions.D4;
			boxCulvert.IntermediatePoints = IntermediatePoints;
			boxCulvert.Properties = new DranetLib.DrainPhysicalProperties
			{
				ManningCoeffs = new DranetLib.Materials.ManningCoefficientUniform(Manning)
			};
			return boxCulvert;
		}

		private DranetLib.DrainInfo.PipeCulvert ConvertPipeCulvert(
			DranetLib.DrainInfo.Drain.SumpInfo n1, DranetLib.DrainInfo.Drain.SumpInfo n2,
			DranetLib.DrainInfo.Drain.RainfallInfo rainfallInfo)
		{
			// Uses the same cover scaling as the box culvert builder: the design value times 1000.
			double min_cov = ProjectRef.Parameter.DraNetDesign.MinCoverCulvert * 1000;
			DranetLib.DrainInfo.PipeCulvert pipeCulvert = new DranetLib.DrainInfo.PipeCulvert(
				n1,
				n2,
				ProjectRef.Parameter.DraNetDrainTypes.PipeCulvert,
				rainfallInfo,
				string.Empty,
				1, min_cov, 0
			);
			pipeCulvert.Mark = mark;
			pipeCulvert.FixGradient = !iterateInverseGradient;
			pipeCulvert.FixBranchSize = !iterateDimension;
			pipeCulvert.Gradient = 1 / inverseGradient;
			pipeCulvert.FreeBoard = drainDimensions.D1;
			// Only the inner diameter is sized from the dimensions here, taken from slot D3.
			pipeCulvert.InnerDiameter = drainDimensions.D3;
			pipeCulvert.IntermediatePoints = IntermediatePoints;
			pipeCulvert.Properties = new DranetLib.DrainPhysicalProperties
			{
				ManningCoeffs = new DranetLib.Materials.ManningCoefficientUniform(Manning)
			};
			return pipeCulvert;
		}

		private DranetLib.DrainInfo.BlockDrain ConvertBlockDrain(
			DranetLib.DrainInfo.Drain.SumpInfo n1, DranetLib.DrainInfo.Drain.SumpInfo n2,
			DranetLib.DrainInfo.Drain.RainfallInfo rainfallInfo)
		{

			// H1Ratio comes from the block iteration parameters at construction. H1 is not read
			// from slot D2 in this builder.
			DranetLib.DrainInfo.BlockDrain block = new DranetLib.DrainInfo.BlockDrain(
				n1,
				n2,
				ProjectRef.Parameter.DraNetDrainTypes.Block,
				rainfallInfo,
				string.Empty)
			{ H1Ratio = ProjectRef.Parameter.DraNetDrainTypes.Block.Iteration.H1Ratio };
			block.Mark = mark;
			block.FixGradient = !iterateInverseGradient;
			block.FixBranchSize = !iterateDimension;
			block.Gradient = 1 / inverseGradient;
			block.FreeBoard = drainDimensions.D1;
			block.W1 = drainDimensions.D3;
			block.R = drainDimensions.D4;
			block.H2 = drainDimensions.D5;
			block.W2 = drainDimensions.D6;
			block.IntermediatePoints = IntermediatePoints;
			block.Properties = new DranetLib.DrainPhysicalProperties
			{
				ManningCoeffs = new DranetLib.Materials.ManningCoefficientUniform(Manning)
			};
			// When dimensions are iterated, the R just copied from D4 is replaced by the iteration
			// R. This line must stay after the dimension assignments, or the copy would overwrite
			// it.
			if (iterateDimension)
				block.R = ProjectRef.Parameter.DraNetDrainTypes.Block.Iteration.R;
			return block;
		}

		private DranetLib.DrainInfo.Box ConvertBox(
			DranetLib.DrainInfo.Drain.SumpInfo n1, DranetLib.DrainInfo.Drain.SumpInfo n2,
			DranetLib.DrainInfo.Drain.RainfallInfo rainfallInfo,
			bool includeWall)
		{
			DranetLib.DrainInfo.Box box = new DranetLib.DrainInfo.Box(
				n1,
				n2,
				ProjectRef.Parameter.DraNetDrainTypes.Box,
				rainfallInfo,
				string.Empty);

			box.Mark = mark;
			box.FixGradient = !iterateInverseGradient;
			box.FixBranchSize = !iterateDimension;
			box.Gradient = 1 / inverseGradient;
			box.FreeBoard = drainDimensions.D1;
			// Box width and height are read from D2 and D3, the positions FIllDrainValue writes
			// them to.
			box.W = drainDimensions.D2;
			box.H = drainDimensions.D3;
			box.IntermediatePoints = IntermediatePoints;
			box.Properties = new DranetLib.DrainPhysicalProperties
			{
				ManningCoeffs = new DranetLib.Materials.ManningCoefficientUniform(Manning)
			};
			box.IncludeWallHeightInArea = includeWall;
			return box;
		}

		private DranetLib.DrainInfo.HalfRound ConvertHalfRound(
			DranetLib.DrainInfo.Drain.SumpInfo n1, DranetLib.DrainInfo.Drain.SumpInfo n2,
			DranetLib.DrainInfo.Drain.RainfallInfo rainfallInfo)
		{
			// The half round also takes H1Ratio from its iteration parameters. It is the only open
			// shape here that does not receive includeWall.
			DranetLib.DrainInfo.HalfRound halfRound = new DranetLib.DrainInfo.HalfRound(
				n1,
				n2,
				ProjectRef.Parameter.DraNetDrainTypes.HalfRound,
				rainfallInfo,
				string.Empty)
			{ H1Ratio = ProjectRef.Parameter.DraNetDrainTypes.HalfRound.Iteration.H1Ratio };

			halfRound.Mark = mark;
			halfRound.FixGradient = !iterateInverseGradient;
			halfRound.FixBranchSize = !iterateDimension;
			halfRound.Gradient = 1 / inverseGradient;
			halfRound.FreeBoard = drainDimensions.D1;
			// W1 and W2 come from D3 and D4. The d5 that FIllDrainValue derives as W2 / 2 is not
			// read back here.
			halfRound.W1 = drainDimensions.D3;
			halfRound.W2 = drainDimensions.D4;
			halfRound.IntermediatePoints = IntermediatePoints;
			halfRound.Properties = new DranetLib.DrainPhysicalProperties
			{
				ManningCoeffs = new DranetLib.Materials.ManningCoefficientUniform(Manning)
			};
			return halfRound;
		}

		private DranetLib.DrainInfo.VShape ConvertVShape(
			DranetLib.DrainInfo.Drain.SumpInfo n1, DranetLib.DrainInfo.Drain.SumpInfo n2,
			DranetLib.DrainInfo.Drain.RainfallInfo rainfall, bool includeWall)
		{
			// The V-shape is built from the project's V-shape parameters with an empty string,
			// like the other builders. H, W1 and W2 are then read from slots D2 to D4.
			DranetLib.DrainInfo.VShape vShape = new DranetLib.DrainInfo.VShape(
				n1,
				n2,
				ProjectRef.Parameter.DraNetDrainTypes.VShape, rainfall, String.Empty);
			vShape.Mark = mark;
			vShape.FixGradient = !iterateInverseGradient;
			vShape.FixBranchSize = !iterateDimension;
			vShape.Gradient = 1 / inverseGradient;
			vShape.FreeBoard = drainDimensions.D1;
			vShape.H = drainDimensions.D2;
			vShape.W1 = drainDimensions.D3;
			vShape.W2 = drainDimensions.D4;
			vShape.IntermediatePoints = IntermediatePoints;
			vShape.Properties = new DranetLib.DrainPhysicalProperties
			{
				ManningCoeffs = new DranetLib.Materials.ManningCoefficientUniform(Manning)
			};
			vShape.IncludeWallHeightInArea = includeWall;
			return vShape;
		}


		#region Parameters to save

		/// <summary>
		/// Drain mark.
		/// </summary>
		private string mark;

		/// <summary>
		/// From node mark.
		/// </summary>
		private string fromNode;

		/// <summary>
		/// To node mark.
		/// </summary>
		private string toNode;

		/// <summary>
		/// Intermediate points.
		/// </summary>
		public List<PointD> IntermediatePoints { get; set; }

		/// <summary>
		/// Roughness coefficient.
		/// </summary>
		public double Manning
		{
			// Picks the roughness for the current shape from the project's drain-type parameters.
			// It returns 0 when there is no project or no parameters, and also for any type not
			// listed, such as UDrainStandard or UDrainDWF. Each engine builder reads this value
			// once when it sets Properties.
			get
			{
				DrainTypes _dranTypes = null;
				if (ProjectRef != null && ProjectRef.Parameter != null)
					_dranTypes = ProjectRef.Parameter.DraNetDrainTypes;
				else
					return 0;
				if (this.DrainType == DrainType.HalfRound)
					return _dranTypes.HalfRound.Manning;

				else if (this.DrainType == DrainType.Box)
					return _dranTypes.Box.Manning;

				else if (this.DrainType == DrainType.VShape)
					return _dranTypes.VShape.Manning;

				else if (this.DrainType == DrainType.Block)
					return _dranTypes.Block.Manning;

				else if (this.DrainType == DrainType.PipeCulvert)
					return _dranTypes.PipeCulvert.Manning;

				else if (this.DrainType == DrainType.BoxCulvert)
					return _dranTypes.BoxCulvert.Manning;

				else if (this.DrainType == DrainType.Trapezoid)
					return _dranTypes.Trapezoid.Manning;



				return 0;
			}
		}

		/// <summary>
		/// Drain type.
		/// </summary>
		internal DrainType drainType;

		/// <summary>
		/// Drain dimensions.
		/// </summary>
		internal DrainDimensions drainDimensions;

		/// <summary>
		/// Flag for interating dimensions.
		/// </summary>
		private bool iterateDimension;

		/// <summary>
		/// Drain gradient.
		/// </summary>
		private double inverseGradient;

		/// <summary>
		/// Flag for interating gradient.
		/// </summary>
		private bool iterateInverseGradient;

		/// <summary>
		/// Manning coefficient.
		/// </summary>
		public double n { get; set; }

		/// <summary>
		/// Length at the beginning of the drain that flows over ground.
		/// </summary>
		public double L { get; set; }

		/// <summary>
		/// Ground slope.
		/// </summary>
		public double S { get; set; }

		/// <summary>
		/// Start node invert level.
		/// </summary>
		public double StartInvertLevel { get; set; }
		/// <summary>
		/// Flag for iterating invert level at the start node.
		/// </summary>
		public bool IterateStartIL { get; set; }

		/// <summary>
		/// Engine invert-level config for the start node: the stored level times 1000, so 12.345
		/// becomes 12345, together with the IterateStartIL flag. A new config object is built on
		/// every access.
		/// </summary>
		private InvertLevelIterateConfig StartILConfig => new InvertLevelIterateConfig(IterateStartIL, StartInvertLevel * 1000);


		/// <summary>
		/// Property of start node.
		/// </summary>
		public Node FromNodeProperty
		{
			// Looks the start node up by mark in the project's node records on every access;
			// nothing is cached. Renaming a node's mark therefore detaches the drain unless
			// fromNode is updated as well, e.g. through UpdateFromNode.
			get
			{
				Project proj = ProjectRef;
				return proj.Nodes.Record.Find(np => np.Mark == fromNode);

			}
		}

		/// <summary>
		/// Property of end node.
		/// </summary>
		public Node ToNodeProperty
		{
			get
			{
				Project proj = ProjectRef;
				return proj.Nodes.Record.Find(np => np.Mark == toNode);
			}
		}

		/// <summary>
		/// All points in the drain including from and end to nodes.
		/// </summary>
		public List<PointD> AllPoints
		{
			get
			{
				// An unset end (an empty mark, as the single-argument constructor leaves it)
				// yields no points. That in turn makes Length 0, Lines empty and LongestLine
				// empty.
				if (fromNode == string.Empty || toNode == string.Empty)
					return new List<PointD>();

				Node nodeFrom = FromNodeProperty;
				Node nodeTo = ToNodeProperty;

				// Points run in order: start node, the intermediate points as stored, then the end
				// node. A drain with k intermediate points therefore has k + 2 points and k + 1
				// segments.
				List<PointD> points = new List<PointD>() { nodeFrom.Position };
				points.AddRange(IntermediatePoints);
				points.Add(nodeTo.Position);
				return points;
			}
		}

		/// <summary>
		/// Same point order as AllPoints, but each point carries an invert elevation scaled by
		/// 1000. The end points use the stored levels directly, and intermediate points are
		/// interpolated by plan chainage.
		/// </summary>
		public List<Point3D> AllPoints3D
		{
			get
			{
				if (fromNode == string.Empty || toNode == string.Empty)
					return new List<Point3D>();

				Node nodeFrom = ProjectRef.Nodes.Record.Find(np => np.Mark == fromNode);
				Node nodeTo = ProjectRef.Nodes.Record.Find(np => np.Mark == toNode);

				List<Point3D> points = new List<Point3D>();
				points.Add(new Point3D(nodeFrom.Position, StartInvertLevel * 1000));

				double cumu = 0;
				PointD pt0 = nodeFrom.Position;
				double elev = 0;

				// Worked example: start level 10, end level 9, Length 100000, and an intermediate
				// point at chainage 40000. The elevation is 40000 / 100000 * (9000 - 10000) +
				// 10000 = 9600.
				foreach (PointD pt in IntermediatePoints)
				{
					cumu += pt0.Distance(pt);
					// Elevation is interpolated by chainage from the start. At cumu = 0 it gives
					// the start level and at cumu = Length the end level, matching the end points
					// added around it. A zero Length divides by zero.
					elev = cumu / Length * (EndInvertLevel * 1000 - StartInvertLevel * 1000) + StartInvertLevel * 1000;
					points.Add(new Point3D(pt, elev));
					pt0 = pt;
				}



				// The end point takes EndInvertLevel directly. The final segment to the end node
				// never enters the loop, so no intermediate point reaches the full Length
				// chainage.
				points.Add(new Point3D(nodeTo.Position, EndInvertLevel * 1000));

				return points;
			}
		}

		/// <summary>
		/// Length in m
		/// </summary>
		public double LengthInM
        {
            get
            {
				// Converts Length to metres rounded to three places: 12345.6 gives 12.346.
				return Math.Round(Length / 1000,3);
            }
        }

		/// <summary>
		/// Length in mm
		/// </summary>
		public double Length
		{
			get
			{
				// Recomputed from the node positions and intermediate points each time. It is zero
				// when AllPoints is empty because an end mark is unset.
				List<PointD> points = AllPoints;

				double length = 0;

				for (int i = 0; i < points.Count - 1; i++)
				{
					PointD cur = points[i];
					PointD next = points[i + 1];

					length += cur.Distance(next);
				}

				return length;
			}
		}

		/// <summary>
		/// Longest line.
		/// </summary>
		public LineD LongestLine
		{
			get
			{
				List<PointD> points = AllPoints;

				if (points.Count == 0)
					return LineD.Empty;

				if (fromNode == string.Empty || toNode == string.Empty)
					return LineD.Empty;

				// The strict comparison keeps the first of equal segments: lengths 3, 5 and 5
				// select index 1.
				double max = double.MinValue;
				int index = -1;

				for (int i = 0; i < points.Count - 1; i++)
				{
					PointD cur = points[i];
					PointD next = points[i + 1];

					double dist = cur.Distance(next);

					if (dist > max)
					{
						max = dist;
						index = i;
					}
				}

				// AllPoints is never a single point. When it is not empty, the loop visits at
				// least one segment before this line.
				return new LineD(points[index], points[index + 1]);
			}
		}

		/// <summary>
		/// Longest line.
		/// </summary>
		public Line3D LongestLine3D
		{
			get
			{
				List<Point3D> points = AllPoints3D;

				if (points.Count == 0)
					return Line3D.Empty;

				if (fromNode == string.Empty || toNode == string.Empty)
					return Line3D.Empty;

				double max = double.MinValue;
				int index = -1;

				for (int i = 0; i < points.Count - 1; i++)
				{
					Point3D cur = points[i];
					Point3D next = points[i + 1];

					// Segments are ranked by plan distance only. Elevation differences do not
					// change which 3D segment is returned.
					double dist = cur.ToPointD().Distance(next.ToPointD());

					if (dist > max)
					{
						max = dist;
						index = i;
					}
				}

				return new Line3D(points[index], points[index + 1]);
			}
		}

		/// <summary>
		/// Lines of the drain.
		/// </summary>
		public List<LineD> Lines
		{
			get
			{
				List<PointD> points = AllPoints;

				// Builds one LineD per consecutive pair of points, including zero-length segments.
				// Profile skips those when building its strip.
				List<LineD> lines = new List<LineD>();

				for (int i = 0; i < points.Count - 1; i++)
				{
					PointD cur = points[i];
					PointD next = points[i + 1];

					lines.Add(new LineD(cur, next));
				}

				return lines;
			}
		}

		/// <summary>
		/// 3D lines of the drain.
		/// </summary>
		public List<Line3D> Lines3D
		{
			get
			{
				// Pairs consecutive AllPoints3D entries, so each line carries the interpolated
				// invert elevations at both ends.
				List<Point3D> points = AllPoints3D;

				List<Line3D> lines = new List<Line3D>();

				for (int i = 0; i < points.Count - 1; i++)
				{
					Point3D cur = points[i];
					Point3D next = points[i + 1];

					lines.Add(new Line3D(cur, next));
				}

				return lines;
			}
		}

		/// <summary>
		/// Dimension drawing angle.
		/// </summary>
		public double DrawingAngle
		{
			get
			{
				LineD lineLongest = LongestLine;
				LineD horzLineBase = new LineD(lineLongest.StartPoint, new PointD(lineLongest.StartPoint.X + 1000, lineLongest.StartPoint.Y));

				double angle = horzLineBase.AngleD(lineLongest);
				// The longest segment's angle is measured against a horizontal reference of length
				// 1000 from its start. Angles above 90 up to 270 are turned by 180, and
				// ReverseLabeling inverts that choice through XOR. E.g. 135 without reverse
				// labeling becomes 315 degrees, about 5.50 radians.
				if ((angle > 90 && angle <= 270) ^ ReverseLabeling) angle += 180;

				return Math.PI * angle / 180;
			}
		}

		public bool PipeDirectionForward
		{
			get
			{
				LineD lineLongest = LongestLine;
				LineD horzLineBase = new LineD(lineLongest.StartPoint, new PointD(lineLongest.StartPoint.X + 1000, lineLongest.StartPoint.Y));

				double angle = horzLineBase.AngleD(lineLongest);

				// True exactly when DrawingAngle applies no 180-degree turn, because it negates
				// the same XOR test on the same angle.
				return !((angle > 90 && angle <= 270) ^ ReverseLabeling);
			}
		}

		/// <summary>
		/// Reference to project.
		/// </summary>
		public Project ProjectRef { get; }

		/// <summary>
		/// Returns all the catchments belongs to this drain.
		/// </summary>
		public List<Catchment> Catchments
		{
			get
			{
				// Catchments are linked by drain mark, which is why the Mark setter rewrites them
				// before the mark changes. Each access builds a new list.
				if (ProjectRef != null)
					return ProjectRef.Catchments.Record.FindAll(c => c.Drain == Mark);
				else
					return new List<Catchment>();
			}
		}
		/// <summary>
		/// Flag for interating invert level at the end node.
		/// </summary>
		public bool IterateEndIL { get; set; }

		/// <summary>
		/// Engine invert-level config for the end node: the stored level times 1000 plus the
		/// IterateEndIL flag.
		/// </summary>
		private InvertLevelIterateConfig EndILConfig => new InvertLevelIterateConfig(IterateEndIL, EndInvertLevel * 1000);


		/// <summary>
		/// End node invert level.
		/// </summary>
		public double EndInvertLevel { get; set; }

		/// <summary>
		/// OverlandTime time.
		/// </summary>
		private double overlandTime;

		/// <summary>
		/// ARI.
		/// </summary>
		private ARIValues ariValue = ARIValues.FiveYears;

		/// <summary>
		/// Flag for user defined rainfall intensity.
		/// </summary>
		private bool userDefinedRI;

		/// <summary>
		/// Rainfall intensity.
		/// </summary>
		private double rainfallIntensity;
		/// <summary>
		/// Flag for reverse labeling.
		/// </summary>
		private bool reverseLabeling;

		/// <summary>
		/// Width of the last generated profile.
		/// </summary>
		private double sizeProfile;

		public void GetDefaultOverlandValues(out double n, out double l, out double s)
		{
			// n is always returned as 0. The path taken sets only l, or l and s.
			n = 0;
			l = 0;
			s = 0;

			// Under IsMiTS, the catchment with the largest TC supplies both l and s; on ties the
			// first one wins.
			if (Project.IsMiTS)
			{
				Catchment _catchment = null;
				double max = Double.MinValue;
				// Catchments runs a new query on every access, so this loop repeats the lookup for
				// the count and for each indexed read.
				for (int i = 0; i < Catchments.Count; i++)
				{
					var tc = Catchments[i].TC;
					if (tc > max)
					{
						max = tc;
						_catchment = Catchments[i];
					}
				}

				if (_catchment != null)
				{
					// Distance to the drain is divided by 1000: 45000 gives 45. With no
					// catchments, all three outputs stay 0.
					l = _catchment.DistanceToDrain / 1000;
					s = _catchment.S;
				}
			}
			else
			{
				if (Catchments.Count > 0)
				{
					// Outside IsMiTS, only l is set, from the largest distance to the drain among
					// this drain's catchments. s stays 0.
					l = Catchments.Max(c => c.DistanceToDrain) / 1000;
				}
			}

		}

		#endregion

		#region Parameters to not save

		/// <summary>
		/// A flag value to determine whether to override nls.
		/// </summary>
		public bool OverrideNLS => !(double.IsNaN(n) && double.IsNaN(L) && double.IsNaN(S));

		/// <summary>
		/// Dranage velocity
		/// </summary>
		public double DrainVelocity
		{
			get
			{
				// A constant average velocity returns the project value unchanged. Any flow method
				// other than the two handled, or a missing project, gives 0.
				if (ProjectRef != null && ProjectRef.Parameter.DraNetDesign.DrainFlowMethod ==  DrainFlowMethod.ConstantAverageVelocity)
					return ProjectRef.Parameter.DraNetDesign.AverageDrainVelocity;
				else if(ProjectRef != null && ProjectRef.Parameter.DraNetDesign.DrainFlowMethod == DrainFlowMethod.ManningEquation)
				{
					// Converts the whole project to engine drains on every read and takes the
					// first whose start and end marks match this drain's. DrainTime, by contrast,
					// searches the stored OutputResult lists rather than converting again.
					DranetLib.DrainInfo.Drain drain = ProjectRef.Convert().Find(d => d.StartNode.Mark == fromNode && d.EndNode.Mark == toNode);

					//Must check if the engine drain was found before accessing it.
					if (drain != null)
						return drain.Velocity();
					else
						return 0;
				}
				else
					return 0;
				
			}
		}

		public DrainFlowMethod method
        {
            get
            {
				// Reads the project's design flow method directly on each access.
				return this.ProjectRef.Parameter.DraNetDesign.DrainFlowMethod;
            }
        }

		/// <summary>
		/// Dranage time
		/// </summary>
		public double DrainTime
		{
			get
			{
				if (ProjectRef != null)
				{
					// Drain time is len / (60 * velocity): a drain of 120 m at velocity 2 gives
					// 120 / 120 = 1.
					double len = Length / 1000; // in meter
					if (ProjectRef.Parameter.DraNetDesign.DrainFlowMethod == DrainFlowMethod.ConstantAverageVelocity)
						return len / (60 * ProjectRef.Parameter.DraNetDesign.AverageDrainVelocity);
					else if (ProjectRef.Parameter.DraNetDesign.DrainFlowMethod == DrainFlowMethod.ManningEquation)
					{
						// Flattens the drains from every stored output result. If more than one
						// matches the marks, Find returns the first.
						List<DranetLib.DrainInfo.Drain> drains = ProjectRef.OutputResult.SelectMany(oR => oR.DrainList).ToList();

						DranetLib.DrainInfo.Drain drain = drains.Find(d => d.StartNode.Mark == fromNode && d.EndNode.Mark == toNode);

						//Must check if the engine drain was found before accessing it.
						if (drain != null)
							return len / (60 * drain.Velocity());
						else
							return 0;
					}
				}
				// Reached without a project, or when the flow method is neither of the two
				// handled.
				return 0;
			}
		}

		/// <summary>
		/// Time of concentration
		/// </summary>
		public double TimeOfConcentration => CurrentConcentrationTime;
		/// <summary>
		/// OverlandTime + Drain
		/// </summary>
		/// <remarks>The result of concentration time do not round to 2 decimal.</remarks>
		public double RawConcentrationTime => Math.Max(OverlandTime, double.IsNaN(PreviousConcentrationTime) ? 0 : PreviousConcentrationTime) + DrainTime;
		/// <summary>
		/// The concentration time has a floor of 5. E.g. overland time 3, a NaN previous time and
		/// drain time 1.5 give a raw 4.5, which is raised to 5. A previous time of 8 instead gives
		/// 8 + 1.5 = 9.5.
		/// </summary>
		public double CurrentConcentrationTime => Math.Max(5, RawConcentrationTime);
		/// <summary>
		/// The concentration time of iteration eariler.
		/// </summary>
		public double PreviousConcentrationTime { get; set; }
		/// <summary>
		/// Changing ARI recomputes the rainfall intensity before SetUndoPoint is called.
		/// </summary>
		public ARIValues ARI
		{
			get => ariValue;
			set
			{
				ariValue = value;
				UpdateRainfallIntensity();
				ProjectRef?.SetUndoPoint("Update ARI");
			}
		}
		/// <summary>
		/// Reference of location object.
		/// </summary>
		public FCDetail Location
		{
			// Location is stored on the project, not on the drain, so setting it here changes it
			// for every drain sharing that project. The value is dropped when there is no project.
			get => ProjectRef?.Location;
			set
			{

				if (ProjectRef != null)
				{
					ProjectRef.Location = value;
				}
			}
		}
        /// <summary>
        /// Reference of location object.
        /// </summary>
        public DALSARIO.PondCAD.Engine.IDF_MSMA2.FCDetail Location2
        {
            // Same forwarding as Location, for the second location object on the project.
            get => ProjectRef?.Location2;
            set
            {

                if (ProjectRef != null)
                {
                    ProjectRef.Location2 = value;
                }
            }
        }
        #region For GSIDF
        /// <summary>
        /// The four GSIDF coefficients are forwarded to the project in the same way. Without a
        /// project, reads give NaN and writes are dropped.
        /// </summary>
        public double coefA2
        {
            get
            {
                if (ProjectRef != null)
                    return ProjectRef.CoefA2;

                return double.NaN;
            }
            set
            {
                if (ProjectRef != null)
                    ProjectRef.CoefA2 = value;
            }
        }

        public double coefB2
        {
            get
            {
                if (ProjectRef != null)
                    return ProjectRef.CoefB2;

                return double.NaN;
            }
            set
            {
                if (ProjectRef != null)
                    ProjectRef.CoefB2 = value;
            }
        }

        public double coefC2
        {
            get
            {
                if (ProjectRef != null)
                    return ProjectRef.CoefC2;

                return double.NaN;
            }
            set
            {
                if (ProjectRef != null)
                    ProjectRef.CoefC2 = value;
            }
        }

        public double coefD2
        {
            get
            {
                if (ProjectRef != null)
                    return ProjectRef.CoefD2;

                return double.NaN;
            }
            set
            {
                if (ProjectRef != null)
                    ProjectRef.CoefD2 = value;
            }
        }

        #endregion
        /// <summary>
        /// Flag for overriding rainfall intensity.
        /// </summary>
        public bool UserDefinedRI
		{
			// Turning the flag on keeps the current intensity, because UpdateRainfallIntensity
			// does nothing while it is set. Turning it off replaces the intensity with the
			// calculated one, when the analysis succeeds.
			get => userDefinedRI;
			set
			{
				userDefinedRI = value;
				UpdateRainfallIntensity();
				ProjectRef?.SetUndoPoint("Update user defined rainfall intensity");
			}
		}

		/// <summary>
		/// Rainfall intensity
		/// </summary>
		public double RainfallIntensity
		{
			get => rainfallIntensity;
			set
			{
				// Rounded to two places: 123.456 becomes 123.46. Setting it does not set
				// UserDefinedRI, so a later ARI or overland-time change can overwrite it unless
				// that flag is on.
				rainfallIntensity = Math.Round(value, 2);
				ProjectRef?.SetUndoPoint("Update rainfall intensity");
			}
		}

		/// <summary>
		/// Flag for reverse labeling.
		/// </summary>
		public bool ReverseLabeling
		{
			get => reverseLabeling;
			set
			{
				// Flips the 180-degree decision in DrawingAngle and PipeDirectionForward.
				reverseLabeling = value;
				ProjectRef?.SetUndoPoint("Update reverse labeling");
			}
		}

		#endregion

		#region Parameters to save

        /// <summary>
        /// Drain mark.
        /// </summary>
        public string Mark
		{
			get => mark;
			set
			{
				// A value equal to the current mark, or blank after trimming, changes nothing. A
				// mark already used by any drain shows a message box and leaves the mark
				// unchanged.
				if (mark != value && value.Trim() != string.Empty)
				{
					if (ProjectRef.Drains.Record.Exists(d => d.mark == value))
					{
						System.Windows.Forms.MessageBox.Show("Mark cannot be duplicate!");
						return;
					}
					// Catchments are found by the old mark before it is replaced, because
					// afterwards they would no longer match this drain.
					List<Catchment> catchments = ProjectRef.Catchments.Record.FindAll(c => c.Drain == mark);
					for (int i = 0; i < catchments.Count; i++)
						catchments[i].UpdateDrain(value);
					mark = value;
					ProjectRef?.SetUndoPoint("Update drain mark");
				}
			}
		}

		/// <summary>
		/// From node mark.
		/// </summary>
		public string FromNode
		{
			get => fromNode;
			set
			{
				// Only the mark string is stored. Positions are resolved later through the node
				// records, so the node's existence is not checked here.
				fromNode = value;
				ProjectRef?.SetUndoPoint("Update from node");
			}
		}

		/// <summary>
		/// To node mark.
		/// </summary>
		public string ToNode
		{
			get => toNode;
			set
			{
				// Same as FromNode: the mark is stored and an undo point is set when a project
				// exists.
				toNode = value;
				ProjectRef?.SetUndoPoint("Update to node");
			}
		}

		/// <summary>
		/// Drain type.
		/// </summary>
		public DrainType DrainType
		{
			get => drainType;
			set
			{
				drainType = value;
				// The dimensions are updated for the new type before the undo point is set.
				DrainDimensions.UpdateDrainDimensions(drainType);

				ProjectRef?.SetUndoPoint("Update drain type");
			}
		}

		/// <summary>
		/// Drain dimensions.
		/// </summary>
		public DrainDimensions DrainDimensions
		{
			get => drainDimensions;
			set
			{
				drainDimensions = value;
				ProjectRef?.SetUndoPoint("Update drain dimension");
			}
		}

		/// <summary>
		/// Flag for interating dimensions.
		/// </summary>
		public bool IterateDimension
		{
			get => iterateDimension;
			set
			{
				// Stored as is. It reaches the engine negated, as FixBranchSize, through the
				// Convert builders.
				iterateDimension = value;
				ProjectRef?.SetUndoPoint("Update iterate dimension");
			}
		}
		/// <summary>
		/// Flag for interating gradient.
		/// </summary>
		public bool IterateInverseGradient
		{
			get => iterateInverseGradient;
			set
			{
				iterateInverseGradient = value;
				ProjectRef?.SetUndoPoint("Update interate inverse gradient");
			}
		}


		/// <summary>
		/// Drain gradient.
		/// </summary>
		public double InverseGradient
		{
			get => inverseGradient;
			set
			{
				// Rounded to a whole number with .NET's default round-half-to-even: 199.6 becomes
				// 200, and 200.5 also becomes 200.
				inverseGradient = Math.Round(value, 0);
				ProjectRef?.SetUndoPoint("Update inverse gradient");
			}
		}

		/// <summary>
		/// Time of overland flow.
		/// </summary>
		public double OverlandTime
		{
			get => overlandTime;
			set
			{
				// Overland time feeds RawConcentrationTime, so the intensity is recomputed right
				// after it changes.
				overlandTime = value;
				UpdateRainfallIntensity();
				ProjectRef?.SetUndoPoint("Update overland time");
			}
		}

		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="proj">Reference to project.</param>
		public Drain(Project proj)
		{
			ProjectRef = proj;
			// Fields are assigned directly, so no undo point is recorded and the intensity is not
			// recalculated. The default 150 stays until a setter or UpdateRainfallIntensity runs.
			mark = "";
			fromNode = "";
			toNode = "";
			IntermediatePoints = new List<PointD>();
			// A new drain starts as a half round with both dimensions and gradient iterated and an
			// inverse gradient of 200.
			drainType = DrainType.HalfRound;
			drainDimensions = new DrainDimensions(this);
			iterateDimension = true;
			inverseGradient = 200;
			iterateInverseGradient = true;
			// NaN for n, L and S makes OverrideNLS false until at least one of them is set.
			n = double.NaN;
			L = double.NaN;
			S = double.NaN;
			overlandTime = 0;
			ariValue = ARIValues.FiveYears;
			userDefinedRI = false;
			rainfallIntensity = 150;
			reverseLabeling = false;
			IterateStartIL = true;
			IterateEndIL = true;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="proj">Reference to project.</param>
		/// <param name="mark">Drain mark.</param>
		/// <param name="fromNode">From node mark.</param>
		/// <param name="toNode">To node mark.</param>
		public Drain(
			Project proj, string mark, string fromNode, string toNode, double startIL, bool iterateStartIL, double endIL, bool iterateEndIL)
			: this(proj, mark, fromNode, toNode, startIL, iterateStartIL, endIL, iterateEndIL, new List<PointD>())
		{ 
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="proj">Reference to project.</param>
		/// <param name="mark">Drain mark.</param>
		/// <param name="fromNode">From node mark.</param>
		/// <param name="toNode">To node mark.</param>
		/// <param name="intermediatePoints">Intermediate points.</param>
		public Drain(
			Project proj, string mark, string fromNode, string toNode, double startIL, bool iterateStartIL, double endIL, bool iterateEndIL,
			List<PointD> intermediatePoints)
			: this(proj, mark, fromNode, toNode, startIL, iterateStartIL, endIL, iterateEndIL, intermediatePoints,
				  DrainType.HalfRound, false, 200, false, 0, ARIValues.FiftyYears, false, 150, false, double.NaN)
		{
		}


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="proj">Reference to project.</param>
		/// <param name="mark">Drain mark.</param>
		/// <param name="fromNode">From node mark.</param>
		/// <param name="toNode">To node mark.</param>
		/// <param name="intermediatePoints">Intermediate points.</param>
		/// <param name="drainType">Drain type .</param>
		/// <param name="iterateDimension">Iterate dimension flag.</param>
		/// <param name="inverseGradient">Gradient.</param>
		/// <param name="iterateInverseGradient">Iterate gradient flag.</param>
		/// <param name="overlandTime">OverlandTime time.</param>
		/// <param name="ariValue">ARI.</param>
		/// <param name="userDefinedRI">Flag for overriding rainfall intnsity.</param>
		/// <param name="rainfallIntensity">Rainfall intensity.</param>
		/// <param name="reverseLabeling">Flag for reverse labeling.</param>
		public Drain(
			Project proj, string mark, string fromNode, string toNode, double startIL, bool iterateStartIL, double endIL, bool iterateEndIL,
			List<PointD> intermediatePoints, DrainType drainType, bool iterateDimension, double inverseGradient, bool iterateInverseGradient,
			double overlandTime, ARIValues ariValue, bool userDefinedRI, double rainfallIntensity, bool reverseLabeling, double _previousConcentrationTime)
		{
			ProjectRef = proj;
			this.mark = mark;
			this.fromNode = fromNode;
			this.toNode = toNode;
			this.StartInvertLevel = startIL;
			this.IterateStartIL = iterateStartIL;
			this.EndInvertLevel = endIL;
			this.IterateEndIL = iterateEndIL;
			this.IntermediatePoints = intermediatePoints;
			this.drainType = drainType;
			// Dimensions always start fresh for this drain. Callers such as MapNode assign a
			// dimensions object afterwards.
			this.drainDimensions = new DrainDimensions(this);
			this.iterateDimension = iterateDimension;
			this.inverseGradient = inverseGradient;
			this.iterateInverseGradient = iterateInverseGradient;
			n = double.NaN;
			L = double.NaN;
			S = double.NaN;
			this.overlandTime = overlandTime;
			this.ariValue = ariValue;
			this.userDefinedRI = userDefinedRI;
			// The intensity passed in survives only if UserDefinedRI is true, there is no project,
			// or the analysis fails. Otherwise the call at the end replaces it.
			this.rainfallIntensity = rainfallIntensity;
			this.reverseLabeling = reverseLabeling;
			this.PreviousConcentrationTime = _previousConcentrationTime;
			// Runs after every field is set, because it reads ARI, the catchments under this mark
			// and the concentration time. That time depends on node lookups, overland time and
			// PreviousConcentrationTime.
			UpdateRainfallIntensity();
		}

		/// <summary>
		/// Swap node directions
		/// </summary>
		public void SwapDirection()
		{
			// Nothing happens without a project.
			if (ProjectRef != null)
			{
				string temp = fromNode;
				fromNode = toNode;
				toNode = temp;
				// Reversing the intermediate points in place keeps AllPoints ordered from the new
				// start node to the new end node.
				IntermediatePoints.Reverse();

				ProjectRef.SetUndoPoint("Update drain direction");
			}
		}

		/// <summary>
		/// Gets the profile of this drain.
		/// </summary>
		/// <param name="size">Width of the profile.</param>
		/// <returns>Polygon of this profile.</returns>
		public PolygonD Profile(double size)
		{
			// The width is remembered for OutputToFile.
			sizeProfile = size;

			List<LineD> lines = Lines;

			List<PolygonD> polys = new List<PolygonD>();
			for (int i = 0; i < lines.Count; i++)
			{
				LineD line = lines[i];

				// do not show if line length is below 1 mm
				if (line.Length < 1e-6)
					continue;

				// Each segment becomes a quadrilateral between its two offset lines, so the strip
				// is 2 * size wide: a size of 500 on a horizontal segment gives a band 1000 wide.
				LineD line1 = line.ParallelLine(-size);
				LineD line2 = line.ParallelLine(size);
				PolygonD poly = new PolygonD();
				poly.Add(line1.StartPoint);
				poly.Add(line1.EndPoint);
				poly.Add(line2.EndPoint);
				poly.Add(line2.StartPoint);
				polys.Add(poly);
			}

			// Create union to eliminate the curve collision.
			List<PolyHoles> union = CGAPINet.CGAPIInteropWrapper.PolygonUnion(polys.Select(pol => pol.ReturnCounterClockWise()).Where(pol => pol.Direction == PolyDirection.CounterClockwise).ToList());
			// With no segments, or an empty union, an empty polygon is returned.
			if (union.Count == 0)
				return new PolygonD();

			union.Sort(new PolyHolesComparer());

			// Only the exterior of the largest piece is returned; holes and smaller pieces are
			// dropped.
			return union.First().Exterior;
		}

		/// <summary>
		/// Output profile information to file.
		/// </summary>
		/// <param name="sw">File stream.</param>
		private void OutputToFile(StreamWriter sw)
		{
			// Writes a plain text block: the label "size", the last profile width (0 if Profile
			// has not run), a blank line, the label "Points", then one point per line in AllPoints
			// order.
			sw.WriteLine("size");
			sw.WriteLine(sizeProfile);
			sw.WriteLine();
			sw.WriteLine("Points");

			List<PointD> points = AllPoints;

			for (int i = 0; i < points.Count; i++)
			{
				sw.WriteLine(points[i].ToString());
			}
		}

		/// <summary>
		/// Convert to engine version.
		/// </summary>
		/// <param name="s1">Start sump.</param>
		/// <param name="s2">End sump.</param>
		/// <returns>Converted drain.</returns>
		public DranetLib.DrainInfo.Drain Convert(
			DranetLib.Sump s1, DranetLib.Sump s2, DranetLib.DrainInfo.Drain.RainfallInfo rainfallInfo, bool includeWall)
		{
			// The engine sumps are wrapped with the invert-level configs, which carry the levels
			// times 1000 and the iterate flags.
			DranetLib.DrainInfo.Drain.SumpInfo n1 = new DranetLib.DrainInfo.Drain.SumpInfo(s1, StartILConfig);
			DranetLib.DrainInfo.Drain.SumpInfo n2 = new DranetLib.DrainInfo.Drain.SumpInfo(s2, EndILConfig);

			// Dispatches on DrainType. The UDrain types and any other value throw
			// NotImplementedException.
			if (DrainType == DrainType.VShape)
			{
				return ConvertVShape(n1, n2, rainfallInfo,includeWall);
			}
			else if (DrainType == DrainType.HalfRound)
			{
				// The half round is the only open shape that receives no includeWall.
				return ConvertHalfRound(n1, n2, rainfallInfo);
			}
			else if (DrainType == DrainType.Block)
			{
				return ConvertBlockDrain(n1, n2, rainfallInfo);
			}
			else if (DrainType == DrainType.Box)
			{
				return ConvertBox(n1, n2, rainfallInfo, includeWall);
			}
			else if (DrainType == DrainType.BoxCulvert)
			{
				return ConvertBoxCulvert(n1, n2, rainfallInfo);
			}
			else if (DrainType == DrainType.PipeCulvert)
			{
				return ConvertPipeCulvert(n1, n2, rainfallInfo);
			}
			else if (DrainType == DrainType.Trapezoid)
			{
				return ConvertTrapezoid(n1, n2, rainfallInfo, includeWall);
			}

			throw new NotImplementedException();
		}

		/// <summary>
		/// Calculate the drain capacity base on the input drain dimensions and flow information.
		/// </summary>
		/// <param name="dim">Dimensions to test.</param>
		/// <returns>Capacity of the drain. Returns 0 if failed to identify the sump or node.</returns>
		public double CalculateDrainCapacity(DrainDimensions dim)
		{
			if (ProjectRef != null)
			{
				// The temporary copy is built through a constructor that also recalculates its own
				// intensity. The initializer then sets the type, the given dimensions and the
				// gradient directly, bypassing the setters, so no undo points are recorded and
				// this drain is untouched.
				Drain drainModified = new Drain(
					ProjectRef, "Temp", FromNode, ToNode, StartInvertLevel, IterateStartIL, EndInvertLevel, IterateEndIL, IntermediatePoints)
				{
					drainType = DrainType,
					drainDimensions = dim,
					inverseGradient = InverseGradient
				};

				Node n1 = ProjectRef.Nodes.Record.Find(n => n.Mark == FromNode);
				Node n2 = ProjectRef.Nodes.Record.Find(n => n.Mark == ToNode);
				bool includeWall = ProjectRef.Parameter.DraNetDesign.IncludeWall;
				// Both nodes must be found by mark; otherwise the method falls through to return
				// 0.
				if (n1 != null && n2 != null)
				{
					// An empty RainfallInfo is passed, and only the DrainCapacity of the built
					// engine drain is used.
					return drainModified.Convert(n1.Convert(), n2.Convert(), new DranetLib.DrainInfo.Drain.RainfallInfo(), includeWall).DrainCapacity;
				}
			}

			return 0;
		}

		/// <summary>
		/// Determine whether this drain crosses itself.
		/// </summary>
		/// <returns>Returns true if this drain crosses itself.</returns>
		public bool IsPipeSelfCrossing()
		{
			return IsPipeSelfCrossing(Lines);
		}

		/// <summary>
		/// Determine whether the pipeline crosses itself.
		/// </summary>
		/// <param name="lns">Line to test.</param>
		/// <returns>Returns true if this drain crosses itself.</returns>
		public static bool IsPipeSelfCrossing(List<LineD> lns)
		{
			// A single segment is treated as not crossing. An empty list also returns false,
			// because the loops below do not run.
			if (lns.Count == 1)
				return false;

			PointD pt = new PointD();
			for (int i = 0; i < lns.Count; i++)
			{
				for (int j = 1; j < lns.Count; j++)
				{
					if (i != j)
					{
						LineD l1 = lns[i];
						LineD l2 = lns[j];
						// The && terms group before ||, so an overlap alone returns true. A
						// crossing at l2's start or end point is ignored, so neighbouring segments
						// sharing a vertex do not count. E.g. (0,0)-(10,0) and (10,0)-(10,10) meet
						// at (10,0), the start of the second, and are not a crossing.
						if (l1.Intersect(l2, out pt) && pt != l2.StartPoint && pt != l2.EndPoint ||
							 l1.IsLineOverlap(l2))
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Update the rainfall intensity value at internal.
		/// </summary>
		/// <param name="val">Value to set.</param>
		public void UpdateRainfallIntensity(double val)
		{
			// Uses the same two-place rounding as the RainfallIntensity setter, but records no
			// undo point.
			rainfallIntensity = Math.Round(val, 2);
		}

		/// <summary>
		/// Update the from node mark.
		/// </summary>
		/// <param name="fromNode">Mark of the node.</param>
		public void UpdateFromNode(string fromNode)
		{
			// Changes the start mark without an undo point, unlike the FromNode setter.
			this.fromNode = fromNode;
		}

		/// <summary>
		/// Update the to node mark.
		/// </summary>
		/// <param name="toNode">Mark of the node.</param>
		public void UpdateToNode(string toNode)
		{
			// Changes the end mark without an undo point, unlike the ToNode setter.
			this.toNode = toNode;
		}

		/// <summary>
		/// Determines whether this drain contains the specified point.
		/// </summary>
		/// <param name="pt">Point to test.</param>
		/// <param name="tolerance">Tolerance.</param>
		/// <returns>Returns true if the point is on this drain.</returns>
		public bool IsPointOnDrain(PointD pt, double tolerance)
		{
			List<PointD> firstGroup = new List<PointD>(), secondGroup = new List<PointD>();
			// The split groups are discarded; only the hit-test result is returned.
			return IsPointOnDrain(pt, tolerance, out firstGroup, out secondGroup);
		}

		/// <summary>
		/// Determines whether this drain contains the specified point.
		/// </summary>
		/// <param name="pt">Point to test.</param>
		/// <param name="tolerance">Tolerance.</param>
		/// <param name="firstGroup">First group of intermediate points if this drain is broken.</param>
		/// <param name="secondGroup">Second group of intermediate points if this drain is broken.</param>
		/// <returns>Returns true if the point is on this drain.</returns>
		public bool IsPointOnDrain(PointD pt, double tolerance, out List<PointD> firstGroup, out List<PointD> secondGroup)
		{
			// Segments are tested in order and the first one within tolerance decides. pt is then
			// replaced by its projection onto that segment before the distance checks.
			List<LineD> lns = Lines;

			firstGroup = new List<PointD>();
			secondGroup = new List<PointD>();

			for (int i = 0; i < lns.Count; i++)
			{
				var ln = lns[i];

				if (ln.IsPointOnLine(pt, tolerance))
				{
					pt = ln.MapPointToLine(pt);

					// Near the segment's start vertex: intermediate points before that vertex go
					// to firstGroup, the vertex itself is dropped, and later ones go to
					// secondGroup. If the vertex is the start node, which is not an intermediate
					// point, everything stays in firstGroup.
					if (ln.StartPoint.Distance(pt) < tolerance)
					{
						bool first = true;
						for (int ind = 0; ind < IntermediatePoints.Count; ind++)
						{
							if (IntermediatePoints[ind] == ln.StartPoint)
								first = false;
							else if (first)
								firstGroup.Add(IntermediatePoints[ind]);
							else
								secondGroup.Add(IntermediatePoints[ind]);
						}
					}
					else if (ln.EndPoint.Distance(pt) < tolerance)
					{
						// Near the segment's end vertex: the same split is made around the end
						// vertex, which is dropped. If that vertex is the end node, every
						// intermediate point stays in firstGroup.
						bool first = true;
						for (int ind = 0; ind < IntermediatePoints.Count; ind++)
						{
							if (IntermediatePoints[ind] == ln.EndPoint)
								first = false;
							else if (first)
								firstGroup.Add(IntermediatePoints[ind]);
							else
								secondGroup.Add(IntermediatePoints[ind]);
						}
					}
					else
					{
						// Strictly inside the segment, the split happens at the end vertex, which
						// becomes the first point of secondGroup. E.g. with intermediates P1, P2,
						// P3, a hit mid P1-P2 gives [P1] and [P2, P3]. A hit at P2 takes the
						// branch above and gives [P1] and [P3].
						bool first = true;
						for (int ind = 0; ind < IntermediatePoints.Count; ind++)
						{
							if (IntermediatePoints[ind] == ln.EndPoint)
								first = false;

							if (first)
								firstGroup.Add(IntermediatePoints[ind]);
							else
								secondGroup.Add(IntermediatePoints[ind]);
						}
					}

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Break this drain at the specified node.
		/// </summary>
		/// <param name="node">Node to break at.</param>
		/// <param name="breakTolerance">Tolerance for break action.</param>
		/// <returns>Returns true if this drain can be broken.</returns>
		public bool BreakAt(Node node, double breakTolerance)
		{
			List<PointD> firstGroup = new List<PointD>(), secondGroup = new List<PointD>();
			// Nothing changes when the node is not within breakTolerance of any segment.
			if (!IsPointOnDrain(node.Position, breakTolerance, out firstGroup, out secondGroup))
			{
				return false;
			}

			string fromNode = this.fromNode;
			// The old end mark is captured before this.toNode is overwritten below, so the new
			// drain can take it over.
			string toNode = this.toNode;
			string nodeMark = node.Mark;

			Drain newDrain = new Drain(ProjectRef);
			// The new drain starts as a copy of this one. It then gets a fresh mark generated from
			// the marks already in use, the node as its start, the old end, and the intermediate
			// points after the break.
			newDrain.CopyFrom(this);
			var currentMarks = ProjectRef.Drains.Record.Select(d => d.Mark).ToList();
			newDrain.mark = Utilities.Helper.Mark.GenerateNew(currentMarks);
			newDrain.fromNode = nodeMark;
			newDrain.toNode = toNode;
			newDrain.IntermediatePoints = secondGroup;

			// Added straight to the drain record rather than through Drains.Add.
			ProjectRef.Drains.Record.Add(newDrain);

			// This drain now ends at the node and keeps the points before the break. Its start
			// node and mark are unchanged.
			this.toNode = nodeMark;
			this.IntermediatePoints = firstGroup;

			if (Project.IsMiTS)
			{
				var catchments = ProjectRef.Catchments.Record.FindAll(c => c.Drain == this.mark);
				for (int i = 0; i < catchments.Count; i++)
					catchments[i].UpdateDrain(this.mark);
			}

			return true;
		}

		/// <summary>
		/// Map a standalone node to this drain.
		/// </summary>
		/// <param name="node">Node to map on.</param>
		/// <returns>Returns true if the node is successfully mapped.</returns>
		public bool MapNode(Node node)
		{
			// Collects the drains that start or end at the node. With exactly one such drain, the
			// connection point is found where that drain's segment at the node meets this drain's
			// first segment, from AllPoints[0] to AllPoints[1].
			List<Drain> drains = ProjectRef.Drains.Record.FindAll(d => d.FromNode == node.Mark || d.ToNode == node.Mark);
			if (drains.Count == 1)
			{
				LineD line = new LineD(AllPoints[0], AllPoints[1]);

				LineD line2 = LineD.Empty;

				if (node.Mark == drains[0].FromNode)
				{
					// line2 is oriented so it ends at the node, whichever end of the neighbouring
					// drain the node is.
					line2 = new LineD(drains[0].AllPoints[1], drains[0].AllPoints[0]);
				}
				else
				{
					line2 = new LineD(drains[0].AllPoints[drains[0].AllPoints.Count - 2], drains[0].AllPoints.Last());
				}

				PointD pt = new PointD();
				if (line.IntersectAny(line2, out pt))
				{
					// The meeting point must lie within 0.01 of this drain's first segment.
					if (!line.IsPointOnLine(pt, 0.01))
					{
						System.Windows.Forms.MessageBox.Show("Node does not intersect a drain.");
						return false;
					}

					// The connecting line from the node to the meeting point must not cross other
					// drains.
					if (ProjectRef.Drains.LineCrossWithOtherDrains(new List<LineD>() { new LineD(node.Position, pt) }))
					{
						System.Windows.Forms.MessageBox.Show("Drain generated will overlap with existing drains.");
						return false;
					}

					Node fromNodeOfThis = ProjectRef.Nodes.Record.Find(np => np.Mark == fromNode);

					// BatchUpdate wraps the node and drain additions and is reset on both paths
					// below.
					ProjectRef.BatchUpdate = true;
					// The new node takes its ground level and depth below invert from this drain's
					// start node.
					Node newNode = ProjectRef.Nodes.Add(pt, fromNodeOfThis.GroundLevel, fromNodeOfThis.DepthBelowInvert);
					Drain drainOfNode = drains[0];
					// The new drain runs from the given node to the new node. It copies the
					// neighbouring drain's settings, with an empty point list and a NaN previous
					// concentration time.
					Drain newDrain = ProjectRef.Drains.Add(node.Mark, newNode.Mark, drainOfNode.StartInvertLevel, drainOfNode.IterateStartIL,
						drainOfNode.EndInvertLevel, drainOfNode.IterateEndIL, new List<PointD>(),
						drainOfNode.DrainType, drainOfNode.IterateDimension, drainOfNode.InverseGradient, drainOfNode.IterateInverseGradient,
						drainOfNode.OverlandTime, drainOfNode.ARI, drainOfNode.UserDefinedRI, drainOfNode.RainfallIntensity, drainOfNode.ReverseLabeling, double.NaN);

					// On a null result, the node just added is removed again and false is
					// returned.
					if (newDrain == null)
					{
						ProjectRef.Nodes.Remove(newNode);
						ProjectRef.BatchUpdate = false;
						return false;
					}

					// The dimensions are taken from the neighbouring drain after the drain is
					// created, because the constructor always starts with fresh dimensions.
					newDrain.drainDimensions = drainOfNode.drainDimensions;
					ProjectRef.BatchUpdate = false;
					return true;
				}
				return false;

			}
			else
			{
				// With zero or several attached drains, only a straight drain with no intermediate
				// points is handled, and the node is mapped onto its line.
				if (IntermediatePoints.Count > 0)
					return false;

				LineD line = new LineD(AllPoints[0], AllPoints[1]);
				PointD pt = line.MapPointToLine(node.Position);

				if (!line.IsPointOnLine(pt, 0.01))
				{
					System.Windows.Forms.MessageBox.Show("Node does not intersect a drain.");
					return false;
				}

				Node fromNodeOfThis = ProjectRef.Nodes.Record.Find(np => np.Mark == fromNode);

				ProjectRef.BatchUpdate = true;
				Node newNode = ProjectRef.Nodes.Add(pt, fromNodeOfThis.GroundLevel, fromNodeOfThis.DepthBelowInvert);
				// Here the new drain copies this drain's settings instead of a neighbour's, again
				// with an empty point list and a NaN previous concentration time.
				Drain newDrain = ProjectRef.Drains.Add(node.Mark, newNode.Mark, StartInvertLevel, IterateStartIL, EndInvertLevel, IterateEndIL, new List<PointD>(), DrainType, IterateDimension,
					InverseGradient, IterateInverseGradient, OverlandTime, ARI, UserDefinedRI, RainfallIntensity, ReverseLabeling, double.NaN);
				if (newDrain == null)
				{
					ProjectRef.Nodes.Remove(newNode);
					ProjectRef.BatchUpdate = false;
					return false;
				}
				newDrain.drainDimensions = this.DrainDimensions;
				ProjectRef.BatchUpdate = false;
				return true;
			}
		}

		/// <summary>
		/// Update the rainfall intensity.
		/// </summary>
		internal void UpdateRainfallIntensity()
		{
			// Does nothing when the intensity is user defined or there is no project.
			if (!UserDefinedRI && ProjectRef != null)
			{
				IIDFCalculator idf = IDFCalculatorFactory.IDFCalculator(ProjectRef, ARI);
				// The calculator gets the total catchment area of this drain scaled by 1e-12, and
				// the time of concentration, floored at 5, as the storm duration.
				idf.CatchmentArea = Catchments.Sum(catchm => catchm.Area * 1e-12);
				idf.StormDurationMinutes = TimeOfConcentration;
				idf.ResetOutput();
				// A failed analysis leaves the previous intensity in place. A successful one
				// stores the calculated value without the two-place rounding the setter applies.
				if (!idf.Analyze())
				{
					return;
				}
				rainfallIntensity = idf.EffectiveRainfallIntensity;
			}
		}

		/// <summary>
		/// Serialize to a binary writer.
		/// </summary>
		/// <param name="writer">Output writer.</param>
		public void Serialize(BinaryWriter writer)
		{
			// Writes layout version 11. The order below must match Deserialize11 field for field;
			// a changed layout needs a new version number and a matching case in Deserialize.
			int version = 11;
			writer.Write(version);
			writer.Write(Mark);
			writer.Write(fromNode);
			writer.Write(toNode);

			// The point count comes before the points, so the reader knows how many to read.
			writer.Write(IntermediatePoints.Count);
			for (int i = 0; i < IntermediatePoints.Count; i++)
			{
				IntermediatePoints[i].Serialize(writer);
			}

			writer.Write((int)drainType);
			drainDimensions.Serialize(writer);
			writer.Write(iterateDimension);
			writer.Write(iterateInverseGradient);
			writer.Write(inverseGradient);

			//iteratedParameters
			writer.Write(n);
			writer.Write(L);
			writer.Write(S);

			writer.Write(overlandTime);
			writer.Write((int)ariValue);
			writer.Write(userDefinedRI);
			writer.Write(rainfallIntensity);
			writer.Write(reverseLabeling);
			// PreviousConcentrationTime may be NaN and is written as is.
			writer.Write(this.PreviousConcentrationTime);

			// The invert levels and their iterate flags come last, after the concentration time.
			writer.Write(StartInvertLevel);
			writer.Write(IterateStartIL);
			writer.Write(EndInvertLevel);
			writer.Write(IterateEndIL);
		}

		/// <summary>
		/// Deserialize from a binary reader.
		/// </summary>
		/// <param name="reader">Input reader.</param>
		public void Deserialize(BinaryReader reader)
		{
			// Only versions 1 to 11 are readable; any other value throws SerializeVersionNotFound
			// after the version number has been consumed. None of the readers records undo points
			// or recalculates the intensity.
			int version = reader.ReadInt32();

			switch (version)
			{
				case 1:
					Deserialize1(reader);
					break;
				case 2:
					Deserialize2(reader);
					break;
				case 3:
					Deserialize3(reader);
					break;
				case 4:
					Deserialize4(reader);
					break;
				case 5:
					Deserialize5(reader);
					break;
				case 6:
					Deserialize6(reader);
					break;
				case 7:
					Deserialize7(reader);
					break;
				case 8:
					Deserialize8(reader);
					break;
				case 9:
					Deserialize9(reader);
					break;
				case 10:
					Deserialize10(reader);
					break;
                case 11:
                    Deserialize11(reader);
                    break;
                default:
					throw new SerializeVersionNotFound(version);
			}
		}

		/// <summary>
		/// Deserialize from a binary reader. Version 1.
		/// </summary>
		/// <param name="reader">Input reader.</param>
		private void Deserialize1(BinaryReader reader)
		{
			// Version 1 holds no intermediate points, timing, ARI, intensity or invert levels.
			// Those keep the values the object already had, such as constructor defaults.
			mark = reader.ReadString();
			fromNode = reader.ReadString();
			toNode = reader.ReadString();
			drainType = (DrainType)reader.ReadInt32();
			// A new dimensions object is created for this drain and then reads its own data from
			// the stream.
			drainDimensions = new DrainDimensions(this);
			drainDimensions.Deserialize(reader);
			iterateDimension = reader.ReadBoolean();
			iterateInverseGradient = reader.ReadBoolean();
			inverseGradient = reader.ReadDouble();
		}

		/// <summary>
		/// Deserialize from a binary reader. Version 2.
		/// </summary>
		/// <param name="reader">Input reader.</param>
		private void Deserialize2(BinaryReader reader)
		{
			Deserialize1(reader);
			// Version 2 is version 1 followed by the intensity.
			rainfallIntensity = reader.ReadDouble();
		}

		/// <summary>
		/// Deserialize from a binary reader. Version 3.
		/// </summary>
		/// <param name="reader">Input reader.</param>
		private void Deserialize3(BinaryReader reader)
		{
			mark = reader.ReadString();
			fromNode = reader.ReadString();
			toNode = reader.ReadString();
			drainType = (DrainType)reader.ReadInt32();
			drainDimensions = new DrainDimensions(this);
			drainDimensions.Deserialize(reader);
			iterateDimension = reader.ReadBoolean();
			iterateInverseGradient = reader.ReadBoolean();
			inverseGradient = reader.ReadDouble();

			overlandTime = reader.ReadDouble();
			ariValue = (ARIValues)reader.ReadInt32();
			// The location string is read only to advance the stream; its value is not kept.
			string location = reader.ReadString();
			userDefinedRI = reader.ReadBoolean();
			rainfallIntensity = reader.ReadDouble();
		}

		/// <summary>
		/// Deserialize from a binary reader. Version 4.
		/// </summary>
		/// <param name="reader">Input reader.</param>
		private void Deserialize4(BinaryReader reader)
		{
			mark = reader.ReadString();
			fromNode = reader.ReadString();
			toNode = reader.ReadString();

			// Version 4 adds the intermediate point list after the node marks, with the count
			// written first.
			IntermediatePoints = new List<PointD>();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				PointD pt = new PointD();
				pt.Deserialize(reader);
				IntermediatePoints.Add(pt);
			}

			drainType = (DrainType)reader.ReadInt32();
			drainDimensions = new DrainDimensions(this);
			drainDimensions.Deserialize(reader);
			iterateDimension = reader.ReadBoolean();
			iterateInverseGradient = reader.ReadBoolean();
			inverseGradient = reader.ReadDouble();

			overlandTime = reader.ReadDouble();
			ariValue = (ARIValues)reader.ReadInt32();
			// The location string is still present in version 4 and is skipped the same way.
			string location = reader.ReadString();
			userDefinedRI = reader.ReadBoolean();
			rainfallIntensity = reader.ReadDouble();
		}

		/// <summary>
		/// Deserialize from a binary reader. Version 5.
		/// </summary>
		/// <param name="reader">Input reader.</param>
		private void Deserialize5(BinaryReader reader)
		{
			mark = reader.ReadString();
			fromNode = reader.ReadString();
			toNode = reader.ReadString();

			IntermediatePoints = new List<PointD>();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				PointD pt = new PointD();
				pt.Deserialize(reader);
				IntermediatePoints.Add(pt);
			}

			drainType = (DrainType)reader.ReadInt32();
			drainDimensions = new DrainDimensions(this);
			drainDimensions.Deserialize(reader);
			iterateDimension = reader.ReadBoolean();
			iterateInverseGradient = reader.ReadBoolean();
			inverseGradient = reader.ReadDouble();

			// Version 5 matches version 4 without the location string between ARI and the
			// user-defined flag.
			overlandTime = reader.ReadDouble();
			ariValue = (ARIValues)reader.ReadInt32();
			userDefinedRI = reader.ReadBoolean();
			rainfallIntensity = reader.ReadDouble();
		}

		/// <summary>
		/// Deserialize from a binary reader. Version 6.
		/// </summary>
		/// <param name="reader">Input reader.</param>
		private void Deserialize6(BinaryReader reader)
		{
			mark = reader.ReadString();
			fromNode = reader.ReadString();
			toNode = reader.ReadString();

			IntermediatePoints = new List<PointD>();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				PointD pt = new PointD();
				pt.Deserialize(reader);
				IntermediatePoints.Add(pt);
			}

			drainType = (DrainType)reader.ReadInt32();
			drainDimensions = new DrainDimensions(this);
			drainDimensions.Deserialize(reader);
			iterateDimension = reader.ReadBoolean();
			iterateInverseGradient = reader.ReadBoolean();
			inverseGradient = reader.ReadDouble();

			overlandTime = reader.ReadDouble();
			ariValue = (ARIValues)reader.ReadInt32();
			userDefinedRI = reader.ReadBoolean();
			rainfallIntensity = reader.ReadDouble();

			// Version 6 adds the reverse-labeling flag at the end.
			reverseLabeling = reader.ReadBoolean();
		}

		/// <summary>
		/// Deserialize from a binary reader. Version 7.
		/// </summary>
		/// <param name="reader">Input reader.</param>
		private void Deserialize7(BinaryReader reader)
		{
			mark = reader.ReadString();
			fromNode = reader.ReadString();
			toNode = reader.ReadString();

			IntermediatePoints = new List<PointD>();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				PointD pt = new PointD();
				pt.Deserialize(reader);
				IntermediatePoints.Add(pt);
			}

			drainType = (DrainType)reader.ReadInt32();
			drainDimensions = new DrainDimensions(this);
			drainDimensions.Deserialize(reader);
			iterateDimension = reader.ReadBoolean();
			iterateInverseGradient = reader.ReadBoolean();
			inverseGradient = reader.ReadDouble();

			// Version 7 adds n, L and S between the inverse gradient and the overland time.
			n = reader.ReadDouble();
			L = reader.ReadDouble();
			S = reader.ReadDouble();

			overlandTime = reader.ReadDouble();
			ariValue = (ARIValues)reader.ReadInt32();
			userDefinedRI = reader.ReadBoolean();
			rainfallIntensity = reader.ReadDouble();

			reverseLabeling = reader.ReadBoolean();
		}

		/// <summary>
		/// Deserialize from a binary reader. Version 8.
		/// </summary>
		/// <param name="reader">Input reader.</param>
		private void Deserialize8(BinaryReader reader)
		{
			mark = reader.ReadString();
			fromNode = reader.ReadString();
			toNode = reader.ReadString();

			IntermediatePoints = new List<PointD>();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				PointD pt = new PointD();
				pt.Deserialize(reader);
				IntermediatePoints.Add(pt);
			}

			drainType = (DrainType)reader.ReadInt32();
			drainDimensions = new DrainDimensions(this);
			drainDimensions.Deserialize(reader);
			iterateDimension = reader.ReadBoolean();
			iterateInverseGradient = reader.ReadBoolean();
			inverseGradient = reader.ReadDouble();

			n = reader.ReadDouble();
			L = reader.ReadDouble();
			S = reader.ReadDouble();
			// Version 8 adds an integer here that is read and dropped.
			int DImethod = reader.ReadInt32();
			overlandTime = reader.ReadDouble();
			ariValue = (ARIValues)reader.ReadInt32();
			userDefinedRI = reader.ReadBoolean();
			rainfallIntensity = reader.ReadDouble();

			reverseLabeling = reader.ReadBoolean();
		}

		/// <summary>
		/// Deserialize from a binary reader. Version 10.
		/// </summary>
		/// <param name="reader">Input reader.</param>
		private void Deserialize10(BinaryReader reader)
		{
			// Version 10 is version 9 followed by both invert levels and their iterate flags.
			Deserialize9(reader);
			StartInvertLevel = reader.ReadDouble();
			IterateStartIL = reader.ReadBoolean();
			EndInvertLevel = reader.ReadDouble();
			IterateEndIL = reader.ReadBoolean();
        }

        /// <summary>
        /// Deserialize from a binary reader. Version 11.
        /// </summary>
        /// <param name="reader">Input reader.</param>
        private void Deserialize11(BinaryReader reader)
        {
            mark = reader.ReadString();
            fromNode = reader.ReadString();
            toNode = reader.ReadString();

            IntermediatePoints = new List<PointD>();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                PointD pt = new PointD();
                pt.Deserialize(reader);
                IntermediatePoints.Add(pt);
            }

            drainType = (DrainType)reader.ReadInt32();
            drainDimensions = new DrainDimensions(this);
            drainDimensions.Deserialize(reader);
            iterateDimension = reader.ReadBoolean();
            iterateInverseGradient = reader.ReadBoolean();
            inverseGradient = reader.ReadDouble();

            // Version 11 matches version 10 without the dropped integer after S. This is the
            // layout Serialize writes.
            n = reader.ReadDouble();
            L = reader.ReadDouble();
            S = reader.ReadDouble();
            overlandTime = reader.ReadDouble();
            ariValue = (ARIValues)reader.ReadInt32();
            userDefinedRI = reader.ReadBoolean();
            rainfallIntensity = reader.ReadDouble();

            reverseLabeling = reader.ReadBoolean();
            PreviousConcentrationTime = reader.ReadDouble();
            StartInvertLevel = reader.ReadDouble();
            IterateStartIL = reader.ReadBoolean();
            EndInvertLevel = reader.ReadDouble();
            IterateEndIL = reader.ReadBoolean();
        }

        /// <summary>
        /// Deserialize from a binary reader. Version 9.
        /// </summary>
        /// <param name="reader">Input reader.</param>
        private void Deserialize9(BinaryReader reader)
		{
			mark = reader.ReadString();
			fromNode = reader.ReadString();
			toNode = reader.ReadString();

			IntermediatePoints = new List<PointD>();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				PointD pt = new PointD();
				pt.Deserialize(reader);
				IntermediatePoints.Add(pt);
			}

			drainType = (DrainType)reader.ReadInt32();
			drainDimensions = new DrainDimensions(this);
			drainDimensions.Deserialize(reader);
			iterateDimension = reader.ReadBoolean();
			iterateInverseGradient = reader.ReadBoolean();
			inverseGradient = reader.ReadDouble();

			n = reader.ReadDouble();
			L = reader.ReadDouble();
			S = reader.ReadDouble();
			// The integer is still present in version 9 and is read and dropped.
			int DImethod = reader.ReadInt32();
			overlandTime = reader.ReadDouble();
			ariValue = (ARIValues)reader.ReadInt32();
			userDefinedRI = reader.ReadBoolean();
			rainfallIntensity = reader.ReadDouble();

			reverseLabeling = reader.ReadBoolean();
			// Version 9 adds PreviousConcentrationTime after the reverse-labeling flag.
			PreviousConcentrationTime = reader.ReadDouble();
		}

		/// <summary>
		/// Copy data to the specific target.
		/// </summary>
		/// <param name="target">Target to copy to.</param>
		public void CopyTo(Drain target)
		{
			// The copying itself is done by Copy.CopyObject.
			Utilities.Interface.Copy.CopyObject(this, target);
		}

		/// <summary>
		/// Copy data from the specific source.
		/// </summary>
		/// <param name="source">Source to copy from.</param>
		public void CopyFrom(Drain source)
		{
			// BreakAt uses this to seed a new drain before it overwrites the new drain's mark,
			// nodes and points.
			Utilities.Interface.Copy.CopyObject(source, this);
		}
	}
}
