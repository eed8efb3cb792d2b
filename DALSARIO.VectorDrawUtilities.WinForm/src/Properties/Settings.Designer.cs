using System.CodeDom.Compiler;
using System.Configuration;

namespace DALSARIO.VectorDrawUtilities.WinForm.Properties;

[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1.0")]
internal sealed class Settings : ApplicationSettingsBase
{
	private static Settings defaultInstance = (Settings)(object)SettingsBase.Synchronized((SettingsBase)new Settings());

	public static Settings Default
	{
		get
		{
			return defaultInstance;
		}
	}

	public Settings()
	{
	}
}
