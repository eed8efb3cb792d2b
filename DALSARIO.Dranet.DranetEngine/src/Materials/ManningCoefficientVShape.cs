/*
 * Holds left and right Manning values for a V-shaped drain and serializes them with a version
 * number. Value has no base segment. It builds each side's wetted length from
 * WallFreeboardHelper's split of the freeboard-reduced depth into wall and drain parts, weights
 * each n^1.5 by that length and divides by the scaled wetted perimeter. The result is raised to
 * 2/3.
 */
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.IO;

namespace DALSARIO.Dranet.DranetEngine.Materials
{
	public class ManningCoefficientVShape : IManningCoefficient, IMESSerialize
	{
		#region Properties
		/// <summary>
		/// How to compute the composite surface.
		/// </summary>
		public CompositeManningEq Equation { get; private set; }
		/// <summary>
		/// Left Side Manning.
		/// </summary>
		public double n_left { get; set; }
		/// <summary>
		/// Right Side Manning.
		/// </summary>
		public double n_right { get; set; }
		#endregion
		#region Constructor
		public ManningCoefficientVShape() : this(CompositeManningEq.HortonEinstein, 0, 0)
		{ }
		public ManningCoefficientVShape(CompositeManningEq equation, double nLeft, double nRight)
		{
			Equation = equation;
			n_left = nLeft;
			n_right = nRight;
		}
		#endregion

		/// <summary>
		/// Root of the sum of squares, used as the sloped face length.
		/// </summary>
		double SRSS(double w, double h)
		{
			return Math.Sqrt(w * w + h * h);
		}
		#region IManningCoefficient member

		public double Value(DrainInfo.Drain dr)
		{
			var vShape = (DrainInfo.VShape)dr;
			// Wall height counts only when IncludeWallHeightInArea is set; otherwise the helper
			// gets 0.
			var helper = new DrainInfo.WallFreeboardHelper(vShape.IncludeWallHeightInArea?vShape.WallHeight:0, vShape.FreeBoard, vShape.H);
			double hWallFull = helper.RemainingWallHeight;
			double hDrainFull = helper.RemainingDrainHeight;

			// Each side is scaled from its own top width, so uneven W1 and W2 give different side
			// lengths. With W1 = 300, WidthRatio 1, drain height 400 and no wall, hLeft is 500.
			double hLeft = helper.RemainingWallHeight + SRSS(vShape.W1 * helper.WidthRatio, helper.RemainingDrainHeight);
			double hRight = helper.RemainingWallHeight + SRSS(vShape.W2 * helper.WidthRatio, helper.RemainingDrainHeight);

			// Only two terms: the V has no base face.
			double alpha = ((hLeft) * Math.Pow(n_left, 3.0 / 2.0) +
				(hRight) * Math.Pow(n_right, 3.0 / 2.0)) /
				(vShape.WettedPerimeterM * 1000.0);

			return Math.Pow((alpha),2.0/3.0);
		}
		#endregion
		#region IMESSerialize member
		public void Deserialize(BinaryReader reader)
		{
			// Version 1 is the only readable layout.
			var version = reader.ReadInt32();

			if (version == 1)
			{
				DeserializeVer1(reader);
			}
			else
			{
				throw new SerializeVersionNotFound($"{version} cannot be found");
			}
		}
		private void DeserializeVer1(BinaryReader reader)
		{

			// Read order mirrors Serialize: equation, left, right.
			Equation = (CompositeManningEq)reader.ReadInt32();
			n_left = reader.ReadDouble();
			n_right = reader.ReadDouble();
		}

		public void Serialize(BinaryWriter writer)
		{
			writer.Write(Version);
			writer.Write((int)Equation);
			writer.Write(n_left);
			writer.Write(n_right);
		}
		#endregion
		public int Version => 1;

        public void SetUniformValue(double value)
        {
            n_left = value;
            n_right = value;
		}
    }
}
