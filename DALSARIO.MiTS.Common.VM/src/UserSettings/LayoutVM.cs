/*
 * Exposes a layout reset command bound to the loaded layout data; the refresh event ignores all
 * subscriptions and Commit does nothing.
 */
using System;
using System.Windows.Input;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.VM.Parameters;
using DALSARIO.MiTS.Common.Data.UserSettings;

namespace DALSARIO.MiTS.Common.VM.UserSettings
{
    public class LayoutVM : IParameterContent
    {
        public void Load(Data.UserSettings.Layout data)
        {
            // Reset stays null until Load runs and then calls Reset on the data object passed in.
            Reset = new SimpleCommand(data.Reset);
        }

        public ICommand Reset { get; private set; }

        public event EventHandler RefreshRequested
        {
            add
            {
            }

            remove
            { 
            }
        }
        
        public void Commit()
        {
        }

        public bool PrepareCommit()
        {
            return true;
        }

        public void SetToDefaults()
        {
            return;
        }
    }
}
