/*
 * Stores the limits for network input as observable properties kept in the base class's Get/Set
 * store: minimum node spacing, minimum and maximum line length, inlet/outlet angle, and whether
 * over-long lines are broken. The constructor applies LoadDefaults, and deserialization then
 * overwrites values field by field according to the stored version.
 */
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Networks.Data;
using DALSARIO.PondCAD.Engine.IDF;

namespace DALSARIO.DraNet.Data.Parameters
{
	public class InputLimit : ObservableObject, IMESSerializable, IInputLimit, INotifyPropertyChanged, IInletOutletAngleParam
	{
		public InputLimit()
		{
			LoadDefaults();
		}
		

		/// <summary>
		/// Defaults are spacing 1, lengths from 1 to 100, angle 90 and breaking enabled; calling
		/// this again overwrites all five current values.
		/// </summary>
		public void LoadDefaults()
		{
			MinNodeSpacing = 1;
			MinLength = 1;
			MaxLength = 100;


			
			InletOutletAngle = 90;

			BreakLengthExceedLimit = true;
		}

		#region Node Spacing, Node to Inlet, Outlet and Line Length
		public double MinNodeSpacing
		{
			get { return Get<double>(); }
			set { Set(value); }
		}

		/// <summary>
		/// Minimum Line Length
		/// </summary>
		public double MinLength
		{
			get { return Get<double>(); }
			set { Set(value); }
		}

		public bool BreakLengthExceedLimit
		{
			get { return Get<bool>(); }
			set { Set(value); }
		}

		/// <summary>
		/// Maximum Line Length
		/// </summary>
		public double MaxLength
		{
			get { return Get<double>(); }
			set { Set(value); }
		}
		#endregion

		public double InletOutletAngle
		{
			get { return Get<double>(); }
			set { Set(value); }
		}


		#region IMESSerializable Implementation
		uint IMESSerializable.Version => 3;
		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			writer.Write(MinNodeSpacing);
			writer.Write(MinLength);
			writer.Write(MaxLength);
			writer.Write(InletOutletAngle);
			writer.Write(BreakLengthExceedLimit);
		}

		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			MinNodeSpacing = reader.ReadDouble();
			MinLength = reader.ReadDouble();
			MaxLength = reader.ReadDouble();
			// Version 1 stored only the three doubles and version 2 added the angle; anything not
			// in the stream keeps its current value, which for a new instance is the LoadDefaults
			// value.
			if (version == 1)
				return;

			InletOutletAngle = reader.ReadDouble();
			if (version == 2)
				return;

			BreakLengthExceedLimit = reader.ReadBoolean();
		}
		#endregion

	}
}
