/*
 * Describes one pipe type: its name, two coefficients HWC and DWC, colour settings and the
 * diameter sets offered for it. Serialize writes version 3, and Deserialize reads the same order.
 * Version-1 data skips Diameters and data below version 3 skips DWC, so those keep their current
 * contents.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.MiTS.Common.Data.Serialization;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace DALSARIO.LoopWin.Data.Entities
{

	public class PipeType : ObservableObject, IMESSerializable, ICustomColor
	{
		public string Type { get => Get<string>(); set => Set(value); }
		public double HWC { get => Get<double>(); set => Set(value); }
        public double DWC { get => Get<double>(); set => Set(value); }

		public bool ColorByLayer { get => Get<bool>(); set => Set(value); }
		public Color CustomColor { get => Get<Color>(); set => Set(value); }

		/// <summary>
		/// This property is get-only, so deserialization fills this collection in place.
		/// </summary>
		public ObservableCollection<DiameterSet> Diameters { get; } = new ObservableCollection<DiameterSet>();

		uint IMESSerializable.Version => 3;

		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			writer.Write(Type);
            writer.Write(HWC);
			writer.Write(ColorByLayer);
			// The colour is wrapped in SerializedColor for writing and unwrapped with .Color on
			// reading.
			writer.Write(new SerializedColor(CustomColor));
            writer.Write(Diameters);
            writer.Write(DWC);
        }

		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			Type = reader.ReadString();
			HWC = reader.ReadDouble();
			ColorByLayer = reader.ReadBoolean();
            CustomColor = reader.ReadObject<SerializedColor>().Color;

            if (version > 1)
            {
                reader.ReadListIntoCollection(Diameters);
            }

            if (version > 2)
            {
                DWC = reader.ReadDouble();
            }
        }
	}
}
