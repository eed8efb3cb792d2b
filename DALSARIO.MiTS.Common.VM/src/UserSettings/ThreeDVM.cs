/*
 * Edits the 3D rendering settings, legacy Direct3D, forced hardware acceleration and the renderer
 * type, copied from and to a ThreeD data object. Saving a changed renderer type shows a restart
 * notice through the injected message box service. UseShaders is bindable but is neither loaded
 * nor saved here.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data.UserSettings;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Parameters;  
namespace DALSARIO.MiTS.Common.VM.UserSettings
{
	public class ThreeDVM : ObservableObject, IParameterContent
    {
        private readonly MessageBoxService _msgSrv;

        public ThreeDVM (MessageBoxService msgSrv)
        {
            _msgSrv = msgSrv;
        }

        public void Load (ThreeD data)
        {
            LegacyDirect3D = data.LegacyDirect3D;
            ForceHardwareAcceleration = data.ForceHardwareAcceleration;
            RenderType = data.RenderType;
        }

        public void SetToDefaults()
        {
            Load(new Data.UserSettings.ThreeD());
        }

		public bool PrepareCommit()
		{
			return true;
		}
		
        public void Save (ThreeD data)
        {
            data.LegacyDirect3D = LegacyDirect3D;
            data.ForceHardwareAcceleration = ForceHardwareAcceleration; 
            // Compares with the stored value before overwriting it; this order lets the notice
            // appear only when the renderer really changes, not when the same choice is saved
            // again.
            if (data.RenderType != RenderType)
            {
                _msgSrv.Show("The renderer setting is saved, but not applied. Please restart the application to apply", "");
            }
            data.RenderType = RenderType;
        }

        public bool LegacyDirect3D
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool ForceHardwareAcceleration
        {
            get => Get<bool>();
            set => Set(value);
        }

        public ThreeD.RendererType RenderType
        {
            get => Get<ThreeD.RendererType>();
            set => Set(value); 
        }

        /// <summary>
        /// Lists every value of the renderer enum in declaration order, recomputed on each read,
        /// for a selection list.
        /// </summary>
        public IEnumerable<ThreeD.RendererType> AvailableRendererTypes => System.Enum.GetValues(typeof(ThreeD.RendererType)).Cast<ThreeD.RendererType>();

        public bool UseShaders
        {
            get => Get<bool>();
            set => Set(value);
        }
    }
}
