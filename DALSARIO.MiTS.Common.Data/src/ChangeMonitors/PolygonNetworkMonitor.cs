/*
 * Monitors a list of polygon shapes and counts only changes to the Shape property as relevant, so
 * other property changes on an item raise no NetworkChanged.
 */
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.Library.Mvvm.DataStructures;
using System.ComponentModel;

namespace DALSARIO.MiTS.Common.Data.ChangeMonitors
{
    public class PolygonNetworkMonitor<T> : EntitiesMonitor<T>
        where T : INotifyPropertyChanged, IPolygonShape
    {
        public PolygonNetworkMonitor(IObservableList<T> polies)
            : base(polies)
        {
        }

        protected override bool RelevantProperty(object sender, PropertyChangedEventArgs e)
        {
            return e.PropertyName == nameof(IPolygonShape.Shape);
        }
    }
}
