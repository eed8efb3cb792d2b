/*
 * Builds a composite Manning coefficient for one box culvert opening from the left wall, base and
 * right wall roughness. Value weights each n^1.5 by its wetted length, divides the sum by the
 * single-opening perimeter scaled by 1000 and raises the result to 2/3. The cover roughness
 * n_cover is stored, set and serialized, but Value does not use it.
 */
using System;
using System.IO;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Dranet.DranetEngine.Materials
{
	public class ManningCoefficientBoxCulvert : IManningCoefficient, IMESSerialize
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
		public double n_cover { get; set; }
		#endregion
		#region Constructor		
		public ManningCoefficientBoxCulvert() : this(CompositeManningEq.HortonEinstein, 0, 0, 0, 0)
		{ }

		public ManningCoefficientBoxCulvert(CompositeManningEq equation, double nLeftHeight, double nBasement, double nRightHeight, double nCover)
		{
			Equation = equation;
			n_LeftHeight = nLeftHeight;
			n_Basement = nBasement;
			n_RightHeight = nRightHeight;
			n_cover = nCover;
		}
		#endregion
		#region IManningCoefficient member
		public double Value(DrainInfo.Drain dr)
		{
			var boxCulvert = ((BoxCulvert)dr);
			 
			// Both side walls are wetted to D less FreeBoard. The divisor is
			// WettedPerimeterSingleOpeningM, so only one opening's perimeter enters the ratio.
			double alpha = ((boxCulvert.D - boxCulvert.FreeBoard) * Math.Pow(n_LeftHeight, 3.0 / 2.0) +
				boxCulvert.Width * Math.Pow(n_Basement, 3.0 / 2.0) +
				(boxCulvert.D - boxCulvert.FreeBoard) * Math.Pow(n_RightHeight, 3.0 / 2.0)) /
				(boxCulvert.WettedPerimeterSingleOpeningM * 1000.0);
			// If the three lengths add up to the scaled perimeter and every n is 0.014, the result
			// is 0.014.
			return Math.Pow((alpha), 2.0 / 3.0);
		}
		#endregion
		#region IMESSerialize member
		public void Deserialize(BinaryReader reader)
		{
			// Version 1 is the only layout read; anything else throws SerializeVersionNotFound.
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

			// Field order must match Serialize, with n_cover last. Dropping it from either side
			// would shift every later read.
			Equation = (CompositeManningEq)reader.ReadInt32();
			n_LeftHeight = reader.ReadDouble();
			n_Basement = reader.ReadDouble();
			n_RightHeight = reader.ReadDouble();
			n_cover = reader.ReadDouble();
		}

		public void Serialize(BinaryWriter writer)
		{
			writer.Write(Version);
			writer.Write((int)Equation);
			writer.Write(n_LeftHeight);
			writer.Write(n_Basement);
			writer.Write(n_RightHeight);
			writer.Write(n_cover);
		}
		#endregion

		public int Version => 1;

        public void SetUniformValue(double value)
        {
            n_Basement = value;
            n_LeftHeight = value;
            n_RightHeight = value;
            // The uniform value also reaches n_cover, although Value does not read it.
            n_cover = value;
        }
    }
}
