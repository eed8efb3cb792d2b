/*
 * Owns a single Selection layer, which the constructor creates in gray and which is also the only
 * item Layers yields. Deserialization fills that same layer instance in place. It then passes the
 * loaded layers, along with those of a freshly built default instance, to
 * SerializationHelper.EnsureProperties.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;

using System.Collections.Generic;
using System.Windows.Media;

namespace DALSARIO.MiTS.Common.Data.Parameters
{
	public class CommonLayers : ObservableObject, IMESSerializable, ILayers
	{
		public IEnumerable<Layer> Layers { get { yield return Selection; } }
		public CommonLayers()
		{
			Selection = new Layer("Selection", Colors.Gray, true);
			// Selection is a get-only auto property, not stored through Get/Set, so its value is
			// announced explicitly.
			RaisePropertyChanged(nameof(Selection));
		}

		public Layer Selection { get; }

		#region Implementation of IMESSerializable
		uint IMESSerializable.Version => 1;
		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			writer.Write(Selection);
		}
		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			reader.ReadObject(Selection);
			SerializationHelper.EnsureProperties(Layers, new CommonLayers().Layers);
		}
		#endregion
	}
}
