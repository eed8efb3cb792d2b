/*
 * Holds Manning roughness values for the left wall, base and right wall of a box drain and saves
 * them in a versioned binary format. Value combines them into one composite coefficient for the
 * drain's current dimensions. ManningCoefficientUDrainDWF and ManningCoefficientUDrainStandard
 * reuse all of this unchanged.
 */
using System;
using System.IO;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Dranet.DranetEngine.Materials
{
	public class ManningCoefficientBox : IManningCoefficient, IMESSerialize
	{
		#region Properties
		/// <summary>
		/// How to compute the composite surface.
		/// </summary>
		public CompositeManningEq Equation { get; private set; }
		/// <summary>
		/// Left Side Height Coefficient.
		/// </summary>
		public double n_LeftHeight { get; set; }
		/// <summary>
		/// Base Manning.
		/// </summary>
		public double n_Basement { get; set; }
		/// <summary>
		/// Right Side Manning.
		/// </summary>
		public double n_RightHeight { get; set; }
		#endregion
		#region Constructor		
		public ManningCoefficientBox() : this(CompositeManningEq.HortonEinstein, 0, 0, 0)
		{ }
		public ManningCoefficientBox(CompositeManningEq equation, double nLeftHeight, double nBasement, double nRightHeight)
		{
			Equation = equation;
			n_LeftHeight = nLeftHeight;
			n_Basement = nBasement;
			n_RightHeight = nRightHeight;
		}
		#endregion
		#region IManningCoefficient member

		public double Value(DrainInfo.Drain dr)
		{
			var box = ((Box)dr);
			// Both walls are wetted to EffectiveHeight less FreeBoard.
			var h = (box.EffectiveHeight - box.FreeBoard);
			var all = (h) * Math.Pow(n_LeftHeight, 3.0 / 2.0) +
				box.Width * Math.Pow(n_Basement, 3.0 / 2.0) +
				(h) * Math.Pow(n_RightHeight, 3.0 / 2.0);
			// This value is divided by 1000 and then multiplied by 1000 on the next line, so alpha
			// is in effect divided by 2h + W.
			var busy = (2.0 * h + (box.W)) / 1000.0;
			double alpha = all / (busy * 1000.0);
			// If all three n are 0.012 and Width equals W, alpha is 0.012^1.5 and the result is
			// 0.012.
			return Math.Pow((alpha),2.0/3.0);
		}
		#endregion
		#region IMESSerialize member
		public void Deserialize(BinaryReader reader)
		{
			// Only version 1 is accepted; any other version throws SerializeVersionNotFound.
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

			// Field order must match Serialize: equation, left wall, base, right wall.
			Equation = (CompositeManningEq)reader.ReadInt32();
			n_LeftHeight = reader.ReadDouble();
			n_Basement = reader.ReadDouble();
			n_RightHeight = reader.ReadDouble();
		}

		public void Serialize(BinaryWriter writer)
		{
			writer.Write(Version);
			writer.Write((int)Equation);
			writer.Write(n_LeftHeight);
			writer.Write(n_Basement);
			writer.Write(n_RightHeight);
		}
		#endregion

		public int Version => 1;

        public void SetUniformValue(double value)
        {
            // All three faces get one value, and Equation is left as it was.
            n_Basement = value;
            n_LeftHeight = value;
            n_RightHeight = value;
        }
    }
}
