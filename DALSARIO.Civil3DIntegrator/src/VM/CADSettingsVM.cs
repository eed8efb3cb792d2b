/*
 * Wraps a CADSettings object for binding. DWGFilePath reads and writes the settings' ThreeDDWGPath
 * directly and raises a change notice, and Layers hands out the settings' own list. Edits
 * therefore land in the wrapped object at once, and Save has nothing to flush.
 */
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.Library.Mvvm.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace DALSARIO.Civil3DIntegrator.VM
{
    public class CADSettingsVM : INotifyPropertyChangedImp, ISave
    {
        CADSettings CADSettings { get; }

        public string DWGFilePath
        {
            get => CADSettings.ThreeDDWGPath;
            set { CADSettings.ThreeDDWGPath = value; OnPropertyChanged(nameof(DWGFilePath)); }
        }

        public List<Data.Parameters.CADLayer> Layers => CADSettings.Layers;

        /// <summary>
        /// Choosing a file is left to whoever subscribes to this event. The command only raises it,
        /// and nothing happens if no one has subscribed.
        /// </summary>
        public event EventHandler SelectDWGFileHander;

        public ICommand SelectDWGFileCommand => new SimpleCommand(() =>
        {
            SelectDWGFileHander?.Invoke(this, EventArgs.Empty);
        });

        public CADSettingsVM(CADSettings cadSettings)
        {
            CADSettings = cadSettings;
            OnPropertyChanged(nameof(CADSettings));
        }


        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        public void Save()
        {
        }
    }
}
