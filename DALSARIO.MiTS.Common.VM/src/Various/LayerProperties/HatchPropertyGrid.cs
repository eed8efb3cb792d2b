/*
 * A hatch property row whose availability follows the source's IsScaleAvailable flag, except the
 * Pattern row, which is always available.
 */
using System.ComponentModel;
using System.Windows;
using DALSARIO.MiTS.Common.Data.Layers;

namespace DALSARIO.MiTS.Common.VM.Various.LayerProperties
{
	public class HatchPropertyGrid : Property
	{
		private HatchProperties Source { get; }
		private readonly string _propertyName;

		public HatchPropertyGrid(string name, HatchProperties source, string property)
			: base(name, source, property)
		{
			Source = source;
			// Adds a weak listener for IsScaleAvailable beside the base listener for the edited
			// property.
			PropertyChangedEventManager.AddListener(Source, this, "IsScaleAvailable");
			_propertyName = property;
		}

		public override bool ReceiveWeakEvent(System.Type managerType, object sender, System.EventArgs e)
		{
			// Only IsScaleAvailable changes re-raise IsAvailable; other events go to the base,
			// which refreshes Value.
			if (e is PropertyChangedEventArgs a && a.PropertyName == "IsScaleAvailable")
			{
				RaisePropertyChanged("IsAvailable");
				return true;
			}
			return base.ReceiveWeakEvent(managerType, sender, e);
		}

		public override bool IsAvailable => (_propertyName=="Pattern" || Source.IsScaleAvailable);
	}
}
