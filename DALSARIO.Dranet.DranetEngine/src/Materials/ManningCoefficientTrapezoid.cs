/*
 * Holds left, base and right Manning values for a trapezoidal drain and serializes them after a
 * version number. Value asks WallFreeboardHelper to split the freeboard-reduced depth into a
 * vertical wall part and a sloped drain part. It builds each side's wetted length from those parts
 * and applies the Horton–Einstein composite form with the 2/3 power.
 */
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.IO;

namespace DALSARIO.Dranet.DranetEngine.Materials
{
	/// <summary>
	/// Manning Coefficients for Trapezoid
	/// </summary>
	public class ManningCoefficientTrapezoid : IManningCoefficient, IMESSerialize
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
		/// <summary>
		/// Base Manning.
		/// </summary>
		public double n_Based { get; set; }
		#endregion
		#region Constructor
		public ManningCoefficientTrapezoid() : this( CompositeManningEq.HortonEinstein, 0, 0 , 0)
		{ }
		public ManningCoefficientTrapezoid(CompositeManningEq equation, double nLeft, double nBased, double nRight)
		{
			Equation = equation;
			n_left = nLeft;
			n_Based = nBased;
			n_right = nRight;
		}
		#endregion

		/// <summary>
		/// Root of the sum of squares, which is the hypotenuse of a run w and rise h.
		/// </summary>
		double SRSS(double w, double h)
		{
			return Math.Sqrt(w * w + h * h);
		}

		#region IManningCoefficient member
		public double Value(DrainInfo.Drain dr)
		{
			var trapezoid = (DrainInfo.Trapezoid)dr;
			// Wall height is passed as 0 unless IncludeWallHeightInArea is set, so walls outside
			// the area add no wetted length.
			var helper = new DrainInfo.WallFreeboardHelper(trapezoid.IncludeWallHeightInArea?trapezoid.WallHeight:0, trapezoid.FreeBoard, trapezoid.H);

			// A side is the vertical wall part plus the sloped face. For W1 = 900, W2 = 300,
			// WidthRatio 1, drain height 400 and no wall, the slope is √(300² + 400²) = 500.
			double hLeft = helper.RemainingWallHeight + SRSS((trapezoid.W1 - trapezoid.W2) / 2.0 * helper.WidthRatio, helper.RemainingDrainHeight);
			double hRight = hLeft;

			// The flat base uses the full W2. Both sides share hLeft, because the section is
			// symmetric.
			double alpha = ((hLeft) * Math.Pow(n_left, 3.0 / 2.0) +
				(trapezoid.W2) * Math.Pow(n_Based, 3.0 / 2.0) +
				(hRight) * Math.Pow(n_right, 3.0 / 2.0)) /
				(trapezoid.WettedPerimeterM * 1000.0);

			return Math.Pow((alpha), 2.0 / 3.0);
		}
		#endregion
		#region IMESSerialize member
		public void Deserialize(BinaryReader reader)
		{
			// Only version 1 is read; anything else throws SerializeVersionNotFound.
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

			// Field order mirrors Serialize: equation, left, base, right.
			Equation = (CompositeManningEq)reader.ReadInt32();
			n_left = reader.ReadDouble();
			n_Based = reader.ReadDouble();
			n_right = reader.ReadDouble();
		}

		public void Serialize(BinaryWriter writer)
		{
			writer.Write(Version);
			writer.Write((int)Equation);
			writer.Write(n_left);
			writer.Write(n_Based);
			writer.Write(n_right);
		}
		#endregion
		public int Version => 1;

        public void SetUniformValue(double value)
        {
            n_left = value;
            n_Based = value;
            n_right = value;
		}
    }
}
