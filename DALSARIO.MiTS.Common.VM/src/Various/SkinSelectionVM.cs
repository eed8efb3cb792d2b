/*
 * Exposes the user's skin name for binding and saves the user settings each time Skin reports a
 * change. Skin reads and writes the settings object directly, and the save is triggered from
 * OnMyPropertyChanged when the property name is Skin.
 */
using System.ComponentModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.UserSettings;

namespace DALSARIO.MiTS.Common.VM.Various
{
  public class SkinSelectionVM : ObservableObject
  {
    Data.UserSettings.UserSettings Settings
    {
        get;
    }

    private readonly UserSettingsManager _manager;

    public SkinSelectionVM(UserSettingsManager manager)
    {
      Settings = manager.Settings;
      RaisePropertyChanged(nameof(Settings));
      _manager = manager;
    }

    protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs args)
    {
      base.OnMyPropertyChanged(sender, args);

      if (_manager != null)
      {
        if (args.PropertyName == nameof(Skin))
          _manager.SaveUserSettings();
      }
    }

    [Delegator(nameof(Settings), nameof(Data.UserSettings.UserSettings.SkinName))]
    public string Skin
    {
      get { return Settings.SkinName; }
      set { Settings.SkinName = value; }
    }
  }
}
