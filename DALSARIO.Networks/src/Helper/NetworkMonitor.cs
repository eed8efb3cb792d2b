/*
 * Specializes EntitiesMonitor for a list of edges, treating a property change as relevant only
 * when the property name is From or To.
 */
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.Networks.Data;
using System.ComponentModel;

namespace DALSARIO.Networks.Helper
{
    public class NetworkMonitor<T,N> : EntitiesMonitor<T> where T : IEdge<N> where N : INode
    {
        public NetworkMonitor(IObservableList<T> edges) : base(edges)
        {
        }

        protected override bool RelevantProperty(object sender, PropertyChangedEventArgs e)
        {
            return e.PropertyName == "From" || e.PropertyName == "To";
        }
    }
}
