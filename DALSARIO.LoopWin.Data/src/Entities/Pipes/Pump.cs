/*
 * A pump pipe category holding a power value, a pump type and a pump curve. Power and Type raise
 * change notifications through the observable base. The binary form is written and read in the
 * order Power, Curve, Type, and both methods must keep that order for version 1 data to
 * round-trip.
 */
using DALSARIO.DataSharing.InfraDesign.Pump;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Utilities.Interface;
using System;
using System.ComponentModel;

namespace DALSARIO.LoopWin.Data.Entities.Pipes
{
	public class Pump : ObservableObject, IPipeCategory, IMESSerializable, INotifyPropertyChanged
	{
		public double Power
		{
			get { return Get<double>("Power"); }
			set { Set(value, "Power"); }
		}

		/// <summary>
		/// Unlike Power and Type, Curve is a plain auto-property, so replacing it raises no change
		/// notification.
		/// </summary>
		public PumpCurve Curve { get; set; }

		public PumpType Type
		{
			get { return Get<PumpType>("Type"); }
			set { Set(value, "Type"); }
		}

		public Pump()
		{
			Curve = new PumpCurve();
		}

		uint IMESSerializable.Version
		{
			get { return 1U; }
		}

		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			writer.Write(Power);
			// The curve goes through the legacy serialization helper rather than the writer
			// directly, and Deserialize reads it back with the matching helper.
			LegacySerialization.Write(writer, Curve);
			writer.Write(Type);
		}

		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			Power = reader.ReadDouble();
			Curve = LegacySerialization.Read<PumpCurve>(reader);
			Type = reader.ReadEnum<PumpType>();
		}
	}
}
