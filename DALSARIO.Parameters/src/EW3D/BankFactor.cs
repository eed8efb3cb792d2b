/*
 * Holds two soil volume factors, swell and shrink. Both default to 1, and their setters accept
 * only positive values. They are written to and read from a binary stream after a leading version
 * number.
 */
using System;
using System.ComponentModel;
using System.IO;
using DALSARIO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.EW3D
{
	[TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
	public class BankFactor : IMESSerialize, IMESCopy<BankFactor>
	{
		#region Private Fields

		private double soilSwellFactor;
		private double soilShrinkFactor;
		#endregion Private Fields

		#region Constructors

		public BankFactor() => LoadDefaults();

		#endregion Constructors

		#region Public Methods

		public void LoadDefaults()
		{
			SoilSwellFactor = 1;
			SoilShrinkFactor = 1;
		}
		#endregion Public Methods



		#region Properties

		[Category("Soil"), DisplayName("Swell Factor"), PropertyOrder(1)]
		[Description("must be > 1, expanded cut = bank cut * soilswellfactor")]
		public double SoilSwellFactor
		{
			get { return soilSwellFactor; }
			// Zero or negative values are ignored and the previous value stays; for example,
			// setting -2 after LoadDefaults leaves 1.
			set { if (value > 0) soilSwellFactor = value; }
		}


		[Category("Soil"), DisplayName("Shrink Factor"), PropertyOrder(2)]
		[Description("Must be between 0 and 1, volume needed before compact fill = bankfill/soil shrink factor")]
		public double SoilShrinkFactor
		{
			get { return soilShrinkFactor; }
			// Same rule as the swell factor: only a value above zero replaces the stored one.
			set { if (value > 0) soilShrinkFactor = value; }
		}

		#endregion Properties

		#region serialize

		/// <summary>
		/// Layout is an Int32 version of 1, then the swell factor, then the shrink factor, both as
		/// doubles; Deserialize must read them in this same order.
		/// </summary>
		public void Serialize(BinaryWriter writer)
		{
			const int VER = 1;
			writer.Write(VER);
			writer.Write(this.soilSwellFactor);
			writer.Write(this.soilShrinkFactor);
		}

		public void Deserialize(BinaryReader reader)
		{
			// Any version other than 1 throws before the fields are touched, so they keep their
			// current values.
			if (reader.ReadInt32() == 1) { DeserializeVer1(reader); return; }
			throw new Exception("Invalid Version : DALSARIO.Parameters.EW3D.ParaBankFactor.Deserialize");
		}
		/// <summary>
		/// Assigns the backing fields directly, so values read from the stream do not go through
		/// the positive-value check in the setters.
		/// </summary>
		private void DeserializeVer1(BinaryReader reader)
		{
			this.soilSwellFactor = reader.ReadDouble();
			this.soilShrinkFactor = reader.ReadDouble();
		}

		public void CopyTo(BankFactor target)
		{
			DALSARIO.Utilities.Interface.Copy.CopyObject(this, target);
		}

		public void CopyFrom(BankFactor source)
		{
			DALSARIO.Utilities.Interface.Copy.CopyObject(source, this);
		}
		#endregion
	}
}
