/*
 * Turns the position reported by an exchangeable mouse location provider into a MousePosition
 * value. ProvidedMousePosition follows the provider's Position through a delegator, and each
 * change to it builds a new MousePosition. With no provider, the default PointD is used.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.Tabs
{
	public class MousePositionHelper : ObservableObject, IMousePositionContainer, IMousePositionProvider
	{
		protected override void OnMyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
		{
			base.OnMyPropertyChanged(sender, args);
			if (args.PropertyName == nameof(ProvidedMousePosition))
			{
				MousePosition = new MousePosition(ProvidedMousePosition);
			}
		}
		public IMouseLocationProvider MouseLocationProvider
		{
			get => Get<IMouseLocationProvider>();
			set => Set(value);
		}
		[Delegator(nameof(MouseLocationProvider), nameof(IMouseLocationProvider.Position))]
		private PointD ProvidedMousePosition => MouseLocationProvider?.Position ?? default(PointD);
		public MousePosition MousePosition
		{
			get => Get<MousePosition>();
			set => Set(value);
		}
	}
}
