/*
 * Specializes EntitiesMonitor for a list of nodes, treating a property change as relevant only
 * when the property name is Position.
 */
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.Networks.Data;
using System.ComponentModel;

namespace DALSARIO.Networks.Helper
{
    public class NodeMonitor<N> : EntitiesMonitor<N> where N : INode
    {
        public NodeMonitor(IObservableList<N> nodes) : base(nodes)
        {

        }

        protected override bool RelevantProperty(object sender, PropertyChangedEventArgs e)
        {
            return e.PropertyName == "Position";
        }
    }
}
