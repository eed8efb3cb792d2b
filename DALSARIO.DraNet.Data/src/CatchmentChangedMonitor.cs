/*
 * Calls a supplied callback whenever any property of the catchment's OverlandFlow object changes.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace DALSARIO.DraNet.Data
{
    /// <summary>
    /// Monitor and notify the catchment data for change                                                            
    /// </summary>
    public class CatchmentChangedMonitor
    {
        private readonly Action _onChanged;

        public CatchmentChangedMonitor(Catchment catchment, Action onChanged)
        {
            _onChanged = onChanged;

            // An empty property name subscribes to every property change of OverlandFlow, through
            // the weak event manager.
            PropertyChangedEventManager.AddHandler(catchment.OverlandFlow, OnCatchmentChanged, string.Empty);
        }

        private void OnCatchmentChanged(object sender, PropertyChangedEventArgs e)
        {
            _onChanged();
        }
    }
}
